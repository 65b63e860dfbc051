/*
 * Shows the premium sales page with free-premium offer cards and a purchase button. OnCreate
 * fetches the offer list and picks the group matching the stored "STATE" setting. OnViewCreated
 * then builds the offer cards from that group and wires the buttons, so OnCreate must run first
 * for any offers to show. The buy button sends a user who is not signed in to the login fragment,
 * and otherwise starts a subscription purchase through BillingManager. The bottom navigation bar
 * is hidden on resume and restored on pause, except when the host is PremiumUpsellActivity.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using Android.Widget;
using System.Net.Http;
using AndroidX.Core.Content;
using Fragment = AndroidX.Fragment.App.Fragment;
using Android.App;
using Google.Android.Material.BottomNavigation;
using JallaTra.Android.Billing;
using JallaTra.Core.Models;
using Square.Picasso;
using Exception = System.Exception;
using File = Java.IO.File;

namespace JallaTra.Android.Classes.Fragments.Premium
{
    public class PremiumUpsellFragment : Fragment
    {
        AppCompatActivity mActivity;

        TextView title;
        LinearLayout mFreePremiumParent;
        Button mBuyButton;
        Button mPrivacyButton;
        Button mTermsButton;

        /// <summary>
        /// Set only in OnCreate, when a state offer matches, and read in OnViewCreated.
        /// </summary>
        bool mShowFreePremiumOffer;
        FreePremiumStateObject mFreePremiumStateObject;
        SettingsManager _settingsManager = new SettingsManager();

        BillingManager mBillingManager;

        /// <summary>
        /// Lets the host share its billing manager; when the parameterless constructor is used
        /// instead, OnCreate creates one from the activity.
        /// </summary>
        public PremiumUpsellFragment(BillingManager billingManager)
        {
            mBillingManager = billingManager;
        }

        public PremiumUpsellFragment() {}

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AnalyticsManager.Manager.SendEvent("UIActions",
                "android_premium_upsell_login_page_message_shown", null, null);

            HasOptionsMenu = true;

            if (mBillingManager == null)
            {
                mBillingManager = new BillingManager(Activity as AppCompatActivity);
            }

            // Blocks until the request finishes; GetOffers yields null on an empty body or any
            // exception, which the null-conditional lookup below tolerates.
            var freePremiumRootObject = Task.Run(() => GetOffers()).Result;
            string state = _settingsManager.Read<string>("STATE");
            // With no stored state the offer flag stays false, so no offer cards are built.
            if (state == null)
            {
                return;
            }

            // Takes the first group whose state equals the stored one exactly, in the sorted order
            // GetOffers produces; null if none matches or the list is missing.
            mFreePremiumStateObject = freePremiumRootObject?.stateOffers?.Find(offerLocation => offerLocation.state.Equals(state));

            if (mFreePremiumStateObject != null)
            {
                mShowFreePremiumOffer = true;
            }
        }

        /// <summary>
        /// Inflates one container per offer, in list order, sets its title and description, and
        /// appends a card for each of its sites to that container's inner layout.
        /// </summary>
        private void SetupFreePremiumOffers(FreePremiumStateObject offer)
        {
            foreach (var o in offer.offers)
            {
                var view = LayoutInflater.Inflate(Resource.Layout.free_premium_container, null);
                mFreePremiumParent.AddView(view);

                var title1 = view.FindViewById<TextView>(Resource.Id.include_free_premium_header_title);
                var subTitle1 = view.FindViewById<TextView>(Resource.Id.include_free_premium_header_sub_title);

                title1.Text = o.offerTitle;
                subTitle1.Text = o.offerDescription;

                var linearLayout = view.FindViewById<LinearLayout>(Resource.Id.include_free_premium_element_parent);
                foreach (var offerItem in o.sites)
                {
                    var margins = new LinearLayout.LayoutParams(
                        ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                    // Margins are in pixels, 15 on every side of each card.
                    margins.SetMargins(15, 15, 15, 15);

                    var itemView = LayoutInflater.Inflate(Resource.Layout.free_premium_element, null);

                    itemView.LayoutParameters = margins;

                    var bgGradient = offerItem.bgGradient;
                    var logo = offerItem.imageLink;
                    var urlString = offerItem.offerLink;

                    //add userId to offer url string 
                    if (DataManager.Manager.thisUser != null)
                    {
                        // Appended with '&', so the parameter joins a query string already in the
                        // link; for example, a link ending in "?src=a" becomes
                        // "?src=a&user_id=42". With no signed-in user the link is used as is.
                        urlString = urlString + $"&user_id={DataManager.Manager.thisUser.data.results.id}";
                    }

                    var bg = itemView.FindViewById<ImageView>(Resource.Id.element_content_background);
                    var logoImage = itemView.FindViewById<ImageView>(Resource.Id.element_logo_image);

                    // Picasso loads both images asynchronously, so cards appear before their
                    // images do.
                    Picasso.With(Activity)
                        .Load(bgGradient)
                        .Into(bg);

                    Picasso.With(Activity)
                        .Load(logo)
                        .Into(logoImage);

                    // urlString is declared inside the loop, so each card's handler captures its
                    // own link.
                    itemView.Click += (sender, args) =>
                    {
                        EventLogger.Logger.logEvent("free_premium_offer_clicked");
                        StartWebViewActivity(urlString);
                    };

                    linearLayout.AddView(itemView);
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_premium_upsell, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var activity = Activity as AppCompatActivity;

            var toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.login_upsell_toolbar);
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetHomeButtonEnabled(false);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            activity.SupportActionBar.SetDisplayShowTitleEnabled(false);
            // Must be assigned before SetupFreePremiumOffers, which adds views to it.
            mFreePremiumParent = view.FindViewById<LinearLayout>(Resource.Id.free_premium_include_parent);

            if (mShowFreePremiumOffer)
            {
                SetupFreePremiumOffers(mFreePremiumStateObject);
            }

            mBuyButton = view.FindViewById<Button>(Resource.Id.login_upsell_price);
            mTermsButton = view.FindViewById<Button>(Resource.Id.login_upsell_terms_of_use);
            mPrivacyButton = view.FindViewById<Button>(Resource.Id.login_upsell_privacy_policy);
            mPrivacyButton.Click += delegate
            {
                StartWebViewActivity("https://valberio-misc.s3.amazonaws.com/privacy-policy.html");
            };
            mTermsButton.Click += delegate
            {
                StartWebViewActivity("https://jallatra.com/static/terms");
            };
            // With no signed-in user the tap leads to the login fragment; otherwise the purchase
            // starts right away.
            mBuyButton.Click += (sender, args) =>
            {
                if (DataManager.Manager.thisUser == null)
                {
                    var navController = Navigation.FindNavController(View);
                    navController.Navigate(Resource.Id.fragment_premium_login);
                }
                else
                {
                    buyProduct();
                }
            };
        }

        public override void OnResume() {
            base.OnResume();

            EventLogger.Logger.logEvent("premium_page_sales_view_shown");

            // Only the in-app host has the bottom bar to hide; OnPause makes the same check before
            // restoring it.
            if (Activity is PremiumUpsellActivity)
            {
                EventLogger.Logger.setCurrentScreen(Activity, "StandalonePremiumSalesPage");
            }
            else {
                Activity.FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation).Visibility = ViewStates.Gone;
                EventLogger.Logger.setCurrentScreen(Activity, "PremiumSalesPage");
            }
            // Resets the buy button label on each resume to fixed text.
            SetPrices();
        }

        public override void OnPause() {
            base.OnPause();

            if (!(Activity is PremiumUpsellActivity))
                Activity.FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation).Visibility = ViewStates.Visible;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.menu_close, menu);
        }

        public override Boolean OnOptionsItemSelected(IMenuItem item)
        {
            // Closing navigates forward to the login fragment rather than popping the back stack.
            if (item.ItemId == Resource.Id.close_action)
            {
                var navController = Navigation.FindNavController(View);
                navController.Navigate(Resource.Id.fragment_premium_login);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public void StartWebViewActivity(string url)
        {
            var intent = new Intent(Activity, typeof(WebViewActivity));
            // NewTask starts the web view in its own task.
            intent.SetFlags(ActivityFlags.NewTask);
            intent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);
            StartActivity(intent);
        }

        public void buyProduct()
        {
            // Always buys the one product id below, through the manager set up in the constructor
            // or OnCreate.
            mBillingManager.MakePurchase("com.jallatra.corefour.subscription.duration1month");
        }

        private void SetPrices()
        {
            mBuyButton.Text = $"GET ACCESS NOW";
        }

        /// <summary>
        /// Static, so one settings object is shared by all instances of the fragment.
        /// </summary>
        private static Newtonsoft.Json.JsonSerializerSettings DefaultSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Any non-empty body is deserialized whatever the status code; a body that does not parse,
        /// or has no stateOffers list, throws inside the try and ends in the catch.
        /// </summary>
        public async Task<FreePremiumRootObject> GetOffers()
        {
            string url = "https://api.jallatra.com/free-premium-offers";
            using (var httpClient = new HttpClient())
            {
                try
                {
                    var response = await httpClient.GetAsync(url);
                    var result = await response.Content.ReadAsStringAsync();
                    global::Android.Util.Log.Debug(Class.SimpleName, $"result = {result}");
                    if (!string.IsNullOrEmpty(result))
                    {
                        var products = Newtonsoft.Json.JsonConvert.DeserializeObject<FreePremiumRootObject>(result,
                            DefaultSerializerSettings);
                        // Sorted by state name, which decides which group Find returns when
                        // several share a state.
                        products.stateOffers = products.stateOffers.OrderBy(a => a.state).ToList();
                        return products;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception e)
                {
                    // Logs the stack trace followed by the message to Crashlytics, then to the
                    // console, and returns null, as with an empty body.
                    Crashlytics.Crashlytics.LogException(new Java.Lang.Throwable(Logging.GetStackTrace(e, Class.SimpleName) + e.Message));
                    Console.WriteLine("exception = " + e);
                    return null;
                }
            }
        }
    }
}
