/*
 * Builds in code a vertical list headed by the chosen site's name, with one button per sport known
 * to DataManager and a hidden progress bar. Tapping a sport shows the bar, makes the site the
 * preferred one, and waits for the slate data to load. On failure it shows a toast and stays. On
 * success it makes the sport the preferred one and replaces the LHQ container with
 * LHQLineupOptimizer, which back navigation can undo.
 */
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using JallaTra.Android.Classes.Fragments.Premium;
using JallaTra.Core.Models;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android.LHQ
{
    public class LHQSportSelectFragment : Fragment
    {
        long siteId;
        ProgressBar progressBar;

        /// <summary>
        /// A fragment built this way has siteId 0.
        /// </summary>
        public LHQSportSelectFragment()
        {
        }

        public LHQSportSelectFragment(long siteId)
        {
            this.siteId = siteId;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Activity) { Orientation = Orientation.Vertical };
            // If no site matches siteId, the name part is empty and the title reads "Choose a
            // sport ()".
            layout.AddView(new TextView(Activity) { Text = "Choose a sport (" + DataManager.Manager.GetSite(siteId)?.Name + ")" });
            foreach (ISport sport in DataManager.Manager.Sports)
            {
                var button = new Button(Activity) { Text = sport.Name };
                // Each button keeps its own sport, since a foreach variable is fresh on each pass.
                button.Click += async (sender, args) => await SelectSport(sport);
                layout.AddView(button);
            }
            // Stays hidden until a sport is being loaded.
            progressBar = new ProgressBar(Activity) { Visibility = ViewStates.Gone };
            layout.AddView(progressBar);
            return layout;
        }

        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "LHQSportSelectPage");
        }

        // Loads the sport's slate into LHQManager, then shows the optimizer with the lineup.
        async Task SelectSport(ISport sport)
        {
            progressBar.Visibility = ViewStates.Visible;
            // The preferred site is set before loading and stays set even if loading fails; the
            // preferred sport changes only after a load succeeds.
            DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(siteId);
            bool loaded = await new PremiumViewModel().InitializeSlateData(sport);
            progressBar.Visibility = ViewStates.Gone;
            if (!loaded)
            {
                // A failed load is reported as no slates today for that sport.
                Toast.MakeText(Activity, "No " + sport.Name + " slates today", ToastLength.Short).Show();
                return;
            }

            DataManager.Manager.PreferredSport = sport;
            var transaction = Activity.SupportFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.fragment_lhq_container, new LHQLineupOptimizer());
            // On the back stack, so back returns to this sport list.
            transaction.AddToBackStack(null);
            transaction.Commit();
        }
    }
}
