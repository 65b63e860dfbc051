/*
 * Hosts the premium area and decides on every resume whether to show it or send the user to the
 * premium login page. OnViewCreated only installs the toolbar and finds the pager and tab strip.
 * OnResume removes the sports-cards and esports sports from DataManager, shows the bottom
 * navigation, and then branches on the signed-in user and their product access. OnPause removes
 * the same two sports again.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Tabs;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
//using JallaTra.Core.Models.Interfaces;

namespace JallaTra.Android.Classes.Fragments.Premium
{
	public class PremiumParentFragment : AndroidX.Fragment.App.Fragment
	{
		readonly List<ISport> mSports;

		private ViewPager mViewPager;
		private TabLayout mSportsTabs;
		private PremiumPagerAdapter mPagerAdapter;

		#region Fragment Lifecycle

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.fragment_premium_parent, container, false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			var parentActivity = Activity as AndroidX.AppCompat.App.AppCompatActivity;
			parentActivity.SetSupportActionBar(view.FindViewById<Toolbar>(Resource.Id.toolbar));
			parentActivity.SupportActionBar.SetHomeButtonEnabled(false);
			parentActivity.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
			parentActivity.SupportActionBar.SetDisplayShowTitleEnabled(false);

			mViewPager = view.FindViewById<ViewPager>(Resource.Id.view_pager);
			mSportsTabs = view.FindViewById<TabLayout>(Resource.Id.premium_tabs);
		}

		public override void OnResume()
		{
			base.OnResume();

			// These removals run before the Sports list is copied for the pager below.
			DataManager.Manager.removeSport(DataManager.Manager.SPORTS_CARDS_SPORT);
			DataManager.Manager.removeSport(DataManager.Manager.ESPORTS_SPORT);
			var bottomNavigation = Activity.FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation);
			bottomNavigation.Visibility = ViewStates.Visible;
			// The same bundle goes to both navigation branches: the main app's product ids plus a
			// fixed package name.
			var bundle = new Bundle();
			bundle.PutStringArrayList("PRODUCT_IDS", Constants.GetMainAppProductIds());
			bundle.PutString("PACKAGE_NAME", "com.jallatra.rg_lineups");

         // A null user, as LoginFragment leaves it when it opens, routes to the login destination.
         if (DataManager.Manager.thisUser == null)
			{

				AnalyticsManager.Manager.SendEvent("UIActions", "android_premium_upsell_login_page_message_shown");
				Navigation.FindNavController(View).Navigate(Resource.Id.action_premiumparentfragment_to_premiumloginfragment, bundle);
			}

			// If the user can play for the selected site and sport
			else if (DataManager.Manager.checkForProductIdBySiteAndSport((int)DataManager.Manager.PreferredSite.Id, (int)DataManager.Manager.PreferredSport.Id))
			{
				mPagerAdapter = new PremiumPagerAdapter(ChildFragmentManager, DataManager.Manager.Sports.ToList());
				mViewPager.Adapter = mPagerAdapter;
				mSportsTabs.SetupWithViewPager(mViewPager);
			}

			// User has no active memberships
			else
			{
				// Same destination and bundle as the signed-out case; only the analytics event
				// differs.
				AnalyticsManager.Manager.SendEvent("UIActions", "android_premium_upsell_no_access_page_message_shown");
				Navigation.FindNavController(View).Navigate(Resource.Id.action_premiumparentfragment_to_premiumloginfragment, bundle);
			}
		}

		public override void OnPause()
		{
			base.OnPause();

			DataManager.Manager.removeSport(DataManager.Manager.SPORTS_CARDS_SPORT);
			DataManager.Manager.removeSport(DataManager.Manager.ESPORTS_SPORT);
		}

		#endregion

	}
}
