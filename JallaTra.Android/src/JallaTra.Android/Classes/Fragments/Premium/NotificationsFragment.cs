/*
 * Shows the notification settings as tabbed pages. The toolbar becomes the activity's action bar
 * with home and title hidden. A ViewPager filled by NotificationsViewPagerAdapter is linked to the
 * TabLayout, and the adapter gets the child fragment manager, so the page fragments belong to this
 * fragment. Resuming reports the screen name to EventLogger.
 */
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using JallaTra.Android.Classes.Fragments.Premium;
using JallaTra.Core.Push;

namespace JallaTra.Android.Classes.Fragments.PushSettings
{
    public class NotificationsFragment : AndroidX.Fragment.App.Fragment
    {
        #region Fragment Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_new_notifications, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var parentActivity = Activity as AndroidX.AppCompat.App.AppCompatActivity;
            parentActivity?.SetSupportActionBar(view.FindViewById<Toolbar>(Resource.Id.toolbar));
            parentActivity.SupportActionBar.SetHomeButtonEnabled(false);
            parentActivity.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            parentActivity.SupportActionBar.SetDisplayShowTitleEnabled(false);

            var viewPager = view.FindViewById<ViewPager>(Resource.Id.view_pager);
            var tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabs);
            var _pagerAdapter = new NotificationsViewPagerAdapter(ChildFragmentManager);

            viewPager.Adapter = _pagerAdapter;
            // SetupWithViewPager builds the tabs from the adapter's page titles and keeps tab and
            // page selection in step in both directions.
            tabLayout.SetupWithViewPager(viewPager);
        }

        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "PushSettingsPage");
        }
        #endregion

    }
}
