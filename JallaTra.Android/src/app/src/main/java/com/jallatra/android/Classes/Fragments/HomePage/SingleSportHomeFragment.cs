/*
 * Builds a per-sport home screen with five sections (articles, alerts, core plays, podcasts and
 * game lineups), each filled by its own loader that OnResume starts on the thread pool. Each
 * loader shows its progress bar, fetches data (RSS over HTTP through GetFeedItems, or DataManager
 * calls), builds an adapter and layout manager off the UI thread, then posts them to the UI thread
 * and hides the bar. The sport key is read from the fragment arguments in OnCreate, and view
 * references are bound in OnViewCreated, which must happen before OnResume starts the loaders.
 * Core plays join expert tag JSON with projections through parseExperts, cleanOptimal and
 * setLists, giving one list per expert, of which only the first is displayed. The "view all" click
 * handlers are attached once per inflated view, guarded by a flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;
using Crashlytics;
using JallaTra.Android.Classes.Fragments.GamesList;
using JallaTra.Core;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Newtonsoft.Json;
using FeedItem = JallaTra.Core.Models.FeedItem;
using Result = JallaTra.Core.Models.Result;
using Google.Android.Material.Tabs;
using Newtonsoft.Json.Linq;
using AndroidX.ViewPager.Widget;

namespace JallaTra.Android.Classes.Fragments.HomePage
{
    /// <summary>
    /// Must be created through NewInstance so OnCreate finds the sport argument, and its activity
    /// must contain the nav_host_fragment view that OnViewCreated looks up.
    /// </summary>
    public class SingleSportHomeFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Sport key from the arguments, "all" when none was given; getArticles, getCorePlays and
        /// getLineups compare it case-sensitively, while getAlert lowercases it first.
        /// </summary>
        private string mSport;
        /// <summary>
        /// Path pieces are joined to this base by plain concatenation, so the base must keep its
        /// trailing slash.
        /// </summary>
        private string baseUrl = "https://jallatra.com/";
        private string podcastsUrl = "podcasts.rss";
        /// <summary>
        /// Same feed path as podcastsUrl plus a query parameter; getPodcasts fetches both and
        /// merges them.
        /// </summary>
        private string premiumUrl = "podcasts.rss?premium=1";
        NavController navController;

        // Article Variables
        private RecyclerView mArticleRecyclerView;
        private List<IFeedItem> mArticleList;
        private ProgressBar mArticleProgressBar;

        // Alert Variables
        private RecyclerView mAlertRecyclerView;
        private ProgressBar mAlertProgressBar;

        // Core Play Variables
        private RecyclerView mCorePlayRecyclerView;
        private ProgressBar mCorePlayProgressBar;

        // Audio Variables
        private RecyclerView mAudioRecyclerView;
        private ProgressBar mAudioProgressBar;

        // Lineups Variables
        private RecyclerView mLineupsRecyclerView;
        private ProgressBar mLineupsProgressBar;

        // Others
        TextView viewAllArticles;
        TextView viewAllAlerts;
        Button buildLineups;
        TextView viewAllAudio;
        TextView viewAllLineups;
        /// <summary>
        /// Reset to false in OnViewCreated so a freshly inflated view gets its handlers on the next
        /// OnResume, then set true there so later resumes on the same view don't add the handlers
        /// again.
        /// </summary>
        bool clicksWired;

        /// <summary>
        /// Stores the sport under the "homeSport" key that OnCreate reads back; fragment arguments
        /// are restored by Android when the fragment is recreated, unlike constructor parameters.
        /// </summary>
        public static SingleSportHomeFragment NewInstance(string sport)
        {
            var singleHomeFragment = new SingleSportHomeFragment();

            var bundle = new Bundle();
            bundle.PutString("homeSport", sport);
            singleHomeFragment.Arguments = bundle;
            return singleHomeFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // "all" selects the combined article feed, an empty alert slug and DataManager's
            // dominant sport in the loaders.
            mSport = Arguments.GetString("homeSport", "all");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            return inflater.Inflate(Resource.Layout.view_home_single_sport, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            mArticleRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.articlesRecyclerView);
            // Nested scrolling is turned off for this list and the four below, so the list doesn't
            // take part in nested scroll handling itself.
            mArticleRecyclerView.NestedScrollingEnabled = false;
            mArticleProgressBar = view.FindViewById<ProgressBar>(Resource.Id.articlesProgressBar);

            mAlertRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.alertsRecyclerView);
            mAlertRecyclerView.NestedScrollingEnabled = false;
            mAlertProgressBar = view.FindViewById<ProgressBar>(Resource.Id.alertsProgressBar);

            mCorePlayRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.corePlayRecyclerView);
            mCorePlayRecyclerView.NestedScrollingEnabled = false;
            mCorePlayProgressBar = view.FindViewById<ProgressBar>(Resource.Id.corePlayProgressBar);

            mAudioRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.audioRecyclerView);
            mAudioRecyclerView.NestedScrollingEnabled = false;
            mAudioProgressBar = view.FindViewById<ProgressBar>(Resource.Id.audioProgressBar);

            mLineupsRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.lineupsRecyclerView);
            mLineupsRecyclerView.NestedScrollingEnabled = false;
            mLineupsProgressBar = view.FindViewById<ProgressBar>(Resource.Id.lineupsProgressBar);

            viewAllArticles = view.FindViewById<TextView>(Resource.Id.viewAllArticlesBtn);
            viewAllAlerts = view.FindViewById<TextView>(Resource.Id.viewAllAlertsBtn);
            buildLineups = view.FindViewById<Button>(Resource.Id.buildLineupsBtn);
            viewAllAudio = view.FindViewById<TextView>(Resource.Id.viewAllAudioBtn);
            viewAllLineups = view.FindViewById<TextView>(Resource.Id.viewAllLineupsBtn);
            clicksWired = false;

            // The controller belongs to the activity's navigation host, not to this fragment; the
            // click handlers below use it to switch destinations.
            navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);
        }

        void OnClickArticles()
        {
            EventLogger.Logger.logEvent("home_page_all_articles_clicked", null, null);
            navController.Navigate(Resource.Id.allArticlesFragment);
        }

        void OnClickAlerts()
        {
            EventLogger.Logger.logEvent("home_page_all_alerts_clicked", null, null);
            navController.Navigate(Resource.Id.alertsFragment);
        }

        /// <summary>
        /// Event parameters are passed as two parallel lists, so index 0 pairs "is_premium_content"
        /// with "true"; the lists must stay the same length.
        /// </summary>
        void OnClickBuildLineups()
        {
            List<string> itemNames = new List<string>();
            List<string> itemValues = new List<string>();
            itemNames.Add("is_premium_content");
            itemValues.Add("true");
            EventLogger.Logger.logEvent("home_page_premium_LHQ_build_clicked", itemNames, itemValues);
            navController.Navigate(Resource.Id.builderFragment);
        }
        void OnClickAudio()
        {
            EventLogger.Logger.logEvent("home_page_all_podcasts_clicked", null, null);
            navController.Navigate(Resource.Id.podcastsFragment);
        }

        /// <summary>
        /// Has the EventHandler signature so it can be attached directly, and starts a separate
        /// activity instead of a navigation destination, handing over the sport under "SPORT_NAME".
        /// </summary>
        void OnClickLineups(object sender, EventArgs args)
        {
            EventLogger.Logger.logEvent("home_page_all_lineups_clicked", null, null);
            var intent = new Intent(this.Activity, typeof(LineupsActivity));
            intent.PutExtra("SPORT_NAME", mSport);
            this.Activity.StartActivity(intent);
        }

        public override void OnResume()
        {
            base.OnResume();

            // The five loads are not awaited and run in parallel; each re-fetches on every resume
            // and marshals its own view changes back with RunOnUiThread.
            Task.Run(() => getArticles(mSport));
            Task.Run(() => getAlert(mSport));
            Task.Run(() => getCorePlays(mSport));
            Task.Run(() => getPodcasts());
            Task.Run(() => getLineups(mSport));

            if (clicksWired) return; clicksWired = true; // OnResume runs again after each return: wire the links once
            var activity = Activity;

            viewAllArticles.Click += (object sender, EventArgs args) =>
            {
                OnClickArticles();
            };

            viewAllAlerts.Click += (object sender, EventArgs args) =>
            {
                OnClickAlerts();
            };

            buildLineups.Click += (object sender, EventArgs args) =>
            {
                OnClickBuildLineups();
            };

            viewAllAudio.Click += (object sender, EventArgs args) =>
            {
                OnClickAudio();
            };

            viewAllLineups.Click += OnClickLineups;
        }

        /// <summary>
        /// Runs on a pool thread and blocks on the network inside GetFeedItems. Example: "nba"
        /// gives "featured/category/nba.rss" after the base, while "all" gives
        /// "featured/category/all.rss".
        /// </summary>
        void getArticles(string sport)
        {
            Activity.RunOnUiThread(() => { mArticleProgressBar.Visibility = ViewStates.Visible; });

            var url = baseUrl + "featured/category/all.rss";

            if (!sport.Equals("all"))
            {
                url = baseUrl + "featured/category/" + sport + ".rss";
            }

            // GetFeedItems never returns null: at most three items, or an empty list when the
            // request or parsing fails.
            List<IFeedItem> articleList = GetFeedItems(url);

            ArticleRecyclerAdapter articleRecyclerAdapter = new ArticleRecyclerAdapter(this, articleList, false);
            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);

            // Skips the view update when the list view was never bound, so the adapter built above
            // is discarded.
            if (this.mArticleRecyclerView == null) { return; }
            Activity.RunOnUiThread(() =>
            {
                mArticleRecyclerView.SetAdapter(articleRecyclerAdapter);
                mArticleRecyclerView.SetLayoutManager(layoutManager);
                mArticleRecyclerView.AddItemDecoration(new DividerItemDecoration(global::Android.App.Application.Context, DividerItemDecoration.Vertical));
                mArticleProgressBar.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// Example: "NBA" gives the path "tags/nba/alerts" and slug "nba"; "all" gives
        /// "tags/all/alerts" with an empty slug. The 1 and "1" are passed through to DataManager
        /// unchanged.
        /// </summary>
        void getAlert(string sport)
        {
            Activity.RunOnUiThread(() => { mAlertProgressBar.Visibility = ViewStates.Visible; });

            var url = "tags/" + sport.ToLower() + "/alerts";
            List<Result> results = new System.Collections.Generic.List<Result>();
            string sportSlug = "";

            if (!sport.ToLower().Equals("all"))
            {
                sportSlug = sport.ToLower();
            }

            // The continuation runs on a pool thread, so the view work inside it is again posted
            // with RunOnUiThread.
            DataManager.Manager.getAlerts(url, 1, sportSlug, "1").ContinueWith((task) =>
            {
                // A faulted or cancelled fetch, or a null result, becomes an empty AlertData, and
                // missing data or results keep the empty list, so the adapter always receives a
                // non-null list.
                AlertData alertData = (task.IsCompletedSuccessfully ? task.Result : null) ?? new AlertData();
                results = alertData.data?.results ?? results;

                AlertRecyclerViewAdapter alertRecyclerViewAdapter = new AlertRecyclerViewAdapter(results, null, Activity);
                RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);

                if (this.mAlertRecyclerView == null) { return; }

                Activity.RunOnUiThread(() =>
                {
                    mAlertRecyclerView.SetAdapter(alertRecyclerViewAdapter);
                    mAlertRecyclerView.SetLayoutManager(layoutManager);
                    mAlertRecyclerView.AddItemDecoration(new DividerItemDecoration(global::Android.App.Application.Context, DividerItemDecoration.Vertical));
                    mAlertProgressBar.Visibility = ViewStates.Gone;
                });
            });
        }

        /// <summary>
        /// Reads the free and premium feeds, each capped at three by GetFeedItems, merges them,
        /// sorts newest first and keeps three. Example: three free and three premium items make
        /// six, of which the three latest PubDate values remain, whichever feed they came from.
        /// </summary>
        void getPodcasts()
        {
            Activity.RunOnUiThread(() => { mAudioProgressBar.Visibility = ViewStates.Visible; });

            var purl = baseUrl + podcastsUrl;
            var premUrl = baseUrl + premiumUrl;

            List<IFeedItem> mPodcasts = GetFeedItems(purl, true);
            List<IFeedItem> mPremiumPodcasts = GetFeedItems(premUrl, true);

            mPodcasts.AddRange(mPremiumPodcasts);

            mPodcasts = mPodcasts.OrderByDescending(x => x.PubDate).ToList();
            if (mPodcasts.Count > 3)
            {
                // Removes everything from index 3 on; with five items, RemoveRange(3, 2) drops the
                // last two.
                mPodcasts.RemoveRange(3, mPodcasts.Count - 3);
            }

            var podcastRecyclerViewAdapter = new PodcastRecyclerViewAdapter(mPodcasts, this);
            RecyclerView.LayoutManager layoutManager =
                new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
            if (this.mAudioRecyclerView == null) { return; }
            Activity.RunOnUiThread(() =>
            {
                mAudioRecyclerView.SetAdapter(podcastRecyclerViewAdapter);
                mAudioRecyclerView.SetLayoutManager(layoutManager);
                mAudioRecyclerView.AddItemDecoration(new DividerItemDecoration(global::Android.App.Application.Context, DividerItemDecoration.Vertical));
                mAudioProgressBar.Visibility = ViewStates.Gone;
            });
        }

        void getCorePlays(string sport)
        {
            Activity.RunOnUiThread(() => { mCorePlayProgressBar.Visibility = ViewStates.Visible; });

            // The dominant sport is the fallback; only exact matches of the five strings below
            // replace it, so "all" or any other value keeps it.
            ISport thisSport = DataManager.Manager.getDominentSport();

            if (!sport.Equals("all"))
            {
                if (sport.Equals("nfl"))
                {
                    thisSport = DataManager.Manager.GetSport(1);
                }
                else if (sport.Equals("mlb"))
                {
                    thisSport = DataManager.Manager.GetSport(2);
                }
                else if (sport.Equals("nba"))
                {
                    thisSport = DataManager.Manager.GetSport(3);
                }
                else if (sport.Equals("nhl"))
                {
                    thisSport = DataManager.Manager.GetSport(4);
                }
                else if (sport.Equals("pga"))
                {
                    thisSport = DataManager.Manager.GetSport(6);
                }
            }

            try
            {
                // Tags and projections are fetched concurrently; Task.Run unwraps the returned
                // tasks, so getTags is a Task<string> and .Result blocks this pool thread until it
                // finishes.
                var getTags = Task.Run(() => { return getExpertFilters(thisSport.Hashtag.ToLower()); });
                var getOptimal = Task.Run(() => { return DataManager.Manager.GetAllProjectionsForSport(thisSport); });

                string expertString = getTags.Result;

                // parseExperts returns null on any malformed input, which the check below treats
                // the same as having no projections.
                ExpertTags expertTags = parseExperts(expertString);
                // cleanOptimal prunes the fetched list in place; if that list is null, the foreach
                // inside throws and the catch below logs it.
                List<ILegacyProjection> optimalList = cleanOptimal(getOptimal.Result);
                List<List<ILegacyProjection>> playerLists = new List<List<ILegacyProjection>>();

                if (expertTags != null && optimalList != null && optimalList.Count > 0)
                {
                    playerLists = setLists(expertTags, optimalList);
                }

                // One list exists per expert, but only the first expert's list is displayed; with
                // no experts nothing is bound and only the bar is hidden.
                if (playerLists.Count > 0)
                {
                    var corePlayRecyclerAdapter = new CorePlayRecyclerAdapter(playerLists[0]);
                    RecyclerView.LayoutManager layoutManager =
                        new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);

                    if (this.mCorePlayRecyclerView == null) { return; }
                    Activity.RunOnUiThread(() =>
                    {
                        mCorePlayRecyclerView.SetAdapter(corePlayRecyclerAdapter);
                        mCorePlayRecyclerView.SetLayoutManager(layoutManager);
                        mCorePlayRecyclerView.AddItemDecoration(new DividerItemDecoration(global::Android.App.Application.Context, DividerItemDecoration.Vertical));
                        mCorePlayProgressBar.Visibility = ViewStates.Gone;
                    });
                }

                // Hides the bar whether or not a list was bound above; when it was, the bar is
                // already gone and this is a no-op.
                Activity.RunOnUiThread(() =>
                {
                    mCorePlayProgressBar.Visibility = ViewStates.Gone;
                });
            }
            catch (Exception e)
            {
                // The exception is wrapped in a Java Throwable carrying the formatted stack trace
                // tagged with the class's simple name, so it reaches the Crashlytics log.
                Crashlytics.Crashlytics.LogException(new Java.Lang.Throwable(JallaTra.Android.Logging.GetStackTrace(e, Class.SimpleName)));
            }
        }

        void getLineups(string sport)
        {
            Activity.RunOnUiThread(() => { mLineupsProgressBar.Visibility = ViewStates.Visible; });

            // Same sport selection as getCorePlays: the dominant sport unless the key matches one
            // of the five strings exactly.
            ISport thisSport = DataManager.Manager.getDominentSport();

            if (!sport.Equals("all"))
            {
                if (sport.Equals("nfl"))
                {
                    thisSport = DataManager.Manager.GetSport(1);
                }
                else if (sport.Equals("mlb"))
                {
                    thisSport = DataManager.Manager.GetSport(2);
                }
                else if (sport.Equals("nba"))
                {
                    thisSport = DataManager.Manager.GetSport(3);
                }
                else if (sport.Equals("nhl"))
                {
                    thisSport = DataManager.Manager.GetSport(4);
                }
                else if (sport.Equals("pga"))
                {
                    thisSport = DataManager.Manager.GetSport(6);
                }
            }

            try
            {
                // The returned task isn't waited on, so this try covers only what UpdateGames
                // throws before handing back its task; failures of the games fetch are absorbed
                // inside its continuation by the empty-array fallback.
                UpdateGames(thisSport);
            }
            catch (Exception e)
            {
                // Hides the bar because no continuation will run to do so.
                Activity.RunOnUiThread(() =>
                {
                    mLineupsProgressBar.Visibility = ViewStates.Gone;
                });
                Crashlytics.Crashlytics.LogException(new Java.Lang.Throwable(JallaTra.Android.Logging.GetStackTrace(e, Class.SimpleName)));
            }
        }

        /// <summary>
        /// Body of the finished task that UpdateGames returns for sport id 6, so that branch still
        /// hands callers a Task.
        /// </summary>
        void doNothing()
        {
            return;
        }

        /// <summary>
        /// For sport id 6 no games are fetched: the bar is hidden and the lineups list is left as
        /// it was. Any other sport goes through DataManager.UpdateGames and its continuation binds
        /// the games.
        /// </summary>
        public Task UpdateGames(ISport thisSport)
        {
            if (thisSport.Id == 6)
            {
                Activity.RunOnUiThread(() =>
                {
                    mLineupsProgressBar.Visibility = ViewStates.Gone;
                });
                return Task.Run(() =>
                {
                    doNothing();
                });
            }
            else
            {
                return DataManager.Manager.UpdateGames(thisSport).ContinueWith((task) =>
                {
                    // A failed fetch or a null array becomes an empty array, so the adapter always
                    // receives a list, possibly empty.
                    IGame[] gameData = (task.IsCompletedSuccessfully ? task.Result : null) ?? new IGame[0];

                    JallaTra.Android.Classes.Fragments.GamesList.GameRecyclerAdapter gameRecyclerAdapter =
                        new GamesList.GameRecyclerAdapter(gameData.ToList());
                    RecyclerView.LayoutManager layoutManager =
                        new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);

                    if (this.mLineupsRecyclerView == null) { return; }

                    Activity.RunOnUiThread(() =>
                    {
                        mLineupsRecyclerView.SetAdapter(gameRecyclerAdapter);
                        mLineupsRecyclerView.AddItemDecoration(new DividerItemDecoration(global::Android.App.Application.Context, DividerItemDecoration.Vertical));
                        mLineupsRecyclerView.SetLayoutManager(layoutManager);
                        mLineupsProgressBar.Visibility = ViewStates.Gone;
                    });
                });
            }
        }

        /// <summary>
        /// Prunes and enriches the given list in place and returns that same instance. Nulls and
        /// projections without a salary for the preferred site are removed; the rest get points per
        /// salary, projection and deviation for that site written onto them.
        /// </summary>
        public List<ILegacyProjection> cleanOptimal(List<ILegacyProjection> list)
        {
            // Removals are collected first because changing a List while iterating it with foreach
            // throws InvalidOperationException.
            List<ILegacyProjection> itemsToRemove = new List<ILegacyProjection>();

            foreach (ILegacyProjection projection in list)
            {
                if (projection == null)
                {
                    itemsToRemove.Add(projection);
                }
                else
                {
                    if (projection.schedule.GetSalary(DataManager.Manager.PreferredSite.Id) == null)
                    {
                        itemsToRemove.Add(projection);
                    }
                    else
                    {
                        projection.ptsPerSalary = projection.getPtsPerSalary(DataManager.Manager.PreferredSite.Id);
                        projection.projection = projection.getProjection(DataManager.Manager.PreferredSite.Id);
                        projection.deviationFloat = projection.getDeviationFloat(DataManager.Manager.PreferredSite.Id);
                    }
                }
            }

            foreach (ILegacyProjection projection in itemsToRemove)
            {
                // Remove deletes the first matching entry, so each collected entry removes one
                // occurrence; three nulls collected remove three nulls.
                list.Remove(projection);
            }

            return list;
        }

        /// <summary>
        /// Expects {"experts": [...], "tags": {playerId: {"tags": {siteId: {tagName:
        /// [numbers]}}}}}. Example with preferred site 2: player "123" whose inner tags are {"2":
        /// {"core": [1]}} is added with currentSite {"core": [1]}. Players whose inner "tags" is an
        /// array, or who have no entry for the preferred site, are left out. Any exception, such as
        /// a missing "tags" object or a non-object player value failing its cast, makes the whole
        /// result null.
        /// </summary>
        ExpertTags parseExperts(string experts)
        {
            try
            {
                Type type = typeof(ExpertTags);
                JObject raw = JObject.Parse(experts); ExpertTags expertTags = new ExpertTags { experts = raw["experts"]?.ToObject<List<Expert>>() };

                var keys = ((JObject)raw["tags"]).Properties().Select(t => t.Name).ToList();
                expertTags.my_players = new List<PlayerTag>();

                foreach (string player in keys)
                {
                    PlayerTag playerTag = new PlayerTag();
                    playerTag.player_id = player;

                    // The player's token is serialized and parsed again into a JObject so its
                    // inner "tags" can be tested for array versus object.
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(raw["tags"][player].ToString(), typeof(JObject));
                    if (!(jsonObj.GetValue("tags") is JArray))
                    {
                        var deserializeTags = (Dictionary<string, Dictionary<string, List<long>>>)
                            JsonConvert.DeserializeObject(jsonObj.GetValue("tags").ToString(),
                                typeof(Dictionary<string, Dictionary<string, List<long>>>));

                        Dictionary<string, List<long>> found = new Dictionary<string, List<long>>();
                        // Site ids are keyed as strings in the JSON, hence the ToString on the
                        // preferred site id.
                        if (deserializeTags.TryGetValue(DataManager.Manager.PreferredSite.Id.ToString(), out found))
                        {
                            playerTag.currentSite = found;
                            expertTags.my_players.Add(playerTag);
                        }
                    }
                }

                return expertTags;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds one list per expert, in expert order and possibly empty: each player whose
        /// currentSite has a non-empty number list under the expert's tagName contributes its first
        /// matching projection, and the list is sorted by preferred-site salary, highest first.
        /// my_players must be non-null, which parseExperts guarantees whenever it returns a result.
        /// </summary>
        public List<List<ILegacyProjection>> setLists(ExpertTags expertFilters, List<ILegacyProjection> optimalList)
        {
            List<List<ILegacyProjection>> playerLists = new List<List<ILegacyProjection>>();

            if (expertFilters.experts != null)
            {
                foreach (Expert expert in expertFilters.experts)
                {
                    List<ILegacyProjection> tempProjectionList = new List<ILegacyProjection>();
                    foreach (PlayerTag player in expertFilters.my_players)
                    {
                        List<long> foundExpert = new List<long>();
                        // When the tag is absent, TryGetValue leaves foundExpert null, and the &&
                        // short-circuit keeps Count from being read.
                        if (player.currentSite.TryGetValue(expert.tagName, out foundExpert) && foundExpert.Count > 0)
                        {
                            List<ILegacyProjection> proj =
                                optimalList.Where(arg => arg.player_id == player.player_id).ToList();
                            if (proj.Count > 0)
                            {
                                tempProjectionList.Add(proj[0]);
                            }
                        }
                    }

                    tempProjectionList =
                        tempProjectionList.OrderByDescending(o => o.schedule.GetSalaryFloat(DataManager.Manager.PreferredSite.Id)).ToList();
                    playerLists.Add(tempProjectionList);
                }
            }
            return playerLists;
        }

        /// <summary>
        /// Passes DataManager's result through; task.Result rethrows a failed fetch as an
        /// AggregateException, faulting this task, so getTags.Result in getCorePlays throws into
        /// its catch.
        /// </summary>
        public Task<string> getExpertFilters(string sport = null)
        {
            return DataManager.Manager.getExpertTags(sport).ContinueWith((task) =>
            {
                return task.Result;
            });
        }

        /// <summary>
        /// Fetches an RSS document synchronously, walks rss/channel/item and returns at most three
        /// accepted items. Any failure, whether network, XML or parsing an id, type, date or flag,
        /// stops the walk and returns the items collected so far, possibly none.
        /// </summary>
        private List<IFeedItem> GetFeedItems(string url, bool isPodcast = false)
        {
            var feedItems = new List<IFeedItem>();

            try
            {
                var request = WebRequest.Create(url);
                using var response = request.GetResponse();
                using var stream = response.GetResponseStream();

                var xmlDoc = new XmlDocument();
                // With no resolver, external DTDs or entities referenced by the feed are not
                // fetched while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(stream);
                var nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
                nsmgr.AddNamespace("dc", xmlDoc.DocumentElement.GetNamespaceOfPrefix("dc"));
                nsmgr.AddNamespace("content", xmlDoc.DocumentElement.GetNamespaceOfPrefix("content"));

                var itemNodes = xmlDoc.SelectNodes("rss/channel/item");
                // The cap counts accepted items, not items read: with post types 5, 3, 3, 3 the
                // first is skipped and the next three are returned.
                for (var i = 0; i < itemNodes.Count && feedItems.Count < 3; i++)
                {
                    FeedItem feedItem = new FeedItem();

                    if (itemNodes[i].SelectSingleNode("title") != null)
                    {
                        feedItem.Title = itemNodes[i].SelectSingleNode("title").InnerText;
                    }
                    else
                    {
                        feedItem.Title = "";
                    }

                    if (itemNodes[i].SelectSingleNode("link") != null)
                    {
                        feedItem.Link = itemNodes[i].SelectSingleNode("link").InnerText;
                    }
                    else
                    {
                        feedItem.Link = "";
                    }

                    if (itemNodes[i].SelectSingleNode("pubDate") != null)
                    {
                        // Convert.ToDateTime parses with the current culture; a value it can't
                        // read throws and ends the walk.
                        feedItem.PubDate = Convert.ToDateTime(itemNodes[i].SelectSingleNode("pubDate").InnerText);
                    }

                    if (itemNodes[i].SelectSingleNode("description") != null)
                    {
                        feedItem.Description = itemNodes[i].SelectSingleNode("description").InnerText;
                    }
                    else
                    {
                        feedItem.Description = "";
                    }

                    var node = itemNodes[i];

                    // The XmlNode indexer returns the first child element with this qualified
                    // name, or null when there is none.
                    if (node["jallatra:id"] != null)
                    {
                        feedItem.post_id = int.Parse(node["jallatra:id"].InnerText);
                    }

                    // Only article feeds are filtered: an item with a post_type outside the four
                    // listed values is skipped, as is any item with a redirect_url element. Items
                    // with no post_type are kept.
                    if (!isPodcast)
                    {
                        if (node["jallatra:post_type"] != null)
                        {
                            feedItem.post_type = int.Parse(node["jallatra:post_type"].InnerText);

                            if (feedItem.post_type != 3
                                && feedItem.post_type != 20
                                && feedItem.post_type != 12
                                && feedItem.post_type != 15)
                            {
                                continue;
                            }
                        }

                        if (node["jallatra:redirect_url"] != null)
                        {
                            continue;
                        }
                    }

                    if (node["jallatra:core"] != null)
                    {
                        feedItem.isCore = bool.Parse(node["jallatra:core"].InnerText);
                    }

                    // The presence of a product id alone marks an item premium; without one, -1
                    // stands for no product.
                    if (node["jallatra:product_id"] != null)
                    {
                        feedItem.isPremium = true;
                        feedItem.product_id = int.Parse(node["jallatra:product_id"].InnerText);
                    }
                    else
                    {
                        feedItem.isPremium = false;
                        feedItem.product_id = -1;
                    }

                    // Podcast items also get their duration text and the audio location from the
                    // enclosure element's url attribute.
                    if (isPodcast)
                    {
                        var podcastNode = itemNodes[i];
                        feedItem.duration = podcastNode["itunes:duration"].InnerText;
                        if (itemNodes[i].SelectSingleNode("enclosure ") != null)
                        {
                            XmlNode enclosure = itemNodes[i].SelectSingleNode("enclosure");
                            feedItem.url = enclosure.Attributes.GetNamedItem("url").Value;
                        }
                    }

                    // The image block is optional; a missing url becomes "", while a missing link
                    // leaves that field unset.
                    if (itemNodes[i].SelectSingleNode("image") != null)
                    {
                        FeedImage feedImage = new FeedImage();
                        XmlNode imageNode = itemNodes[i].SelectSingleNode("image");

                        if (imageNode.SelectSingleNode("url") != null)
                        {
                            feedImage.url = imageNode.SelectSingleNode("url").InnerText;
                        }
                        else
                        {
                            feedImage.url = "";
                        }

                        if (imageNode.SelectSingleNode("link") != null)
                        {
                            feedImage.link = imageNode.SelectSingleNode("link").InnerText;
                        }

                        feedItem.Image = feedImage;
                    }

                    feedItems.Add(feedItem as IFeedItem);
                }
            }
            catch (Exception e)
            {

            }

            return feedItems;
        }
    }
}
