/*
 * Drives the audio screen. It loads pages of an RSS podcast feed on a background task, fills a
 * list adapter, restores the last chosen episode and its saved progress into the player controls,
 * and downloads the chosen episode's audio to app storage. Playback runs in a bound media service.
 * Once the connection callback stores the binder, the buttons call into that service, and the
 * service's status, playing and buffering events are raised again as fragment events that refresh
 * the seek bar, time labels and play/pause buttons. Premium episodes pass product checks that
 * either start playback or open an upsell dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using AndroidX.Navigation.UI;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Java.IO;
using Java.Net;
using Square.Picasso;
using Xamarin.Essentials;
using JallaTra.Android.Helpers;
using JallaTra.Core.Models;
using JallaTra.Core.Push;

namespace JallaTra.Android.Classes.Fragments.Podcasts
{
    public partial class PodcastFragment : AndroidX.Fragment.App.Fragment, SwipeRefreshLayout.IOnRefreshListener
    {
        /// <summary>
        /// Written only by the connection callbacks: true after the service binds, false once it
        /// disconnects.
        /// </summary>
        bool isBound = false;
        /// <summary>
        /// Null until OnServiceConnected runs, so the seek, skip and Playing handlers return early
        /// while no service is bound.
        /// </summary>
        PodcastService.MediaPlayerServiceBinder binder;
        MediaPlayerServiceConnection mediaPlayerServiceConnection;
        Intent mediaPlayerServiceIntent;
        Handler mHandler = new Handler();
        PodcastRecyclerViewAdapter mAdapter;

        /// <summary>
        /// Set by LoadPodcast and updateSportAsync to the URL of the current item.
        /// </summary>
        public string mPodcastUrl { get; set; }
        public TextView mPodcastTitle;
        TextView mCurrentTime;
        TextView mTotalDuration;
        SeekBar mSeekBar;
        ImageView mPlayButton;
        ImageView mPauseButton;
        ImageView mForwardButton;
        ImageView mRewindButton;
        private ProgressDialog mSubscribeDialog;
        public SwipeRefreshLayout mRefresher;

        /// <summary>
        /// Feed URLs are baseUrl plus one of these paths. The premium path already carries a query
        /// string, so page numbers added to it use '&amp;' instead of '?'.
        /// </summary>
        String podcastsUrl = "podcasts.rss";
        String premiumUrl = "podcasts.rss?premium=1";
        String baseUrl = "https://jallatra.com/";
        /// <summary>
        /// Selects between two feed modes. When false, the free and premium feeds are merged and
        /// the public live check is used. When true, one list is fetched, the premium live check is
        /// used, and GetFeedItems drops premium items the user does not own.
        /// </summary>
        bool isPremium;
        /// <summary>
        /// One-based page index. OnRefresh resets it to 1 and loadMoreData increments it. Page 1
        /// replaces the adapter's data and later pages append to it.
        /// </summary>
        public int currentPage = 1;
        private SettingsManager mSettingsManager = new SettingsManager();
        /// <summary>
        /// Stream address given to the synthetic live item that updateSportAsync puts at the top of
        /// the list.
        /// </summary>
        const string liveUrl = "http://edge.mixlr.com/channel/dgdlh";

        /// <summary>
        /// Push topic offered in promptGrindersLive. Its Identifier is also the settings key under
        /// which the subscription result is stored.
        /// </summary>
        PushTopic grinders_live_topic = new PushTopic("grinders-live-now", "Grinders Live");
        private global::Android.Widget.ProgressBar mProgressBar;
        private bool mIsPlaying;
        /// <summary>
        /// While true, drags on the seek bar are ignored.
        /// </summary>
        private bool mIsLiveShow;
        /// <summary>
        /// The current selection, written by the constructor, the feed loader, SetPodcastControlUI,
        /// StartDownload, the DownloadFileAsync constructor and both play/pause paths.
        /// PlayPauseService compares it by reference to tell a new episode from the one already
        /// loaded.
        /// </summary>
        private IFeedItem mFeedItem;
        bool mPlayAfterDownload;
        string mId;

        /// <summary>
        /// MediaPlayerServiceConnection raises these again when the service raises its own events.
        /// OnViewCreated attaches the handlers that update the UI.
        /// </summary>
        public event StatusChangedEventHandler StatusChanged;
        public event CoverReloadedEventHandler CoverReloaded;
        public event PlayingEventHandler Playing;
        public event BufferingEventHandler Buffering;

        public PodcastFragment() { }
        /// <summary>
        /// When an item is supplied, OnViewCreated downloads it, and plays it afterwards if
        /// playAfterDownload is true, instead of showing the push prompt.
        /// </summary>
        public PodcastFragment(IFeedItem feedItem, string id = null, bool playAfterDownload = false)
        {
            this.mFeedItem = feedItem;
            this.mPlayAfterDownload = playAfterDownload;
            this.mId = id;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AnalyticsManager.Manager.SetScreen("Audio");

            // Binds the playback service only when no connection object exists yet.
            if (mediaPlayerServiceConnection == null)
            {
                InitilizeMedia();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_podcast, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Uses this screen's toolbar as the action bar and hides its title and up button.
            if (Activity is AppCompatActivity appCompatActivity)
            {
                appCompatActivity.SetSupportActionBar(view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar_podcasts));
                appCompatActivity.SupportActionBar.SetHomeButtonEnabled(false);
                appCompatActivity.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
                appCompatActivity.SupportActionBar.SetDisplayShowTitleEnabled(false);
            }

            mRefresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);
            mRefresher.SetColorSchemeResources(Resource.Color.refresh_color, Resource.Color.background_dark);
            mRefresher.SetOnRefreshListener(this);

            mProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progress);
            var rvPodcasts = view.FindViewById<RecyclerView>(Resource.Id.rvPodcasts);
            // Starts with no data; the background feed load fills it through UpdateData or
            // AddData.
            mAdapter = new PodcastRecyclerViewAdapter(null, this);
            var layoutManager = new LinearLayoutManager(Activity);
            // The feed task starts before the player views below are looked up. Its view changes
            // are posted to the UI thread, which is busy running this method until it returns.
            loadFeed loadTask = new loadFeed(this, mProgressBar);

            rvPodcasts.SetAdapter(mAdapter);
            rvPodcasts.SetLayoutManager(layoutManager);
            loadTask.Execute();

            mPodcastTitle = view.FindViewById<TextView>(Resource.Id.podcast_title_tv);
            mCurrentTime = view.FindViewById<TextView>(Resource.Id.current_time_tv);
            mTotalDuration = view.FindViewById<TextView>(Resource.Id.total_duration_tv);
            mSeekBar = view.FindViewById<SeekBar>(Resource.Id.podcast_seek_bar);
            mPlayButton = view.FindViewById<ImageView>(Resource.Id.iv_play_button);
            mPauseButton = view.FindViewById<ImageView>(Resource.Id.iv_pause_button);
            mForwardButton = view.FindViewById<ImageView>(Resource.Id.iv_forward_5_button);
            mRewindButton = view.FindViewById<ImageView>(Resource.Id.iv_rewind_5_button);

            // Passes the current item, which equals mFeedItem, so PlayPauseService takes its
            // toggle branch and pauses.
            mPauseButton.Click += (object sender, EventArgs args) =>
            {
                PlayPauseService(mFeedItem);
            };

            // After the service moves playback, the seek bar and current-time label are synced to
            // the service's new Position.
            mForwardButton.Click += async (object sender, EventArgs args) =>
            {
                if (binder == null) { return; }
                await binder.GetMediaPlayerService().PlayNext();
                mSeekBar.Progress = binder.GetMediaPlayerService().Position;
                mCurrentTime.SetText(this.GetFormattedTime(binder.GetMediaPlayerService().Position));
            };

            mRewindButton.Click += async (object sender, EventArgs args) =>
            {
                if (binder == null) { return; }
                await binder.GetMediaPlayerService().PlayPrevious();
                mSeekBar.Progress = binder.GetMediaPlayerService().Position;
                mCurrentTime.SetText(this.GetFormattedTime(binder.GetMediaPlayerService().Position));
            };

            // Gating for the current item. A premium item plays when the user owns its product id,
            // or, for core items, when hasMainIncentives is true. For example, isPremium true,
            // product not owned, isCore true and main incentives present leads to playback.
            // Otherwise the upsell dialog opens. Live items use the live path and all others use
            // the service path.
            mPlayButton.Click += (object sender, EventArgs args) =>
            {
                if (mFeedItem == null) {
                    return;
                }

                if (mFeedItem.isPremium)
                {
                    var hasProduct = DataManager.Manager.hasProductWithId(mFeedItem.product_id);

                    if (!hasProduct && mFeedItem.isCore)
                    {
                        hasProduct = DataManager.Manager.hasMainIncentives();
                    }

                    if (hasProduct)
                    {
                        if (mFeedItem.isLive)
                        {
                            PlayPauseLive(mFeedItem);
                        }
                        else
                        {
                            PlayPauseService(mFeedItem);
                        }
                    }
                    else
                    {
                        PremiumPrompt();
                    }
                }
                else
                {
                    if (mFeedItem.isLive)
                    {
                        PlayPauseLive(mFeedItem);
                    }
                    else
                    {
                        PlayPauseService(mFeedItem);
                    }
                }
            };

            // Seeking writes the new position both to the service's Position and to the underlying
            // player, then shows it. Live streams ignore the drag.
            mSeekBar.StopTrackingTouch += (object sender, SeekBar.StopTrackingTouchEventArgs e) => {
                if (mIsLiveShow) return;
                if (binder == null) { return; }
                binder.GetMediaPlayerService().Position = mSeekBar.Progress;
                binder.GetMediaPlayerService()?.mPlayer?.SeekTo(mSeekBar.Progress);
                mCurrentTime.SetText(this.GetFormattedTime(binder.GetMediaPlayerService().Position));
            };

            // With no preselected item the one-time push prompt is offered. With one, its audio is
            // fetched and played when the constructor asked for that.
            if (mFeedItem == null)
            {
                promptGrindersLive();
            }
            else
            {
                StartDownload(mFeedItem, mPlayAfterDownload);
            }

            // Each Playing event resizes the seek bar to the service's duration and moves it to
            // the current position, both in milliseconds.
            Playing += (object sender, EventArgs args) =>
            {
                if (binder == null) { return; }
                mSeekBar.Max = binder.GetMediaPlayerService().Duration;
                mSeekBar.Progress = binder.GetMediaPlayerService().Position;
                mCurrentTime.SetText(this.GetFormattedTime(binder.GetMediaPlayerService().Position));
                mTotalDuration.SetText(this.GetFormattedTime(binder.GetMediaPlayerService().Duration));
            };

            // Buffering shows the spinner. TogglePlayPauseUI hides it again once the player
            // reports Playing.
            Buffering += (object sender, EventArgs args) =>
            {
                mProgressBar.Visibility = ViewStates.Visible;
            };

            StatusChanged += (object sender, EventArgs args) =>
            {
                TogglePlayPauseUI();

            };
        }

        /// <summary>
        /// Turns milliseconds into clock text, showing hours only when there is at least one. For
        /// example, 3,725,000 ms is 1 h 2 m 5 s and gives "1:02:05", 65,000 ms gives "1:05", and 0
        /// gives "0:00".
        /// </summary>
        private string GetFormattedTime(int value)
        {
            var time = TimeSpan.FromMilliseconds(value);
            if (time.Hours > 0){
                return $"{(int)time.TotalHours}:{time.Minutes:00}:{time.Seconds:00}";
            }else{
                return $"{time.Minutes}:{time.Seconds:00}";
            }
        }

        /// <summary>
        /// Checks only ownership of the item's product id. It ignores the core fallback to main
        /// incentives that the play button uses, and passes every non-premium item.
        /// </summary>
        bool checkPremium (IFeedItem item)
        {
                if (item.isPremium)
                {
                    if (!DataManager.Manager.hasProductWithId(item.product_id))
                    {
                        return false;
                    }
                }
            return true;
        }

        /// <summary>
        /// Does not start playback. It records the URL and live flag and, when the call comes from
        /// the list, marks the state as playing and shows the pause button. A premium item whose
        /// product is not owned leaves all of this unchanged.
        /// </summary>
        public void LoadPodcast(String url, String duration, bool isLive, string title, bool comingFromList, IFeedItem item = null)
        {
            if(item != null)
            {
                if (!checkPremium(item))
                {
                    return;
                }
            }

            mIsLiveShow = isLive;
            mPodcastUrl = url;

            if (comingFromList)
            {
                mIsPlaying = true;

                // Posted to the UI thread because callers may run off it.
                Activity.RunOnUiThread(() =>
                {
                    mPlayButton.Visibility = ViewStates.Gone;
                    mPauseButton.Visibility = ViewStates.Visible;
                });
            }
            else
            {
                mIsPlaying = false;
            }
        }

        /// <summary>
        /// Expects mFeedItem to be set. URLs containing "mixlr" are treated as live. A premium item
        /// must pass hasMainIncentives here and then checkPremium inside LoadPodcast, so both
        /// checks must succeed before anything is recorded.
        /// </summary>
        void play()
        {
            var feedItem = mFeedItem;

            if (feedItem.url.Contains("mixlr"))
            {

                if (feedItem.isPremium)
                {
                    if (DataManager.Manager.hasMainIncentives())
                    {
                        LoadPodcast(feedItem.url, feedItem.duration, true, feedItem.Title, true, feedItem);

                    }
                    else
                    {
                        PremiumPrompt();
                    }
                }
                else
                {
                    LoadPodcast(feedItem.url, feedItem.duration, true, feedItem.Title, true, feedItem);

                }
            }
            else
            {
                if (feedItem.isPremium)
                {
                    if (DataManager.Manager.hasMainIncentives())
                    {
                        LoadPodcast(feedItem.url, feedItem.duration, false, feedItem.Title, true, feedItem);

                    }
                    else
                    {
                        PremiumPrompt();
                    }
                }
                else
                {
                    LoadPodcast(feedItem.url, feedItem.duration, false, feedItem.Title, true, feedItem);
                }
            }
        }

        /// <summary>
        /// Runs on the loadFeed background thread and makes blocking network calls. It builds the
        /// page URLs, merges and sorts the lists, adds a live entry when a show is on air, pushes
        /// the list to the adapter, and picks the current item.
        /// </summary>
        public void updateSportAsync()
        {
            String url = baseUrl + podcastsUrl;
            // This local shadows the field of the same name, which is reached through
            // this.premiumUrl.
            String premiumUrl = baseUrl + this.premiumUrl;

            // For example, in free mode with currentPage 2 the requests use podcastsUrl +
            // "?page=2" and the premium path + "&page=2".
            if (!isPremium)
            {
                url = url + "?page=" + currentPage;
                premiumUrl = premiumUrl + "&page=" + currentPage;
            }
            else
            {
                url = url + "&page=" + currentPage;
            }

            List<IFeedItem> itemList = this.GetFeedItems(url);

            if (!isPremium)
            {
                List<IFeedItem> premiumItemList = GetFeedItems(premiumUrl);
                itemList.AddRange(premiumItemList);
                // After merging, the combined list is ordered newest first by PubDate.
                itemList = itemList.OrderByDescending(x => x.PubDate).ToList();

                // When the live check returns a show, a synthetic item is built for it. It is
                // inserted at index 0 after sorting so it stays on top, and it is marked premium
                // so the play-button gating applies to it.
                GrindersLiveFeed onAirCheck = getOnAirCheck();

                if(onAirCheck != null)
                {
                    global::Android.Util.Log.Debug(this.Class.SimpleName, "liveObject is not null");
                    IFeedItem liveItem = new FeedItem();
                    liveItem.Description = onAirCheck.grindersLive.description ?? "";
                    liveItem.Title = onAirCheck.grindersLive.title;
                    liveItem.duration = "";
                    liveItem.url = liveUrl;
                    liveItem.isLive = true;
                    liveItem.isPremium = true;

                    itemList?.Insert(0, liveItem);
                }

            }
            else
            {
                GrindersLiveFeed onAirPremiumCheck = getOnAirPremiumCheck();

                if (onAirPremiumCheck != null)
                {
                    global::Android.Util.Log.Debug(this.Class.SimpleName, "liveObject is not null");
                    IFeedItem liveItem = new FeedItem();
                    liveItem.Description = onAirPremiumCheck.grindersLive.description ?? "";
                    liveItem.Title = onAirPremiumCheck.grindersLive.title;
                    liveItem.duration = "";
                    liveItem.url = liveUrl;
                    liveItem.isLive = true;
                    liveItem.isPremium = true;

                    itemList?.Insert(0, liveItem);
                }

                Activity?.RunOnUiThread(() =>
                {
                    mProgressBar.Visibility = global::Android.Views.ViewStates.Gone;
                });

            }

            // Only the first page replaces the adapter contents; later pages are appended.
            if (currentPage == 1)
            {
                mAdapter.UpdateData(itemList);
            }
            else
            {
                mAdapter.AddData(itemList);
            }

            // Grab last set podcast by ID if there is one
            var podcastTitle = mSettingsManager.Read<string>("PODCAST_ID");

            // When a saved id exists but no adapter item matches it, the method returns here and
            // skips the controls, the auto-download and the URL update.
            if (!string.IsNullOrEmpty(podcastTitle))
            {
                mFeedItem = mAdapter.GetFeedItemById(podcastTitle);

                if (mFeedItem == null) { return; }

                global::Android.Util.Log.Debug(this.Class.SimpleName, "last Podcast title Found: " + podcastTitle);
            }

            else
            {
                global::Android.Util.Log.Debug(this.Class.SimpleName, "last Podcast title not Found");

                // An empty list leaves mFeedItem as it was and stops here.
                if (itemList.Count == 0) { return; }

                mFeedItem = itemList[0];

                // Or first item in list
            }

            if (mFeedItem != null)
            {
                Activity?.RunOnUiThread(() =>
                {
                    mPodcastTitle?.SetText(mFeedItem.Title);
                });
            }

            // Repeats the saved-id lookup and restores the saved title, duration and progress into
            // the controls.
            SetPodcastControlUI();
            global::Android.Util.Log.Debug(this.Class.SimpleName, "control UI set");

            // Automatically downloads, without playing, only on the first page, only for non-live
            // items, and only when the file is not already on disk.
            if (!mFeedItem.isLive && currentPage == 1 && !this.doesPodcastFileExist(mFeedItem))
            {
                // Prepares a looper for this background thread before StartDownload creates and
                // runs an AsyncTask from it.
                if(Looper.MyLooper() == null)
                {
                    Looper.Prepare();
                }

                StartDownload(mFeedItem);
            }

            mPodcastUrl = mFeedItem.url;

            if (!checkPremium(mFeedItem)) {
                return;
            }

            global::Android.Util.Log.Debug(this.Class.SimpleName, "isPremium = " + isPremium);
        }

        /// <summary>
        /// Makes a blocking HTTP request and parses the RSS response, so it must run off the UI
        /// thread. Any exception is logged, and the items collected before the failure are
        /// returned; an unreachable feed therefore gives an empty list, not an exception.
        /// </summary>
        public List<IFeedItem> GetFeedItems(string url)
        {
            List<IFeedItem> feedItems = new List<IFeedItem>();

            try
            {

                using System.IO.Stream stream = System.Net.WebRequest.Create(url).GetResponse().GetResponseStream();

                XmlDocument xDoc = new XmlDocument();
                // With no resolver, XmlDocument does not fetch external DTDs or entities while
                // loading.
                xDoc.XmlResolver = null;
                xDoc.Load(stream);

                XmlNamespaceManager xNsMgr = new XmlNamespaceManager(xDoc.NameTable);
                // Registers the dc and content prefixes as declared on the root element so XPath
                // queries can use them.
                xNsMgr.AddNamespace("dc", xDoc.DocumentElement.GetNamespaceOfPrefix("dc"));
                xNsMgr.AddNamespace("content", xDoc.DocumentElement.GetNamespaceOfPrefix("content"));

                XmlNodeList xNodeList = xDoc.SelectNodes("rss/channel/item");
                for (int i = 0; i < xNodeList.Count; i++)
                {
                    FeedItem item = new FeedItem();

                    if (xNodeList[i].SelectSingleNode("title") != null)
                    {
                        item.Title = xNodeList[i].SelectSingleNode("title").InnerText;
                    }
                    else
                    {
                        item.Title = "";
                    }
                    if (xNodeList[i].SelectSingleNode("link") != null)
                    {
                        item.Link = xNodeList[i].SelectSingleNode("link").InnerText;
                    }
                    else
                    {
                        item.Link = "";
                    }
                    if (xNodeList[i].SelectSingleNode("pubDate") != null)
                    {
                        // Convert.ToDateTime uses the current culture. A date it cannot parse
                        // throws, which ends the whole parse through the catch below.
                        item.PubDate = Convert.ToDateTime(xNodeList[i].SelectSingleNode("pubDate").InnerText);
                    }
                    if (xNodeList[i].SelectSingleNode("description") != null)
                    {
                        item.Description = xNodeList[i].SelectSingleNode("description").InnerText;
                    }
                    else
                    {
                        item.Description = "";
                    }

                    item.isLive = false;

                    XmlNode itunes = xNodeList[i];

                    item.duration = itunes["itunes:duration"].InnerText;

                    if (xNodeList[i].SelectSingleNode("enclosure ") != null)
                    {
                        XmlNode enclosure = xNodeList[i].SelectSingleNode("enclosure");
                        item.url = enclosure.Attributes.GetNamedItem("url").Value;
                    }

                    XmlNode roto = xNodeList[i];

                    // The optional core flag must read "true" or "false" for Boolean.Parse. When
                    // it is missing, isCore keeps its default.
                    if (roto["jallatra:core"] != null)
                    {
                        item.isCore = Boolean.Parse(roto["jallatra:core"].InnerText);
                    }

                    // A product id element marks the item premium. Without one the item is free
                    // and product_id is set to -1.
                    if (roto["jallatra:product_id"] != null)
                    {
                        item.isPremium = true;
                        item.product_id = Int32.Parse(roto["jallatra:product_id"].InnerText);

                        var hasProduct = DataManager.Manager.hasProductWithId(item.product_id);

                        // Core items that fail the product check fall back to hasMainIncentives,
                        // matching the play button's rule.
                        if (!hasProduct && item != null && item.isCore)
                        {
                            hasProduct = DataManager.Manager.hasMainIncentives();
                        }
    
                        // In premium mode, items the user cannot play are left out of the list. In
                        // free mode they are kept and gated at play time.
                        if (isPremium && !hasProduct)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        item.isPremium = false;
                        item.product_id = -1;
                    }

                    // The image block is optional. Its url defaults to an empty string and its
                    // link stays unset when absent.
                    if (xNodeList[i].SelectSingleNode("image") != null)
                    {
                        FeedImage image = new FeedImage();
                        XmlNode imgNode = xNodeList[i].SelectSingleNode("image");

                        if (imgNode.SelectSingleNode("url") != null)
                        {
                            image.url = imgNode.SelectSingleNode("url").InnerText;
                        }
                        else
                        {
                            image.url = "";
                        }

                        if (imgNode.SelectSingleNode("link") != null)
                        {
                            image.link = imgNode.SelectSingleNode("link").InnerText;
                        }

                        item.Image = image;
                    }

                    feedItems.Add(item);
                }

            }
            catch (Exception exc)
            {
                String errorDesc = Logging.GetStackTrace(exc, this.Class.SimpleName);
                Crashlytics.Crashlytics.Log(3, this.Class.SimpleName, errorDesc);
                global::Android.Util.Log.Debug(this.Class.SimpleName, errorDesc);
            }

            return feedItems;
        }

        private bool checkProductId(int product_id)
        {
            return DataManager.Manager.hasProductWithId(product_id);
        }

        /// <summary>
        /// Offers live-show notifications at most once. The flag is written before the dialog
        /// appears, so dismissing or cancelling also counts as having asked. A missing setting
        /// reads as null and is treated as false.
        /// </summary>
        private void promptGrindersLive()
        {
            // Verify if user has been prompted to allow grinders live notifications
            bool hasShownPush = mSettingsManager.Read<bool?>("HAS_SHOWN_PUSH_ASK") ?? false;
            PushManager pushManager = JallaTra.Core.Push.PushManager.Manager;

            if (!hasShownPush)
            {
                mSettingsManager.Write("HAS_SHOWN_PUSH_ASK", true);
                
                Activity.RunOnUiThread(() =>
                {
                    global::Android.App.AlertDialog.Builder builder = new global::Android.App.AlertDialog.Builder(Activity);

                    builder.SetTitle("Alerts");
                    builder.SetMessage("Would you like push notifications when Grinders Live Starts?");
                    builder.SetCancelable(true);
                    builder.SetNeutralButton("Cancel", (sender, args) => { });
                    // Shows a blocking progress dialog. subscribeToTopic dismisses it when the
                    // subscription task completes.
                    builder.SetPositiveButton("Sure", (sender, args) => {
                        String message = string.Format("{0} {1}", "Subscribing to", this.grinders_live_topic.Title);
                        this.mSubscribeDialog = ProgressDialog.Show(this.Activity, "Please wait", message);
                        this.subscribeToTopic(pushManager, this.grinders_live_topic);
                    });

                    builder.Show();
                });
            }
        }

        /// <summary>
        /// Sends the current user's result id as the team id, or null when there is no user. The
        /// continuation runs after the task finishes and posts the result back to the UI thread.
        /// </summary>
        public void subscribeToTopic(PushManager pushManager, PushTopic currentTopic)
        {
            string teamId = null;
            if (DataManager.Manager.thisUser!= null)
            {
                teamId = DataManager.Manager.thisUser.data.results.id.ToString();
            }
            pushManager.SubscribeToTopic(currentTopic.Identifier, teamId, null).ContinueWith(task =>
            {
                // The fault and cancel checks run first, so task.Result is read only on a
                // completed task and cannot throw here.
                bool success = !task.IsFaulted && !task.IsCanceled && task.Result;

                Activity?.RunOnUiThread(() =>
                {
                    // Write settings value
                    mSettingsManager.Write(this.grinders_live_topic.Identifier, success);
                    this.mSubscribeDialog?.Dismiss();
                });
            });
        }

        /// <summary>
        /// The button handlers capture dialog, which is assigned by Show below. The buttons can
        /// only be pressed after Show, so dialog is set by then. Login navigates this fragment's
        /// view to the login destination, and Learn More opens the upsell activity.
        /// </summary>
        public void PremiumPrompt()
        {
            MainTabActivity mainTabActivity = this.Activity as MainTabActivity;
            global::Android.App.AlertDialog dialog = null;

            global::Android.App.AlertDialog.Builder builder = new global::Android.App.AlertDialog.Builder(this.Activity);
            builder.SetTitle("Premium");
            builder.SetMessage("This is a premium feature. Please login to access, or click Learn More to gain access.");
            builder.SetPositiveButton("Login", (sender, args) => {
                dialog.Dismiss();
                EventLogger.Logger.logEvent("podcast_page_premium_alert_login_clicked");
                Navigation.FindNavController(View).Navigate(Resource.Id.loginFragment);
            });
            builder.SetNegativeButton("cancel", (sender, args) => {
                EventLogger.Logger.logEvent("podcast_page_premium_alert_cancel_clicked");
                dialog.Dismiss(); 
            });
            builder.SetNeutralButton("Learn More", (sender, args) =>
            {
                EventLogger.Logger.logEvent("podcast_page_premium_alert_learn_more_clicked");
                dialog?.Dismiss();

                Intent premiumActivity = new Intent(mainTabActivity, typeof(PremiumUpsellActivity));

                // When the host activity is not a MainTabActivity the reference is null and no
                // activity is started.
                mainTabActivity?.StartActivity(premiumActivity);
            });
            dialog = builder.Show();
            EventLogger.Logger.logEvent("podcast_page_premium_alert_shown");
        }

        /// <summary>
        /// Moves to the next page before loading, so updateSportAsync appends the results instead
        /// of replacing them.
        /// </summary>
        public void loadMoreData()
        {
            this.currentPage += 1;
            loadFeed loadTask = new loadFeed(this, this.mProgressBar);

            loadTask.Execute();
        }

        public override void OnPause()
        {
            base.OnPause();
            global::Android.Util.Log.Debug(this.Class.SimpleName, "OnPause hit");
        }

        /// <summary>
        /// When the service is already bound, the controls are resynced from its duration,
        /// position, title and playing state, since they may have changed while the screen was
        /// hidden.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            EventLogger.Logger.setCurrentScreen(this.Activity, "AudioPage");

            if (binder != null)
            {
                mSeekBar.Max = binder.GetMediaPlayerService().Duration;
                mSeekBar.Progress = binder.GetMediaPlayerService().Position;
                mCurrentTime.SetText(this.GetFormattedTime(binder.GetMediaPlayerService().Position));
                mTotalDuration.SetText(this.GetFormattedTime(binder.GetMediaPlayerService().Duration));
                mPodcastTitle.SetText(binder.GetMediaPlayerService().mTitle);
                TogglePlayPauseUI();
            }
        }

        /// <summary>
        /// Restores the controls from settings. Duration and progress are read as milliseconds, so
        /// missing values show "0:00" and an empty bar. A saved id with no matching adapter item
        /// returns before anything is shown.
        /// </summary>
        private void SetPodcastControlUI()
        {
            // Grab last set podcast by ID if there is one
            var podcastTitle = mSettingsManager.Read<string>("PODCAST_ID");

            if (!string.IsNullOrEmpty(podcastTitle))
            {
                mFeedItem = mAdapter.GetFeedItemById(podcastTitle);

                if (mFeedItem == null) { return; }

                global::Android.Util.Log.Debug(this.Class.SimpleName, "last Podcast title Found: " + podcastTitle);
            }
            else
            {
                global::Android.Util.Log.Debug(this.Class.SimpleName, "last Podcast title not Found");
            }

            // Posted to the UI thread because the feed loader calls this from its background
            // thread.
            Activity.RunOnUiThread(() => {
                var podcastDuration = mSettingsManager.Read<int>("PODCAST_DURATION");
                var title = mSettingsManager.Read<string>("PODCAST_TITLE");
                var progress = mSettingsManager.Read<int>("PODCAST_PROGRESS");

                global::Android.Util.Log.Debug(this.Class.SimpleName, "Podcast Title: " + title);
                global::Android.Util.Log.Debug(this.Class.SimpleName, "Podcast duration: " + podcastDuration);
                global::Android.Util.Log.Debug(this.Class.SimpleName, "Podcast progress: " + progress);

                if (!string.IsNullOrEmpty(title))
                {
                    mPodcastTitle.SetText(title);
                }

                mSeekBar.Max = podcastDuration;
                mTotalDuration.SetText(this.GetFormattedTime(podcastDuration));

                mSeekBar.Progress = progress;
                mCurrentTime.SetText(this.GetFormattedTime(progress));
            });
        }

        /// <summary>
        /// Passing no progress bar makes loadFeed show the swipe indicator, which it clears when it
        /// finishes.
        /// </summary>
        public void OnRefresh()
        {
            currentPage = 1;
            loadFeed refreshTask = new loadFeed(this, null);
            refreshTask.Execute();
            // Runs right away, before the task has loaded anything. The new rows arrive later
            // through the adapter's UpdateData.
            mAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// AutoCreate starts the service if needed. The binder becomes available only when
        /// MediaPlayerServiceConnection.OnServiceConnected is called back.
        /// </summary>
        private void InitilizeMedia()
        {
            if (mediaPlayerServiceIntent == null)
            {
                mediaPlayerServiceIntent = new Intent(Context, typeof(PodcastService));
                mediaPlayerServiceConnection = new MediaPlayerServiceConnection(this);
                Activity.BindService(mediaPlayerServiceIntent, mediaPlayerServiceConnection, Bind.AutoCreate);
            }
        }

        /// <summary>
        /// Builds the file name from the last hyphen-separated part of the item's Link plus ".mp3";
        /// for example "show-42" maps to "42.mp3". A missing folder is created and reported as no
        /// file.
        /// </summary>
        private bool doesPodcastFileExist(IFeedItem item)
        {
            var root = new File(FileSystem.AppDataDirectory, "/rg_podcasts/");

            if (!root.Exists())
            {
                root.Mkdirs();
                return false;
            }

            return new File(root, GetFileName(item.Link) + ".mp3").Exists();
        }

        /// <summary>
        /// Holds the fragment so the service callbacks can store the binder on it, raise the
        /// fragment's events again whenever the service raises its own, and sync the seek bar and
        /// time labels once at connect time.
        /// </summary>
        class MediaPlayerServiceConnection : Java.Lang.Object, IServiceConnection
        {
            PodcastFragment instance;

            public MediaPlayerServiceConnection(PodcastFragment mediaPlayer)
            {
                instance = mediaPlayer;
            }

            public void OnServiceConnected(ComponentName name, IBinder service)
            {
                global::Android.Util.Log.Debug(this.Class.SimpleName, "podcast service connected");

                // Binders of any other type are ignored, leaving binder null.
                if (service is PodcastService.MediaPlayerServiceBinder)
                {
                    var serviceBinder = (PodcastService.MediaPlayerServiceBinder)service;
                    instance.binder = serviceBinder;
                    instance.isBound = true;

                    serviceBinder.GetMediaPlayerService().CoverReloaded += (sender, e) =>
                    {
                        if (instance.CoverReloaded != null)
                            instance.CoverReloaded(sender, e);
                    };

                    serviceBinder.GetMediaPlayerService().StatusChanged += (sender, e) =>
                    {
                        if (instance.StatusChanged != null)
                            instance.StatusChanged(sender, e);
                    };

                    serviceBinder.GetMediaPlayerService().Playing += (sender, e) =>
                    {
                        if (instance.Playing != null)
                            instance.Playing(sender, e);
                    };

                    serviceBinder.GetMediaPlayerService().Buffering += (sender, e) =>
                    {
                        if (instance.Buffering != null)
                            instance.Buffering(sender, e);
                    };

                    instance.mSeekBar.Max = serviceBinder.GetMediaPlayerService().Duration;
                    instance.mSeekBar.Progress = serviceBinder.GetMediaPlayerService().Position;
                    instance.mCurrentTime.SetText(instance.GetFormattedTime(serviceBinder.GetMediaPlayerService().Position));
                    instance.mTotalDuration.SetText(instance.GetFormattedTime(serviceBinder.GetMediaPlayerService().Duration));
                }
            }

            /// <summary>
            /// Clears only the bound flag; the stored binder reference stays set.
            /// </summary>
            public void OnServiceDisconnected(ComponentName name)
            {
                instance.isBound = false;
            }
        }

        /// <summary>
        /// Downloads an episode's audio into the podcast folder and optionally plays it afterwards.
        /// Its constructor also makes the item the fragment's current selection.
        /// </summary>
        class DownloadFileAsync : AsyncTask<string, string, string>
        {
            IFeedItem mDownloadItem;
            PodcastFragment mPodcastFragment;
            AppCompatActivity mActivity;
            bool mShouldPlay;
            global::Android.Widget.ProgressBar mProgressBar;

            public DownloadFileAsync(PodcastFragment fragment, IFeedItem downloadItem, global::Android.Widget.ProgressBar progressBar, bool shouldPlay = false)
            {
                mPodcastFragment = fragment;
                mActivity = mPodcastFragment.Activity as AppCompatActivity;
                mProgressBar = progressBar;

                mDownloadItem = downloadItem;
                mPodcastFragment.mFeedItem = downloadItem;
                mShouldPlay = shouldPlay;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                mActivity.RunOnUiThread(() => {
                    mProgressBar.Visibility = global::Android.Views.ViewStates.Visible;
                });
            }

            /// <summary>
            /// Runs off the UI thread. The source URL comes from params[0], which StartDownload
            /// sets to the item's url, while the target file name is derived from the item's Link.
            /// </summary>
            protected override string RunInBackground(params string[] @params)
            {
                var fileRootPath = System.IO.Path.Combine(FileSystem.AppDataDirectory);
                var root = new File(fileRootPath, "/rg_podcasts/");

                if (!root.Exists())
                {
                    root.Mkdirs();
                }

                var file = new File(root, mPodcastFragment.GetFileName(mDownloadItem.Link) + ".mp3");

                // file is downloaded
                if (file.Exists() && (new BufferedReader(new FileReader(file.Path))).ReadLine() != null)
                {
                    mPodcastFragment.PlayPauseService(mDownloadItem);
                    return null;
                }

                try {
                    URL url = new URL(@params[0]);
                    URLConnection connection = url.OpenConnection();
                    connection.Connect();

                    // The length is only logged; URLConnection reports -1 when the server does not
                    // send one.
                    int fileLength = connection.ContentLength;
                    global::Android.Util.Log.Debug("ANDRO_ASYNC", "Length of file: " + fileLength);
                    System.IO.Stream input = connection.InputStream;
                    OutputStream output = new FileOutputStream(file);
                    byte[] data = new byte[4096];
                    int count;

                    // Copies in 4096-byte chunks until Read returns 0 at the end of the stream.
                    while ((count = input.Read(data)) > 0)
                    {
                        output.Write(data, 0, count);
                    }

                    output.Close();

                }
                catch (Exception exc)
                {
                    String errorDesc = Logging.GetStackTrace(exc, this.Class.SimpleName);
                    Crashlytics.Crashlytics.Log(3, this.Class.SimpleName, errorDesc);
                    global::Android.Util.Log.Debug(this.Class.SimpleName, errorDesc);
                    // Deletes the partial file so later existence checks do not treat it as
                    // complete. The null result stops OnPostExecute from playing.
                    file.Delete();
                    return null;
                }

                // A non-null result tells OnPostExecute that the download finished.
                return fileRootPath;
            }
            
            protected override void OnPostExecute(string result)
            {
                base.OnPostExecute(result);
                mActivity.RunOnUiThread(() => {
                    mProgressBar.Visibility = global::Android.Views.ViewStates.Gone;
                });

                // Plays only when the caller asked for it and the download succeeded.
                if (mShouldPlay && result != null)
                {
                    mPodcastFragment.PlayPauseService(mDownloadItem);
                }
            }
        }

        /// <summary>
        /// Runs updateSportAsync in the background. While it runs, it shows either the given
        /// progress bar or, when none is passed, the swipe-refresh indicator.
        /// </summary>
        public class loadFeed : AsyncTask
        {
            global::Android.Widget.ProgressBar mProgressBar;
            global::Android.App.Activity mActivity;
            PodcastFragment mFragment;

            public loadFeed(PodcastFragment fragment, global::Android.Widget.ProgressBar progressBar = null)
            {

                this.mProgressBar = progressBar;
                mFragment = fragment;
                mActivity = mFragment.Activity;
            }
            protected override void OnPreExecute()
            {
                base.OnPreExecute();

                mActivity.RunOnUiThread(() => {
                    if (mProgressBar != null)
                    {
                        mProgressBar.Visibility = global::Android.Views.ViewStates.Visible;
                    }
                    else
                    {
                        this.mFragment.mRefresher.Refreshing = true;
                    }
                });

            }

            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
            {
                mFragment.updateSportAsync();

                return null;
            }
            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);

                mActivity.RunOnUiThread(() => {
                    if (mProgressBar != null)
                    {
                        mProgressBar.Visibility = global::Android.Views.ViewStates.Gone;
                    }
                });

                // Clears the swipe indicator whichever one was shown.
                if (mFragment.mRefresher.Refreshing)
                {
                    mFragment.mRefresher.Refreshing = false;
                }
            }
        }

        /// <summary>
        /// Requires a bound service; binder is used without a null check.
        /// </summary>
        public void ResetPlayer()
        {
            binder.GetMediaPlayerService().ResetPlayer();
            global::Android.Util.Log.Debug(this.Class.SimpleName, "podcast media player reset");
        }

        /// <summary>
        /// Shows the spinner, makes the item current, and returns early when its file already has
        /// content, playing it only if asked. Otherwise it downloads from item.url. The folder is
        /// not created here; DownloadFileAsync creates it when missing.
        /// </summary>
        public void StartDownload(IFeedItem item, bool shouldPlayAfterDownload = false)
        {
            Activity.RunOnUiThread(() =>
            {
                mProgressBar.Visibility = ViewStates.Visible;
            });

            mFeedItem = item;

            var fileRootPath = FileSystem.AppDataDirectory;
            var root = new File(fileRootPath, "/rg_podcasts/");
            var file = new File(root, GetFileName(item.Link) + ".mp3");

            if (file.Exists() && (new BufferedReader(new FileReader(file.Path))).ReadLine() != null)
            {
                if (shouldPlayAfterDownload) {
                    PlayPauseService(item);
                }
                return;
            }

            new DownloadFileAsync(this, item, mProgressBar, shouldPlayAfterDownload).Execute(item.url);
        }

        /// <summary>
        /// Saved progress is reset to 0 when a different item is chosen. The live stream is then
        /// paused if playing and started from item.url otherwise. Both branches hide the spinner
        /// and refresh the buttons.
        /// </summary>
        public async void PlayPauseLive(IFeedItem item)
        {

            global::Android.Util.Log.Debug(this.Class.SimpleName, "live podcast");
            global::Android.Util.Log.Debug(this.Class.SimpleName, "link: " + item.url);

            if (mFeedItem != item)
            {
                mSettingsManager.Write("PODCAST_PROGRESS", 0);
                global::Android.Util.Log.Debug(this.Class.SimpleName, "podcast progress reset");
            }

            mFeedItem = item;

            if (IsPlaying())
            {
                await binder.GetMediaPlayerService().Pause();
            }
            else
            {
                await binder.GetMediaPlayerService().PlayLive(item.url, item.Title, item.Description);
            }

            Activity.RunOnUiThread(() =>
            {
                mProgressBar.Visibility = ViewStates.Gone;
            });

            TogglePlayPauseUI();
        }

        /// <summary>
        /// Returns when either the item or the binder is missing. Live items go to PlayPauseLive. A
        /// new item resets saved progress and starts fresh. The current item toggles between pause
        /// and play.
        /// </summary>
        async void PlayPauseService(IFeedItem item)
        {
            if (item == null || binder == null) { return; }
            global::Android.Util.Log.Debug(this.Class.SimpleName, item.Link);

            if (item.isLive)
            {
                mFeedItem = item;
                PlayPauseLive(item);
                return;
            }

            // Items are compared by reference, so an item object from a reloaded feed counts as a
            // new selection and restarts from zero.
            if (mFeedItem != item)
            {
                mSettingsManager.Write("PODCAST_PROGRESS", 0);
                global::Android.Util.Log.Debug(this.Class.SimpleName, "podcast progress reset");
                mFeedItem = item;
                // PlayService is not awaited and this path returns before TogglePlayPauseUI, so
                // the buttons change only when the service raises StatusChanged.
                PlayService(item);
                return;
            }

            if (IsPlaying())
            {
                await binder.GetMediaPlayerService().Pause();
            }
            else
            { 
                await binder.GetMediaPlayerService().Play(item.Link, item.Title, item.Description);
            }

            Activity.RunOnUiThread(() =>
            {
                mProgressBar.Visibility = ViewStates.Gone;
            });

            TogglePlayPauseUI();
        }

        /// <summary>
        /// Starts playback of the item's Link with its title and description; binder is used
        /// without a null check.
        /// </summary>
        async void PlayService(IFeedItem item)
        {
                await binder.GetMediaPlayerService().Play(item.Link, item.Title, item.Description);
        }

        /// <summary>
        /// Returns the text after the last hyphen; for example "a-b-c" gives "c", a URL with no
        /// hyphen is returned whole, and null gives an empty string.
        /// </summary>
        string GetFileName(string url)
        {
            if(url == null)
            {
                return "";
            }

            try
            {
                return url.Split("-").Last();
            }
            catch(Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// False whenever no service is bound, no player exists, or the service state is anything
        /// other than Playing.
        /// </summary>
        bool IsPlaying()
        {
            return binder?.GetMediaPlayerService()?.mPlayer != null && binder?.GetMediaPlayerService()?.MediaPlayerState == PodcastService.MediaPlayerState.Playing;
        }

        /// <summary>
        /// Posted to the UI thread so it can be called from service callbacks and background tasks.
        /// The spinner is hidden only in the playing branch.
        /// </summary>
        public void TogglePlayPauseUI()
        {
            Activity.RunOnUiThread(() =>
            {
                if (IsPlaying())
                {
                    mProgressBar.Visibility = ViewStates.Gone;
                    mPlayButton.Visibility = ViewStates.Gone;
                    mPauseButton.Visibility = ViewStates.Visible;
                }
                else
                {
                    mPlayButton.Visibility = ViewStates.Visible;
                    mPauseButton.Visibility = ViewStates.Gone;
                }
            });
        }

        /// <summary>
        /// Newtonsoft settings that write property names in camelCase.
        /// </summary>
        static Newtonsoft.Json.JsonSerializerSettings DefaultSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };
    }
}
