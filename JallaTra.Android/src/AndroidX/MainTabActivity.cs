/*
 * Hosts the app's bottom-tab shell over a navigation host fragment and runs startup work. On
 * create it sets up Firebase, billing and notification channels, asks for location permission, and
 * logs in in the background with stored credentials. It also subscribes to news pushes, configures
 * the rating prompt and checks for a forced update. The same intent-extra routing runs in OnCreate
 * for a fresh launch and in OnNewIntent for a SingleTop relaunch, choosing a tab, a web view or a
 * sport. Location flows from the permission request through the fused last location and geocoding
 * into a stored "STATE" setting and a per-state push topic. State is shared through
 * SettingsManager keys and the DataManager.Manager singleton (thisUser, PreferredSport, main).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Firebase;
using AndroidX.Navigation;
using AndroidX.Navigation.UI;
using Google.Android.Material.BottomNavigation;
using Android.Provider;
using Android.Webkit;
using AuditApp.Android;
using Android.Gms.Location;
using Newtonsoft.Json;
using JallaTra.Android.Billing;
using JallaTra.Core.Push;
using Square.Picasso;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using JallaTra.Android.Classes.Utils;

namespace JallaTra.Android
{
/// <summary>
/// Main activity.
/// </summary>
    [Activity(
        Icon = "@mipmap/icon", 
        ScreenOrientation = ScreenOrientation.Portrait, 
        Theme = "@style/Theme.AppBase", 
        WindowSoftInputMode = global::Android.Views.SoftInput.AdjustPan, 
        LaunchMode = LaunchMode.SingleTop)]
    public partial class MainTabActivity : AndroidX.AppCompat.App.AppCompatActivity {

        public static int OLD_FILE_CHOOSER_CALLED = 1;
        public static int FILE_CHOOSER_CALLED = 2;

        /// <summary>
        /// Channel id for the Firebase message channel that CreateNotificationChannel registers on
        /// API 26 and later.
        /// </summary>
        internal static readonly string CHANNEL_ID = "my_notification_channel";
        public static readonly string GROUP_ID = "my_group_channel";
        internal static readonly int NOTIFICATION_ID = 100;
        /// <summary>
        /// Request code passed to RequestPermissions; OnRequestPermissionsResult ignores any result
        /// that carries a different code.
        /// </summary>
        public static readonly int MY_PERMISSIONS_REQUEST_LOCATION = 99;

        /// <summary>
        /// Intent-extra keys for launch routing. For LHQ_KEY and CVR_KEY only their presence
        /// matters. PROJECTIONS_KEY carries a sport id that is read with GetLong.
        /// </summary>
        public static readonly string LHQ_KEY = "LHQ_KEY";
        public static readonly string PROJECTIONS_KEY = "PROJECTIONS_KEY";
        public static readonly string CVR_KEY = "CVR_KEY";
        public static readonly string VEGAS_KEY = "VEGAS_KEY";

        /// <summary>
        /// Camel-case names apply both to the login request body and to parsing the login response
        /// into UserObject.
        /// </summary>
        private static Newtonsoft.Json.JsonSerializerSettings DefaultSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Assigned in OnCreate. GetLastLocationFromDevice dereferences it, so any location lookup
        /// must happen after OnCreate.
        /// </summary>
        private FusedLocationProviderClient fusedLocationProviderClient;
        
        public Google.Android.Material.BottomNavigation.BottomNavigationView bottomNavigation;
        /// <summary>
        /// Created in OnCreate only when still null, so an instance set from outside before
        /// OnCreate is kept.
        /// </summary>
        public JallaTra.Android.Billing.BillingManager mBillingManager { get; set; }

        public ShowAdsObject showAds;
        public int previousPage;
        
        /// <summary>
        /// Views of the full-screen ad overlay, looked up in OnCreate. mAdLayout is the container
        /// that gets shown or hidden, and mFullPageAd holds the image.
        /// </summary>
        private FrameLayout mAdLayout;
        private ImageView mFullPageAd;
        private Button mExitButton;
        /// <summary>
        /// Remembers the handler attached to mFullPageAd so ShowFullScreenAd can detach it before
        /// attaching a new one. This keeps one tap from running several banners' actions.
        /// </summary>
        private EventHandler mFullPageAdClick;

        /// <summary>
        /// Backing store for the keys "STATE", "LOCATIONUNSUB", "USERNAME", "PASSWORD",
        /// "HAS_SUBBED_NEWS_ALERT" and push-topic identifiers.
        /// </summary>
        protected readonly ISettingsManager SettingsManager = new JallaTra.Android.SettingsManager();

        /// <summary>
        /// With LaunchMode SingleTop, a notification tap on a running activity arrives here instead
        /// of in OnCreate. Every extra is checked in turn, and each Navigate call replaces the
        /// previous destination. For example, if LHQ_KEY and CVR_KEY are both present, the screen
        /// ends on superPassFragment. After the scan, audio wins over marketing, and marketing wins
        /// over projections.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            bool isAudio = false;
            bool isMarketing = false;
            bool isProjections = false;
            long marketing_sport = 0;
            string url="";

            if (intent != null)
            {
                Bundle bundle = intent.Extras;

                if (bundle != null && bundle.ContainsKey("isAudio"))
                {
                    isAudio = true;
                    global::Android.Util.Log.Debug(Class.SimpleName, "activity started from notification");
                }

                //if it is called from push notification
                if (bundle != null && bundle.ContainsKey("isMarketing"))
                {
                    isMarketing = true;
                    url = bundle.GetString("url");

                }
                // Unlike the same check in OnCreate, this one navigates to lhqFragment right away.
                if (bundle != null && bundle.ContainsKey(LHQ_KEY))
                {
                    Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.lhqFragment);
                }

                if (bundle != null && bundle.ContainsKey(PROJECTIONS_KEY))
                {
                    // GetLong returns 0 when the value is not a long, so marketing_sport then
                    // looks up sport 0.
                    marketing_sport = bundle.GetLong(PROJECTIONS_KEY);
                    DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(marketing_sport);
                    isProjections = true;
                    Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.toolsFragment);
                }
                if (bundle != null && bundle.ContainsKey(CVR_KEY))
                {
                    Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.superPassFragment);
                }
            }

            // Only one of these branches runs. A marketing extra opens the web view even when
            // PROJECTIONS_KEY already navigated above; projections navigation is repeated only
            // when neither audio nor marketing is set.
            if (isAudio)
            {
                Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.podcastFragment);
            }
            else if (isMarketing){
                StartWebViewActivity(url);
            } else if (isProjections) {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(marketing_sport);
                Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.toolsFragment);
            }

        }

        /// <summary>
        /// Notification channels exist only from API 26 (Oreo), so older devices return at once.
        /// The channel has low importance and no vibration or badge, which suits persistent podcast
        /// playback controls.
        /// </summary>
        void CreateAudioNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            var channel = new NotificationChannel("audio_notification_channel",
                ApplicationContext?.Resources?.GetString(Resource.String.channel_name),
                NotificationImportance.Low) {
                Description = "Playback controls for podcasts"
            };

            channel.EnableVibration(false);
            channel.SetShowBadge(false);

            var notificationManager = (NotificationManager) GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            // The visible channel name comes from the title_settings string. The ?. chain yields
            // null if ApplicationContext or Resources is null.
            var channel = new NotificationChannel(CHANNEL_ID,
                ApplicationContext?.Resources?.GetString(Resource.String.title_settings),
                NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };

            channel.Group = GROUP_ID;

            var group = new NotificationChannelGroup(GROUP_ID, channel.Group);

            var notificationManager = (NotificationManager) GetSystemService(NotificationService);

            // The group is registered before the channel that references it through channel.Group.
            notificationManager.CreateNotificationChannelGroup(group);
            notificationManager.CreateNotificationChannel(channel);
        }

        /// <summary>
        /// Returns true only when fine location is already granted. Otherwise it starts an
        /// asynchronous request and returns false, and the answer arrives later in
        /// OnRequestPermissionsResult. The rationale dialog appears only when Android reports that
        /// a rationale should be shown; otherwise the system prompt is requested directly.
        /// </summary>
        public bool CheckLocationPermission()
        {
            if (ContextCompat.CheckSelfPermission(this, global::Android.Manifest.Permission.AccessFineLocation) != (int)Permission.Granted)
            {
                // Should we show an explanation?
                if (ActivityCompat.ShouldShowRequestPermissionRationale(this, global::Android.Manifest.Permission.AccessFineLocation))
                {
                    // Show an explanation to the user *asynchronously* -- don't block
                    // this thread waiting for the user's response! After the user
                    // sees the explanation, try again to request the permission.

                    new AlertDialog.Builder(this).SetTitle("Allow JallaTra to access this device's location?")
                        .SetMessage(
                            "We use this data to subscribe you to push notifications relevant to your location. Your location will only be used once.")
                        .SetPositiveButton("OK", (sender, args) => {
                            ActivityCompat.RequestPermissions(this,
                                new[] {global::Android.Manifest.Permission.AccessFineLocation},
                                MY_PERMISSIONS_REQUEST_LOCATION);
                        }).Create().Show();
                }
                else
                {
                    ActivityCompat.RequestPermissions(this, new[] {global::Android.Manifest.Permission.AccessFineLocation},
                        MY_PERMISSIONS_REQUEST_LOCATION);
                }

                return false;
            }

            return true;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // The length check comes first, so an empty result, as from a cancelled request,
            // returns before grantResults[0] is read. Only the first permission's result is
            // considered.
            if (requestCode != MY_PERMISSIONS_REQUEST_LOCATION || permissions.Length <= 0 ||
                grantResults[0] != global::Android.Content.PM.Permission.Granted)
                return;

            if (ContextCompat.CheckSelfPermission(this, global::Android.Manifest.Permission.AccessFineLocation) == (int)Permission.Granted)
            {
                // The returned task is not awaited, so this callback returns while the location
                // lookup and geocoding continue.
                GetLastLocationFromDevice();
            }
            else
            {
               Toast.MakeText(this,
                    "Location permissions denied. Go to notification settings to manually subscribe to location push alerts.",
                    ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Returns true only for ConnectionResult.Success. A user-resolvable error is logged with
        /// its description, but no resolution dialog is shown; any other error returns false
        /// silently.
        /// </summary>
        bool IsGooglePlayServicesInstalled()
        {
            var queryResult = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);

            if (queryResult == ConnectionResult.Success)
            {
                global::Android.Util.Log.Info("MainActivity", "Google Play Services is installed on this device.");
                return true;
            }

            if (GoogleApiAvailability.Instance.IsUserResolvableError(queryResult))
            {
                var errorString = GoogleApiAvailability.Instance.GetErrorString(queryResult);
                global::Android.Util.Log.Error("MainTabActivity", "There is a problem with Google Play Services on this device: {0} - {1}",
                    queryResult, errorString);
            }

            return false;
        }

        /// <summary>
        /// Gets the cached last location, turns it into a state code off the UI thread, and stores
        /// it under "STATE". It then subscribes to that state's push topic unless the user opted
        /// out. A null location, meaning none cached, shows a toast and stores nothing, so
        /// GetLocation will try again on the next resume.
        /// </summary>
        async Task GetLastLocationFromDevice()
        {
            var location = await fusedLocationProviderClient.GetLastLocationAsync();

            if (location == null)
            {
                Toast.MakeText(this,
                    "Location data not available. Go to notification settings to manually subscribe to location push alerts.",
                    ToastLength.Long).Show();
            }
            else
            {
                // Geocoder.GetFromLocation blocks on I/O, so it runs on the thread pool and the
                // await resumes afterwards.
                var state = await Task.Run(() => GetState(location.Latitude, location.Longitude));
                if (state == null) return;
                // "STATE" is written before the opt-out check, so GetLocation stops retrying even
                // for users who unsubscribed.
                SettingsManager.Write("STATE", state);

                // A missing setting reads as false or null, and both fall through to subscribe;
                // only a stored true stops it.
                bool? read_location_sub = SettingsManager.Read<bool>("LOCATIONUNSUB");

                if (read_location_sub is true) return;

                subscribeToLocationPush(state);
            }
        }

        /// <summary>
        /// Returns null when geocoding throws an IOException or finds no address. Otherwise it
        /// takes the first address's AdminArea, maps it through GetStateAbreviation, and lowercases
        /// the result.
        /// </summary>
        string GetState(double latitude, double longitude)
        {
            var geocoder = new Geocoder(this, Java.Util.Locale.Default);

            IList<Address> states = new List<Address>();

            try
            {
                states = geocoder.GetFromLocation(latitude, longitude, 1);
            }
            catch (Java.IO.IOException)
            {
                return null;
            }

            if (states == null || states.Count == 0)
                return null;

            return SharedQB.LocationUtils.GetStateAbreviation(states[0].AdminArea).ToString().ToLower();
        }

        /// <summary>
        /// Builds a topic named after the state; for state "tx" the identifier is
        /// "alerts-rg-location-tx" and the title is "Location tx". It returns early when there is
        /// no push manager or registered device, or when a subscription for that topic already
        /// exists.
        /// </summary>
        void subscribeToLocationPush(string state)
        {
            PushTopic location_push;
            var identifier = "alerts-rg-location-" + state.ToLower();

            var pushManager = PushManager.Manager;

            if (pushManager == null || pushManager.getPushDevice() == null)
                return;

            location_push = new PushTopic(identifier, "Location " + state);

            // If a subscription has already been discovered, return
            if (pushManager.GetSubscriptionForTopic(location_push) != null)
                return;

            // The background login may not have finished yet, so thisUser can be null and the
            // subscription is made without a user id.
            string userId = null;
            if (DataManager.Manager.thisUser != null)
            {
                userId = DataManager.Manager.thisUser.data.results.id.ToString();
            }
            // The continuation runs on a thread-pool thread and stores the boolean outcome under
            // the topic identifier. If the task faulted, task.Result throws inside the
            // continuation and nothing is written.
            pushManager.SubscribeToTopic(location_push.Identifier, userId, null)
            .ContinueWith(task => {
                bool success = task.Result;

                var isSubscribed = SettingsManager.Read<bool?>(location_push.Identifier);
                SettingsManager.Write(location_push.Identifier, success);
                isSubscribed = SettingsManager.Read<bool?>(location_push.Identifier);
            });
        }

        /// <summary>
        /// NewTask lets the same call work when started from a non-activity context. The URL
        /// travels under the WebView Url data key that WebViewActivity reads.
        /// </summary>
        public void StartWebViewActivity(string url)
        {
            Intent intent = new Intent(this, typeof(WebViewActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            intent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);
            StartActivity(intent);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] global::Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// SetContentView must run before the FindViewById and FindNavController calls below,
        /// because they look up views in activity_main_tab.
        /// </summary>
        protected override void OnCreate(Bundle b)
        {
            base.OnCreate(b);

            FirebaseApp.InitializeApp(this);
            SetContentView(Resource.Layout.activity_main_tab);
            if(mBillingManager==null)
                mBillingManager = new BillingManager(this);
            // Debug-only dump of launch extras. Bundle.GetString returns null for values that are
            // not strings, such as the long under PROJECTIONS_KEY.
            if(Intent.Extras!=null)
            foreach (var key in Intent.Extras.KeySet())
            {
                var value = Intent.Extras.GetString(key);
                Log.Debug("Main", "Key: {0} Value: {1}", key, value);
            }
            fusedLocationProviderClient = LocationServices.GetFusedLocationProviderClient(this);

            // The fused location provider depends on Play Services, so the permission is requested
            // only when those services are available.
            if (IsGooglePlayServicesInstalled())
            {
                CheckLocationPermission();
            }

            CreateNotificationChannel();
            CreateAudioNotificationChannel();
            checkShowAds();
            // Credentials are written only by a successful login, so both values exist only after
            // an earlier successful sign-in.
            var username = SettingsManager.Read<string>("USERNAME");
            var password = SettingsManager.Read<string>("PASSWORD");
            if(username != null && password != null)
            {
                // The async login task is neither awaited nor observed; its result only shows up
                // through DataManager.Manager.thisUser.
                ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                {
                    login(username, password);
                }));
            }
            bottomNavigation = FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation);
            mAdLayout = FindViewById<FrameLayout>(Resource.Id.full_screen_ad);
            mExitButton = FindViewById<Button>(Resource.Id.exit_button);
            mFullPageAd = FindViewById<ImageView>(Resource.Id.full_page_banner);

            // The close button only hides the overlay container. The image and its click handler
            // stay attached until the next ShowFullScreenAd replaces them.
            mExitButton.Click += delegate
            {
                mAdLayout.SetVisibility(ViewStates.Gone);
            };

            var navController = Navigation.FindNavController(this, Resource.Id.nav_host_fragment);
            // Ties the bottom navigation menu to the nav graph, so selecting a tab navigates and
            // the selected item follows the current destination.
            NavigationUI.SetupWithNavController(bottomNavigation, navController);

            //Check push intent
            var intent = Intent;
            // Same routing as OnNewIntent, but LHQ_KEY performs no navigation on a fresh launch.
            bool isAudio = false;
            bool isMarketing = false;
            bool isProjections = false;
            long marketing_sport = 0;
            string url = "";
            if (intent != null)
            {
                Bundle bundle = intent.Extras;

                if (bundle != null && bundle.ContainsKey("isAudio"))
                {
                    isAudio = true;
                    global::Android.Util.Log.Debug(Class.SimpleName, "activity started from notification");
                }

                //if it is called from push notification
                if (bundle != null && bundle.ContainsKey("isMarketing"))
                {
                    isMarketing = true;
                    url = bundle.GetString("url");
                    
                }
                if (bundle != null && bundle.ContainsKey(LHQ_KEY))
                {                   
                }
                if (bundle != null && bundle.ContainsKey(PROJECTIONS_KEY))
                {
                    marketing_sport = bundle.GetLong(PROJECTIONS_KEY);
                    DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(marketing_sport);
                    isProjections = true;
                    Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.toolsFragment);
                }
                if (bundle != null && bundle.ContainsKey(CVR_KEY))
                {                   
                    Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.superPassFragment);
                }
            }

            if (isAudio)
            {
                Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.podcastFragment);
            }
            else if (isMarketing)
            {
                StartWebViewActivity(url);
            }
            else if (isProjections) {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(marketing_sport);
                Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.toolsFragment);
            }

            // Runs once per install at most, guarded by a stored flag inside newsSubscribe.
            newsSubscribe();

            // All prompt settings are assigned before Run(this) is called: no waiting time, five
            // uses, and a thirty-day delay after "Remind me Later".
            AndroidPlaystoreAudit.Instance.TimeUntilPrompt = new TimeSpan(0, 0, 0, 0);
            AndroidPlaystoreAudit.Instance.UsesUntilPrompt = 5;
            AndroidPlaystoreAudit.Instance.RemindLaterTimeToWait = new TimeSpan(30, 0, 0, 0);
            AndroidPlaystoreAudit.Instance.PromptTitle =
                "If you enjoy using JallaTra would you mind taking 30 seconds to rate it?";
            AndroidPlaystoreAudit.Instance.RemindLaterButtonText = "Remind me Later";
            AndroidPlaystoreAudit.Instance.DontRemindButtonText = "No Thanks";
            AndroidPlaystoreAudit.Instance.ReviewAppStoreButtonText = "Rate JallaTra";
            // A new lambda is attached to the singleton's event on every OnCreate, so recreated
            // activities each add a handler.
            AndroidPlaystoreAudit.Instance.AppStoreNotFound += new EventHandler((object sender, EventArgs e) => {
                Toast.MakeText(this, "Cannot find appstore", ToastLength.Long).Show();
            });
            AndroidPlaystoreAudit.Instance.Run(this);

            // Runs on the UI thread, and getTargetVersionData is called twice inside it.
            promptUpdate();
            // Publishes this activity on the DataManager singleton so code elsewhere can reach it,
            // for example to call ShowFullScreenAd.
            DataManager.Manager.main = this;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every resume. GetLocation does nothing until permission is granted, and
            // stops once a state has been stored.
            GetLocation();
        }

        public bool IsNetworkAvailable()
        {
            var connectivityManager = (ConnectivityManager) GetSystemService(ConnectivityService);
            var activeNetworkInfo = connectivityManager.ActiveNetworkInfo;

            // ActiveNetworkInfo is null when there is no default network, which counts as offline.
            return !(activeNetworkInfo is null) && activeNetworkInfo.IsConnected;
        }

        /// <summary>
        /// Shows the update dialog only when the installed version is lower than the target and the
        /// target data asks to force. System.Version compares each part as a number, so "3.2.0" is
        /// lower than "3.10.0". Both strings must parse as two to four dotted integers, otherwise
        /// the constructor throws.
        /// </summary>
        void promptUpdate()
        {
            if (!IsNetworkAvailable())
            {
                return;
            }
            var version = PackageManager.GetPackageInfo("com.jallatra.rg_lineups", 0).VersionName;
            var target = getTargetVersion(getTargetVersionData());
            var force = shouldForceUpdate(getTargetVersionData());

            Version currentVersion = new Version(version);
            Version targetVersion = new Version(target);
            // When no version JSON is available, getTargetVersionData returns this app's own
            // version as the target. The comparison is then equal and no dialog appears.
            if (currentVersion < targetVersion & force)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                AlertDialog alert = builder.Create();
                alert.SetTitle("Your app apears to be out of date. Go to the Play Store to update!");
                alert.SetButton("OK", (c, ev) => { deeplinkToPlayStore(); });
                alert.SetButton2("NOT NOW", (c, ev) => { alert.Dismiss(); });
                alert.Show();
            }
        }

        /// <summary>
        /// Tries the market: scheme first. If no activity handles it, Android throws
        /// ActivityNotFoundException, and the web listing URL is opened instead.
        /// </summary>
        void deeplinkToPlayStore()
        {
            var appPackageName = "com.jallatra.rg_lineups";
            try
            {
                Intent intent = new Intent(Intent.ActionView,
                    global::Android.Net.Uri.Parse("market://details?id=" + appPackageName));
                intent.AddFlags(ActivityFlags.NewTask);
                this.StartActivity(intent);
            }
            catch (global::Android.Content.ActivityNotFoundException)
            {
                Intent intent = new Intent(Intent.ActionView,
                    global::Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + appPackageName));
                intent.AddFlags(ActivityFlags.NewTask);
                this.StartActivity(intent);
            }
        }

        /// <summary>
        /// Fetches the target version JSON through UpdateData.GetJson. A null response yields
        /// forceUpdate true, with currentVersion set to the installed version name. Otherwise the
        /// JSON replaces the default instance.
        /// </summary>
        UpdateData getTargetVersionData()
        {
            UpdateData updateData = new UpdateData();
            string versionJSON = updateData.GetJson();
            if (versionJSON == null)
            {
                updateData.forceUpdate = true;
                updateData.currentVersion = PackageManager.GetPackageInfo(
                    Application.PackageName, 0).VersionName;
                return updateData;
            }

            updateData = JsonConvert.DeserializeObject<UpdateData>(versionJSON);

            return updateData;
        }

        /// <summary>
        /// Reads the forceUpdate flag from the target data.
        /// </summary>
        bool shouldForceUpdate(UpdateData updateData)
        {
            return updateData.forceUpdate;
        }

        /// <summary>
        /// The target data's currentVersion is the version the installed app is compared against.
        /// </summary>
        string getTargetVersion(UpdateData updateData)
        {
            return updateData.currentVersion;
        }

        /// <summary>
        /// Subscribes to the "marketing" topic at most once, guarded by "HAS_SUBBED_NEWS_ALERT". It
        /// does nothing when there is no push manager or registered device, and it leaves the flag
        /// unset in that case, so a later call can still try.
        /// </summary>
        public void newsSubscribe()
        {
            PushTopic news;

            var pushManager = PushManager.Manager;


            if (pushManager == null || pushManager.getPushDevice() == null)
                return;

            var hasSubbedNewAlert = SettingsManager.Read<bool?>("HAS_SUBBED_NEWS_ALERT");

            // The lifted ! yields null for a missing flag, which ?? turns into true; false also
            // gives true, and only a stored true skips. For example, first launch gives null, so
            // it subscribes.
            if (!hasSubbedNewAlert ?? true)
            {
                // The flag is set before the outcome is known, so a failed subscription is not
                // retried by this method.
                SettingsManager.Write("HAS_SUBBED_NEWS_ALERT", true);  
                news = new PushTopic("marketing", "JallaTra News");
                String action = pushManager.GetSubscriptionForTopic(news) != null ? "Unsubscribing from" : "Subscribing to";

                String.Format("{0} {1}", action, news.Title);

                string userId = null;
                if (DataManager.Manager.thisUser != null)
                {
                    userId = DataManager.Manager.thisUser.data.results.id.ToString();
                }
                // As with location push, the result is stored under the topic identifier once the
                // task completes.
                pushManager.SubscribeToTopic(news.Identifier, userId, null)
                .ContinueWith(task => {
                    bool success = task.Result;

                    var isSubscribed = SettingsManager.Read<bool?>(news.Identifier);
                    SettingsManager.Write(news.Identifier, success);
                    isSubscribed = SettingsManager.Read<bool?>(news.Identifier);
                });
            }

        }

        /// <summary>
        /// May be called from any thread; the view work is posted to the UI thread. Each call swaps
        /// in a single click handler for this banner and starts an asynchronous Picasso load of the
        /// image. It then shows the overlay.
        /// </summary>
        public void ShowFullScreenAd(string url, AdBanner show_banner)
        {
            RunOnUiThread(() =>
            {

                mFullPageAd.SetVisibility(ViewStates.Visible);
                if (mFullPageAdClick != null)
                    mFullPageAd.Click -= mFullPageAdClick;
                mFullPageAdClick = delegate {
                    // The destination string picks the action. "article" prefers post_id, which
                    // must parse as a long, and falls back to the url. Any unrecognized
                    // destination opens the url if it is not empty. Every tap then hides the
                    // overlay.
                    if (show_banner.destination.Equals("webview"))
                    {
                        Utilities.StartWebViewActivity(this, show_banner.url);
                    }
                    else if (show_banner.destination.Equals("premium"))
                    {
                        Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.superPassFragment);
                    }
                    else if (show_banner.destination.Equals("lhqx"))
                    {
                        Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.lhqFragment);
                    }
                    else if (show_banner.destination.Equals("podcast"))
                    {
                        Navigation.FindNavController(this, Resource.Id.nav_host_fragment).Navigate(Resource.Id.podcastFragment);
                    }
                    else if (show_banner.destination.Equals("article"))
                    {
                        if (show_banner.post_id != null)
                        {
                            Utilities.StartArticleWebViewActivity(this, long.Parse(show_banner.post_id));
                        }
                        else if (show_banner.url != null && !show_banner.url.Equals(""))
                        {
                            Utilities.StartWebViewActivity(this, show_banner.url);
                        }
                    }
                    else if (show_banner.url != null && !show_banner.url.Equals(""))
                    {
                        Utilities.StartWebViewActivity(this, show_banner.url);
                    }
                    mAdLayout.SetVisibility(ViewStates.Gone);
                };
                mFullPageAd.Click += mFullPageAdClick;

                var picasso = Picasso.With(this);
                picasso.Load(url).Into(mFullPageAd);

                   mAdLayout.SetVisibility(ViewStates.Visible);
            });
        }

        /// <summary>
        /// Posts a camel-cased JSON body with username, password, provider and push device token. A
        /// response whose body contains "error" anywhere counts as failure. On success it sets
        /// DataManager.Manager.thisUser, saves the credentials for the next auto-login, and logs an
        /// event. Any exception, including network failure or bad JSON, returns false.
        /// </summary>
        public async Task<bool> login(String username, String password)
        {
            String url = "https://api.example/auth-external";
            String provider = BaseContext.GetString(Resource.String.provider);
            // The provider value comes from the provider string resource, and the device token
            // comes from PushManager.Manager, which must exist at this point.
            var request = new { username, password, provider, deviceToken = PushManager.Manager.getDeviceToken() };
            var c = JsonConvert.SerializeObject(request, DefaultSerializerSettings);

            using (var client = new System.Net.Http.HttpClient())
            {
                var content = new System.Net.Http.StringContent(c, System.Text.Encoding.UTF8, "application/json");
                try
                {
                    var r = await client.PostAsync(url, content);
                    var result = await r.Content.ReadAsStringAsync();
                    if (result.Contains("error"))
                    {
                        return false;
                    }
                    var userObject = JsonConvert.DeserializeObject<UserObject>(result, DefaultSerializerSettings);
                    DataManager.Manager.thisUser = userObject;
                    SettingsManager.Write("USERNAME", username);
                    SettingsManager.Write("PASSWORD", password);
                    EventLogger.Logger.logEvent("app_delegate_auto_login", null, null);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public void popBackStack()
        {
            // Pops the activity-level fragment back stack rather than the navigation controller's
            // stack.
            SupportFragmentManager.PopBackStack();
        }

        /// <summary>
        /// Looks up location only when permission is already granted and no "STATE" is stored yet,
        /// so a resolved state stops further lookups. The started task is not awaited.
        /// </summary>
        private void GetLocation()
        {
            if (ContextCompat.CheckSelfPermission(this, global::Android.Manifest.Permission.AccessFineLocation) !=
                (int) Permission.Granted)
                return;

            var state = SettingsManager.Read<string>("STATE");
            if (state != null)
                return;

            GetLastLocationFromDevice();
        }

        public override bool OnSupportNavigateUp()
        {
            // Navigates up in the nav graph first, then returns whatever the base implementation
            // reports.
            Navigation.FindNavController(this, Resource.Id.nav_host_fragment).NavigateUp();
            return base.OnSupportNavigateUp();
        }

        public MainTabActivity()
        {
        }
    }

    /// <summary>
    /// Plain holder for an entry of a "more" tab, with a name, an icon, the fragment to show and an
    /// isFirst flag. The constructor copies its four arguments into these properties without
    /// checking them.
    /// </summary>
    public class MoreTabContainer : ModelObject, IMoreTabContainer
    {
        public string name { get; set; }
        public string icon { get; set; }
        public AndroidX.Fragment.App.Fragment view { get; set; }
        public bool isFirst { get; set; }
        public MoreTabContainer(string myname, string myicon, AndroidX.Fragment.App.Fragment myview, bool myFirst) {
            name = myname;
            icon = myicon;
            view = myview;
            isFirst = myFirst;
        }
    }
}
