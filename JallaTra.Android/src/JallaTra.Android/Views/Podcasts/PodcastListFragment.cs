/*
 * Shows a podcast feed as a list, with a hand-built audio player overlay (play/pause button, seek
 * bar, elapsed and total time, title) laid over the top of the screen. UpdateData starts the
 * loadFeed AsyncTask, whose background step calls updateSportAsync to fetch one RSS page, plus the
 * premium page when the fragment isn't premium. It merges them newest first and hands the list to
 * the adapter on the UI thread; GetMorePodcasts appends the next page the same way. Tapping a row
 * passes access checks and then loadPodcast, which builds a new MediaPlayer for that item. A
 * one-second timer polls the player to move the seek bar, and on first view the user is asked once
 * about a push subscription.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Navigation;
using Newtonsoft.Json;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Push;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace JallaTra.Android
{
    public partial class PodcastListFragment : BaseModelListFragment<IFeedItem, PodcastCellHolder, PodcastListAdapter>
    {
        /// <summary>
        /// Stream URL the play button opens when no player exists yet; set by loadPodcast and by
        /// updateSportAsync to the newest item's URL.
        /// </summary>
        public string podcast_url = "";
        /// <summary>
        /// One-based page number appended as the page query; addMorePodcastsAsync increments it
        /// before fetching and updateSportId resets it to 1.
        /// </summary>
        public int currentPage = 1;
        /// <summary>
        /// Decides whether the play button starts or pauses; loadPodcast sets it to match whether
        /// it started playback.
        /// </summary>
        private bool isPlaying = false;
        /// <summary>
        /// When true, releasing the seek bar does not seek the player.
        /// </summary>
        private bool isLiveShow = false;
        private ISport _Sport;

        Button nbaButton { get; set; }
        Button nflButton { get; set; }
        Button mlbButton { get; set; }

        TextView currentTime;

        /// <summary>
        /// Overwritten with Sport.Hashtag by UpdateData and GetMorePodcasts, so this default only
        /// holds before the first load.
        /// </summary>
        string currentSport = "mlb";
        string baseUrl = "https://jallatra.com/";

        IFeedItem[] myFeedItems = new IFeedItem[] { };

        /// <summary>
        /// Fires CheckStatus every 1000 ms on a thread-pool thread, starting immediately, which is
        /// why CheckStatus posts its view updates back to the UI thread.
        /// </summary>
        public System.Threading.Timer myTimer;
        public TextView podcastTitle;
        /// <summary>
        /// Topic offered in the first-run prompt; its Identifier is also the settings key under
        /// which the subscription result is stored.
        /// </summary>
        PushTopic grinders_live_topic = new PushTopic("grinders-live-now", "Grinders Live");

        MediaPlayer mediaPlayer; 

        /// <summary>
        /// Holds the one-time push prompt flag and the subscription outcome.
        /// </summary>
        protected readonly ISettingsManager SettingsManager = new SettingsManager();

        private LinearLayout loginLayout;
        private LinearLayout incentivesLayout;
        private ListView mainLayout;

        /// <summary>
        /// Changes how page queries are built and, in GetFeedItems, whether items for products the
        /// user lacks are skipped.
        /// </summary>
        bool isPremium = false;
        /// <summary>
        /// Relative path joined to baseUrl for the main feed.
        /// </summary>
        string podcastsUrl = "podcasts.rss";
        /// <summary>
        /// Already carries a query string, so paging adds "&amp;page=" rather than "?page=".
        /// </summary>
        string premiumUrl = "podcasts.rss?premium=1";
        /// <summary>
        /// Set to true when an appended page comes back with no items.
        /// </summary>
        public bool moreFailed = false;

        /// <summary>
        /// loadFeed receives this value but shows and dismisses its own dialog, so what it assigns
        /// does not reach this field.
        /// </summary>
        ProgressDialog mLoadingDialog;
        /// <summary>
        /// Shown while a push subscription is pending and dismissed from the subscription
        /// continuation.
        /// </summary>
        ProgressDialog mSubscribeDialog;

        SeekBar progressBar;
        ImageButton playButton;
        TextView totalTime;
        /// <summary>
        /// Overlay holding the player controls, added to the parent of the fragment's view; OnPause
        /// and OnResume toggle its visibility, so both rely on OnViewCreated having built it.
        /// </summary>
        public RelativeLayout layout;

        IMenuItem settingsItem;

        /// <summary>
        /// With the defaults the fragment loads the free feed and merges in the premium feed; a
        /// premium instance should pass a path that already has a query, since its pages are added
        /// with "&amp;page=".
        /// </summary>
        public PodcastListFragment(bool is_premium = false, String podcasts_url = "podcasts.rss"):base()
        {
            this.isPremium = is_premium;
            this.podcastsUrl = podcasts_url;
        }

        public ISport Sport
        {
            get
            {
                return this._Sport;
            }
            set
            {
                this._Sport = value;
            }
        }


        /// <summary>
        /// Presets Sport to the preferred sport; if GetSport returns null, Sport keeps whatever
        /// value it had. HasOptionsMenu lets the fragment take part in the options menu.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var sport = DataManager.Manager.GetSport(DataManager.Manager.PreferredSport.Id);
            if(sport != null)
            {
                this.Sport = sport;
            }
            HasOptionsMenu = true;
            AnalyticsManager.Manager.SetScreen("Audio");
        }

        public override void OnPause()
        {
            base.OnPause();
            layout.SetVisibility(ViewStates.Gone);
        }

        public override void OnResume()
        {
            base.OnResume();
            layout.SetVisibility(ViewStates.Visible);
        }

        public View settingsView { get; set; }

        /// <summary>
        /// Builds the player overlay in code with absolute positions, attaches it above the list,
        /// and on first run asks about push alerts.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            LayoutInflater inflate;
            inflate = GetLayoutInflater(savedInstanceState);
            View.SetBackgroundResource(Resource.Drawable.podcast_background);

            var metrics = Resources.DisplayMetrics;
            int width = metrics.WidthPixels;
            float dip = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;

            // Every size is in dp converted to pixels by density, with +0.5f rounding to nearest;
            // at density 2.0, 200 dp gives (int)400.5 = 400 px.
            int tableYposition = (int)(200 * dip + 0.5f);
            // The list starts 200 dp down and is sized to leave 320 dp of the screen height free;
            // at density 2.0 on a 1920 px tall screen that is 1920 - 640 = 1280 px.
            int tableHeight = (int)(metrics.HeightPixels - (320 * dip + 0.5f));

            int menuYposition = (int)(150 * dip + 0.5f);
            int buttonYposition = (int)(50 * dip + 0.5f);
            int buttonSize = (int)(75 * dip + 0.5f);
            int padding = (int)(10 * dip + 0.5f);
            int textButtonDim = (int)(90 * dip + 0.5f);
            // Left edge of the total-time label, 100 dp in from the right edge; the label is 90 dp
            // wide and right-aligned.
            int endOfBarXposition = (int)(metrics.WidthPixels - (100 * dip + 0.5f));

            layout = new RelativeLayout(this.Context)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };
            layout.SetBackgroundColor(Color.Transparent);


            // -2 is WrapContent, but the explicit Width and Height set here replace it.
            FrameLayout.LayoutParams layoutParams = new FrameLayout.LayoutParams(-2, -2)
            {
                Width = width,
                Height = tableHeight
            };
            ListView.LayoutParameters = layoutParams;
            ListView.SetY(tableYposition);
            ListView.SetBackgroundColor(Color.White);

            // Its Max and Progress are in whole seconds, matching the millisecond values divided
            // by 1000 elsewhere.
            progressBar = new SeekBar(global::Android.App.Application.Context);
            FrameLayout.LayoutParams progressBarLayout = new FrameLayout.LayoutParams(-2, -2)
            {
                Width = metrics.WidthPixels
            };
            progressBar.LayoutParameters = progressBarLayout;
            progressBar.SetX(0);
            progressBar.SetY(menuYposition - padding);

            currentTime = new TextView(global::Android.App.Application.Context);
            FrameLayout.LayoutParams currentBarLayout = new FrameLayout.LayoutParams(-2, -2)
            {
                Width = textButtonDim,
                Height = padding * 3
            };
            currentTime.LayoutParameters = currentBarLayout;
            currentTime.SetTextColor(Color.White);
            currentTime.Text = "0:00";
            currentTime.SetX(padding);
            // Both time labels sit two paddings below the menu line, just under the seek bar,
            // which is placed one padding above it.
            currentTime.SetY(menuYposition + (2 * padding));
            currentTime.TextSize = 13;

            totalTime = new TextView(global::Android.App.Application.Context);
            FrameLayout.LayoutParams totalBarLayout = new FrameLayout.LayoutParams(-2, -2)
            {
                Width = textButtonDim,
                Height = padding * 3
            };
            totalTime.LayoutParameters = totalBarLayout;
            totalTime.Text = "0:00";
            totalTime.SetX(endOfBarXposition);
            totalTime.SetY(menuYposition + (2 * padding));
            totalTime.SetTextColor(Color.White);
            totalTime.Gravity = GravityFlags.Right;
            totalTime.TextSize = 13;

            playButton = new ImageButton(global::Android.App.Application.Context);
            FrameLayout.LayoutParams playButtonLayout = new FrameLayout.LayoutParams(-2, -2)
            {
                Width = buttonSize,
                Height = buttonSize
            };
            playButton.LayoutParameters = playButtonLayout;
            // Centres the button horizontally; a 1080 px wide screen with a 150 px button gives x
            // = 465.
            playButton.SetX((metrics.WidthPixels - buttonSize) / 2);
            playButton.SetY(buttonYposition);
            playButton.SetImageResource(Resource.Drawable.play);

            podcastTitle = new TextView(global::Android.App.Application.Context);
            var podcastTitleLayout = new ViewGroup.LayoutParams(-2, -2)
            {
                Width = metrics.WidthPixels - (padding * 2),
                Height = padding * 3
            };
            podcastTitle.LayoutParameters = podcastTitleLayout;
            podcastTitle.Text = "";
            podcastTitle.SetX(padding);
            podcastTitle.SetY(padding);
            podcastTitle.SetTextColor(Color.White);
            podcastTitle.TextAlignment = TextAlignment.Center;
            podcastTitle.TextSize = 20;
            podcastTitle.Gravity = GravityFlags.Center;

            progressBar.SetBackgroundColor(Color.Transparent);
            currentTime.SetBackgroundColor(Color.Transparent);
            totalTime.SetBackgroundColor(Color.Transparent);
            playButton.SetBackgroundColor(Color.Transparent);
            podcastTitle.SetBackgroundColor(Color.Transparent);

            podcastTitle.SetLines(1);

            // On the first play with no player, one is created from podcast_url. Starting playback
            // fills the total time and the seek bar maximum from the duration in milliseconds
            // divided by 1000; otherwise the existing player is paused.
            playButton.Click += delegate
            {
                if (isPlaying == false)
                {
                    if (mediaPlayer == null)
                    {
                        mediaPlayer = MediaPlayer.Create(global::Android.App.Application.Context, global::Android.Net.Uri.Parse(podcast_url));
                    }
                    mediaPlayer.Start();
                    isPlaying = true;
                    playButton.SetImageResource(Resource.Drawable.pause);
                    totalTime.Text = FormatTime(mediaPlayer.Duration / 1000);
                    progressBar.Max = mediaPlayer.Duration / 1000;
                }
                else
                {
                    mediaPlayer.Pause();
                    playButton.SetImageResource(Resource.Drawable.play);
                    isPlaying = false;
                }
            };

            // Seeks only when the finger is lifted, converting the bar's seconds to milliseconds;
            // live items skip seeking.
            progressBar.StopTrackingTouch += (sender, e) => {
                if (isLiveShow)
                {
                    return;
                }
                mediaPlayer.SeekTo((progressBar.Progress) * 1000);
            };

            // The state object only counts ticks; due time 0 means the first CheckStatus runs
            // right away, before the overlay is attached.
            var item = new TimerExampleState();
            myTimer = new System.Threading.Timer(CheckStatus, item, 0, 1000);
            layout.AddView(playButton);
            layout.AddView(progressBar);
            layout.AddView(currentTime);
            layout.AddView(totalTime);
            layout.AddView(podcastTitle);
            ((ViewGroup)this.View.Parent).AddView(layout);

            

            PushManager pushManager = PushManager.Manager;
            // A missing flag reads as false. It is written before the dialog is shown, so the
            // prompt appears at most once, even if it is cancelled.
            if (!this.SettingsManager.Read<bool?>("HAS_SHOWN_PUSH_ASK").GetValueOrDefault())
            {
                this.SettingsManager.Write<bool>("HAS_SHOWN_PUSH_ASK", true);
                Activity.RunOnUiThread(delegate {

                    var alert = new AlertDialog.Builder(this.Activity);
                    alert.SetTitle("Alerts");
                    alert.SetMessage("Would you like push notifications when Grinders Live Starts?");
                    alert.SetCancelable(true);
                    alert.SetNeutralButton("Cancel", (a, b) =>
                    {
                        return;
                    });

                    // Shows a progress dialog, then subscribes; the dialog is closed by
                    // subscribeToTopic's continuation.
                    alert.SetPositiveButton("Sure", (a, b) =>
                    {
                        string body = string.Format("{0} {1}", "Subscribing to", grinders_live_topic.Title);
                        mSubscribeDialog = ProgressDialog.Show(this.Activity, "Please wait", body);
                        subscribeToTopic(pushManager, grinders_live_topic);
                    });

                    alert.Show();
                });
            }
        }


        /// <summary>
        /// Passes the logged-in user's id, or null when no user exists. The continuation runs off
        /// the UI thread; success is true only if the task ran to completion and returned true, so
        /// a faulted or cancelled task stores false. The result is saved under
        /// grinders_live_topic's identifier, and nothing is saved if the fragment has no Activity
        /// by then.
        /// </summary>
        public void subscribeToTopic(PushManager pushManager, PushTopic currentTopic)
        {
            string userId = null;
            if (DataManager.Manager.thisUser != null)
            {
                userId = DataManager.Manager.thisUser.data.results.id.ToString();
            }

            pushManager.SubscribeToTopic(currentTopic.Identifier, userId).ContinueWith(task =>
            {
                var success = task.Status == TaskStatus.RanToCompletion && task.Result;
                this.Activity?.RunOnUiThread(delegate
                {
                    this.SettingsManager.Write<bool>(grinders_live_topic.Identifier, success);
                    mSubscribeDialog?.Dismiss();
                });
            });

        }





        /// <summary>
        /// Pauses any current player and replaces it with a new one for url; when coming from the
        /// list it starts at once and shows the pause icon. Title, total time and seek bar maximum
        /// are set on the UI thread.
        /// </summary>
        public void loadPodcast(string url, string duration, bool isLive, string title, bool comingFromList)
        {
            
            this.isLiveShow = isLive;
            podcast_url = url;
            if (mediaPlayer != null)
            {
                mediaPlayer.Pause();
            }
            mediaPlayer = MediaPlayer.Create(global::Android.App.Application.Context, global::Android.Net.Uri.Parse(podcast_url));
            if (comingFromList)
            {
                mediaPlayer.Start();
                isPlaying = true;
                playButton.SetImageResource(Resource.Drawable.pause);
            }
            else
            {
                isPlaying = false;
            }
            this.Activity.RunOnUiThread(delegate
            {
                podcastTitle.Text = title;
                totalTime.Text = FormatTime(mediaPlayer.Duration / 1000);
                progressBar.Max = mediaPlayer.Duration / 1000;
            });
        }

        /// <summary>
        /// Runs on the timer thread and posts the elapsed position to the UI; a position of 125,400
        /// ms shows "2:05" and puts the bar at 125.
        /// </summary>
        void CheckStatus(object state)
        {
            var item = (TimerExampleState)state;
            item.counter++;
            if (mediaPlayer != null && currentTime != null)
            {
                int seconds = mediaPlayer.CurrentPosition / 1000;
                this.Activity?.RunOnUiThread(delegate
                {
                    currentTime.Text = FormatTime(seconds);
                    progressBar.Progress = seconds;
                });
            }
        }

        /// <summary>
        /// Splits seconds into minutes and a two-digit seconds part: 125 gives 2 and 5, so "2:05".
        /// Minutes are not folded into hours, so 3700 gives "61:40".
        /// </summary>
        string FormatTime(double time)
        {
            double timeMinutes = time / 60;
            double timeSeconds = time % 60;
            return (string.Format("{0}:{1:D2}", (int)timeMinutes, (int)timeSeconds));
        }

        /// <summary>
        /// A selected button is filled with the primary colour and white text; an unselected one
        /// inverts this.
        /// </summary>
        void setButtonColor(Button b, bool selected)
        {
            if (selected)
            {
                b.SetBackgroundColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.rg_primary));
                b.SetTextColor(Color.White);
            }
            else
            {
                b.SetBackgroundColor(Color.White);
                b.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.rg_primary));
            }
        }

        /// <summary>
        /// Keeps the current Sport if the id is unknown, then restarts paging at page 1 and reloads
        /// the list.
        /// </summary>
        private void updateSportId(long sport_id)
        {
            var sport = DataManager.Manager.GetSport(sport_id);
            if(sport != null)
            {
                this.Sport = sport;
            }
            currentPage = 1;
            this.UpdateData();

        }

        /// <summary>
        /// Premium items play only when hasMainIncentives is true; otherwise a user who isn't
        /// logged in gets the login prompt and a logged-in one gets the upsell prompt. Free items
        /// play directly. Items whose URL contains the checked substring, and every allowed premium
        /// item, are loaded as live, which turns off seeking.
        /// </summary>
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);
            var podcast = this.ListAdapter.ModelObjects[position];
            if (podcast.url.Contains("mixlr"))
            {
                if (podcast.isPremium)
                {
                    if (DataManager.Manager.hasMainIncentives())
                    {
                        this.loadPodcast(podcast.url, podcast.duration, true, podcast.Title, true);
                    }
                    else if (DataManager.Manager.thisUser == null)
                    {
                        ShowLoginDialog();
                    }
                    else
                    {
                        ShowUpsellDialog();
                    }
                }
                else
                {
                    this.loadPodcast(podcast.url, podcast.duration, true, podcast.Title, true);

                }
            }
            else
            {
                if (podcast.isPremium)
                {
                    if (DataManager.Manager.hasMainIncentives())
                    {
                        this.loadPodcast(podcast.url, podcast.duration, true, podcast.Title, true);
                    }
                    else if (DataManager.Manager.thisUser == null)
                    {
                        ShowLoginDialog();
                    }
                    else
                    {
                        ShowUpsellDialog();
                    }
                }
                else
                {
                    this.loadPodcast(podcast.url, podcast.duration, false, podcast.Title, true);
                }
            }
        }

        /// <summary>
        /// NewTask is set on the intent before the web view activity is started with the given URL
        /// in its extras.
        /// </summary>
        public void StartWebViewActivity(string url)
        {
            var intent = new Intent(this.Activity, typeof(WebViewActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            intent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);
            this.StartActivity(intent);
        }

        public void HandleIntent(Intent intent)
        {
        }

        public override int ContentViewResourceId => Resource.Layout.listview_announcement_image;

        public override int CellResourceId => Resource.Layout.listview_announcement_image_cell;

        /// <summary>
        /// Reads Sport.Hashtag, so Sport must be set first. Loading runs through the loadFeed
        /// AsyncTask, and the returned value carries no completion.
        /// </summary>
        public override Task UpdateData()
        {
            var a = this.Activity;
            var b = this.Activity;
            var c = this.ListAdapter;
            var isRefreshing = (this.Refresher != null) ? this.Refresher.Refreshing : false;
            currentSport = Sport.Hashtag;
            var loadFeedAsync = new loadFeed(this, mLoadingDialog);
            loadFeedAsync.Execute();

            return null;
        }

        /// <summary>
        /// Runs the page fetch on the thread pool, so the blocking network calls stay off the UI
        /// thread.
        /// </summary>
        public void GetMorePodcasts()
        {
            var a = this.Activity;
            var b = this.Activity;
            var c = this.ListAdapter;
            var isRefreshing = (this.Refresher != null) ? this.Refresher.Refreshing : false;
            currentSport = Sport.Hashtag;
            Task.Run(() => addMorePodcastsAsync());

        }

        /// <summary>
        /// For page 2 of a non-premium fragment it fetches "podcasts.rss?page=2" and
        /// "podcasts.rss?premium=1&amp;page=2", merges them, and sorts newest first. The result is
        /// appended after the existing items, whose order is unchanged.
        /// </summary>
        void addMorePodcastsAsync()
        {
            currentPage++;
            var url = baseUrl + this.podcastsUrl;
            var premiumUrl = baseUrl + this.premiumUrl;
            if (!this.isPremium)
            {
                url = url + "?page=" + this.currentPage;
                premiumUrl = premiumUrl + "&page=" + this.currentPage;
            }
            else
            {
                url = url + "&page=" + this.currentPage;
            }
            var newList = GetFeedItems(url);

            if (!this.isPremium)
            {
                var newPremiumList = GetFeedItems(premiumUrl);
                newList.AddRange(newPremiumList);
                newList = newList.OrderByDescending(x => x.PubDate).ToList();
            }

            this.ListAdapter.activity = this.Activity;
            this.ListAdapter.listActivity = this;

            // An empty page leaves the list as it was and marks moreFailed.
            if (newList.Count == 0)
            {
                moreFailed = true;
            }

            List<IFeedItem> temp = this.ListAdapter.ModelObjects.ToList();

            temp.AddRange(newList);

            // Existing cell holders are copied into a larger array, so cells already built are
            // kept and the new slots start out null.
            List<PodcastCellHolder> tempHolders = this.ListAdapter.cellArray.ToList();

            this.ListAdapter.cellArray = new PodcastCellHolder[temp.Count + 1];
            for(int i = 0; i < tempHolders.Count; i++)
            {
                this.ListAdapter.cellArray[i] = tempHolders[i];
            }
            


            // ModelObjects is replaced only on the UI thread, because the adapter backs the
            // visible list.
            this.Activity?.RunOnUiThread(delegate
            {
                this.ListAdapter.ModelObjects = temp.ToList();
            });


        }


        /// <summary>
        /// Runs on the loadFeed worker thread. It fetches the current page, merges in premium items
        /// for a non-premium fragment, and replaces the adapter's list on the UI thread. It then
        /// points the title and podcast_url at the newest item and runs the on-air check that
        /// matches the fragment type.
        /// </summary>
        public void updateSportAsync()
        {
            this.ListAdapter.imageList.Clear();
            var url = baseUrl + this.podcastsUrl;
            var premiumUrl = baseUrl + this.premiumUrl;
            if (!this.isPremium)
            {
                url = url + "?page=" + this.currentPage;
                premiumUrl = premiumUrl + "&page=" + this.currentPage;
            }
            else
            {
                url = url + "&page=" + this.currentPage;

            }
            var myList = GetFeedItems(url);

            if (!this.isPremium)
            {
                var premiumList = GetFeedItems(premiumUrl);
                myList.AddRange(premiumList);                
                myList = myList.OrderByDescending(x => x.PubDate).ToList();
            }

            this.ListAdapter.activity = this.Activity;
            this.ListAdapter.listActivity = this;
            // The holder array is sized to the new item count; the holders it contains start out
            // null.
            this.ListAdapter.cellArray = new PodcastCellHolder[myList.Count];
            this.Activity?.RunOnUiThread(delegate
            {
                this.ListAdapter.ModelObjects.Clear();
                this.ListAdapter.ModelObjects = myList.ToList();
                // With an empty result the title, podcast_url and on-air checks are left
                // untouched.
                if (myList.Count > 0)
                {
                    var myPodcast = myList[0];
                    podcastTitle.Text = myPodcast.Title;
                    podcast_url = myPodcast.url;
                    if (!this.isPremium)
                    {
                        getOnAirCheck();
                    }
                    else
                    {
                        getOnAirPremiumCheck();
                        this.Activity?.RunOnUiThread(delegate
                        {
                            mLoadingDialog?.Dismiss();
                        });
                    }

                }
            });
        }

        /// <summary>
        /// True when the data manager reports the user owns the product with this id.
        /// </summary>
        bool checkProductId(int product_id)
        {
            return DataManager.Manager.hasProductWithId(product_id);
        }

        /// <summary>
        /// Downloads and parses an RSS feed synchronously, so it must not run on the UI thread. Any
        /// exception ends parsing and returns the items gathered so far, possibly none. A missing
        /// title, link or description becomes "", and a missing pubDate leaves the default date.
        /// </summary>
        public List<IFeedItem> GetFeedItems(string url)
        {
            var feedItems = new List<IFeedItem>();



            try
            {
                using var stream = System.Net.WebRequest.Create(url)
                    .GetResponse().GetResponseStream();

                var xmlDoc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities the document
                // refers to.
                xmlDoc.XmlResolver = null;

                //Load the file into the XmlDocument
                xmlDoc.Load(stream);

                XmlNamespaceManager manager = new XmlNamespaceManager(xmlDoc.NameTable);
                // Maps the dc and content prefixes to the URIs declared on the root element.
                manager.AddNamespace("dc", xmlDoc.DocumentElement.GetNamespaceOfPrefix("dc"));
                manager.AddNamespace("content", xmlDoc.DocumentElement.GetNamespaceOfPrefix("content"));

                // Selects each item element under the root rss element's channel.
                var itemNodes = xmlDoc.SelectNodes("rss/channel/item");

                for (int i = 0; i < itemNodes.Count; i++)
                {
                    var item = new FeedItem();

                    if (itemNodes[i].SelectSingleNode("title") != null)
                    {
                        item.Title = itemNodes[i].SelectSingleNode("title").InnerText;
                    }
                    else
                    {
                        item.Title = "";
                    }
                    if (itemNodes[i].SelectSingleNode("link") != null)
                    {
                        item.Link = itemNodes[i].SelectSingleNode("link").InnerText;
                    }
                    else
                    {
                        item.Link = "";
                    }
                    if (itemNodes[i].SelectSingleNode("pubDate") != null)
                    {
                        item.PubDate = Convert.ToDateTime(itemNodes[i].SelectSingleNode("pubDate").InnerText);
                    }
                    if (itemNodes[i].SelectSingleNode("description") != null)
                    {
                        item.Description = itemNodes[i].SelectSingleNode("description").InnerText;
                    }
                    else
                    {
                        item.Description = "";
                    }
                    item.isLive = false;
                    XmlNode node1 = itemNodes[i];
                    // The indexer returns null when the item lacks this element, and reading
                    // InnerText then throws, which ends the loop through the outer catch.
                    item.duration = node1["itunes:duration"].InnerText;

                    if (itemNodes[i].SelectSingleNode("enclosure ") != null)
                    {
                        var node = itemNodes[i].SelectSingleNode("enclosure");
                        item.url = node.Attributes.GetNamedItem("url").Value;
                    }
                    XmlNode node0 = itemNodes[i];
                    // The element indexer matches on the prefixed name as written in the feed.
                    if (node0["jallatra:core"] != null)
                    {
                        item.isCore = bool.Parse(node0["jallatra:core"].InnerText);
                    }
                    // Any item with a product id counts as premium. In a premium fragment, items
                    // whose product the user doesn't own are skipped and never added.
                    if (node0["jallatra:product_id"] != null)
                    {
                        item.isPremium = true;
                        item.product_id = int.Parse(node0["jallatra:product_id"].InnerText);

                        if (this.isPremium)
                        {
                            if (!checkProductId(int.Parse(node0["jallatra:product_id"].InnerText)))
                            {
                                continue;
                            }
                        }
                    }
                    else {
                        item.isPremium = false;
                        // -1 marks an item with no product.
                        item.product_id = -1;
                    }


                    // Image data is optional; a missing url becomes "", and a missing link stays
                    // unset.
                    if (itemNodes[i].SelectSingleNode("image") != null)
                    {
                        var feedImage = new FeedImage();
                        var imageNode = itemNodes[i].SelectSingleNode("image");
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
                        item.Image = feedImage;
                    }
                    feedItems.Add(item);
                }
            }
            catch (Exception) { }
            return feedItems;
        }

        /// <summary>
        /// Login opens the login destination through the navigation controller for this fragment's
        /// view; Ok just closes the dialog.
        /// </summary>
        private void ShowLoginDialog()
        {
            _ = this.Activity;

            var alertBuilder = new AlertDialog.Builder(this.Activity);
            alertBuilder.SetTitle("Warning");
            alertBuilder.SetMessage("This feature requires login to access. Please login to your account and try again.");
            alertBuilder.SetCancelable(true);
            alertBuilder.SetNeutralButton("Ok", (a, b) =>
            {
                return;
            });

            alertBuilder.SetPositiveButton("Login", (sender, args) =>
            {
                Navigation.FindNavController(this.View).Navigate(Resource.Id.nav_login);
            });

            alertBuilder.Show();
        }

        /// <summary>
        /// Get Premium starts an intent aimed at the premium upsell type; Ok just closes the
        /// dialog.
        /// </summary>
        private void ShowUpsellDialog()
        {
            _ = this.Activity;

            var alertBuilder = new AlertDialog.Builder(this.Activity);
            alertBuilder.SetTitle("Warning");
            alertBuilder.SetMessage("This feature isn't available for your account, it requires premium access.");
            alertBuilder.SetCancelable(true);
            alertBuilder.SetNeutralButton("Ok", (a, b) =>
            {
                return;
            });

            alertBuilder.SetPositiveButton("Get Premium", (sender, args) =>
            {
                var intent = new Intent(this.Activity, typeof(Classes.Fragments.Premium.PremiumUpsellFragment));
                this.Activity.StartActivity(intent);
            });

            alertBuilder.Show();
        }

        /// <summary>
        /// Serializer settings that write property names in camelCase.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// OnPreExecute shows a loading dialog on the UI thread, DoInBackground runs
        /// updateSportAsync on a worker thread, and OnPostExecute dismisses the dialog.
        /// </summary>
        public class loadFeed : AsyncTask
        {
            ProgressDialog mLoadingDialog;
            Activity mActivity;
            PodcastListFragment mFragment;

            public loadFeed(PodcastListFragment fragment, ProgressDialog loadingDialog)
                : base()
            {
                this.mLoadingDialog = loadingDialog;
                this.mFragment = fragment;
                // The Activity is captured at construction, so the fragment must be attached when
                // UpdateData creates this task.
                this.mActivity = this.mFragment.Activity;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();

                string title = "Loading Podcasts";

                mActivity.RunOnUiThread(() =>
                {
                    mLoadingDialog = ProgressDialog.Show(this.mActivity, title, "Please wait while loading...");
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
                mActivity.RunOnUiThread(() =>
                {
                    // Dismisses the dialog created in OnPreExecute, not the one passed to the
                    // constructor.
                    mLoadingDialog.Dismiss();
                });
            }
        }

    }
}
