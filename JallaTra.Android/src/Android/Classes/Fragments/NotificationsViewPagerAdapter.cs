/*
 * Supplies the three tabs of the notification settings pager: two push-topic lists loaded from
 * different endpoints, with a content alerts list in the middle, each tab with a fixed title. It
 * also logs an analytics event when the middle tab becomes the selected page.
 */
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Fragment.App;
using Java.Lang;
using JallaTra.Android.Classes.Fragments.PushSettings;

namespace JallaTra.Android
{
    public class NotificationsViewPagerAdapter : FragmentPagerAdapter
    {
        int mLastPosition = -1;

        public NotificationsViewPagerAdapter(FragmentManager fm) : base(fm) { }

        public override int Count => 3;

        public override Fragment GetItem(int position) {
            Fragment fragment = null;
            switch (position) {
                case 0:
                    // Each topic tab is a PushTopicsFragment created with the URL it downloads its
                    // categories from.
                    fragment = PushTopicsFragment.NewInstance("https://api.alerts.example/pushcategorytopics");
                    Log.Debug(Class.SimpleName, "adding PushTopicsFragment to viewpager");
                    return fragment;
                case 1:
                    fragment = new ContentAlertsFragment();
                    Log.Debug(Class.SimpleName, "This will be content notifications");
                    return fragment;
                case 2:
                    fragment = PushTopicsFragment.NewInstance("https://api.alerts.example/pushlocationtopics");
                    Log.Debug(Class.SimpleName, "This will be location notifications");
                    return fragment;
                default:
                    return fragment;
            }
        }

        public override ICharSequence GetPageTitleFormatted(int position) {
            string newTitle = null;

            switch (position) {
                case 0:
                    newTitle = "News Alerts";
                    break;
                case 1:
                    newTitle = "Content Alerts";
                    break;
                case 2:
                    newTitle = "Location Alerts";
                    break;
            }

            return new String(newTitle);
        }

        /// <summary>
        /// The pager calls this repeatedly for the same page, so mLastPosition limits the event to
        /// once per switch, and its starting value of -1 makes the first call always count.
        /// Returning to tab 1 from tab 0 logs the event again.
        /// </summary>
        public override void SetPrimaryItem(ViewGroup container, int position, Object @object) {
            base.SetPrimaryItem(container, position, @object);

            if (mLastPosition == position) {
                return;
            }

            mLastPosition = position;


            if (position == 1) {
                EventLogger.Logger.logEvent("push_settings_content_alerts_clicked", null, null);
            }
        }
    }
}
