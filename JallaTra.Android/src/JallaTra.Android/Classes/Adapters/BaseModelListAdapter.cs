/*
 * Binds a team's ordered lineup players into list cells. PopulateFromGameTeam reads the sport's
 * rules for handedness, batting order and divider rows. It then takes the lineup from the team,
 * stores it with the projections and the host activity, and refreshes the list. ConfigureCell
 * hands that stored state to each cell holder and shows a divider on rows whose position is
 * listed.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using AndroidX.AppCompat.App;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class LineupPlayerListAdapter : BaseModelListAdapter<ILineupPlayer, LineupPlayerCellHolder>
    {
        /// <summary>
        /// Empty by default, so Contains in ConfigureCell is false for every row until a team is
        /// loaded.
        /// </summary>
        public int[] DividerPositions { get; set; } = new int[0];

        public List<ILegacyProjection> Projections;

        public LineupPlayerListAdapter(Context context, int resource) : base(context, resource)
        {
        }

        public bool IsUnconfirmed { get; set; }
        public bool Handedness { get; set; }
        public bool Order { get; set; }
        public AppCompatActivity Activity { get; set; }

        public void PopulateFromGameTeam(IGameTeamViewModel gameTeam, List<ILegacyProjection> projections, AppCompatActivity activity)
        {
            var team = gameTeam?.Team;
            // A null view model or team leaves the previous lineup and settings untouched and
            // skips the refresh.
            if (team != null)
            {
                var context = this._Context;
                var sportId = team.SportId;
                this.Handedness = SportsHelper.SportHasHandedness(context, (int)sportId);
                this.Order = SportsHelper.SportHasOrder(context, (int)sportId);
                this.DividerPositions = SportsHelper.SportDividerPositions(context, (int)sportId);

                this.IsUnconfirmed = team.IsUnconfirmed;
                this.ModelObjects = team.OrderedLineupPlayers;
                this.Projections = projections;
                this.Activity = activity;

                // Runs after every field is set, because the redraw calls ConfigureCell, which
                // reads them all.
                this.NotifyDataSetChanged();
            }
        }

        public override void ConfigureCell(LineupPlayerCellHolder cell, ILineupPlayer model, int position)
        {
            base.ConfigureCell(cell, model, position);

            // The site id is null when there is no preferred site; the cell then leaves position
            // and salary as they were.
            cell.UpdateWithLineupPlayer(model, DataManager.Manager?.PreferredSite?.Id, this.Order, this.Handedness, this.IsUnconfirmed, this.Projections, this.Activity);

            // Example: with DividerPositions {2, 5}, rows 2 and 5 show the divider. Other rows set
            // it Invisible rather than Gone, so it still takes up its space.
            var hasDivider = this.DividerPositions.Contains(position);
            cell?.DividerView.SetVisibility(hasDivider ? ViewStates.Visible : ViewStates.Invisible);
        }
    }
}
