/*
 * Hosts the player-pool screen: it inflates a container with a view pager and tab layout, builds
 * the pager adapter from an optional selected position and a lineup flag, links the tabs to the
 * pager and styles three header tabs. It also hands the embedded user-lineup child fragment to the
 * host activity, which must be an LHQPlayerPoolActivity for that cast to work. The stub view and
 * tab layout are kept in static fields, so addStub and removeStub act on the views of the most
 * recently created instance without needing a reference to it.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Square.Picasso;
using Fragment = AndroidX.Fragment.App.Fragment;
using Google.Android.Material.Tabs;
using Android.App;
using Android.Graphics;

namespace JallaTra.Android
{
	public class LHQPlayerPoolParentFragment : Fragment
    {
        /// <summary>
        /// Static, so it points at the stub of whichever instance ran OnViewCreated last.
        /// </summary>
        public static View stub;
        LHQPlayerPoolViewPagerAdapter adapter;
        public static TabLayout ? mTabLayout;
        bool comingFromLineup;
        string selectedPositionValue;

		/// <summary>
		/// Used when the framework recreates the fragment; the values then come back from Arguments
		/// in OnViewCreated.
		/// </summary>
		public LHQPlayerPoolParentFragment()
		{}

        public LHQPlayerPoolParentFragment(string selectedPositionValue, bool comingFromLineup)
        {
            this.selectedPositionValue = selectedPositionValue;
            this.comingFromLineup = comingFromLineup;
            // The values are also stored in Arguments because the framework restores Arguments on
            // recreation but not these fields.
            var args = new Bundle();
            args.PutString("selectedPositionValue", selectedPositionValue);
            args.PutBoolean("comingFromLineup", comingFromLineup);
            Arguments = args;
        }

        public override global::Android.Views.View ? OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup ? container, global::Android.OS.Bundle ? savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            return inflater.Inflate(Resource.Layout.player_pool_container_fragment, container, false);
        }

        public override void OnViewCreated(global::Android.Views.View view, global::Android.OS.Bundle ? savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            if (Arguments != null)
            {
                selectedPositionValue = Arguments.GetString("selectedPositionValue");
                comingFromLineup = Arguments.GetBoolean("comingFromLineup");
            }
            (Activity as LHQPlayerPoolActivity).mUserLineupFragment = (LHQUserLineupFragment)ChildFragmentManager.FindFragmentById(Resource.Id.userLineupFragment);

            NonSwipingViewPager viewPager = view.FindViewById<NonSwipingViewPager>(Resource.Id.viewPager);
			mTabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
            // Without a position the adapter is built with its default constructor; otherwise the
            // position and lineup flag are passed to it.
            if (selectedPositionValue == null)
            {
                adapter = new LHQPlayerPoolViewPagerAdapter(ChildFragmentManager);
            }
            else
            {
                if (comingFromLineup)
                {
                    adapter = new LHQPlayerPoolViewPagerAdapter(ChildFragmentManager, selectedPositionValue, comingFromLineup);
                }
                else
                {
                    adapter = new LHQPlayerPoolViewPagerAdapter(ChildFragmentManager, selectedPositionValue, comingFromLineup);
                }

            }
			viewPager.Adapter = adapter;
			// The tabs are created from the adapter's pages, so this has to follow assigning the
			// adapter.
			mTabLayout.SetupWithViewPager(viewPager);

            stub = view.FindViewById<View>(Resource.Id.stub);
            SetHeaderColors(view);
		}

		public static void removeStub()
		{
			// The null-conditional calls make this do nothing before any instance has created its
			// view.
			stub?.SetVisibility(ViewStates.Gone);
			mTabLayout?.SetVisibility(ViewStates.Gone);
		}

		public static void addStub()
		{
			stub?.SetVisibility(ViewStates.Visible);
			mTabLayout?.SetVisibility(ViewStates.Visible);
		}

        public void UpdateExcludedPlayers()
		{
            // Does nothing before OnViewCreated has built the adapter or while the adapter has no
            // excluded-players fragment.
            adapter?.excludedPlayersFragment?.UpdateData();
		}

        private void SetHeaderColors(View view)
        {
			//first tab
            TextView filterTab = view.FindViewById<TextView>(Resource.Id.top_filter_text);
            // The first tab gets the selected background with black text, the second the same
            // background with very dark grey text, and the third the right-edge selected
            // background with its text colour left as is.
            filterTab.SetBackgroundResource(Resource.Drawable.selected_tst_background_image);
            filterTab.SetTextColor(Color.Black);

            //second tab
            TextView rankingsTab = view.FindViewById<TextView>(Resource.Id.top_rankings_text);
            rankingsTab.SetBackgroundResource(Resource.Drawable.selected_tst_background_image);
            rankingsTab.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.very_dark_grey));

            //third tab
			TextView excludedTab = view.FindViewById<TextView>(Resource.Id.top_excluded_text);
            excludedTab.SetBackgroundResource(Resource.Drawable.selected_right_tst_background_image);
        }
	}
}
