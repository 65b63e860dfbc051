/*
 * Shows a podcast list with a player header: it fetches RSS feeds and a live-status JSON on a
 * background AsyncTask, caches episodes as mp3 files under the app data directory, and plays them
 * through a bound PodcastService. OnCreate binds the service and applies any feed item handed to
 * the constructor. OnViewCreated wires the buttons and starts the first feed load, and OnResume
 * attaches the view model's LiveData observers, whose values reach OnChanged and from there the
 * adapters. The view model holds the current podcast, the list and the page number, which the UI,
 * the loader and the download task all share. Service events come in through
 * MediaPlayerServiceConnection, which raises them again as this fragment's events so the handlers
 * set in OnViewCreated can refresh the seek bar and buttons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;
using Android.Runtime;
using Android.Support.V4.Media.Session;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.BottomNavigation;
using Java.Net;
using Newtonsoft.Json;
using JallaTra.Android.Classes.Data;
using JallaTra.Core.Push;
using JallaTra.Core.Utils;
using Application = Android.App.Application;
using Environment = Android.OS.Environment;
using File = Java.IO.File;
using Preferences = Xamarin.Essentials.Preferences;
using System.ComponentModel;
using Xamarin.Essentials;
using FileSystem = Xamarin.Essentials.FileSystem;
using System.Net.Http;


namespace JallaTra.Android.Classes.UI.Podcasts
{
    /// <summary>
    /// Implementing IOnRefreshListener routes pull-to-refresh to OnRefresh, and implementing
    /// IObserver lets the view model's LiveData call OnChanged with each new value.
    /// </summary>
    public class PodcastFragment : AndroidX.Fragment.App.Fragment, SwipeRefreshLayout.IOnRefreshListener, AndroidX.Lifecycle.IObserver


    {
        /// <summary>
        /// These are raised only by MediaPlayerServiceConnection, which forwards the service events
        /// of the same names; OnViewCreated attaches handlers to StatusChanged, Playing and
        /// Buffering.
        /// </summary>
        public event StatusChangedEventHandler StatusChanged;
        public event CoverReloadedEventHandler CoverReloaded;
        public event PlayingEventHandler Playing;
        public event BufferingEventHandler Buffering;

        /// <summary>
        /// Set to true when the service connects and to false when it disconnects.
        /// </summary>
        private bool isBound;
        private bool mIsPlaying = false;
        /// <summary>
        /// Written by LoadPodcast; while true, the seek bar's release handler returns without
        /// moving the player.
        /// </summary>
        private bool mIsLiveShow = false;
        /// <summary>
        /// Comes from the constructor and is read once in OnViewCreated to decide whether
        /// StartDownload should start playback when the file is ready.
        /// </summary>
        private bool mPlayAfterDownload = false;

        /// <summary>
        /// Written by LoadPodcast and again at the end of updateSportAsync, where it follows the
        /// current podcast's url and becomes null when there is none.
        /// </summary>
        public string mPodcastUrl { get; set; }

        /// <summary>
        /// Stays null until OnServiceConnected runs; the button and seek handlers check it and
        /// return quietly, so taps made before binding do nothing.
        /// </summary>
        private PodcastService.MediaPlayerServiceBinder binder;
        private PodcastFragment.MediaPlayerServiceConnection mediaPlayerServiceConnection;
        private Intent mediaPlayerServiceIntent;
        private PodcastRecyclerViewAdapter mAdapter;
        public TextView mPodcastTitle;
        private TextView mCurrentTime;
        private TextView mTotalDuration;
        private SeekBar mSeekBar;
        private ImageView mPlayButton;
        private ImageView mPauseButton;
        private ImageView mForwardButton;
        private ImageView mRewindButton;
        private string mId;
        private ProgressDialog  mSubscribeDialog;
        public SwipeRefreshLayout mRefresher;
        /// <summary>
        /// updateSportAsync appends these paths to baseUrl; premiumUrl already carries a query
        /// string, so its page parameter is joined with '&amp;' and not '?'.
        /// </summary>
        private string podcastsUrl = "podcasts.rss";
        private string premiumUrl = "podcasts.rss?premium=1";
        private string baseUrl = "https://podcasts.example/";
        /// <summary>
        /// Controls the page separator in updateSportAsync and, when true, makes GetFeedItems drop
        /// premium items the user cannot access.
        /// </summary>
        private bool isPremium;
        /// <summary>
        /// The push topic offered in promptGrindersLive and passed to subscribeToTopic; its
        /// Identifier is also used as a Preferences key there.
        /// </summary>
        private PushTopic grinders_live_topic = new PushTopic("grinders-live-now", "Grinders Live");
        private const string liveUrl = "http://edge.mixlr.com/channel/dgdlh";
        private ProgressBar mProgressBar;
        private PodcastViewModel viewModel;
        private IFeedItem mFeedItem;
        private RecyclerView scheduledPodcastRecycler;
        private UpcomingPodcastAdapter upcomingPodcastAdapter;
        private LinearLayoutManager upcomingPodcastLayoutManager;

        /// <summary>
        /// Shared by both live-status deserializations so that they read JSON property names the
        /// same way.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };
        /// <summary>
        /// Android recreates fragments through a public parameterless constructor; an instance
        /// built this way has no feed item, so OnCreate leaves the view model's current podcast
        /// unchanged.
        /// </summary>
        public PodcastFragment()
        {

        }
        /// <summary>
        /// Stores the item to open and the autoplay flag; they take effect in OnCreate and
        /// OnViewCreated, not here.
        /// </summary>
        public PodcastFragment(IFeedItem feedItem, string id = null, bool playAfterDownload = false)
        {
            mFeedItem = feedItem;
            mPlayAfterDownload = playAfterDownload;
            mId = id;
        }


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AnalyticsManager.Manager.SetScreen("Audio");
            // The view model is scoped to this fragment, so currentPage and the current podcast
            // survive a configuration change, while the fields set by the constructor do not.
            viewModel = new ViewModelProvider(this).Get(Java.Lang.Class.FromType(typeof(PodcastViewModel))) as PodcastViewModel;

            // Ensures the service is bound only once per fragment instance; InitilizeMedia has its
            // own guard on the intent as well.
            if (mediaPlayerServiceConnection == null)
            {
                InitilizeMedia();
            }
            // A feed item handed to the constructor replaces whatever podcast the view model
            // already held, so OnViewCreated then downloads this item and does not show the push
            // prompt.
            if (mFeedItem != null)
            {
                viewModel?.SetCurrentPodcast(mFeedItem);
            }
            
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view
            // itself.
            return inflater.Inflate(Resource.Layout.fragment_podcast, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // SwipeRefreshLayouts
            mRefresher = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.refresher_layout);
            mRefresher.SetColorSchemeResources(
                Resource.Color.rg_red,
                Resource.Color.gray);

            // With the fragment as listener, a pull gesture calls OnRefresh, which reloads page 1
            // and shows the swipe spinner in place of the header progress bar.
            mRefresher.SetOnRefreshListener(this);


            mProgressBar = view.FindViewById<ProgressBar>(Resource.Id.header_live_podcast_progress_bar);

            RecyclerView recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);

            // The list adapter starts with no data; OnChanged fills it after updateSportAsync
            // publishes the list to the view model.
            mAdapter = new PodcastRecyclerViewAdapter(null, this);
            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(Activity);

            // Passing the header progress bar makes the loader show that bar; OnRefresh passes
            // none, so the swipe spinner is shown instead.
            loadFeed task = new loadFeed(this, mProgressBar);

            recyclerView.SetAdapter(mAdapter);
            recyclerView.SetLayoutManager(layoutManager);

            // Execute runs updateSportAsync on a background thread, which touches the UI only
            // through RunOnUiThread and the view model.
            task.Execute();

            mPodcastTitle = view.FindViewById<TextView>(Resource.Id.header_live_podcast_title);
            mCurrentTime = view.FindViewById<TextView>(Resource.Id.header_live_podcast_current_position);
            mTotalDuration = view.FindViewById<TextView>(Resource.Id.header_live_podcast_total);
            mSeekBar = view.FindViewById<SeekBar>(Resource.Id.header_live_podcast_seekbarAudio);
            mPlayButton = view.FindViewById<ImageView>(Resource.Id.header_live_podcast_btnPlay);
            mPauseButton = view.FindViewById<ImageView>(Resource.Id.header_live_podcast_btnPause);
            mForwardButton = view.FindViewById<ImageView>(Resource.Id.header_live_podcast_btnForward);
            mRewindButton = view.FindViewById<ImageView>(Resource.Id.header_live_podcast_btnRewind);
            scheduledPodcastRecycler = view.FindViewById<RecyclerView>(Resource.Id.scheduled_podcasts);
            upcomingPodcastAdapter = new UpcomingPodcastAdapter(Activity);
            // Orientation 0 is horizontal, so upcoming shows scroll sideways; false keeps the
            // normal item order.
            upcomingPodcastLayoutManager = new LinearLayoutManager(Activity, 0, false);
            scheduledPodcastRecycler?.SetAdapter(upcomingPodcastAdapter);
            scheduledPodcastRecycler?.SetLayoutManager(upcomingPodcastLayoutManager);

            // The pause button goes straight to PlayPauseService, which pauses when IsPlaying is
            // true; it skips the premium gate that the play button applies.
            mPauseButton.Click += (object sender, EventArgs args) =>
            {

                PlayPauseService(viewModel.GetCurrentPodcast());
            };
             
            // After the service moves to the next track, the seek bar and current time are read
            // back from the service's Position in milliseconds.
            mForwardButton.Click += async (object sender, EventArgs args) =>
            {
                if(binder == null)
                {
                    return;
                }
                await binder.GetMediaPlayerService().PlayNext();
                mSeekBar.Progress = binder.GetMediaPlayerService().Position;
                mCurrentTime.SetText(GetFormattedTime(binder.GetMediaPlayerService().Position));
            };

            mRewindButton.Click += async (object sender, EventArgs args) => 
            {
                if (binder == null)
                {
                    return;
                }
                await binder.GetMediaPlayerService().PlayPrevious();
                mSeekBar.Progress = binder.GetMediaPlayerService().Position;
                mCurrentTime.SetText(GetFormattedTime(binder.GetMediaPlayerService().Position));
            };

            // Premium gate: a premium item plays if its product_id is owned, or, for an item
            // marked core, if the user has main incentives. For example, isPremium true, product
            // not owned, isCore true and hasMainIncentives true gives premium true, so it plays.
            // Otherwise PremiumPrompt is shown. Free items skip the gate, and live items go to
            // PlayPauseLive instead of PlayPauseService.
            mPlayButton.Click += (object sender, EventArgs args) => 
            {

                if (viewModel.GetCurrentPodcast() == null)
                {
                    return;
                }
                if (viewModel.GetCurrentPodcast().isPremium)
                {
                    var premium = DataManager.Manager.hasProductWithId(viewModel.GetCurrentPodcast().product_id);
                    if (!premium && viewModel.GetCurrentPodcast().isCore)
                    {
                        premium = DataManager.Manager.hasMainIncentives();

                    }
                    if (premium)
                    {
                        if (viewModel.GetCurrentPodcast().isLive)
                        {
                            PlayPauseLive(viewModel.GetCurrentPodcast());
                        }
                        else
                        {
                            PlayPauseService(viewModel.GetCurrentPodcast());
                        }
                    }
                    else
                    {
                        PremiumPrompt();
                    }
                }
                else
                {
                    if (viewModel.GetCurrentPodcast().isLive)
                    {
                        PlayPauseLive(viewModel.GetCurrentPodcast());
                    }
                    else
                    {
                        PlayPauseService(viewModel.GetCurrentPodcast());
                    }
                }
            };

            // Seeking happens only when the finger is released: the service's Position and the
            // underlying player are both moved to the bar's millisecond value, and live shows or
            // an unbound service are ignored.
            mSeekBar.StopTrackingTouch += (object sender, SeekBar.StopTrackingTouchEventArgs e) => 
            {
                if(mIsLiveShow)
                {
                    return;
                }
                if(binder == null)
                {
                    return;
                }
                
                binder.GetMediaPlayerService().Position = mSeekBar.Progress;
                binder.GetMediaPlayerService()?.mPlayer?.SeekTo(mSeekBar.Progress);
                mCurrentTime.SetText(GetFormattedTime(binder.GetMediaPlayerService().Position));
            };

            // On a first open with no current podcast the user may be asked about live push
            // alerts; otherwise the current podcast is downloaded or reused, and played afterwards
            // if the constructor asked for it.
            if (viewModel.GetCurrentPodcast() == null)
            {
                promptGrindersLive();
            }
            else
            {
                StartDownload(viewModel.GetCurrentPodcast(), mPlayAfterDownload);
            }

            // When the service reports playback, the bar's range and position are taken from the
            // service's Duration and Position in milliseconds, and the buffering progress bar is
            // hidden.
            Playing += (object sender, EventArgs args) => 
            {
                if(binder == null)
                {
                    return;
                }
                mSeekBar.Max = binder.GetMediaPlayerService().Duration;
                this.mSeekBar.Progress = binder.GetMediaPlayerService().Position;
                this.mCurrentTime.SetText(GetFormattedTime(binder.GetMediaPlayerService().Position));
                this.mTotalDuration.SetText(GetFormattedTime(binder.GetMediaPlayerService().Duration));
                this.mProgressBar.SetVisibility(ViewStates.Gone);
            };

            // Buffering only shows the progress bar; Playing and TogglePlayPauseUI hide it again.
            Buffering += (object sender, EventArgs args) =>
            {
                this.mProgressBar.SetVisibility(ViewStates.Visible);
            };

            StatusChanged += (object sender, EventArgs args) =>
            {
                this.TogglePlayPauseUI();
            };
        }

        /// <summary>
        /// Detaches the list and current-podcast observers so OnChanged does not update the views
        /// while paused; OnResume attaches them again.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            Log.Debug(this.Class.SimpleName, "OnPause hit");
            viewModel.podcastList.RemoveObserver(this);
            viewModel.currentPodcast.RemoveObserver(this);
        }

        /// <summary>
        /// Brings the header back in line with the service when the binder exists and
        /// ShouldStartService returns true, then attaches the observers and asks for upcoming
        /// shows.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            EventLogger.Logger.setCurrentScreen(Activity, "AudioPage");
            if (binder != null && ShouldStartService())
            {
                this.mSeekBar.Max = binder.GetMediaPlayerService().Duration;
                this.mSeekBar.Progress = binder.GetMediaPlayerService().Position;
                this.mCurrentTime.SetText(GetFormattedTime(binder.GetMediaPlayerService().Position));
                this.mTotalDuration.SetText(GetFormattedTime(binder.GetMediaPlayerService().Duration));
                this.mPodcastTitle.SetText(binder.GetMediaPlayerService().mTitle);
                this.TogglePlayPauseUI();
            }
            // Observing with this fragment as lifecycle owner means LiveData delivers the latest
            // value again right after attaching, so OnChanged refreshes the adapters on each
            // resume.
            viewModel.podcastList.Observe(this, this);
            viewModel.currentPodcast.Observe(this, this);
            viewModel.scheduledPodcasts.Observe(this, this);
            mProgressBar.Visibility = ViewStates.Gone;
            var bottomNav = Activity.FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation);
            if (bottomNav != null)
            {
                bottomNav.Visibility = ViewStates.Visible;
            }
            // The result arrives later through the scheduledPodcasts observer and is turned into
            // the horizontal list in OnChanged.
            viewModel.GetUpcomingShows();

        }

        /// <summary>
        /// Looks only at the first entry of RunningAppProcesses and returns true when the list is
        /// null or that process is less important than foreground. Android importance values grow
        /// as importance falls: Visible (200) is greater than Foreground (100), so it gives true,
        /// while Foreground itself gives false.
        /// </summary>
        public bool ShouldStartService()
        {
            var activityManager = Activity.GetSystemService(global::Android.Content.Context.ActivityService) as global::Android.App.ActivityManager;
            var processes = activityManager.RunningAppProcesses;
            if (processes == null)
            {
                return true;
            }
            var importance = processes[0].Importance;
            // higher values mean less importance
            return importance > global::Android.App.Importance.Foreground;
        }

        /// <summary>
        /// Restores the last played podcast: if the saved PODCAST_ID matches a row in the adapter
        /// it becomes the current podcast, and the header is then filled on the UI thread from the
        /// saved title, duration and progress. It returns early, before touching the header, when
        /// that lookup leaves the view model without a current podcast.
        /// </summary>
        private void SetPodcastControlUI()
        {
            string id = new SettingsManager().Read<string>("PODCAST_ID");
            if (!string.IsNullOrEmpty(id))
            {
                if (mAdapter?.GetFeedItemById(id) != null)
                {
                    viewModel?.SetCurrentPodcast(mAdapter?.GetFeedItemById(id));
                    if (viewModel?.GetCurrentPodcast() == null)
                    {
                        return;
                    }
                    Log.Debug(this.Class.SimpleName, "last Podcast title Found: " + id);
                }
                else
                {
                    Log.Debug(this.Class.SimpleName, "last Podcast title not Found");
                }
            }
            else
            {
                Log.Debug(this.Class.SimpleName, "last Podcast title not Found");
            }
            // The saved values are in milliseconds and default to 0, so with nothing stored the
            // header shows 0:00 for both times and keeps its existing title.
            Activity?.RunOnUiThread(() =>
            {
                int duration = Preferences.Get("PODCAST_DURATION", 0);
                string title = Preferences.Get("PODCAST_TITLE", null);
                int progress = Preferences.Get("PODCAST_PROGRESS", 0);
                Log.Debug(this.Class.SimpleName, "Podcast Title: " + title);
                Log.Debug(this.Class.SimpleName, "Podcast duration: " + duration);
                Log.Debug(this.Class.SimpleName, "Podcast progress: " + progress);
                if (!string.IsNullOrEmpty(title))
                {
                    this.mPodcastTitle?.SetText(title);
                }
                if (this.mSeekBar != null)
                {
                    this.mSeekBar.Max = duration;
                    this.mSeekBar.Progress = progress;
                }
                this.mTotalDuration?.SetText(GetFormattedTime(duration));
                this.mCurrentTime?.SetText(GetFormattedTime(progress));
            });


        }
        /// <summary>
        /// Turns milliseconds into m:ss, or h:mm:ss once the value reaches an hour. For example,
        /// 754000 gives 12:34, 65000 gives 1:05 (minutes are not padded), and 3723000 gives
        /// 1:02:03. TotalHours is used so that 25 hours shows as 25, not 1.
        /// </summary>
        private string GetFormattedTime(int value)
        {
            var retval = TimeSpan.FromMilliseconds(value);
            if (retval.Hours > 0)
            {
                return string.Format("{0}:{1:00}:{2:00}", (int)retval.TotalHours, retval.Minutes, retval.Seconds);
            }
            return string.Format("{0}:{1:00}", retval.Minutes, retval.Seconds);
        }

        /// <summary>
        /// Returns false for null and for premium items whose product_id is not owned, and true
        /// otherwise; unlike the play button, it does not accept main incentives for core items.
        /// </summary>
        private bool checkPremium(IFeedItem item)
        {
            if (item == null)
            {
                return false;
            }
            if (item.isPremium)
            {
                if (!DataManager.Manager.hasProductWithId(item.product_id))
                {
                    return false;
                }
            }
            return true;
        }

        #region Podcasts items Parsing code.
        /// <summary>
        /// Records the live flag and URL for a chosen item after the premium check, which applies
        /// only when an item is passed. With comingFromList it marks the fragment as playing and
        /// switches the header to the pause button; it does not contact the service itself.
        /// </summary>
        public void LoadPodcast(string url, string duration, bool isLive, string title, bool comingFromList, IFeedItem item = null)
        {
            if (item != null && !checkPremium(item))
            {
                return;
            }
            mIsLiveShow = isLive;
            mPodcastUrl = url;
            if (comingFromList)
            {
                mIsPlaying = true;
                Activity.RunOnUiThread(() =>
                {
                    mPlayButton.SetVisibility(ViewStates.Gone);
                    mPauseButton.SetVisibility(ViewStates.Visible);
                });
            }
            else
            {
                mIsPlaying = false;
            }
        }

        /// <summary>
        /// Fetches live-status.json from baseUrl with a blocking request. It returns the parsed
        /// feed only when crunchTime.live is the string "true". Otherwise it loads the adapter's
        /// first row through LoadPodcast and returns null. Every exit path hides the progress bar.
        /// </summary>
        private GrindersLiveFeed getOnAirPremiumCheck()
        {
            var webRequest = (HttpWebRequest)WebRequest.Create(baseUrl + "live-status.json");
            webRequest.ContentType = "application/json";
            webRequest.Method = "GET";

            try
            {
                // GetResponse blocks until the server answers, so this must run off the UI thread;
                // network and parse errors fall into the catch below.
                using (var sr = new StreamReader(webRequest.GetResponse().GetResponseStream()))
                {
                    string linkDescription = sr.ReadToEnd();

                    // A plain substring test: any response containing the text error, wherever it
                    // appears, is treated as a failure.
                    if (linkDescription.Contains("error"))
                    {
                        Activity?.RunOnUiThread(() =>
                        {
                            mProgressBar.SetVisibility(ViewStates.Gone);
                        });
                        return null;
                    }
                    GrindersLiveFeed liveFeed = JsonConvert.DeserializeObject<GrindersLiveFeed>(linkDescription, DefaultSerializerSettings);

                    if (liveFeed != null)
                    {
                        // The flag arrives as a string and is compared with the exact text "true",
                        // so values like "True" or a JSON boolean written in another form do not
                        // match.
                        if (liveFeed.crunchTime?.live != null && liveFeed.crunchTime.live.Equals("true"))
                        {
                            string url = null;
                            url = liveUrl;
                            IFeedItem item = new FeedItem();
                            if (liveFeed.crunchTime.product_id != null)
                            {
                                item.product_id = (int)liveFeed.crunchTime.product_id;
                            }
                            if (liveFeed.crunchTime.description != null)
                            {
                                item.Description = liveFeed.crunchTime.description;
                            }
                            else
                            {
                                item.Description = "";
                            }
                            item.Title = liveFeed.crunchTime.title;
                            item.duration = "";
                            item.url = url;
                            item.isLive = true;
                            item.isPremium = true;
                            
                            return liveFeed;
                        }
                    }
                    // When nothing is live, the first row already in the adapter is loaded as a
                    // non-live podcast with comingFromList false, so the buttons are left as they
                    // are.
                    if (mAdapter.GetCurrentData().Count > 0)
                    {
                        IFeedItem item = mAdapter.GetItemAtPosition(0);
                        LoadPodcast(item.url, item.duration, false, item.Title, false, item);
                    }
                    Activity?.RunOnUiThread(() =>
                    {
                        mProgressBar.SetVisibility(ViewStates.Gone);
                    });
            }
            }
            catch(Exception e)
            {
                EventLogger.Logger.logEvent(Logging.GetStackTrace(e, this.Class.SimpleName), null, null);
                Activity?.RunOnUiThread(() =>
                {
                    mProgressBar.SetVisibility(ViewStates.Gone);
                });
            }
            return null;
        }

        /// <summary>
        /// Builds the live entry that updateSportAsync puts at the top of the list. crunchTime is
        /// checked first and gives a premium live item; failing that, grindersLive.produced gives a
        /// free one. When neither is "true", the adapter's first row is loaded and null is
        /// returned. It also returns null when the first row already points at the live stream
        /// host, so a second live row is not added.
        /// </summary>
        public IFeedItem getOnAirCheck()
        {
             var webRequest = (HttpWebRequest)WebRequest.Create("http://json.podcasts.example/v2.00/live-status.json");
             webRequest.ContentType = "application/json";
             webRequest.Method = "GET";

            try
            {
                using (var sr = new StreamReader(webRequest.GetResponse().GetResponseStream()))
                {
                    string linkDescription = sr.ReadToEnd();

                    if (linkDescription.Contains("error"))
                    {
                        Activity?.RunOnUiThread(() =>
                        {
                            mProgressBar.SetVisibility(ViewStates.Gone);
                        });
                        return null;
                    }
                    GrindersLiveFeed liveFeed = JsonConvert.DeserializeObject<GrindersLiveFeed>(linkDescription, DefaultSerializerSettings);
                    // This is the first row from the previous load, because the adapter is updated
                    // only after updateSportAsync publishes the new list.
                    IFeedItem item = mAdapter.GetItemAtPosition(0);
                    // crunchTime takes precedence; when both shows are flagged, only the premium
                    // crunchTime item is produced.
                    if (liveFeed?.crunchTime.live != null && liveFeed.crunchTime.live.Equals("true"))
                    {
                        if(item != null)
                        {
                            if (item.url.ToLower().Contains("mixlr"))
                            {
                                return null;
                            }
                        }
                        item = new FeedItem();
                        string url = liveUrl;
                        if (liveFeed.crunchTime.description != null)
                        {
                            item.Description = liveFeed.crunchTime.description;
                        }
                        else
                        {
                            item.Description = "";
                        }
                        item.Title = liveFeed.crunchTime.title;
                        item.duration = "";
                        item.url = url;
                        item.isLive = true;
                        item.isPremium = true;
                        if (liveFeed.crunchTime.product_id != null)
                        {
                            item.product_id = (int)liveFeed.crunchTime.product_id;
                        }
                    }
                    else if (liveFeed != null && liveFeed.grindersLive.produced.Equals("true"))
                    {
                        if (item != null)
                        {
                            if (item.url.ToLower().Contains("mixlr"))
                            {
                                return null;
                            }
                        }
                        item = new FeedItem();
                        if (liveFeed.grindersLive.produced.Equals("true"))
                        {
                            string url = liveUrl;
                            // isLive true sets mIsLiveShow, which turns off seeking, and
                            // comingFromList false leaves the play and pause buttons as they are.
                            LoadPodcast(url, "", true, liveFeed.grindersLive.title, false);
                            if (liveFeed.grindersLive.description != null)
                            {
                                item.Description = liveFeed.grindersLive.description;
                            }
                            if(liveFeed.grindersLive.title != null)
                            {
                                item.Title = liveFeed.grindersLive.title;
                            }
                            item.duration = "";
                            item.url = url;
                            item.isLive = true;
                            item.isPremium = false;
                        }
                        else if (mAdapter.GetCurrentData().Count > 0)
                        {
                            LoadPodcast(item.url, item.duration, false, item.Title, false, item);
                        }
                    }
                    else
                    {
                        // Nothing live: the previous first row is loaded through LoadPodcast and
                        // null tells the caller not to insert a live row.
                        if (mAdapter.GetCurrentData().Count > 0)
                        {
                            LoadPodcast(item.url, item.duration, false, item.Title, false, item);
                        }
                        return null;
                    }
                    // The progress bar is hidden here and on every other exit path.
                    Activity?.RunOnUiThread(()=>
                    {
                        mProgressBar.SetVisibility(ViewStates.Gone);
                    });
                    return item;

                }
            }
            catch(Exception e)
            {
                EventLogger.Logger.logEvent(Logging.GetStackTrace(e, this.Class.SimpleName), null, null);
                Activity?.RunOnUiThread(() =>
                {
                    mProgressBar.SetVisibility(ViewStates.Gone);
                });
                return null;
            }
        }

        /// <summary>
        /// Runs on the loadFeed background thread. For page 2 with isPremium false it requests
        /// podcasts.rss?page=2 and podcasts.rss?premium=1&amp;page=2. It merges both feeds newest
        /// first, adds a live row, publishes the list to the view model and chooses the current
        /// podcast: the saved PODCAST_ID if the adapter has it, otherwise the first item. On page 1
        /// it also starts downloading that episode if it is not cached.
        /// </summary>
        public void updateSportAsync()
        {
            string mRSSFeed = baseUrl+podcastsUrl;
            string premiumRSSFeed = baseUrl+premiumUrl;
            // When isPremium is true, only the free feed URL gets a page parameter, joined with
            // '&' after the query that is already there.
            if (!isPremium)
            {
                mRSSFeed = mRSSFeed + "?page=" + viewModel?.currentPage;
                premiumRSSFeed = premiumRSSFeed + "&page=" + viewModel?.currentPage;
            }
            else
            {
                mRSSFeed = mRSSFeed + "&page=" + viewModel?.currentPage;
            }

            // GetFeedItems never returns null and swallows its own errors, so a failed feed adds
            // nothing and the merge still works.
            List<IFeedItem> items = GetFeedItems(mRSSFeed);


            List<IFeedItem> premiumItems = GetFeedItems(premiumRSSFeed);
            items.AddRange(premiumItems);
            
            // The two feeds are interleaved by publication date, so premium and free episodes
            // appear in one timeline.
            items = items.OrderByDescending(x => x.PubDate).ToList();

            IFeedItem LiveItem = getOnAirCheck();
            // The live row goes on top when the list is empty or the current top title differs;
            // matching titles are treated as the same show and it is not inserted.
            if (LiveItem != null && (items.Count == 0 || !items[0].Title.Equals(LiveItem.Title)))
            {
                items.Insert(0, LiveItem);
            }

            Activity?.RunOnUiThread(() =>
            {
                mProgressBar?.SetVisibility(ViewStates.Gone);
            });
            // Publishing the list reaches OnChanged through the podcastList observer, where page 1
            // replaces the adapter data and later pages are appended.
            viewModel?.SetPodcastList(items);

            // On page 1 the newest item becomes current first; the saved-ID lookup below may then
            // replace it.
            if(viewModel?.currentPage == 1)
            {
                if (items.Count > 0)
                {
                    viewModel?.SetCurrentPodcast(items[0]);
                }
            }

            // The saved ID is looked up in the adapter's rows, which may still be the previous
            // load's, and when it is not found the newest item from this load is used.
            string id = new SettingsManager().Read<string>("PODCAST_ID");
            if (!string.IsNullOrEmpty(id))
            {
                if(mAdapter?.GetFeedItemById(id) != null)
                {
                    viewModel?.SetCurrentPodcast(mAdapter?.GetFeedItemById(id));
                    if (viewModel?.GetCurrentPodcast() == null)
                    {
                        return;
                    }
                    Log.Debug(this.Class.SimpleName, "last Podcast title Found: " + id);
                }
                else
                {
                    Log.Debug(this.Class.SimpleName, "last Podcast title not Found");
                    if(items.Count > 0)
                    {
                        IFeedItem item = items[0];
                        viewModel?.SetCurrentPodcast(item);
                    }
                }
            }
            else
            {
                Log.Debug(this.Class.SimpleName, "last Podcast title not Found");
                if(items.Count > 0)
                {
                    IFeedItem item = items[0];
                    viewModel?.SetCurrentPodcast(item);
                }
                
            }
                
            if (viewModel?.GetCurrentPodcast() != null)
            {
                Activity?.RunOnUiThread(() =>
                {
                    mPodcastTitle?.SetText(viewModel?.GetCurrentPodcast().Title);
                });
            }
            // Runs the same saved-ID lookup again and copies the stored title and times into the
            // header.
            SetPodcastControlUI();
            Log.Debug(this.Class.SimpleName, "control UI set");
            if (viewModel?.GetCurrentPodcast() != null && !viewModel.GetCurrentPodcast().isLive)
            {
                if(viewModel?.currentPage == 1)
                {
                    if (!doesPodcastFileExist(viewModel?.GetCurrentPodcast()))
                    {
                        // Looper.Prepare throws if the thread already has a looper, so it is
                        // called only when none exists, before StartDownload creates a
                        // DownloadFileAsync on this background thread.
                        if (Looper.MyLooper() == null)
                        {
                            Looper.Prepare();
                        }
                        StartDownload(viewModel?.GetCurrentPodcast());
                    }
                }
                
            }
            // mPodcastUrl follows whatever podcast ended up current and becomes null when none was
            // chosen.
            mPodcastUrl = viewModel?.GetCurrentPodcast()?.url;
            if (!checkPremium(viewModel?.GetCurrentPodcast()))
            {
                return;
            }
            Log.Debug(this.Class.SimpleName, "isPremium = " + isPremium);
        }

        /// <summary>
        /// Downloads an RSS document and maps each rss/channel/item to a FeedItem. Any exception
        /// stops the loop and returns whatever items were parsed before it, which may be an empty
        /// list.
        /// </summary>
        public List<IFeedItem> GetFeedItems(string url)
        {
            List<IFeedItem> items = new List<IFeedItem>();
            try
            {
                using var _stream = WebRequest.Create(url).GetResponse().GetResponseStream();

                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, external DTDs or entities referenced by the feed are not
                // fetched while loading.
                xmldoc.XmlResolver = null;
                xmldoc.Load(_stream);

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmldoc.NameTable);

                // Registers the prefixes declared on the root element; the item queries below use
                // plain element names and the element indexer instead of this manager.
                nsmgr.AddNamespace("dc", xmldoc.DocumentElement.GetNamespaceOfPrefix("dc"));
                nsmgr.AddNamespace("content", xmldoc.DocumentElement.GetNamespaceOfPrefix("content"));
                XmlNodeList itemsList = xmldoc.SelectNodes("rss/channel/item");
                for (int i = 0; i < itemsList.Count; i++)
                {
                    FeedItem item = new FeedItem();
                    if (itemsList[i].SelectSingleNode("title") != null)
                    {
                        item.Title = itemsList[i].SelectSingleNode("title").InnerText;
                    }
                    else
                    {
                        item.Title = "";
                    }
                    if (itemsList[i].SelectSingleNode("link") != null)
                    {
                        item.Link = itemsList[i].SelectSingleNode("link").InnerText;
                    }
                    else
                    {
                        item.Link = "";
                    }
                    if (itemsList[i].SelectSingleNode("pubDate") != null)
                    {
                        // Convert.ToDateTime parses with the current culture; text it cannot parse
                        // throws, and the catch then ends parsing for the rest of the feed.
                        item.PubDate = Convert.ToDateTime(itemsList[i].SelectSingleNode("pubDate").InnerText);
                    }
                    if (itemsList[i].SelectSingleNode("description") != null)
                    {
                        item.Description = itemsList[i].SelectSingleNode("description").InnerText;
                    }
                    else
                    {
                        item.Description = "";
                    }
                    item.isLive = false;
                    XmlNode reader = itemsList[i];
                    // The element indexer matches the qualified name exactly as written, prefix
                    // included.
                    item.duration = reader["itunes:duration"].InnerText;
                    if (itemsList[i].SelectSingleNode("enclosure ") != null)
                    {
                        XmlNode enclosureReader = itemsList[i].SelectSingleNode("enclosure");
                        item.url = enclosureReader.Attributes.GetNamedItem("url").Value;
                    }
                    // bool.Parse accepts true or false without regard to case; any other text
                    // throws and ends parsing through the catch.
                    if(reader["jallatra:core"] != null)
                    {
                        item.isCore = bool.Parse(reader["jallatra:core"].InnerText);
                    }
                    // An item with a product_id tag is premium. Access is granted when the product
                    // is owned or, for core items, when the user has main incentives; only when
                    // isPremium is set are items without access dropped.
                    if (reader["jallatra:product_id"] != null)
                    {
                        item.isPremium = true;
                        item.product_id = int.Parse(reader["jallatra:product_id"].InnerText);
                        var premium = DataManager.Manager.hasProductWithId(item.product_id);
                        if(!premium && item != null && item.isCore)
                        {
                            premium = DataManager.Manager.hasMainIncentives();

                        }
                        
                        // continue skips items.Add, so a dropped item never reaches the list.
                        if (isPremium && !premium)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Free items carry product_id -1 so checks such as hasProductWithId have a
                        // value to test.
                        item.isPremium = false;
                        item.product_id = -1;
                    }
                    // The image element is optional; when present but missing url, the url becomes
                    // an empty string, and a missing link is left unset.
                    if (itemsList[i].SelectSingleNode("image") != null)
                    {
                        FeedImage image = new FeedImage();
                        XmlNode imageReader = itemsList[i].SelectSingleNode("image");
                        if (imageReader.SelectSingleNode("url") != null)
                        {
                            image.url = imageReader.SelectSingleNode("url").InnerText;
                        }
                        else
                        {
                            image.url = "";
                        }
                        if (imageReader.SelectSingleNode("link") != null)
                        {
                            image.link = imageReader.SelectSingleNode("link").InnerText;
                        }
                        item.Image = image;
                    }

                    items.Add(item);
                }
            }
            catch(Exception e)
            {
                EventLogger.Logger.logEvent(Logging.GetStackTrace(e, this.Class.SimpleName), null, null);
            }
            
            return items;
        }
        #endregion

        private bool checkProductId(int product_id)
        {
            return DataManager.Manager.hasProductWithId(product_id);
        }

        #region Live Functions
        /// <summary>
        /// Shows the push question at most once per install: the flag is saved before the dialog
        /// appears, so cancelling or dismissing it still counts as shown. Choosing Sure shows a
        /// progress dialog and subscribes to the live topic.
        /// </summary>
        private void promptGrindersLive()
        {
            var hasShownAlert = Preferences.Get("HAS_SHOWN_PUSH_ASK", false);
            PushManager pushManager = PushManager.Manager;
            if (!hasShownAlert)
            {
                // Stored first so that leaving the screen before answering does not bring the
                // prompt back.
                Preferences.Set("HAS_SHOWN_PUSH_ASK", true);

                Activity.RunOnUiThread(() =>
                {

                    var builder = new AlertDialog.Builder(this.Activity);
                    builder.SetTitle("Alerts");

                    builder.SetMessage("Would you like push notifications when Grinders Live Starts?");
                    builder.SetCancelable(true);
                    builder.SetNeutralButton("Cancel", (a, b) => { });
                    builder.SetPositiveButton("Sure", (a, b) =>
                    {
                        string message = string.Format("{0} {1}", "Subscribing to", grinders_live_topic.Title);
                        mSubscribeDialog = ProgressDialog.Show(this.Activity, "Please wait", message);
                        this.subscribeToTopic(pushManager, grinders_live_topic);

                    });
                    builder.Show();
                });

            }
        }

        /// <summary>
        /// Subscribes with the logged-in user's ID, or with null when nobody is logged in. The
        /// continuation runs whatever the outcome and dismisses the progress dialog on the UI
        /// thread.
        /// </summary>
        public void subscribeToTopic(PushManager pushManager, PushTopic currentTopic)
        {
            string user_id = null;
            if(DataManager.Manager.thisUser != null)
            {
                user_id = DataManager.Manager.thisUser.data.results.id.ToString();
            }
            pushManager.SubscribeToTopic(currentTopic.Identifier, user_id, null).
                ContinueWith(task =>
                {

                    // The && short-circuits, so task.Result is read only after the task completed
                    // normally; a faulted or cancelled task gives false without rethrowing its
                    // exception.
                    var success = task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && task.Result;

                    Activity?.RunOnUiThread(() =>
                    {
                        var isSubscribed = Preferences.Get(grinders_live_topic.Identifier, success);
                        mSubscribeDialog?.Dismiss();
                    });
                });
        }
        #endregion

        #region Dialogs
        /// <summary>
        /// Offers three ways out: Login navigates through this fragment's own view, Learn More goes
        /// to the benefits screen with the preferred sport ID, and Cancel closes the dialog. Each
        /// choice is logged as an analytics event.
        /// </summary>
        public void PremiumPrompt()
        {
            Dialog dialog = null;
            var builder = new AlertDialog.Builder(this.Activity);
            builder.SetTitle("Premium");

            builder.SetMessage("This is a premium feature. Please login to access, or click Learn More to gain access.");
            builder.SetPositiveButton("Login", (a, b) =>
            {
                dialog.Dismiss();
                EventLogger.Logger.logEvent("podcast_page_premium_alert_login_clicked", null, null);
                Navigation.FindNavController(View).Navigate(Resource.Id.action_to_login);
            });
            builder.SetNegativeButton("cancel", (sender, args) =>
            {
                EventLogger.Logger.logEvent("podcast_page_premium_alert_cancel_clicked", null, null);
                dialog.Dismiss();
            });
            builder.SetNeutralButton("Learn More", (sender, args) =>
            {
                EventLogger.Logger.logEvent("podcast_page_premium_alert_learn_more_clicked", null, null);
                dialog?.Dismiss();
                var navController = Navigation.FindNavController(this.Activity, Resource.Id.nav_host_fragment);
                var sportID = new Bundle();
                // The destination reads the sport under SPORT_ID_KEY; the Id is cast to int to fit
                // the bundle.
                sportID.PutInt("SPORT_ID_KEY", (int)DataManager.Manager.PreferredSport.Id);
                navController.Navigate(Resource.Id.action_to_premium_benefits, sportID);
            });
            // dialog is assigned only here, after Show, so the button handlers, which run later,
            // see the shown dialog and not the null set at the start.
            dialog = builder.Show();
            EventLogger.Logger.logEvent("podcast_page_premium_alert_shown", null, null);
        }
        #endregion

        /// <summary>
        /// Moves to the next page and reloads. Because currentPage is then above 1, OnChanged
        /// appends the new list to the adapter instead of replacing it.
        /// </summary>
        public void loadMoreData()
        {
            viewModel.currentPage++;
            loadFeed task = new loadFeed(this, mProgressBar);
            task.Execute();
        }

       
        #region PlayerService Functions


        /// <summary>
        /// Uses the text after the last hyphen of the link as the cache file's base name, for
        /// example a link ending episode-42 gives 42. A link with no hyphen is used whole, and null
        /// gives an empty string.
        /// </summary>
        private string GetFileName(string url)
        {
            if(url == null)
            {
                return "";
            }
            try
            {
                return url.Split("-").Last();

            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Counts as playing only when the service has a player instance and its state is
        /// StatePlaying; any missing binder, service or player gives false.
        /// </summary>
        private bool IsPlaying()
        {
            return binder?.GetMediaPlayerService()?.mPlayer != null && binder?.GetMediaPlayerService()?.MediaPlayerState == PlaybackStateCompat.StatePlaying;
        }

        /// <summary>
        /// Posts the button swap to the UI thread: when playing, the pause button is shown and the
        /// progress bar is hidden; otherwise the play button is shown and the progress bar is left
        /// unchanged.
        /// </summary>
        public void TogglePlayPauseUI()
        {
            try
            {
                Activity?.RunOnUiThread(() =>
                {
                    if (IsPlaying())
                    {
                        this.mProgressBar?.SetVisibility(ViewStates.Gone);
                        this.mPlayButton?.SetVisibility(ViewStates.Gone);
                        this.mPauseButton?.SetVisibility(ViewStates.Visible);
                    }
                    else
                    {
                        this.mPlayButton?.SetVisibility(ViewStates.Visible);
                        this.mPauseButton?.SetVisibility(ViewStates.Gone);
                    }
                });
            }
            catch(NullReferenceException e)
            {
                Console.WriteLine(e);
            }
           
        }
        #endregion


        /// <summary>
        /// Creates the intent and connection once and binds through the activity; AutoCreate starts
        /// the service if it is not already running, and OnServiceConnected later fills binder.
        /// </summary>
        private void InitilizeMedia()
        {
            if (mediaPlayerServiceIntent == null)
            {
                mediaPlayerServiceIntent = new Intent(Context, typeof(PodcastService));
                mediaPlayerServiceConnection = new PodcastFragment.MediaPlayerServiceConnection(this);
                // Binding goes through the Activity, so the connection is tied to the activity's
                // context, not to the fragment's view.
                Activity.BindService(mediaPlayerServiceIntent, mediaPlayerServiceConnection, Bind.AutoCreate);
                
            }
            
        }


        /// <summary>
        /// Checks for the cached mp3 named after the item's link. A missing folder is created and
        /// counts as not cached. Unlike StartDownload, this does not check whether the file has any
        /// content.
        /// </summary>
        private bool doesPodcastFileExist(IFeedItem item)
        {
            File folder = new File(FileSystem.AppDataDirectory, "/rg_podcasts/");
            if (!folder.Exists())
            {
                folder.Mkdirs();
                return false;
            }
            else
            {
                var filename = this.GetFileName(item.Link);
                File file = new File(folder, filename + ".mp3");
                return file.Exists();
            }

        }

        /// <summary>
        /// Shows the progress bar, makes the item current and, when its cached file exists and is
        /// not empty, plays it if asked and returns. Otherwise it downloads from item.url into a
        /// file named after item.Link. The playback flag is passed on so the download task can
        /// start playback once it succeeds.
        /// </summary>
        public void StartDownload(IFeedItem item, bool shouldPlayAfterDownload = false)
        {
            Activity?.RunOnUiThread(() =>
            {
                mProgressBar?.SetVisibility(ViewStates.Visible);
            });
            viewModel?.SetCurrentPodcast(item);
            string cachePath = FileSystem.AppDataDirectory;

            File folder = new File(cachePath, "/rg_podcasts/");
            var filename = this.GetFileName(item.Link);
            File file = new File(folder, filename + ".mp3");
            // ReadLine returns null only for an empty file, so a zero-length file left by an
            // earlier attempt counts as not cached and is downloaded again.
            if (file.Exists() && new Java.IO.BufferedReader(new Java.IO.FileReader(file.Path)).ReadLine() != null)
            {
                if (shouldPlayAfterDownload)
                {
                    PlayPauseService(item);
                }
                return;
            }

            // Creating the task already sets mFeedItem to this item in its constructor.
            var download = new DownloadFileAsync(this, item, mProgressBar, shouldPlayAfterDownload);
            download.Execute(item.url);
           


        }

        /// <summary>
        /// Toggles the live stream: premium live items need the owned product, with no core
        /// fallback, or PremiumPrompt is shown. Switching to a different item resets the saved
        /// progress. It then pauses or starts PlayLive, depending on IsPlaying, before hiding the
        /// progress bar and updating the buttons.
        /// </summary>
        public async void PlayPauseLive(IFeedItem item)
        {
            

            if (item.isPremium)
            {
                if (!DataManager.Manager.hasProductWithId(item.product_id))
                {
                    PremiumPrompt();
                    return;
                }
            }
            Log.Debug(Class.SimpleName, "live podcast");
            Log.Debug(Class.SimpleName, "link: " + item.url);
            // This compares references, so an equal item built again by getOnAirCheck on a later
            // load counts as a different one and resets progress.
            if (viewModel.GetCurrentPodcast() != item)
            {
                Preferences.Set("PODCAST_PROGRESS", 0);
                Log.Debug(Class.SimpleName, "podcast progress reset");
                viewModel.SetCurrentPodcast(item);
            }
            if (binder == null)
            {
                return;
            }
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
                mProgressBar.SetVisibility(ViewStates.Gone);
            });
            TogglePlayPauseUI();
        }

        /// <summary>
        /// Routes a play or pause request. Null does nothing, live items go to PlayPauseLive, and
        /// an uncached current podcast is downloaded with autoplay. An unbound service does
        /// nothing. A new item resets progress and starts, and the same item toggles pause and
        /// play. After a download, DownloadFileAsync's constructor has already stored the item in
        /// mFeedItem, so its call takes the toggle branch.
        /// </summary>
        private async void PlayPauseService(IFeedItem item)
        {
            if (item == null)
            {
                return;
            }

            if (item.isLive)
            {
                mFeedItem = item;
                PlayPauseLive(item);
                return;
            }
            // The cache check uses the view model's current podcast, not the item argument.
            if (!doesPodcastFileExist(viewModel?.GetCurrentPodcast()))
            {
                #pragma warning disable CA1416 // Validate platform compatibility
                if(Looper.MyLooper() == null)
                {
                    Looper.Prepare();
                }
                #pragma warning restore CA1416 // Validate platform compatibility
                StartDownload(viewModel?.GetCurrentPodcast(), true);
                return;
            }
            if (binder == null)
            {
                return;
            }
            // This is a reference comparison against the last item handed to playback or download.
            if (mFeedItem != item)
            {
                Preferences.Set("PODCAST_PROGRESS", 0);
                Log.Debug(Class.SimpleName, "podcast progress reset");
                mFeedItem = item;
                // This starts the new episode without awaiting it and returns before the progress
                // bar and buttons are updated here.
                PlayService(item);
                return;
            }

            // When the same item is requested again, it pauses if playing and otherwise starts it
            // through Play with its link, title and description.
            if (IsPlaying())
            {
                await binder?.GetMediaPlayerService()?.Pause();
            }
            else
            {
                await binder?.GetMediaPlayerService()?.Play(item.Link, item.Title, item.Description);
            }
            Activity?.RunOnUiThread(() =>
            {
                mProgressBar?.SetVisibility(ViewStates.Gone);
            });
            TogglePlayPauseUI();
        }

        /// <summary>
        /// Starts the item on the service without awaiting completion for the caller; it needs a
        /// non-null binder.
        /// </summary>
        private async void PlayService(IFeedItem item)
        {
            await binder.GetMediaPlayerService().Play(item.Link, item.Title, item.Description);

        }

        /// <summary>
        /// Needs the service to be bound; it resets the service's player.
        /// </summary>
        public void ResetPlayer()
        {
            binder.GetMediaPlayerService().ResetPlayer();
            Log.Debug(Class.SimpleName, "podcast media player reset");


        }

        /// <summary>
        /// Resets to page 1 so OnChanged replaces the adapter data, and runs the loader without a
        /// progress bar so the swipe spinner shows. NotifyDataSetChanged runs before the background
        /// load has finished.
        /// </summary>
        public void OnRefresh()
        {
            viewModel.currentPage = 1;
            loadFeed task = new loadFeed(this);
            task.Execute();
            mAdapter.NotifyDataSetChanged();
        }


        /// <summary>
        /// Chooses what to update from the type of the posted value. A list replaces the adapter
        /// data on page 1 and is appended on later pages, a Podcast updates the header title, and
        /// ScheduledPodcasts fills the upcoming strip.
        /// </summary>
        public void OnChanged(Java.Lang.Object p0)
        {
            // The list branch reads the view model's list, not p0, so it gets whatever the view
            // model holds at delivery time.
            if (p0 is JavaList<IFeedItem>)
            {
                if (viewModel.currentPage == 1)
                {
                    mAdapter.UpdateData(viewModel.GetPodcastList());
                }
                else
                {
                    mAdapter.AddData(viewModel.GetPodcastList());
                }
            }
            if (p0 is Podcast)
            {
                mPodcastTitle?.SetText(viewModel.GetCurrentPodcast().Title);
            }
            // Only the dictionary's values are kept, in its enumeration order, and passed to the
            // horizontal adapter.
            if(p0 is ScheduledPodcasts)
            {
                var scheduledPodcast = p0 as ScheduledPodcasts;
                List<UpcomingShow> showsToUse = new List<UpcomingShow>();
                foreach(var show in scheduledPodcast.upcomingShows.ToList())
                {
                    showsToUse.Add(show.Value);
                }
                upcomingPodcastAdapter.SetShows(showsToUse);
            }
        }

        /// <summary>
        /// Background loader that runs updateSportAsync; it captures the activity when constructed,
        /// so it should be created while the fragment is attached.
        /// </summary>
        public class loadFeed : AsyncTask
        {
            private ProgressBar mProgressBar;
            private Activity mActivity;
            private PodcastFragment mFragment;

            public loadFeed(PodcastFragment fragment, ProgressBar progressBar = null)
            {
                mProgressBar = progressBar;
                mFragment = fragment;
                mActivity = mFragment.Activity;
            }
            /// <summary>
            /// Shows the header progress bar when one was given, otherwise the swipe spinner, so a
            /// refresh and a normal load each show a single indicator.
            /// </summary>
            protected override void OnPreExecute()
            {
                base.OnPreExecute();

                mActivity.RunOnUiThread(() =>
                {
                    if(mProgressBar != null)
                    {
                        this.mProgressBar.SetVisibility(ViewStates.Visible);
                    }
                    else
                    {
                        mFragment.mRefresher.Refreshing = true;
                    }
                    
                });

            }

            /// <summary>
            /// All network fetching and parsing happens here, off the UI thread; the result is
            /// unused, so null is returned.
            /// </summary>
            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] p0)
            {
                mFragment.updateSportAsync();
                return null;
            }

            /// <summary>
            /// AsyncTask calls this on the UI thread; it hides the progress bar and clears the
            /// swipe spinner if it was on.
            /// </summary>
            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);
                mActivity.RunOnUiThread(() =>
                {
                    this.mProgressBar?.SetVisibility(ViewStates.Gone);
                });
                if (this.mFragment.mRefresher.Refreshing)
                {
                    this.mFragment.mRefresher.Refreshing = false;
                }
            }
        }

        /// <summary>
        /// Downloads one episode into the cache folder and optionally starts it; its string result
        /// is the folder path on success and null otherwise.
        /// </summary>
        private class DownloadFileAsync : AsyncTask<string, string, string>
        {

            private IFeedItem mDownloadItem;
            private ProgressBar mProgressBar;
            private PodcastFragment mPodcastFragment;
            private AndroidX.AppCompat.App.AppCompatActivity mActivity;
            private bool mShouldPlay;
            /// <summary>
            /// Writes the item into the fragment's mFeedItem right away, before anything is
            /// downloaded, which PlayPauseService later compares against.
            /// </summary>
            public DownloadFileAsync(PodcastFragment fragment, IFeedItem downloadItem, ProgressBar progressBar, bool shouldPlay = false)
            {
                mPodcastFragment = fragment;
                mActivity = mPodcastFragment.Activity as AndroidX.AppCompat.App.AppCompatActivity;
                mProgressBar = progressBar;
                mDownloadItem = downloadItem;
                mPodcastFragment.mFeedItem = downloadItem;
                mShouldPlay = shouldPlay;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                mActivity.RunOnUiThread(() =>
                {
                    this.mProgressBar.SetVisibility(ViewStates.Visible);

                });

            }

            /// <summary>
            /// Writes the stream at the URL passed to Execute into a file named after the item's
            /// link. If a non-empty file already exists, it asks the fragment to play it right away
            /// from this background thread and returns null, so OnPostExecute does not play it a
            /// second time.
            /// </summary>
            protected override string RunInBackground(params string[] @params)
            {
                string path = System.IO.Path.Combine(FileSystem.AppDataDirectory);
                File folder = new File(path, "/rg_podcasts/");
                if (!folder.Exists())
                {
                    folder.Mkdirs();
                }
                string url = @params[0];

                var filename = mPodcastFragment.GetFileName(mDownloadItem.Link);
                File file = new File(folder, filename + ".mp3");
                // The same empty-file test as StartDownload: only a file with content counts as
                // already downloaded.
                if (file.Exists() && new Java.IO.BufferedReader(new Java.IO.FileReader(file.Path)).ReadLine() != null)
                {
                    mPodcastFragment.PlayPauseService(mDownloadItem);
                    return null;
                }
                try
                {
                    URLConnection connection = new URL(url).OpenConnection();
                    connection.Connect();
                    // ContentLength is -1 when the server does not send a length; it is only
                    // logged and does not limit the copy loop.
                    int fileLength = connection.ContentLength;

                    Log.Debug("ANDRO_ASYNC", "Length of file: " + fileLength);
                    // download the file
                    Stream input = connection.InputStream;
                    Java.IO.OutputStream output = new Java.IO.FileOutputStream(file);

                    // Copies in 2048-byte chunks until Read returns 0 at the end of the stream.
                    byte[] data = new byte[2048];
                    int count;
                    while ((count = input.Read(data)) > 0)
                    {
                        output.Write(data, 0, count);
                    }

                    output.Close();
                }
                catch (Exception e)
                {
                    // On failure the partial file is deleted so later existence checks do not
                    // treat it as cached, and null stops autoplay.
                    EventLogger.Logger.logEvent(Logging.GetStackTrace(e, Class.SimpleName), null, null);
                    file.Delete();
                    return null;
                }

                return path;
            }

            /// <summary>
            /// Hides the progress bar and starts playback only when autoplay was requested and
            /// RunInBackground returned a path, meaning the download succeeded.
            /// </summary>
            protected override void OnPostExecute(string result)
            {
                base.OnPostExecute(result);
                mActivity.RunOnUiThread(() =>
                {
                    this.mProgressBar.SetVisibility(ViewStates.Gone);
                });
                if (this.mShouldPlay && result != null)
                {
                    mPodcastFragment.PlayPauseService(mDownloadItem);
                }
            }
        }

        /// <summary>
        /// Receives the service binder and links the service to the fragment it holds.
        /// </summary>
        private class MediaPlayerServiceConnection : Java.Lang.Object, IServiceConnection
        {
            private PodcastFragment instance;

            public MediaPlayerServiceConnection(PodcastFragment mediaPlayer)
            {
                instance = mediaPlayer;
            }

            /// <summary>
            /// Takes the binder only when it is a MediaPlayerServiceBinder, stores it on the
            /// fragment, forwards the service's four events to the fragment's events, and sets the
            /// seek bar and time labels from the service.
            /// </summary>
            public void OnServiceConnected(ComponentName name, IBinder service)
            {

                Log.Debug(Class.SimpleName, "podcast service connected");
                PodcastService.MediaPlayerServiceBinder mediaPlayerServiceBinder = service as PodcastService.MediaPlayerServiceBinder;
                if (mediaPlayerServiceBinder != null)
                {
                    var binder = mediaPlayerServiceBinder;
                    instance.binder = binder;
                    instance.isBound = true;

                    // Each forwarder invokes the fragment's event with the service as sender, so
                    // handlers attached in OnViewCreated run whenever the service raises its
                    // event.
                    binder.GetMediaPlayerService().CoverReloaded += (object sender, EventArgs e) =>
                    {
                        instance.CoverReloaded?.Invoke(sender, e);
                    };

                    binder.GetMediaPlayerService().StatusChanged += (object sender, EventArgs e) =>
                    {
                        instance.StatusChanged?.Invoke(sender, e);
                    };

                    binder.GetMediaPlayerService().Playing += (object sender, EventArgs e) =>
                    {
                        instance.Playing?.Invoke(sender, e);
                    };

                    binder.GetMediaPlayerService().Buffering += (object sender, EventArgs e) =>
                    {
                        instance.Buffering?.Invoke(sender, e);
                    };

                    // The header starts from the service's current Duration and Position in
                    // milliseconds, so a session already playing is shown at its real position.
                    instance.mSeekBar.Max = binder.GetMediaPlayerService().Duration;
                    instance.mSeekBar.Progress = binder.GetMediaPlayerService().Position;
                    instance.mCurrentTime.SetText(instance.GetFormattedTime(binder.GetMediaPlayerService().Position));
                    instance.mTotalDuration.SetText(instance.GetFormattedTime(binder.GetMediaPlayerService().Duration));
                }
            }

            /// <summary>
            /// Only clears the bound flag; the binder reference is not cleared here.
            /// </summary>
            public void OnServiceDisconnected(ComponentName name)
            {
                instance.isBound = false;
            }
        }
    }
}
