/*
 * Fills one projected ownership row with an abbreviated player name, team and position text,
 * salary, and ownership percentage. Each site-specific value is read for DataManager's preferred
 * site, and salary also uses LHQManager's current slate.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Classes;
using JallaTra.Core.Data;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Fragments.ProjectedOwnership {
    public class ProjectedOwnershipViewHolder : RecyclerView.ViewHolder {
        private TextView playerName;
        private TextView game;
        private TextView position;
        private TextView rank;
        private TextView salary;

        public ProjectedOwnershipViewHolder(View itemView) : base(itemView) {
            playerName = itemView.FindViewById<TextView>(Resource.Id.player_name);
            game = itemView.FindViewById<TextView>(Resource.Id.game_info);
            position = itemView.FindViewById<TextView>(Resource.Id.position);
            rank = itemView.FindViewById<TextView>(Resource.Id.ownership_percent);
            salary = itemView.FindViewById<TextView>(Resource.Id.salary_amount);
        }

        public void BindView(IProjection projection) {
            if (projection != null) {
                // When there is a first name, the row shows its first letter plus the last name,
                // so "Ann" and "Lee" becomes "A. Lee". A missing or empty first name shows the
                // last name alone.
                if (projection.player?.first_name != null && projection.player.first_name.Length > 0) {
                    playerName.Text = $"{projection.player.first_name.ElementAt(0)}. {projection.player.last_name}";
                } else {
                    playerName.Text = projection.player?.last_name;
                }
            }

            // The text is blank only when both the team hashtag and the position string are null
            // or empty. Otherwise it reads "TEAM • POS". With no team but a position of "QB", it
            // reads " • QB".
            if (projection.getTeamHashTag() == null || projection.getTeamHashTag().Equals("")) {
                if (projection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id) == null || projection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id).Equals("")) {
                    position.Text = "";
                } else {
                    position.Text = $"{projection.getTeamHashTag()} • {projection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id)}";
                }
            } else {
                position.Text = $"{projection.getTeamHashTag()} • {projection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id)}";
            }

            salary.Text = projection.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate.importId);
            // Ownership is read for the preferred site only, so switching sites changes the
            // percentage shown.
            float actual = projection.getOwnership(DataManager.Manager.PreferredSite.Id);
            // The "0.00" format always shows two decimals, so 12.5 displays as "12.50%", using the
            // current culture's decimal separator.
            rank.Text = $"{actual.ToString("0.00")}%";
        }
    }
}
