using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Navigation;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android.Classes.Fragments.MoreTab
{
    public class LHQPurchaseFragment : Fragment
    {
        public const string LHQ_SINGLE_SKU = "com.jallatra.lineuphq.subscription.single";
        public const string LHQ_MULTI_SKU = "com.jallatra.lineuphq.subscription.multi";

        bool isMulti;
        bool isExpress;

        public static LHQPurchaseFragment NewInstance(bool isMulti, bool isExpress)
        {
            return new LHQPurchaseFragment { isMulti = isMulti, isExpress = isExpress };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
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
            view.FindViewById<Button>(Resource.Id.lhq_purchase_buy_button).Click += (sender, args) =>
            {
                EventLogger.Logger.logEvent("lhq_purchase_page_buy_clicked");
                (Activity as MainTabActivity)?.mBillingManager?.MakePurchase(isMulti ? LHQ_MULTI_SKU : LHQ_SINGLE_SKU);
            };
        }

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
