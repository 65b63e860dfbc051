/*
 * Fills one row of a premium tile with a player's abbreviated name, team and position, and salary
 * for the preferred site on the current slate. A single statistic goes in the last text view. The
 * four bind methods share those first fields and differ mainly in which statistic they show and
 * how they format it. The adapter picks one method per row. DataManager.Manager.PreferredSite and
 * LHQManager.Manager.currentSlate are read on every bind, so both must be set before rows are
 * drawn.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Data;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Fragments.Premium {
    public class PremiumProjectedOwnershipViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder {

        private TextView playerName;
        private TextView playerTeamAndPosition;
        private TextView salary;
        private TextView projectedPoints;

        /// <summary>
        /// Looking the views up once here means a recycled row is rebound without searching its
        /// layout again.
        /// </summary>
        public PremiumProjectedOwnershipViewHolder(View itemView) : base(itemView) {
            playerName = itemView.FindViewById<TextView>(JallaTra.Android.Resource.Id.player_name);
            playerTeamAndPosition = itemView.FindViewById<TextView>(JallaTra.Android.Resource.Id.player_team_indicator);
            salary = itemView.FindViewById<TextView>(JallaTra.Android.Resource.Id.salary);
            projectedPoints = itemView.FindViewById<TextView>(JallaTra.Android.Resource.Id.projected_points);
        }

        public void BindOwnership(IProjection projection) {
            // Only the first character of the first name is kept, so "Jane" and "Doe" give "J.
            // Doe". This method expects a non-empty first name; BindCVR is the only bind method
            // that checks for one.
            this.playerName.Text = $"{projection.player.first_name.ElementAt(0)}. {projection.player.last_name}";
            this.playerTeamAndPosition.Text = projection.getTeamHashTag() + " ● " + projection.player.position.ToUpper();
            this.salary.Text = projection.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate.importId);

            double ownership = 0.0;
            ownership = projection.getOwnership(DataManager.Manager.PreferredSite.Id);

            // The projectedPoints view holds whichever statistic is bound. Format "0" rounds to a
            // whole number, so 12.6 shows as "13%".
            string projectedPoints = ownership.ToString("0") + "%";
            this.projectedPoints.Text = projectedPoints;
        }
        public void BindProjectedPoints(IProjection projection) {

            this.playerName.Text = $"{projection.player.first_name.ElementAt(0)}. {projection.player.last_name}";
            this.playerTeamAndPosition.Text = projection.getTeamHashTag() + " ● " + projection.player.position.ToUpper();
            this.salary.Text = projection.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate.importId);

            // Shown with two decimals, so 18.456 becomes "18.46" and carries no percent sign.
            string projectedPoints = projection.getProjection(DataManager.Manager.PreferredSite.Id).ToString("0.00");
            this.projectedPoints.Text = projectedPoints;
        }
        public void BindSmash(IProjection projection) {
            this.playerName.Text = $"{projection.player.first_name.ElementAt(0)}. {projection.player.last_name}";
            this.playerTeamAndPosition.Text = projection.getTeamHashTag() + " ● " + projection.player.position.ToUpper();
            this.salary.Text = projection.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate.importId);

            // The smash value is rounded to a whole percent in the same way as ownership, so 7.4
            // shows as "7%".
            string projectedPoints = projection.getSmash(DataManager.Manager.PreferredSite.Id).ToString("0") + "%";
            this.projectedPoints.Text = projectedPoints;
        }
        public void BindCVR(IProjection projection) {
            // A null player or an empty first name falls back to the last name alone, and that
            // last name may be null.
            if(projection?.player?.first_name != null && projection.player.first_name.Length > 0) {
                this.playerName.Text = $"{projection.player.first_name.ElementAt(0)}. {projection.player.last_name}";
            } else {
                this.playerName.Text = projection?.player?.last_name ?? null;
            }
            // The line is blanked only when both the team hashtag and the site's position string
            // are null or empty. If just one is present, the separator still appears beside it.
            if((projection?.getTeamHashTag() == null || projection.getTeamHashTag().Equals("")) && (projection?.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id) == null || projection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id).Equals(""))) {
                this.playerTeamAndPosition.Text = "";
            } else {
                // Unlike the other bind methods, this one takes the position from the schedule for
                // the preferred site instead of player.position.
                this.playerTeamAndPosition.Text = projection.getTeamHashTag() + " • " + projection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id);
            }

            this.salary.Text = projection.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate.importId);

            // CVR is read straight from the projection rather than per site, then shown with two
            // decimals.
            double temp = projection.cvr;
            string projectedPoints = temp.ToString("0.00");
            this.projectedPoints.Text = projectedPoints;
        }
    }
}
