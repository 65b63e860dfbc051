/*
 * Builds the More tab. After inflating the layout, OnViewCreated sets a logo for the dominant
 * sport and wires each row to its target: a navController destination, an activity, an in-app web
 * view, the system subscriptions page or an email chooser. The login row's label and icon depend
 * on whether DataManager holds a user. The three legacy Quickbuild rows go through
 * ShowQuickBuildAlert, which warns before starting QuickbuildActivity and adds an unlock button
 * only when both the LHQ check and hasMainproductBySite fail. Once a fixed cutoff has passed,
 * those rows are hidden.
 */
using System;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using JallaTra.Android.Classes.Utils;
using JallaTra.Core;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using System.Collections.Generic;

using AndroidX.AppCompat.App;
using JallaTra.Core.Push;
using Task = System.Threading.Tasks.Task;

using Android.Gms.Tasks;
using Square.Picasso;
using Xamarin.Essentials;
using AndroidX.Navigation;
using AndroidX.Navigation.Fragment;
using Android.Util;
using Java.Lang;

namespace JallaTra.Android.Classes.Fragments.MoreTab
{
    public class MoreFragment : Fragment
    {

        /// <summary>
        /// Found from the activity's nav host in OnViewCreated, before any row's tap handler can
        /// use it.
        /// </summary>
        AndroidX.Navigation.NavController navController;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_more_2, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            navController = Navigation.FindNavController(this.Activity, Resource.Id.nav_host_fragment);

            ImageView logoView = view.FindViewById<ImageView>(Resource.Id.more_page_logo);

            // The dominant sport's id picks the logo: ids 1 to 5 each have their own drawable, and
            // any other id falls back to the logo used for id 2.
            var sport_id = DataManager.Manager.getDominentSport().Id;

            switch (sport_id)
            {
                case 1:
                    logoView.SetImageResource(Resource.Drawable.ic_DFSAlertsLogo);
                    break;
                case 2:
                    logoView.SetImageResource(Resource.Drawable.MLB_logo);
                    break;
                case 3:
                    logoView.SetImageResource(Resource.Drawable.NBA_logo);
                    break;
                case 4:
                    logoView.SetImageResource(Resource.Drawable.nhl_transparent);
                    break;
                case 5:
                    logoView.SetImageResource(Resource.Drawable.UFC_logo);
                    break;
                default:
                    logoView.SetImageResource(Resource.Drawable.MLB_logo);
                    break;
            }

            TextView special_offers = view.FindViewById<TextView>(Resource.Id.special_offers_button);
            special_offers.Click += delegate
            {
                // Opens a fixed article id in the article web view.
                Utilities.StartArticleWebViewActivity(this.Activity, 3334858);
            };

            TextView podcast_page = view.FindViewById<TextView>(Resource.Id.podcast_page_button);
            podcast_page.Click += delegate
            {

                // Like the other navController rows, this relies on the destination id being
                // reachable from the nav host's graph.
                navController.Navigate(Resource.Id.navigation_more_podcasts);

            };

            var project_page = view.FindViewById<TextView>(Resource.Id.projection_stats_button);
            project_page.Click += delegate
            {
                Bundle bundle = new Bundle();
                bundle.PutLong("SPRT_KEY", DataManager.Manager.PreferredSport.Id);

                navController.Navigate(Resource.Id.navigation_more_projections);

            };


            var lineups_page = view.FindViewById<TextView>(Resource.Id.todays_lineups_button);
            lineups_page.Click += delegate
            {
                navController.Navigate(Resource.Id.navigation_more_lineups);

            };

            // Unlike the navController rows, this row starts LineupsActivity directly.
            TextView lineups_activity_button = view.FindViewById<TextView>(Resource.Id.lineups_button);
            lineups_activity_button.Click += delegate
            {
                var intent = new Intent(this.Activity, typeof(LineupsActivity));
                this.Activity.StartActivity(intent);
            };

