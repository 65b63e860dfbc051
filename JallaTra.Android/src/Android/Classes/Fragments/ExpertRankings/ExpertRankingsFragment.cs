/*
 * Hosts the expert rankings screen: a header naming the preferred sport and site, a tab strip
 * bound to a ViewPager whose pages come from ExpertRankingsPagerAdapter, and a column label that
 * reads Team on the first tab and Player on any other. While resumed it hides the activity's
 * bottom navigation, listens for tab changes to update that label and sets tab margins. OnPause
 * restores the navigation bar and removes the listener.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Tabs;
using JallaTra.Android.Classes.Utils;
using JallaTra.Core.Data;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android.Classes.Fragments.ExpertRankings
{
    public class ExpertRankingsFragment : Fragment, TabLayout.IOnTabSelectedListener
    {
        TabLayout tabLayout;
        ViewPager viewPager;
        ExpertRankingsPagerAdapter pagerAdapter;
        TextView rankingsLabel, playerLabel;
        BottomNavigationView bottomNavigationView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_expert_rankings, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            viewPager = view.FindViewById<ViewPager>(Resource.Id.pager);
            tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
            rankingsLabel = view.FindViewById<TextView>(Resource.Id.rankingsLabel);
            playerLabel = view.FindViewById<TextView>(Resource.Id.playerLabel);
            bottomNavigationView = Activity?.FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation);

            // For a sport hashtag nfl and a site named X, the header reads "NFL - X Rankings".
            rankingsLabel.Text = DataManager.Manager.PreferredSport.Hashtag.ToUpper() + " - " + DataManager.Manager.PreferredSite.Name + " Rankings";
            pagerAdapter = new ExpertRankingsPagerAdapter(ChildFragmentManager);

            viewPager.Adapter = pagerAdapter;
            // SetupWithViewPager builds one tab per page and uses the adapter's page titles as tab
            // labels.
            tabLayout.SetupWithViewPager(viewPager);

            playerLabel.Text = tabLayout.SelectedTabPosition == 0 ? "Team" : "Player";
        }

        /// <summary>
        /// The tab layout's first child is the strip that holds the tab views, so its child i is
        /// tab i. Each tab gets a 2 dp margin on every side, converted to pixels for the device
        /// density, and RequestLayout makes the new margins take effect.
        /// </summary>
        void SetTabMargins()
        {
            for (int i = 0; i < tabLayout.TabCount; i++)
            {
                //iterate through tabs
                View tab =  ((ViewGroup)tabLayout.GetChildAt(0))?.GetChildAt(i);

                //set margins
                ViewGroup.MarginLayoutParams p = (ViewGroup.MarginLayoutParams)tab.LayoutParameters;
                int margin = (int)Utilities.ConvertDpToPx(Activity, 2);
                p?.SetMargins(margin, margin, margin, margin);

                tab.RequestLayout();
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            bottomNavigationView.Visibility = ViewStates.Gone;
            tabLayout.SetOnTabSelectedListener(this);

            SetTabMargins();
        }

        public override void OnPause()
        {
            base.OnPause();

            bottomNavigationView.Visibility = ViewStates.Visible;
            // The cast picks which SetOnTabSelectedListener overload receives the null.
            tabLayout.SetOnTabSelectedListener((TabLayout.IOnTabSelectedListener2)null);
        }

        public void OnTabReselected(TabLayout.Tab tab)
        {
            playerLabel.Text = tabLayout.SelectedTabPosition == 0 ? "Team" : "Player";
        }

        public void OnTabSelected(TabLayout.Tab tab)
        {
            playerLabel.Text = tabLayout.SelectedTabPosition == 0 ? "Team" : "Player";
        }

        public void OnTabUnselected(TabLayout.Tab tab)
        {
        }
    }
}
