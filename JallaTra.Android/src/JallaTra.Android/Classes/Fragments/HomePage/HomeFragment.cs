/*
 * Hosts the home screen: a toolbar, a view pager of sport pages with linked tabs, and an ad
 * banner. OnViewCreated builds the pager and starts a background banner check. ShowAds runs there
 * and on every resume, and shows or hides the banner according to checkShowAds. getHomePageBanner
 * filters homePageBanner.ads in place by seen state, dates, premium status and account age, picks
 * one ad at random and hands it to getAdImage. getAdImage either shows that ad full screen through
 * MainTabActivity or loads it into the banner and routes its taps, which navigate with the
 * navController set in OnResume.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using System;
using System.Linq;
using System.Threading.Tasks;


using Newtonsoft.Json.Linq;
using JallaTra.Core.Models;
using Square.Picasso;
using Newtonsoft.Json;
using AndroidX.Navigation;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using JallaTra.Android.Classes.Utils;

namespace JallaTra.Android.Classes.Fragments.HomePage
{
    public partial class HomeFragment : Fragment
    {

        /// <summary>
        /// Looked up in each OnResume, and the banner tap handlers navigate with it, so it stays
        /// unset until the fragment first resumes.
        /// </summary>
        AndroidX.Navigation.NavController navController;

        ViewPager mViewPager;
        TabLayout mSportsTabs;

        ImageView mAdBanner;

        public ShowAdsObject showAds;
        public AdRoot homePageBanner;
        /// <summary>
        /// The last non-interstitial ad handed to getAdImage.
        /// </summary>
        private AdBanner current_banner;

        private SettingsManager _settingsManager = new SettingsManager();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_home_page, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // ToList gives the pager adapter its own snapshot of DataManager's sports. The child
            // fragment manager is used because the pages are nested inside this fragment.
            var adapter = new SportPagerAdapter(ChildFragmentManager, DataManager.Manager.Sports.ToList());
            var compatActivity = this.Activity as AppCompatActivity;
            // The toolbar is installed only when the host is an AppCompatActivity, and its home,
            // up and title displays are then switched off.
            if (compatActivity != null)
            {
                compatActivity.SetSupportActionBar(view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.my_sports_toolbar));
                compatActivity.SupportActionBar.SetHomeButtonEnabled(false);
                compatActivity.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
                compatActivity.SupportActionBar.SetDisplayShowTitleEnabled(false);
            }

            mAdBanner = view.FindViewById<ImageView>(Resource.Id.ad_banner);
            mViewPager = view.FindViewById<ViewPager>(Resource.Id.my_viewpager);
            mSportsTabs = view.FindViewById<TabLayout>(Resource.Id.sport_tabs);
            mViewPager.Adapter = adapter;
            // SetupWithViewPager takes tab titles from the adapter and keeps tab and page
            // selection in step.
            mSportsTabs.SetupWithViewPager(mViewPager);

            // The banner check runs on the thread pool and is not awaited, so the view finishes
            // setting up before any banner arrives.
            var getHomePageData = Task.Run(() => checkHomePageBanner());
            ShowAds();

        }


        public override void OnResume()
        {
            base.OnResume();
            navController = Navigation.FindNavController(this.Activity, Resource.Id.nav_host_fragment);
            EventLogger.Logger.setCurrentScreen(this.Activity, "HomePage");
            // Checking again on each resume lets the banner's visibility follow changes made while
            // the fragment was in the background.
            ShowAds();
        }

        /// <summary>
        /// Because this method is async void, callers cannot await it. checkShowAds runs on the
        /// thread pool, and the await resumes on the caller's synchronization context, so the
        /// visibility change happens back on the UI thread when the caller is a lifecycle method.
        /// </summary>
        public async void ShowAds()
        {
            var checkShowingAds = Task.Run(() => checkShowAds());
            await checkShowingAds;

            // A null result counts as no ads, so the banner is hidden.
            if (checkShowingAds.Result != null && checkShowingAds.Result.showAds)
            {
                mAdBanner.Visibility = ViewStates.Visible;
            }
            else
            {
                mAdBanner.Visibility = ViewStates.Gone;
            }
        }

        private void getHomePageBanner()
        {
            // Nothing happens until homePageBanner has been set.
            if (homePageBanner != null)
            {
                bool hasPrem = DataManager.Manager.hasMainIncentives();

                // Walks the list from the end so RemoveAt does not shift items that are still to
                // be checked. Every rule that removes an item then continues, so each ad is
                // removed at most once.
                for (int i = homePageBanner.ads.Count - 1; i >= 0; i--)
                {
                    var item = homePageBanner.ads[i];

                    if (item.is_interstitial)
                    {
                        // An interstitial whose id is stored as true in settings has already been
                        // shown, because getAdImage writes that flag, so it is dropped.
                        if (_settingsManager.Read<bool>(item.interstitial_id.ToString()))
                        {
                            homePageBanner.ads.RemoveAt(i);
                            continue;
                        }
                    }

                    // start_date and end_date are parsed on every pass and compared with local
                    // time, and a null date leaves that bound open.
                    if (item.start_date != null)
                    {
                        if (DateTime.Now < DateTime.Parse(item.start_date))
                        {
                            homePageBanner.ads.RemoveAt(i);
                            continue;
                        }
                    }

                    if (item.end_date != null)
                    {
                        if (DateTime.Now > DateTime.Parse(item.end_date))
                        {
                            homePageBanner.ads.RemoveAt(i);
                            continue;
                        }
                    }

                    // has_premium keeps an ad only for users with main incentives, and
                    // does_not_have_premium keeps it only for users without them. An ad carrying
                    // both flags is therefore removed for every user.
                    if (item.has_premium && hasPrem == false)
                    {
                        homePageBanner.ads.RemoveAt(i);
                        continue;
                    }

                    if (item.does_not_have_premium && hasPrem != false)
                    {
                        homePageBanner.ads.RemoveAt(i);
                        continue;
                    }

                    // The account-creation window applies only when a user is logged in. A user
                    // created before account_creation_start or after account_creation_end loses
                    // the ad, so both ends are inclusive.
                    if (item.account_creation && DataManager.Manager.thisUser != null)
                    {
                        if (DateTime.Parse(DataManager.Manager.thisUser.data.results.created_at) < DateTime.Parse(item.account_creation_start) || DateTime.Parse(DataManager.Manager.thisUser.data.results.created_at) > DateTime.Parse(item.account_creation_end))
                        {
                            homePageBanner.ads.RemoveAt(i);
                            continue;
                        }
                    }
                }

                int show_index = 0;

                // Random.Next excludes its upper bound: with 3 ads left the index is 0, 1 or 2.
                // With one ad the index stays 0, and with none nothing is shown.
                if (homePageBanner.ads.Count > 1)
                {
                    Random r = new Random();

                    show_index = r.Next(0, homePageBanner.ads.Count);
                }

                if (homePageBanner.ads.Count > 0)
                {
                    var show_banner = homePageBanner.ads[show_index];
                    // The chosen ad goes to getAdImage on the thread pool, which is why that
                    // method switches to the UI thread before loading the image.
                    Task.Run(() => getAdImage(show_banner));
                }
            }

        }


        public void getAdImage(AdBanner show_banner)
        {
            // The seen flag is written before the interstitial is shown, so getHomePageBanner's
            // filter drops this ad on later passes even if showing it fails.
            if (show_banner.is_interstitial)
            {
                _settingsManager.Write<bool>(show_banner.interstitial_id.ToString(), true);
                showInterstitial(show_banner);
                return;
            }

            current_banner = show_banner;

            string url = show_banner.ad_image_url;
            // Picasso's Into has to run on the main thread, hence RunOnUiThread.
            this.Activity.RunOnUiThread(new Action(() => Picasso.With(this.Activity).Load(url).Into(mAdBanner)));

            var shell = this.Activity as MainTabActivity;

            // Clicks for the Ad Banner
            mAdBanner.Click += delegate
            {


                // Destinations are matched exactly and in order. "webview" opens url; "premium",
                // "lhqx" and "podcast" navigate with navController; "article" opens post_id as an
                // article or else url; any other value falls back to url. A null or empty url
                // leaves the tap with no effect.
                if (show_banner.destination.Equals("webview"))
                {
                    Utilities.StartWebViewActivity(shell, show_banner.url);
                    return;
                }

                if (show_banner.destination.Equals("premium"))
                {
                    navController.Navigate(Resource.Id.navigation_more_premium);

                    return;
                }

                if (show_banner.destination.Equals("lhqx"))
                {
                    navController.Navigate(Resource.Id.navigation_search_lhq);
                    return;
                }

                if (show_banner.destination.Equals("podcast"))
                {
                    navController.Navigate(Resource.Id.navigation_home_podcasts);
                    return;
                }

                if (show_banner.destination.Equals("article"))
                {
                    if (show_banner.post_id != null)
                    {
                        // post_id is held as a string, is parsed to long here, and takes priority
                        // over url.
                        Utilities.StartArticleWebViewActivity(shell, long.Parse(show_banner.post_id));
                        return;
                    }
                    else if (show_banner.url != null && !show_banner.url.Equals(""))
                    {
                        Utilities.StartWebViewActivity(shell, show_banner.url);
                        return;
                    }
                }
                else
                {
                    if (show_banner.url != null && !show_banner.url.Equals(""))
                    {
                        Utilities.StartWebViewActivity(shell, show_banner.url);
                        return;
                    }
                }
            };
        }

        private void showInterstitial(AdBanner showBanner)
        {
            var mainTabActivity = this.Activity as MainTabActivity;
            var image_url = showBanner.ad_image_url;
            // Nothing is shown unless the host is a MainTabActivity.
            if (mainTabActivity == null)
                return;
            mainTabActivity.ShowFullScreenAd(image_url, showBanner);
        }

        /// <summary>
        /// Json.NET settings that write property names in camel case.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };
    }
}
