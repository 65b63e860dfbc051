/*
 * Shows the More tab: a list of feature entries, most of them carrying a fragment instance, built
 * fresh each time data is updated. UpdateData hops to a worker task, which posts the list
 * construction back onto the UI thread. That is where the entries, the adapter's cellArray and its
 * model list are replaced. Taps are dispatched by entry name, and a few names open a browser, an
 * in-app web view or a mail chooser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Java.Lang;
using JallaTra.Android;
using JallaTra.Android.Classes.Fragments.Login;
using JallaTra.Android.Classes.Fragments.NonCoreSports;
using JallaTra.Android.Classes.Fragments.PlayerProjections;
using JallaTra.Android.Classes.Fragments.PushSettings;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using DataManager = JallaTra.Android.DataManager;
using Uri = Android.Net.Uri;

namespace JallaTra.Android
{
    public class MoreListFragment : BaseModelListFragment<IMoreTabContainer, MoreListCellHolder, MoreListAdapter>
    {
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The page gets a white background, and the fragment_toolbar view becomes the action
            // bar. The host must be an AppCompatActivity, or the as-cast yields null and the next
            // line throws.
            View.SetBackgroundColor(Color.White);
            (Activity as AppCompatActivity).SetSupportActionBar(view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.fragment_toolbar));
        }

        public override System.Threading.Tasks.Task UpdateData()
        {
            // The returned task completes once updateMoreList has posted its work. RunOnUiThread
            // called off the UI thread only queues the callback, so the list may not be replaced
            // yet when awaiters resume.
            return System.Threading.Tasks.Task.Run(() =>
            {
                updateMoreList();
            }).ContinueWith((task) =>
            {
            });
        }

        private void updateMoreList()
        {
            // Filled inside the UI-thread callback below, so it stays empty until that callback
            // runs.
            List<IMoreTabContainer> moreList = new List<IMoreTabContainer>();

            // If the fragment is detached and Activity is null, nothing is posted and the current
            // list stays as it is.
            Activity?.RunOnUiThread(() =>
            {
                MoreTabContainer alerts = new MoreTabContainer("Alerts", "app_icons_alert", new AlertsFragment(), true);

                MoreTabContainer projections = new MoreTabContainer("Projections", "ic_projection", new PlayerProjectionsFragment(), false);

                MoreTabContainer articles = new MoreTabContainer("Articles and Videos", "ic_article", new ArticleListFragment(), false);
                // Weather has no fragment; taps on it are handled by name in OnListItemClick, as
                // are the two entries with null fragments further down.
                MoreTabContainer weather = new MoreTabContainer("MLB Weather", "icn_stormy", null, false);
                MoreTabContainer collbasketb = new MoreTabContainer("College Basketball", "icn_basketball", new CollegeBasketballFragment(), false);

                moreList.Add(alerts);
                moreList.Add(projections);
                moreList.Add(articles);
                moreList.Add(weather);
                moreList.Add(collbasketb);

                MoreTabContainer chat = new MoreTabContainer("Chat", "chat", new ChatWebView("https://fantasychat.example/chat"), false);
                moreList.Add(chat);

                string     sportIcon;
                // Picks the Lineups icon from the preferred sport; any sport id outside these five
                // cases falls back to the baseball icon.
                switch (DataManager.Manager.PreferredSport.Id)
                {
                    case (long)Sport.SportTypes.MLB:
                        sportIcon = "icn_baseball";
                        break;
                    case (long)Sport.SportTypes.NFL:
                        sportIcon = "icn_football";
                        break;
                    case (long)Sport.SportTypes.NBA:
                        sportIcon = "icn_basketball";
                        break;
                    case (long)Sport.SportTypes.NHL:
                        sportIcon = "icn_hockey";
                        break;
                    case (long)Sport.SportTypes.PGA:
                        sportIcon = "icn_golf";
                        break;
                    default:
                        sportIcon = "icn_baseball";
                        break;
                }

                MoreTabContainer lineups = new MoreTabContainer("Lineups", sportIcon, new GamesListFragment { Sport = DataManager.Manager.PreferredSport }, false);
                moreList.Add(lineups);

                // The preferred site id is read here, and PreferredSite is later reassigned to
                // whatever GetSite returns for that same id.
                long userSiteSettings = DataManager.Manager.PreferredSite.Id;
                // Three QuickBuild entries, one per site type, each with its own LBMainFragment;
                // only the first is created with the true flag.
                MoreTabContainer fanduelLb = new MoreTabContainer("QuickBuild for FanDuel", "fd_icon", new LBMainFragment((int)Site.SiteTypes.FanDuel), true);
                MoreTabContainer dkLb      = new MoreTabContainer("QuickBuild for DraftKings", "dk_icon", new LBMainFragment((int)Site.SiteTypes.DraftKings), false);
                MoreTabContainer fdLb      = new MoreTabContainer("QuickBuild for Fantasy Draft", "fd2_icon", new LBMainFragment((int)Site.SiteTypes.FantasyDraft), false);

                DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(userSiteSettings);
                moreList.Add(fanduelLb);
                moreList.Add(dkLb);
                moreList.Add(fdLb);

                MoreTabContainer manage_sub = new MoreTabContainer("Manage Subscriptions", "icn_gear", null, true);
                moreList.Add(manage_sub);

                MoreTabContainer support = new MoreTabContainer("Contact Support", "icn_gear", null, true);
                moreList.Add(support);

                string title = "Login";
                string image = "ic_unlock";
                // The entry toggles: with a current user it reads Logout with a lock icon,
                // otherwise Login with an unlock icon, and both carry a LoginFragment.
                if (DataManager.Manager.thisUser != null)
                {
                    title = "Logout";
                    image = "ic_lb_lock";
                }

                MoreTabContainer loginout       = new MoreTabContainer(title, image, new LoginFragment(), true);
                MoreTabContainer pushsettings   = new MoreTabContainer("Notification Settings", "icn_gear", new NotificationsFragment(), false);
                moreList.Add(loginout);
                moreList.Add(pushsettings);


                // The list holds 14 entries, and cellArray is resized to that count so each row
                // position 0 to 13 is a valid slot when cells register. ModelObjects then gets a
                // fresh copy of the list.
                ListAdapter.activity     = Activity;
                ListAdapter.listActivity = this;
                ListAdapter.cellArray    = new MoreListCellHolder[moreList.Count];
                ListAdapter.ModelObjects.Clear();
                ListAdapter.ModelObjects = moreList.ToList();
            });
        }

        public override int ContentViewResourceId => Resource.Layout.LeagueEventHubList;
        public override int CellResourceId => Resource.Layout.MoreListCell;

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

            // Every item in ModelObjects must be a MoreTabContainer for this cast. Branches are
            // tested in order by name, and the Weather branch matches any name containing that
            // word.
            MoreTabContainer container = (MoreTabContainer)ListAdapter.ModelObjects[position];
            if (container.name.Equals("Manage Subscriptions"))
            {
                Intent browserIntent = new Intent(Intent.ActionView, Uri.Parse("https://payments.google.com/payments/u/0/home#subscriptionsAndServices"));
                StartActivity(browserIntent);
            }
            else if (container.name.Contains("Weather"))
            {
                StartWebViewActivity("https://jallatra.example/weather/mlb?m=true");
            }
            else if (container.name.Equals("Contact Support"))
            {
                // A send intent carrying the support address and subject; the message/rfc822 type
                // marks it as an email message for the chooser.
                Intent mailIntent = new Intent(Intent.ActionSend);
                mailIntent.SetType("message/rfc822");

                mailIntent.PutExtra(Intent.ExtraEmail, new string[] { "mobile-support@jallatra.example" });
                mailIntent.PutExtra(Intent.ExtraSubject, "DFS Alerts Android App Help");

                // The user id line is added only when someone is logged in. The body then reads:
                // device token, optional user id, manufacturer and model, Android release, and app
                // version.
                string rgUserID = "";
                if (DataManager.Manager.thisUser != null)
                {
                    rgUserID = "\n\nMy user_id is " + DataManager.Manager.thisUser.data.results.id + "\n\n";
                }
                PackageManager manager    = Activity.PackageManager;
                // The version name is read from the installed package with this fixed package
                // name.
                string         appVersion = manager.GetPackageInfo("com.jallatra.rg_lineups", 0).VersionName;
                string         phoneInfo  = Build.Manufacturer + " " + Build.Model + "\n Android version " + Build.VERSION.Release + "\n App version " + appVersion;
                mailIntent.PutExtra(Intent.ExtraText, "\n\nMy device token is " + PushManager.Manager.getDeviceToken() + rgUserID + phoneInfo);

                try
                {
                    StartActivity(Intent.CreateChooser(mailIntent, "Send mail..."));
                }
                catch (System.Exception)
                {
                }
            }
            else
            {
                // Any other entry casts the host to MainTabActivity, which throws
                // InvalidCastException if the host is a different activity type.
                MainTabActivity mtabAct = (MainTabActivity)this.Activity;
            }
        }

        public void StartWebViewActivity(string url)
        {
            // Opens WebViewActivity with the url passed under the WebView.Url extra key; the
            // NewTask flag starts it as a new task.
            Intent intent = new Intent(Activity, typeof(WebViewActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            intent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);
            StartActivity(intent);
        }
        public void HandleIntent(Intent intent)
        {
        }
    }
}
