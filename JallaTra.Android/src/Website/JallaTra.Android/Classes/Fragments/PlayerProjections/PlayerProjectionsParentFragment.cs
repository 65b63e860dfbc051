/*
 * Hosts the player projections screen: a toolbar, a row of sport tabs and a holder that always
 * shows one PlayerProjectionsFragment for the current sport. OnViewCreated filters the sports,
 * shows the first one, then builds the tabs. Building the tabs reselects the tab saved in
 * preferences, and the tab callbacks swap the child fragment. The host activity's bottom
 * navigation is hidden while the screen is resumed and shown again on pause. The fragment also
 * writes the chosen sport into the shared DataManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;

using Google.Android.Material.Tabs;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
//using JallaTra.Core.Models.Utility;
using JallaTra.Core.Networking;

namespace JallaTra.Android.Classes.Fragments.PlayerProjections
{
    public class PlayerProjectionsParentFragment : Fragment, TabLayout.IOnTabSelectedListener
    {
        /// <summary>
        /// Preferences key for the last selected tab index, so the same sport reopens next time.
        /// </summary>
        const string PROJECTION_TAB_KEY = "PROJECTION_TAB_KEY";

        /// <summary>
        /// Filtered sports list; tab index i maps to mSports[i], so the order here must match the
        /// order in which tabs are added.
        /// </summary>
        private List<ISport> mSports;
        private TabLayout mSportsTabs;

        private FrameLayout premiumFragmentHolder;
        private Google.Android.Material.BottomNavigation.BottomNavigationView bottomNavigationView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_player_projections_parent, container, false);
        }

        /// <summary>
        /// Takes over the host activity's action bar with this screen's toolbar, with no title and
        /// no up button.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var activity = Activity as AppCompatActivity;
            activity.SetSupportActionBar(view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar_projections));
            activity.SupportActionBar.SetHomeButtonEnabled(false);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            activity.SupportActionBar.SetDisplayShowTitleEnabled(false);

            premiumFragmentHolder = view.FindViewById<FrameLayout>(Resource.Id.premium_projection_fragment_holder);
            mSportsTabs = view.FindViewById<TabLayout>(Resource.Id.sports_tabs);

            // The bottom navigation belongs to the activity, not this fragment, so it is found
            // through Activity and toggled in OnResume and OnPause.
            bottomNavigationView = Activity.FindViewById<Google.Android.Material.BottomNavigation.BottomNavigationView>(Resource.Id.bottom_navigation);
            bottomNavigationView.Visibility = ViewStates.Gone;

            EventLogger.Logger.logEvent("_projections_page_loaded", null, null);

            // Keeps only non-null, non-generic sports: for a null entry `arg?.isGeneric` is null,
            // and `?? false` drops it; isGeneric true gives `!true` = false. Example: [A(generic),
            // null, B] becomes [B].
            mSports = DataManager.Manager.Sports.Where(arg => !arg?.isGeneric ?? false).ToList();

            // Throws if the filter leaves no sports; the first sport fills the holder before any
            // tab exists.
            ISport initialSport = mSports[0];

            ChildFragmentManager.BeginTransaction()
                    .Replace(Resource.Id.premium_projection_fragment_holder, PlayerProjectionsFragment.NewInstance(initialSport.Id))
                    .Commit();

            SetupTabs();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Hides the navigation again on every resume, because OnPause makes it visible.
            bottomNavigationView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Adds tabs for exactly the first four filtered sports, so mSports must hold at least four
        /// entries or indexing throws. The tab labels are the upper-cased hashtags.
        /// </summary>
        public void SetupTabs()
        {
            for (int i = 0; i < 4; i++)
            {
                ISport sport = mSports[i];

                TabLayout.Tab tab = mSportsTabs.NewTab();
                tab.SetText(sport.Hashtag.ToUpper());
                mSportsTabs?.AddTab(tab);
            }

            // The listener is attached after the tabs are added and before SelectTab, so the
            // restored selection reaches OnTabSelected or OnTabReselected.
            mSportsTabs.AddOnTabSelectedListener(this);

            // Defaults to tab 0 when nothing is saved. With Material TabLayout, the first added
            // tab is already selected, so restoring 0 dispatches OnTabReselected rather than
            // OnTabSelected.
            int selectedTab = Xamarin.Essentials.Preferences.Get(PROJECTION_TAB_KEY, 0);
            mSportsTabs.SelectTab(mSportsTabs.GetTabAt(selectedTab));
        }

        public override void OnPause()
        {
            base.OnPause();
            // Removes these two sports from the shared DataManager on each pause, then gives the
            // activity its bottom navigation back.
            DataManager.Manager.removeSport(DataManager.Manager.SPORTS_CARDS_SPORT);
            DataManager.Manager.removeSport(DataManager.Manager.ESPORTS_SPORT);
            bottomNavigationView.Visibility = ViewStates.Visible;
        }

        #region TabLayout.IOnTabSelectedListener


        /// <summary>
        /// Mirrors OnTabSelected, because restoring the already-selected tab, or tapping it again,
        /// reloads the projections fragment for that sport.
        /// </summary>
        public void OnTabReselected(TabLayout.Tab tab)
        {
            Xamarin.Essentials.Preferences.Set(PROJECTION_TAB_KEY, mSportsTabs.SelectedTabPosition);
            ISport selectedSport = mSports[mSportsTabs.SelectedTabPosition];
            // The product check runs with the preferred site and sport ids cast to int. Whichever
            // way it comes out, the holder is replaced with a fresh PlayerProjectionsFragment for
            // the sport.
            bool contains = DataManager.Manager.checkForProductIdBySiteAndSport(
                     (int)DataManager.Manager.PreferredSite.Id,
                     (int)selectedSport.Id,
                     false
                     );

            // Sets the shared preferred sport before the fragment swap, so the new child fragment
            // sees the updated value.
            DataManager.Manager.PreferredSport = selectedSport;
            if (contains)
            {
                ChildFragmentManager.BeginTransaction()
                        .Replace(Resource.Id.premium_projection_fragment_holder, PlayerProjectionsFragment.NewInstance(selectedSport.Id))
                        .Commit();
            }
            else
            {
                ChildFragmentManager.BeginTransaction()
                        .Replace(Resource.Id.premium_projection_fragment_holder, PlayerProjectionsFragment.NewInstance(selectedSport.Id))
                        .Commit();
            }
        }

        public void OnTabSelected(TabLayout.Tab tab)
        {

            // Saves the selected position first, so the same tab is restored when the view is next
            // created. The sport is then looked up by the same index.
            Xamarin.Essentials.Preferences.Set(PROJECTION_TAB_KEY, mSportsTabs.SelectedTabPosition);
            ISport selectedSport = mSports[mSportsTabs.SelectedTabPosition];
            bool contains = DataManager.Manager.checkForProductIdBySiteAndSport(
                     (int)DataManager.Manager.PreferredSite.Id,
                     (int)selectedSport.Id,
                     false
                     );

            DataManager.Manager.PreferredSport = selectedSport;
            if (contains)
            {
                ChildFragmentManager.BeginTransaction()
                        .Replace(Resource.Id.premium_projection_fragment_holder, PlayerProjectionsFragment.NewInstance(selectedSport.Id))
                        .Commit();
            }
            else
            {
                ChildFragmentManager.BeginTransaction()
                        .Replace(Resource.Id.premium_projection_fragment_holder, PlayerProjectionsFragment.NewInstance(selectedSport.Id))
                        .Commit();
            }
        }

        public void OnTabUnselected(TabLayout.Tab tab)
        {
           
        }

        #endregion
    }
}