            TextView mlb_weather = view.FindViewById<TextView>(Resource.Id.mlb_weather_button);
            mlb_weather.Click += delegate
            {
                Utilities.StartWebViewActivity(this.Activity, "https://www.dfsnews.example/weather/mlb");
            };

            TextView nfl_weather = view.FindViewById<TextView>(Resource.Id.nfl_weather_button);
            nfl_weather.Click += delegate
            {
                Utilities.StartWebViewActivity(this.Activity, "https://www.dfsnews.example/weather/nfl");
            };


            TextView alerts = view.FindViewById<TextView>(Resource.Id.alerts_button);
            alerts.Click += delegate
            {
                navController.Navigate(Resource.Id.navigation_more_alerts);
            };

            var prem_button = view.FindViewById<TextView>(Resource.Id.premium_button);
            prem_button.Click += delegate
            {
                // Opens PremiumUpsellActivity, the same screen that locked home-page cards open.
                var intent = new Intent(this.Activity, typeof(PremiumUpsellActivity));
                this.Activity.StartActivity(intent);
            };
            // Looked up here, but its tap handler is attached further down, after the legacy rows
            // are hidden.
            TextView manage_subscriptions = view.FindViewById<TextView>(Resource.Id.manage_subscriptions_button);

            TextView quickbuild_main_button = view.FindViewById<TextView>(Resource.Id.quickbuild_main_button);
            quickbuild_main_button.Click += delegate
            {
                navController.Navigate(Resource.Id.navigation_more_quickbuild);
            };


            TextView quickbuildlineuppro = view.FindViewById<TextView>(Resource.Id.quickbuild_lineup_pro);
            quickbuildlineuppro.Click += delegate
            {
                navController.Navigate(Resource.Id.navigation_more_lineup_pro);
            };

            TextView lhqButton = view.FindViewById<TextView>(Resource.Id.lhq_root_button);
            lhqButton.Click += delegate
            {
                navController.Navigate(Resource.Id.navigation_more_lhq);
            };

            TextView quickbuild_express_button = view.FindViewById<TextView>(Resource.Id.quickbuild_express_button);
            quickbuild_express_button.Click += delegate
            {
                navController.Navigate(Resource.Id.navigation_more_lhq_express);
            };

            TextView lhq_purchase_button = view.FindViewById<TextView>(Resource.Id.lhq_purchase_button);
            lhq_purchase_button.Click += delegate
            {
                navController.Navigate(Resource.Id.navigation_more_lhq_purchase);
            };

            TextView quickview_button = view.FindViewById<TextView>(Resource.Id.quickview_main_button);
            quickview_button.Click += delegate
            {
                // The three legacy rows pass fixed site ids, and ShowQuickBuildAlert forwards them
                // unchanged to QuickbuildActivity.
                ShowQuickBuildAlert(2);
            };

            TextView quickview_lhqx_button = view.FindViewById<TextView>(Resource.Id.quickview_lhq_button);
            quickview_lhqx_button.Click += delegate
            {
                ShowQuickBuildAlert(20);
            };

            TextView quickbuild_lite_button = view.FindViewById<TextView>(Resource.Id.quickbuild_lite_button);
            quickbuild_lite_button.Click += delegate
            {
                ShowQuickBuildAlert(43);
            };

