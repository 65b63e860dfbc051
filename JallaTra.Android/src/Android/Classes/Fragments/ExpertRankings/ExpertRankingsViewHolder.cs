/*
 * Holds the text views of one rankings row and fills them from an IProjection: an abbreviated
 * player name, team and position, the salary for the preferred site and current slate, and the
 * projection's cvr value.
 */
using System;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Data;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Fragments.ExpertRankings
{
    public class ExpertRankingsViewHolder : RecyclerView.ViewHolder
    {
        TextView playerName,
                game,
                position,
                rank,
                salary;
        public ExpertRankingsViewHolder(View itemView) : base(itemView)
        {
            playerName = itemView.FindViewById<TextView>(Resource.Id.txtPlayerName);
            game = itemView.FindViewById<TextView>(Resource.Id.txtGameInfo);
            position = itemView.FindViewById<TextView>(Resource.Id.txtPosition);
            rank = itemView.FindViewById<TextView>(Resource.Id.txtRank);
            salary = itemView.FindViewById<TextView>(Resource.Id.txtSalary);
        }

        public void BindView(IProjection projection)
        {
            if (projection is not null)
            {
                // With a non-empty first name only its initial is shown, so first name "Abc" and
                // last name "Xyz" give "A. Xyz"; otherwise the last name alone is used.
                if (projection.player?.first_name != null && projection.player.first_name.Length > 0)
                {
                    playerName.Text = $"{projection.player.first_name.ElementAt(0)}. {projection.player.last_name}";
                }
                else
                {
                    playerName.Text = projection?.player?.last_name;
                }
            }

            // The team and position line is built when either part is non-empty, for example "ABC
            // • QB". When both are null or empty the field is cleared, so a recycled row does not
            // keep an old value.
            if ((projection?.getTeamHashTag() != null && !projection.getTeamHashTag().Equals(""))
                || (projection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id) != null && !projection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id).Equals("")))
            {
                position.Text = projection.getTeamHashTag() + " • " + (projection.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id));
            }
            else
            {
                position.Text = "";
            }

            salary.Text = projection.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate.importId);
            double cvr = projection.cvr;
            // Formatted to two decimals, so 3.14159 shows as 3.14.
            rank.Text = cvr.ToString("0.00");
        }
    }
}
