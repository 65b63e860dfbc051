/*
 * Builds its list of buttons in code from LHQManager's lists. Its settings go into Arguments on
 * creation and are read back when the view is made, so an instance made with the empty constructor
 * gets them too. UpdateData redraws the whole list. A click on the excluded page brings the player
 * back into the pool. A click on the other page adds the player to the lineup if a slot is open,
 * refreshes the user lineup page if the activity has one, and then either closes the screen or
 * redraws.
 */
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android
{
    // A page of the player pool: the players who fit a lineup slot (tap to lock one in), or the excluded players (tap to bring one back).
    public class LHQPlayerPoolListFragment : Fragment
    {
        string position;
        bool excluded;
        bool comingFromLineup;
        LinearLayout list;

        /// <summary>
        /// Leaves all settings at their defaults until OnCreateView reads Arguments.
        /// </summary>
        public LHQPlayerPoolListFragment()
        {
        }

        public LHQPlayerPoolListFragment(string position, bool excluded, bool comingFromLineup)
        {
            this.position = position;
            this.excluded = excluded;
            this.comingFromLineup = comingFromLineup;
            var args = new Bundle();
            args.PutString("position", position);
            args.PutBoolean("excluded", excluded);
            args.PutBoolean("comingFromLineup", comingFromLineup);
            // Stored in Arguments so OnCreateView can read them back even after the framework
            // re-creates the fragment.
            Arguments = args;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (Arguments != null)
            {
                position = Arguments.GetString("position");
                excluded = Arguments.GetBoolean("excluded");
                comingFromLineup = Arguments.GetBoolean("comingFromLineup");
            }
            list = new LinearLayout(Activity) { Orientation = Orientation.Vertical };
            var scroll = new ScrollView(Activity);
            scroll.AddView(list);
            UpdateData();
            return scroll;
        }

        public void UpdateData()
        {
            // Called before the view exists, it does nothing; OnCreateView calls it again once the
            // list is made.
            if (list == null)
            {
                return;
            }
            list.RemoveAllViews();
            var lhq = LHQManager.Manager;
            // A null position, or one no slot carries, leaves slot null, and then no position
            // filter is applied.
            var slot = lhq.current_slots.FirstOrDefault(s => s.posName == position);
            // The excluded page lists excludedPlayers as they stand, unsorted. The other page
            // lists optimalList without excluded or locked players, keeps those whose positions
            // share one with the slot's options, and sorts by fpts, highest first. A player with
            // positions {"RB"} fits a slot with options {"RB","WR"}.
            var players = excluded ? lhq.excludedPlayers : lhq.optimalList.Where(p => !lhq.excludedPlayers.Contains(p) && !lhq.lockedPlayers.Contains(p)
                && (slot == null || p.schedule.GetPositionArray(lhq.currentSite).Intersect(slot.posOpts).Any())).OrderByDescending(p => p.fpts).ToList();
            foreach (IProjection proj in players)
            {
                var row = new Button(Activity)
                {
                    Text = SharedQB.ProjectionUtils.GetNameFromProjection(proj) + " " + proj.schedule.GetPositionString(lhq.currentSite) + " "
                        + proj.schedule.GetSalaryString(lhq.currentSite, lhq.currentSlate.importId) + " " + proj.getProjection(lhq.currentSite) + " PTS"
                };
                // Each button keeps its own player, since a foreach variable is fresh on each
                // pass.
                row.Click += (sender, args) => OnPlayerClicked(proj);
                list.AddView(row);
            }
        }

        void OnPlayerClicked(IProjection proj)
        {
            if (excluded)
            {
                // The player goes back to the pool and this page redraws at once.
                LHQManager.Manager.excludedPlayers.Remove(proj);
                UpdateData();
                return;
            }
            // With no open slot the player is not added and the page stays as it is.
            if (!LHQManager.Manager.checkForSlotForPlayer(proj))
            {
                Toast.MakeText(Activity, "No open slot for " + proj.schedule.GetPositionString(LHQManager.Manager.currentSite), ToastLength.Short).Show();
                return;
            }
            LHQManager.Manager.addPlayer(proj);
            (Activity as LHQPlayerPoolActivity)?.mUserLineupFragment?.updateLineup();
            // Opened from the lineup, one pick closes the screen; otherwise the list redraws
            // without the added player.
            if (comingFromLineup)
            {
                Activity.Finish();
            }
            else
            {
                UpdateData();
            }
        }
    }
}
