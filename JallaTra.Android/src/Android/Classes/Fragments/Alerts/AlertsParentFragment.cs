/*
 * Shows the alerts screen. The view is inflated in OnCreateView, and OnViewCreated wires it up in
 * a fixed order. First the layout's toolbar becomes the host's action bar, with home, up and title
 * hidden. Then an AlertsPagerAdapter is built over a list of the data manager's sports and set on
 * the pager, and only then is the tab strip linked to it. The screen name is logged on every
 * resume.
 */
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using Fragment = AndroidX.Fragment.App.Fragment;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Fragments.Alerts
{
    public class AlertsParentFragment : Fragment
    {
        ViewPager mViewPager;
        TabLayout mSportsTabs;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            return inflater.Inflate(Resource.Layout.alerts_fragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);
            // The as-cast yields null when the host is not an AppCompatActivity. In that case the
            // toolbar setup is skipped, but the pager and tabs are still built.
            var activity = (Activity as AppCompatActivity);
            if (activity != null)
            {
                activity.SetSupportActionBar(view.FindViewById<Toolbar>(Resource.Id.toolbar));
                activity.SupportActionBar.SetHomeButtonEnabled(false);
                activity.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
                activity.SupportActionBar.SetDisplayShowTitleEnabled(false);
			}
			// ChildFragmentManager makes this fragment own the page fragments. ToList takes a
			// snapshot of the sports as they are at view creation.
			var pagerAdapter = new AlertsPagerAdapter(ChildFragmentManager, DataManager.Manager.Sports.ToList());
            mViewPager = view.FindViewById<ViewPager>(Resource.Id.view_pager);
            mSportsTabs = view.FindViewById<TabLayout>(Resource.Id.sport_tabs);
            mViewPager.Adapter = pagerAdapter;

            // This must run after the adapter is assigned, so the tabs can be created from the
            // adapter's pages.
            mSportsTabs.SetupWithViewPager(mViewPager);
        }

        public override void OnResume() {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "AlertsPage");
        }
    }
}