            // Hide classic and lite on 11/29/2019 for release 1.0.24.
            if (DateTime.Now > DateTime.Parse("2019-11-28"))
            {
                // The check runs against the device clock on each view creation. Each legacy row
                // is hidden together with its header, divider and image, so none of them remain on
                // their own.
                ViewExtensions.SetVisibility(quickbuild_lite_button, ViewStates.Gone);
                ViewExtensions.SetVisibility(quickview_lhqx_button, ViewStates.Gone);
                ViewExtensions.SetVisibility(quickview_button, ViewStates.Gone);

                ViewExtensions.SetVisibility(view.FindViewById<TextView>(Resource.Id.quickbuild_lite_header), ViewStates.Gone);
                ViewExtensions.SetVisibility(view.FindViewById<View>(Resource.Id.quickbuild_lite_divider), ViewStates.Gone);
                ViewExtensions.SetVisibility(view.FindViewById<ImageView>(Resource.Id.quickbuild_lite_image), ViewStates.Gone);

                ViewExtensions.SetVisibility(view.FindViewById<View>(Resource.Id.quickbuild_main_divider), ViewStates.Gone);
                ViewExtensions.SetVisibility(view.FindViewById<ImageView>(Resource.Id.quickview_lhq_image), ViewStates.Gone);

                ViewExtensions.SetVisibility(view.FindViewById<View>(Resource.Id.quickview_lhq_divider), ViewStates.Gone);
                ViewExtensions.SetVisibility(view.FindViewById<ImageView>(Resource.Id.quickview_main_image), ViewStates.Gone);
                ViewExtensions.SetVisibility(view.FindViewById<View>(Resource.Id.quickview_main_divider), ViewStates.Gone);
            }

            manage_subscriptions.Click += delegate
            {
                // The tap is logged first, then the payments page URI goes to whichever app
                // handles ACTION_VIEW for it.
                EventLogger.Logger.logEvent("more_page_manage_subscriptions_clicked", null, null);

                var action = Intent.ActionView;
                var strURI = "https://payments.google.com/payments/u/0/home#subscriptionsAndServices";
                var url = global::Android.Net.Uri.Parse(strURI);

                var intent = new Intent(action, url);
                StartActivity(intent);
            };

            TextView contact = view.FindViewById<TextView>(Resource.Id.contact_button);
            contact.Click += delegate
            {
                var email = new Intent(Intent.ActionSend);
                // The message/rfc822 type limits the chooser to apps that handle email messages.
                email.SetType("message/rfc822");
                email.PutExtra(Intent.ExtraEmail, new string[] { "mobile-support@dfsnews.example" });
                email.PutExtra(Intent.ExtraSubject, "DFS Alerts Android App Help");

                string user_id = "";

                // user_id stays empty when nobody is logged in, so the body then holds only the
                // device token and the device details.
                if (DataManager.Manager.thisUser != null)
                {
                    user_id = "\n\nMy user_id is " + DataManager.Manager.thisUser.data.results.id + "\n\n";
                }
                // The version name is read from the package info of a fixed package name.
                var versionName = this.Activity.PackageManager.GetPackageInfo("com.jallatra.rg_lineups", 0).VersionName;
                // Three lines follow: manufacturer and model, then the Android release, then the
                // app version name. The body reads blank lines, the device token, the optional
                // user id line, then these details.
                var deviceInfo = global::Android.OS.Build.Manufacturer + " " + Build.Model + "\n Android version " + Build.VERSION.Release + "\n App version " + versionName;
                email.PutExtra(Intent.ExtraText, "\n\nMy device token is " + PushManager.Manager.getDeviceToken() + user_id + deviceInfo);

                // Any exception from starting the chooser is caught and ignored.
                try
                {
                    StartActivity(Intent.CreateChooser(email, "Send mail..."));
                }
                catch (System.Exception)
                {

                }
            };
            TextView login = view.FindViewById<TextView>(Resource.Id.login_button);
            login.Click += delegate
            {

                // The row navigates to the login destination in both states, and only its label
                // and icon differ below.
                navController.Navigate(Resource.Id.navigation_more_login);

            };

            var login_image = view.FindViewById<ImageView>(Resource.Id.login_image);

            // Label and icon are set once per view creation, so a login or logout made elsewhere
            // shows here only after the view is recreated.
            if (DataManager.Manager.thisUser != null)
            {
                login.Text = "Logout";
                login_image.SetImageResource(Resource.Drawable.sign_out_list_item);
            }
            else
            {
                login.Text = "Login";
                login_image.SetImageResource(Resource.Drawable.Arrow);
            }

