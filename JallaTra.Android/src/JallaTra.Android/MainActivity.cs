/*
 * Hosts the app's main screen: it builds a row of action bar tabs, and each tab selection creates
 * a new fragment and swaps it into the content frame through SetMainContentFragment. OnCreate also
 * reacts to the launching intent. An audio notification opens podcasts, and a marketing
 * notification opens a URL in WebViewActivity. It also subscribes the device to a news push topic
 * once, installs a certificate check and runs an app rating prompt. OnPostCreate then syncs the
 * drawer toggle and logs in again with saved credentials. A side menu can also swap fragments, and
 * DrawerToggle is shared by the back stack and configuration handlers.
 */
using System;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Android.OS;
using Android.Util;
using AndroidX.AppCompat.App;
using ActionBar = AndroidX.AppCompat.App.ActionBar;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using Android.Views;
using AndroidX.AppCompat.Content.Res;
using AndroidX.AppCompat.Graphics.Drawable;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using Java.Lang;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using JallaTra.Android.Classes.Fragments.Login;
using JallaTra.Core.Models;
using JallaTra.Core.Data;
using Net = System.Net;

namespace JallaTra.Android
{
    [Activity(MainLauncher = false, Icon = "@mipmap/icon", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public partial class MainActivity : AppCompatActivity, ActionBar.ITabListener
    {
        // create an instance of the settings manager class to handle preferences IO
        protected readonly ISettingsManager SettingsManager = new SettingsManager();

        // drawerLayout is the root layout for the whole activity that allows for a slide out left menu
        public DrawerLayout DrawerLayout;

        // drawerToggle provides the on off handling for the left menu and actionbar button
        private ActionBarDrawerToggle DrawerToggle;

        /// <summary>
        /// Public list of projections, open to other parts of the activity or its fragments.
        /// </summary>
        public List<IProjection> optimalList = new List<IProjection>();

        /// <summary>
        /// Serializer settings that write and read JSON property names in camelCase.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        public ShowAdsObject showAds;
        public int previousPage;

        // all the fragments for the Action Bar Tabs
        private AndroidX.Fragment.App.Fragment alertsFragment;
        private AndroidX.Fragment.App.Fragment projectionsFragment;
        private AndroidX.Fragment.App.Fragment loginFragment;
        private AndroidX.Fragment.App.Fragment lineupsFragment;
        private AndroidX.Fragment.App.Fragment settingsFragment;
        private AndroidX.Fragment.App.Fragment articlesFragment;

        public ActionBar myActionBar;

        public SideMenuFragment SideMenuFragment;

        /// <summary>
        /// The null-conditional access means a missing manager, or a preferred site that is not an
        /// ISite, gives the "No Site" title.
        /// </summary>
        private string ScreenName
        {
            get
            {
                var site = DataManager.Manager?.PreferredSite as ISite;



                return (site == null) ? $"Games List - No Site" : $"Games List - {site.Name}";
            }
        }
        
        public void OnTabReselected(ActionBar.Tab tab, FragmentTransaction ft)
        {

        }

        /// <summary>
        /// The fragment is rebuilt on every selection, so tab content is never reused. Its position
        /// must match the order of tabTitles in OnCreate. Position 7, titled "Settings" there,
        /// opens PushTopicsListFragment.
        /// </summary>
        public void OnTabSelected(ActionBar.Tab tab, FragmentTransaction ft)
        {
            AndroidX.Fragment.App.Fragment fragment = alertsFragment;

            myActionBar.Title = tab.Text;

            switch (tab.Position)
            {
                case 0:
                    // Alerts
                    fragment = new AlertListFragment();

                    break;
                case 1:
                    // Podcasts
                    fragment = new PodcastListFragment(false, "podcasts.rss");

                    break;
                case 2:
                    // Player Projections
                    fragment = new PlayerProjectionsListFragment();
                    break;
                case 3:
                    // Lineups
                    fragment = new GamesListFragment { Sport = DataManager.Manager.PreferredSport };

                    break;
                case 4:
                    // Premium
                    fragment = new PremiumFragment();

                    break;
                case 5:
                    // Chat
                    fragment = new ChatWebView("https://fantasychat.example/chat");

                    break;
                case 6:
                    // Lineup builder
                    fragment = new LBMainFragment(null);

                    break;
                case 7:
                    // PUSH
                    fragment = new PushTopicsListFragment();

                    break;
                // Positions 8 to 10 (the QuickBuild tabs) differ only in the site they store as
                // PreferredSite before creating LBMainFragment. The site is already set when the
                // fragment is constructed.
                case 8:
                    // Lineup builder
                    DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(2);
                    fragment = new LBMainFragment(null);


                    break;

                case 9:
                    // Lineup builder
                    DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(20);
                    fragment = new LBMainFragment(null);


                    break;

                case 10:
                    // Lineup builder
                    DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(43);
                    fragment = new LBMainFragment(null);


                    break;
                case 11:
                    // Login
                    fragment = new LoginFragment();


                    break;

                // Any position beyond 11 falls back to the alerts list.
                default:

                    // Alerts
                    fragment = new AlertListFragment();

                    break;
            }

            SetMainContentFragment(fragment);
        }

        public void OnTabUnselected(ActionBar.Tab tab, FragmentTransaction ft)
        {

        }


        /// <summary>
        /// NewTask is set so the web view starts as its own task. The URL travels in the extras
        /// under the WebView URL key.
        /// </summary>
        public void StartWebViewActivity(string url) {
            Intent intent = new Intent(this, typeof(WebViewActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            intent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);
            StartActivity(intent);
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Window features must be requested before base.OnCreate and before any content is
            // set.
            RequestWindowFeature(WindowFeatures.ActionBar);

			base.OnCreate(bundle);

			// check whether to show ads or not
			checkShowAds();

			// Build the ActionBar tabs
			myActionBar = SupportActionBar;
			myActionBar.NavigationMode = ActionBar.NavigationModeTabs;

			string[] tabTitles =
			{
				"Alerts",
				"Podcasts",
				"Projections",
				"Lineups",
				"Premium",
				"Chat",
				"Lineup Builder",
				"Settings",
				"QuickBuild FD",
				"QuickBuild DK",
				"QuickBuild FDFT",
				"Login"
			};

			// In tab navigation mode the first tab added becomes selected. That calls
			// OnTabSelected, which loads the alerts list.
			foreach (string tabTitle in tabTitles)
			{
				ActionBar.Tab tab = myActionBar.NewTab();
				tab.SetText(tabTitle);
				tab.SetTabListener(this);
				myActionBar.AddTab(tab);
			}

			SetContentView(Resource.Layout.activity_main);

			string screenName = "Alerts";

			bool isAudioNotification = false;
			bool isMarketingNotification = false;
			string marketingURL = "";

			Intent intent = Intent;
			// An "isAudio" extra takes precedence over "isMarketing". The marketing URL is read
			// only when its flag key is present.
			if (intent != null)
			{
				Bundle bundle2 = intent.Extras;
				if (bundle2 != null)
				{
					if (bundle2.ContainsKey("isAudio"))
					{
						isAudioNotification = true;
					}
					if (bundle2.ContainsKey("isMarketing"))
					{
						isMarketingNotification = true;
						marketingURL = bundle2.GetString("url");
					}
				}
			}

			if (isAudioNotification)
			{
				alertsFragment = new PodcastListFragment(false, "podcasts.rss");
				screenName = "Podcasts";
				SetMainContentFragment(alertsFragment);
				if (myActionBar != null)
				{
					myActionBar.Title = screenName;
				}
			}
			else if(isMarketingNotification) {
				// The web view opens as a separate activity, and the main title is left as set by
				// tab selection.
				StartWebViewActivity(marketingURL);
			} else {
				if (myActionBar != null)
				{
					myActionBar.Title = screenName;
				}
			}
			newsSubscribe();
			// The handler accepts a server certificate only when no SSL policy errors were
			// reported.
			Net.ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == Net.Security.SslPolicyErrors.None; };

			// app rating prompt
			var audit = AuditApp.Android.AndroidPlaystoreAudit.Instance;
			// Zero wait time and five uses mean the rating prompt depends only on the use count.
			// "Remind me Later" defers it by 30 days.
			audit.TimeUntilPrompt = new TimeSpan(0, 0, 0, 0);
			audit.UsesUntilPrompt = 5;
			audit.RemindLaterTimeToWait = new TimeSpan(30, 0, 0, 0);
			audit.PromptTitle = "If you enjoy using JallaTra would you mind taking 30 seconds to rate it?";
			audit.RemindLaterButtonText = "Remind me Later";
			audit.DontRemindButtonText = "No Thanks";
			audit.ReviewAppStoreButtonText = "Rate JallaTra";
			audit.AppStoreNotFound += (sender, e) =>
			{
				global::Android.Widget.Toast.MakeText(this, "Cannot find appstore", global::Android.Widget.ToastLength.Long).Show();
			};
			audit.Run(this);
		}

        /// <summary>
        /// Runs only when a push manager and a registered push device exist. The
        /// HAS_SUBBED_NEWS_ALERT flag is written as true before the subscription request. Later
        /// launches therefore skip this block whatever the request's outcome. The continuation
        /// stores the request's boolean result under the topic identifier.
        /// </summary>
        public void newsSubscribe() {
            PushManager manager = PushManager.Manager;
            if (manager != null && manager.getPushDevice() != null)
            {
                if (!SettingsManager.Read<bool?>("HAS_SUBBED_NEWS_ALERT").GetValueOrDefault())
                {
                    SettingsManager.Write<bool>("HAS_SUBBED_NEWS_ALERT", true);
                    var notificationNews = new JallaTra.Core.Push.PushTopic("marketing", "JallaTra News");
                    string emailStr = null;
                    // Without a signed-in user, emailStr stays null and the subscription is sent
                    // without a user id.
                    if (DataManager.Manager.thisUser != null)
                    {
                        emailStr = DataManager.Manager.thisUser.data.results.id.ToString();
                    }
                    manager.SubscribeToTopic(notificationNews.Identifier, emailStr, null).ContinueWith((task) =>
                    {
                        SettingsManager.Write<bool>(notificationNews.Identifier, task.Result);
                    });
                }
            }

        }
        /// <summary>
        /// DrawerToggle is created only when the layout contains drawerLayout. Otherwise the toggle
        /// stays null, and updateActionBar does nothing.
        /// </summary>
        private void SetupDrawerLayout()
        {
            DrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawerLayout);

            if (DrawerLayout != null)
            {
                var ab = SupportActionBar;

                ab?.SetDisplayHomeAsUpEnabled(true);
                ab?.SetHomeButtonEnabled(true);

                // The toggle drives both the home button icon and the open and close announcements
                // given by the two string resources.
                DrawerToggle = new ActionBarDrawerToggle(this, DrawerLayout, Resource.String.open_drawer, Resource.String.close_drawer);
                // Set the drawer toggle as the DrawerListener.
                DrawerLayout.SetDrawerListener(DrawerToggle);


                
            }

            // setup the slide-out navigation menu
            SideMenuFragment = (JallaTra.Android.SideMenuFragment)SupportFragmentManager.FindFragmentById(Resource.Id.leftDrawerFrameLayout);
            // Menu clicks and back stack changes are both routed back into this activity.
            SideMenuFragment.MenuItemClicked += OnMenuItemClicked;
            SupportFragmentManager.BackStackChanged += OnBackStackChanged;
            SideMenuFragment?.View?.SetBackgroundColor(global::Android.Graphics.Color.White);

        }

        /// <summary>
        /// The toggle state is synced after the activity's views are restored. Automatic login
        /// happens only when both a username and a password were saved.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);

            updateActionBar();

           

            string username = SettingsManager.Read<string>("USERNAME");
            string password = SettingsManager.Read<string>("PASSWORD");

            if (username != null && password != null)
            {
                login(username, password);
            }
        }
        /// <summary>
        /// Menu clicks do nothing while there is no drawer. Otherwise the chosen fragment replaces
        /// the content, and the title comes from the menu item.
        /// </summary>
        protected void OnMenuItemClicked(SideMenuItem menuItem)
        {
            if (DrawerLayout == null)
                return;

            var actionBar = SupportActionBar;
            var mainFragment = menuItem.GetFragment();
            var actionBarTitle = menuItem.ActionBarTitle;

            SetMainContentFragment(mainFragment);
            if (actionBar != null)
            {
                actionBar.Title = actionBarTitle;
            }


            // The drawer closes after the fragment swap so the new content is visible when it
            // slides shut.
            DrawerLayout?.CloseDrawer(SideMenuFragment.View);
        }

        /// <summary>
        /// A null fragment skips the transaction, but the toggle is still synced. Replace is
        /// committed without adding to the back stack, so this method never changes
        /// BackStackEntryCount.
        /// </summary>
        private void SetMainContentFragment(Fragment fragment)
        {
            if (fragment != null)
            {
                var tx = SupportFragmentManager.BeginTransaction();
                tx.Replace(Resource.Id.frameLayout, fragment);
                tx.Commit();
            }

            updateActionBar();
        }

        protected void OnBackStackChanged(object sender, EventArgs e)
        {
            // The drawer icon shows only when the back stack is empty. With entries present the
            // toggle shows the up arrow instead.
            DrawerToggle.DrawerIndicatorEnabled = SupportFragmentManager.BackStackEntryCount == 0;
        }

        /// <summary>
        /// The toggle is resynced because a configuration change can alter the action bar's layout.
        /// </summary>
        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            updateActionBar();
        }

        private void updateActionBar()
        {

            DrawerToggle?.SyncState();
        }

        /// <summary>
        /// Every item goes straight to the base implementation, so the drawer toggle is not
        /// consulted for the home button here.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);

        }
    }
}
