/*
 * Purchase page for a LineupHQ subscription. A logged-out user sees only a button that navigates
 * to login; a logged-in user sees a buy button that logs an event and asks the activity's
 * BillingManager to buy the single or multi product for the preferred site.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Navigation;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android.Classes.Fragments.MoreTab
{
    public class LHQPurchaseFragment : Fragment
    {
        bool isMulti;
        bool isExpress;

        public static LHQPurchaseFragment NewInstance(bool isMulti, bool isExpress)
        {
            return new LHQPurchaseFragment { isMulti = isMulti, isExpress = isExpress };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When Arguments are present, IS_MULTI_KEY overrides the isMulti value NewInstance
            // set; a missing key reads as false.
            if (Arguments != null)
            {
                isMulti = Arguments.GetBoolean("IS_MULTI_KEY");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_lhq_purchase, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            view.FindViewById<Button>(Resource.Id.lhq_purchase_login_button).Click += (sender, args) =>
            {
                Navigation.FindNavController(view).Navigate(Resource.Id.action_global_loginFrag);
            };
            // Does nothing when the host is not MainTabActivity or has no billing manager.
            view.FindViewById<Button>(Resource.Id.lhq_purchase_buy_button).Click += (sender, args) =>
            {
                EventLogger.Logger.logEvent("lhq_purchase_page_buy_clicked");
                // The chosen site's LineupHQ product as DataManager names it: com.jallatra.lhqfanduel… (one lineup), com.jallatra.qblhqfanduelmulti… (multiple).
                string site = DataManager.Manager.PreferredSite.Name.ToLower();
                (Activity as MainTabActivity)?.mBillingManager?.MakePurchase(isMulti ? "com.jallatra.qblhq" + site + "multi.subscription.duration1month" : "com.jallatra.lhq" + site + ".subscription.duration1month");
            };
        }

        /// <summary>
        /// Runs on every resume, so coming back from the login screen with a user now set swaps the
        /// login button for the buy button.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "LHQPurchasePage");
            // A logged in user buys; a user without an account logs in first.
            bool loggedIn = DataManager.Manager.thisUser != null;
            View.FindViewById<Button>(Resource.Id.lhq_purchase_login_button).Visibility = loggedIn ? ViewStates.Gone : ViewStates.Visible;
            View.FindViewById<Button>(Resource.Id.lhq_purchase_buy_button).Visibility = loggedIn ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