            TextView settings = view.FindViewById<TextView>(Resource.Id.my_settings_button);
            settings.Click += delegate
            {

                navController.Navigate(Resource.Id.navigation_more_mysettings);
            };
        }

        public void ShowQuickBuildAlert(int siteId)
        {
            // Both product checks use the preferred site, not siteId, which is only passed on to
            // QuickbuildActivity.
            bool hasLHQ = DataManager.Manager.hasLHQproductBySite((int)DataManager.Manager.PreferredSite.Id);
            bool hasQBOH = hasMainproductBySite((int)DataManager.Manager.PreferredSite.Id);




            // dialog starts as null and is assigned by Create before Show, so the button delegates
            // that capture it find it set by the time any button can be tapped.
            AlertDialog dialog = null;
            AlertDialog.Builder builder = new AlertDialog.Builder(this.Activity);
            builder.SetTitle("Warning");
            builder.SetMessage("Quickbuild is no longer being supported and will be going away completely at the end of November.\n\nGoing Forward LineupHQ Express will be our method for quickly building lineups on the go.");
            builder.SetNeutralButton("Cancel", delegate {
                dialog.Dismiss();
            });
            builder.SetPositiveButton("Continue to Quickbuild", delegate {
                dialog.Dismiss();

                var intent = new Intent(this.Activity, typeof(QuickbuildActivity));
                intent.PutExtra(QuickbuildActivity.SITE_ID, siteId);
                this.Activity.StartActivity(intent);
            });

            // The unlock button appears only when the user has neither an LHQ product for the
            // preferred site nor any main product on it.
            if ((hasLHQ == false) && (hasQBOH == false) )
            {
                builder.SetNegativeButton("Unlock Access Now", delegate {
                  EventLogger.Logger.logEvent("quickbuild_main_unlock_clicked", null, null);
                  // Replaces the nav host's content with the purchase fragment through a plain
                  // fragment transaction instead of navController. AddToBackStack lets Back return
                  // to the previous screen.
                  LHQPurchaseFragment frag = LHQPurchaseFragment.NewInstance(false, false);
                  FragmentTransaction trans = this.Activity.SupportFragmentManager.BeginTransaction();
                  trans.Replace(Resource.Id.nav_host_fragment, frag);
                  trans.AddToBackStack(null);
                  trans.Commit();
                });
            }
            dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// This Function makes sure that there is access to (atleast) one mains product 
        /// </summary>
        public bool hasMainproductBySite(int site_id) {
            // Returns true at the first sport with a product id for the site. It returns false
            // when no sport matches or the sport list is empty.
            foreach (JallaTra.Core.Models.ISport sport_obj in DataManager.Manager.Sports) {
              bool result = DataManager.Manager.checkForProductIdBySiteAndSport(site_id, (int) sport_obj.Id);
                if (result) {
                  return result;
              }
          }
          return false;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Reports "MorePage" as the current screen each time the fragment resumes, not only on
            // creation.
            EventLogger.Logger.setCurrentScreen(this.Activity, "MorePage");
        }

        private void test()
        {
            // Builds a payload by hand, an "offer" JSON string plus a "message", and passes it
            // straight to SendNotification on a new service instance without going through message
            // delivery.
            IDictionary<string, string> data = new Dictionary<string, string>();
            data.Add("offer", "{\"sport_id\":2,\"post_id\":2990587,\"name\":\"Expert Grind Down Video Update\",\"type\":\"video\",\"app_id\":null,\"url\":\"https://www.dfsnews.example/articles/mlb-grind-down-model-update-thursday-april-18th-2990587\"}");
            data.Add("message", "Expert Grind Down Video Update is now live!");

            MyFirebaseMessagingService testFCM = new MyFirebaseMessagingService();
            testFCM.SendNotification(data);
        }
    }
}
