/*
 * Shows one player row of a matchup list for the preferred site: short name, ownership percentage,
 * team against opponent, and salary. SetSubviewsFromParentView finds the four text views once and
 * then clears the cell. UpdateWithItem fills those views from a projection, or clears them again
 * when the model is null.
 */
using System;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;
using Android.Graphics;
using System.Linq;

namespace JallaTra.Android
{
    public class WrCbMatchupCellHolder : BaseModelListCellHolder<ILegacyProjection>
    {
        public WrCbMatchupListAdapter listAdapter { get; set; }
        public int listPosition { get; set; }

        private TextView name { get; set; }
        private TextView team { get; set; }
        private TextView salary { get; set; }
        private TextView ownership { get; set; }

        public override void SetSubviewsFromParentView(View parentView)
        {
            base.SetSubviewsFromParentView(parentView);
            name = (TextView)parentView.FindViewById(Resource.Id.lineup_cb_name);
            team = (TextView)parentView.FindViewById(Resource.Id.lineup_cb_team);
            salary = (TextView)parentView.FindViewById(Resource.Id.lineup_cb_salary);
            ownership = (TextView)parentView.FindViewById(Resource.Id.lineup_cb_ownership);
            PrepareForReuse();
        }

        public override void UpdateWithItem(ILegacyProjection model)
        {
            base.UpdateWithItem(model);
            if (model != null)
            {
                // The first initial plus last name gives "A. Smith"; First() throws on an empty
                // first name.
                name.Text = model.player.first_name.First() + ". " + model.player.last_name;
                // Formats with two decimals and a percent sign, so 12.5 becomes "12.50%"; the
                // decimal separator follows the current culture.
                ownership.Text = model.getOwnership(DataManager.Manager.PreferredSite.Id).ToString("0.00") + "%";
                ProjectionTeam awayTeam = model.schedule.team_away;
                ProjectionTeam homeTeam = model.schedule.team_home;
                String opponentPart, ownTeamHashtag;
                // team_id is converted to long and compared with the home team's id. Any other
                // team, even one in neither slot, is treated as away, so the text reads "AWAY @
                // HOME" rather than "HOME vs AWAY".
                if (Convert.ToInt64(model.player.team_id) == homeTeam.id)
                {
                    opponentPart = " vs " + awayTeam.hashtag;
                    ownTeamHashtag = homeTeam.hashtag;
                }
                else
                {
                    opponentPart = " @ " + homeTeam.hashtag;
                    ownTeamHashtag = awayTeam.hashtag;
                }
                team.Text = ownTeamHashtag + opponentPart;
                salary.Text = model.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id);
            }
            else
            {
                PrepareForReuse();
            }
        }
        

        /// <summary>
        /// Positions and sizes the view from the rect, truncating each edge to an int before
        /// subtracting.
        /// </summary>
        public void setPosition(View myView, RectF myPosition)
        {
            myView.SetX(myPosition.Left);
            myView.SetY(myPosition.Top);
            myView.SetMinimumWidth((int)myPosition.Right - (int)myPosition.Left);
            myView.SetMinimumHeight((int)myPosition.Bottom - (int)myPosition.Top);
        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }
}
