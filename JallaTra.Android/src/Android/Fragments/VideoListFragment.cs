/*
 * Lists videos from the site's RSS feed in a ListView, with a settings panel for choosing NFL, MLB
 * or NBA as the preferred sport. UpdateData loads the first feed page and GetMoreArticles appends
 * the next one. Each shows a progress dialog unless a pull-to-refresh is already running, does the
 * network work on a background task, then refreshes the adapter on the UI thread. GetFeedItems
 * turns each item element into a FeedItem, and the adapter's imageList gets one downloaded bitmap
 * per item, in the same order as ModelObjects. Tapping a row opens the item's link in
 * WebViewActivity.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using JallaTra.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using static JallaTra.Core.Models.FeedItem;

namespace JallaTra.Android
{
    public class VideoListFragment : BaseModelListFragment<IFeedItem, VideoCellHolder, VideoListAdapter>
    {
        /// <summary>
        /// Number of the last feed page loaded. updateSportId resets it to 1, and it is incremented
        /// before each append fetch, so the first GetMoreArticles requests page 2.
        /// </summary>
        public int currentPage = 1;
        private string currentSport = "mlb";
        private string baseUrl = "https://jallatra.com/live";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Starts from the stored preferred sport. Sport keeps its earlier value when GetSport
            // returns null.
            var preferredSport = DataManager.Manager.GetSport(DataManager.Manager.PreferredSport.Id);
            if (preferredSport != null)
            {
                this.Sport = preferredSport;
            }
            this.HasOptionsMenu = true;
        }

        private IFeedItem[] myFeedItems = new IFeedItem[0];

        private ISport _Sport;
        public ISport Sport { get { return _Sport; } set { _Sport = value; } }

        private ProgressDialog progressDialog;
        private Button nbaButton { get; set; }
        private Button nflButton { get; set; }
        private Button mlbButton { get; set; }
        private IMenuItem settingsItem;
        public View settingsView { get; set; }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.video_list_menu, menu);
            this.settingsItem = menu.FindItem(Resource.Id.settings);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The settings item switches between the settings panel and the list. Its title names
            // the view it will switch to next: "Videos" while settings are shown, "Settings" while
            // the list is shown.
            if (item.ItemId == Resource.Id.settings)
            {
                if (this.settingsView.Visibility == ViewStates.Gone)
                {
                    item.SetTitle("Videos");
                    settingsView.SetVisibility(ViewStates.Visible);
                    ListView.SetVisibility(ViewStates.Gone);
                }
                else
                {
                    item.SetTitle("Settings");
                    settingsView.SetVisibility(ViewStates.Gone);
                    ListView.SetVisibility(ViewStates.Visible);
                }
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var inflater = this.GetLayoutInflater(savedInstanceState);
            // The panel is inflated with this fragment's view as the layout-parameter root but is
            // not attached to it. It is added to that view's parent further down, as a sibling of
            // the list, and starts hidden.
            this.settingsView = inflater.Inflate(Resource.Layout.video_list_settings, (ViewGroup)this.View, false);
            nbaButton = this.settingsView.FindViewById<Button>(Resource.Id.video_settings_nba);
            nflButton = this.settingsView.FindViewById<Button>(Resource.Id.video_settings_nfl);
            mlbButton = this.settingsView.FindViewById<Button>(Resource.Id.video_settings_mlb);

            // All three buttons are reset to the unselected look first, so only one is highlighted
            // after the switch below.
            setButtonColor(nbaButton, false);
            setButtonColor(mlbButton, false);
            setButtonColor(nflButton, false);

            // Sport ids map to buttons as 1 NFL, 2 MLB and 3 NBA. Any other id highlights MLB.
            switch (DataManager.Manager.PreferredSport.Id)
            {
                case 1:
                    setButtonColor(nflButton, true);
                    break;
                case 2:
                    setButtonColor(mlbButton, true);
                    break;
                case 3:
                    setButtonColor(nbaButton, true);
                    break;
                default:
                    setButtonColor(mlbButton, true);
                    break;
            }

            // Each button highlights itself, saves its sport (3, 1 or 2) as the preferred sport,
            // and reloads from page 1 through updateSportId.
            nbaButton.Click += (sender, e) =>
            {
                setButtonColor(nbaButton, true);
                setButtonColor(mlbButton, false);
                setButtonColor(nflButton, false);
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(3);
                updateSportId(DataManager.Manager.PreferredSport.Id);
            };

            nflButton.Click += (sender, e) =>
            {
                setButtonColor(nbaButton, false);
                setButtonColor(mlbButton, false);
                setButtonColor(nflButton, true);
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(1);
                updateSportId(DataManager.Manager.PreferredSport.Id);
            };

            mlbButton.Click += (sender, e) =>
            {
                setButtonColor(nbaButton, false);
                setButtonColor(mlbButton, true);
                setButtonColor(nflButton, false);
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(2);
                updateSportId(DataManager.Manager.PreferredSport.Id);
            };

            ((ViewGroup)this.View.Parent).AddView(settingsView);
            ((ViewGroup)this.View.Parent).RequestLayout();
            settingsView.SetVisibility(ViewStates.Gone);

            this.View.SetBackgroundColor(global::Android.Graphics.Color.White);

        }

        /// <summary>
        /// A selected button gets the primary color as background with white text. An unselected
        /// button swaps the two.
        /// </summary>
        private void setButtonColor(Button b, bool selected)
        {

            if (selected)
            {
                b.SetBackgroundColor(ColorHelper.GetColor(Application.Context, Resource.Color.primary));
                b.SetTextColor(global::Android.Graphics.Color.White);
            }
            else
            {
                b.SetBackgroundColor(global::Android.Graphics.Color.White);
                b.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.primary));
            }
        }

        /// <summary>
        /// Looks the sport up again by id and keeps the current Sport if none is found. It then
        /// resets paging to page 1 and starts a fresh load, whose task is not awaited.
        /// </summary>
        private void updateSportId(long sport_id)
        {
            var s = DataManager.Manager.GetSport(sport_id);
            if (s != null)
            {
                this.Sport = s;
            }
            this.currentPage = 1;
            this.UpdateData();
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);
            // The row position indexes ModelObjects, and the item's feed link becomes the URL
            // opened in the web view.
            IFeedItem currentIFeedItem = ListAdapter.ModelObjects[position];
            string videoUrl = currentIFeedItem.Link;
            StartWebViewActivity(videoUrl);
        }
        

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


        public override int ContentViewResourceId
        {
            get
            {
                return Resource.Layout.video_layout;
            }
        }

        public override int CellResourceId
        {
            get
            {
                return Resource.Layout.VideoCell;
            }
        }


        /// <summary>
        /// No progress dialog is shown while the refresher is already spinning, so a
        /// pull-to-refresh does not get two indicators. If the fragment is detached, Activity is
        /// null and neither the dialog nor the UI refresh happens.
        /// </summary>
        public override Task UpdateData()
        {
            var activity = this.Activity;
            var uiActivity = this.Activity;
            var a = ListAdapter;
            var refresher = Refresher;
            var isRefreshing = refresher != null && refresher.Refreshing;
            String activityTitle = "Loading Videos";
            if (uiActivity != null && !isRefreshing)
            {
                this.progressDialog = ProgressDialog.Show(uiActivity, activityTitle, "Please wait while loading...");
            }

            currentSport = this.Sport.Hashtag;
            // The continuation runs whether or not the fetch faulted. So the dialog is dismissed
            // and the adapter notified as long as the activity captured at the start still exists.
            return Task.Run(() =>
            {
                updateSportAsync();
            }).ContinueWith(task =>
            {
                activity?.RunOnUiThread(() =>
                {
                    this.progressDialog?.Dismiss();
                    ListAdapter.NotifyDataSetInvalidated();
                    ListAdapter.NotifyDataSetChanged();
                });
            });
        }

        /// <summary>
        /// Same flow as UpdateData, but appends the next feed page instead of replacing the list.
        /// </summary>
        public Task GetMoreArticles()
        {
            var activity = this.Activity;
            var uiActivity = this.Activity;
            var a = ListAdapter;
            var refresher = Refresher;
            var isRefreshing = refresher != null && refresher.Refreshing;
            String activityTitle = "Loading Videos";
            if (uiActivity != null && !isRefreshing)
            {
                this.progressDialog = ProgressDialog.Show(uiActivity, activityTitle, "Please wait while loading...");
            }

            currentSport = this.Sport.Hashtag;
            return Task.Run(() =>
            {
                addMoreArticlesAsync();
            }).ContinueWith(task =>
            {
                activity?.RunOnUiThread(() =>
                {
                    this.progressDialog?.Dismiss();
                    ListAdapter.NotifyDataSetInvalidated();
                    ListAdapter.NotifyDataSetChanged();
                });
            });
        }

        /// <summary>
        /// Runs on a background thread. It increments currentPage, fetches that page and downloads
        /// one bitmap per item synchronously before appending the items.
        /// </summary>
        private void addMoreArticlesAsync()
        {
            this.currentPage++;
            var updateSportURL = this.baseUrl + ".rss" + "?page=" + this.currentPage;
            List<IFeedItem> myList = GetFeedItems(updateSportURL);
            //setup images for the video cells.
            for (int i = 0; i < myList.Count; i++)
            {
                IFeedItem item = (IFeedItem)myList[i];
                Bitmap image = GetImageBitmapFromUrl(item.Image.url); //bitmap gets created.
                ListAdapter.imageList.Add(image);
            }

            ListAdapter.activity = this.Activity;
            ListAdapter.listActivity = this;

            var temp = ListAdapter.ModelObjects.ToList();
            temp.AddRange(myList);

            // cellArray grows to the new total with the old holders copied to the front. For
            // example, 20 old plus 20 new items gives 40 slots, with slots 20 to 39 null.
            var tempCells = ListAdapter.cellArray.ToList();
            this.ListAdapter.cellArray = new VideoCellHolder[temp.Count];
            for (int i = 0; i < tempCells.Count; i++)
            {
                this.ListAdapter.cellArray[i] = tempCells[i];
            }
            // ModelObjects is replaced on the UI thread, so the list's data changes on the same
            // thread that reads it.
            Activity?.RunOnUiThread(() => { ListAdapter.ModelObjects = temp.ToList(); });
        }

        /// <summary>
        /// Replaces the list with the first feed page. Images are cleared first so their positions
        /// line up with the new items, and cellArray is recreated empty at the new size.
        /// currentPage is not changed here; updateSportId resets it.
        /// </summary>
        private void updateSportAsync()
        {
            ListAdapter.imageList.Clear();
            var updateSportURL = this.baseUrl + ".rss";
            List<IFeedItem> myList = GetFeedItems(updateSportURL);
            //setup images for the video cells.
            for (int i = 0; i < myList.Count; i++)
            {
                IFeedItem item = (IFeedItem)myList[i];
                Bitmap image = GetImageBitmapFromUrl(item.Image.url); //bitmap gets created.
                ListAdapter.imageList.Add(image);
            }

            ListAdapter.activity = this.Activity;
            ListAdapter.listActivity = this;

            ListAdapter.cellArray = new VideoCellHolder[myList.Count];

            Activity?.RunOnUiThread(() => { ListAdapter.ModelObjects.Clear(); ListAdapter.ModelObjects = myList.ToList(); });

        }


        /// <summary>
        /// Downloads synchronously, so it must run off the UI thread. Returns null when the
        /// response is empty or cannot be decoded as an image; a failed download throws to the
        /// caller.
        /// </summary>
        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (WebClient webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            return imageBitmap;
        }

        /// <summary>
        /// Shows the dialog, replaces the list on a background thread, then dismisses the dialog on
        /// the UI thread. Unlike UpdateData, it sends no adapter notifications here.
        /// </summary>
        public async void updateSport()
        {
            var activity = this.Activity;
            var uiActivity = this.Activity;
            var a = this.ListAdapter;
            var refresher = Refresher;
            var isRefreshing = refresher != null && refresher.Refreshing;
            String activityTitle = "Loading Videos";
            if (uiActivity != null && !isRefreshing)
            {
                this.progressDialog = ProgressDialog.Show(uiActivity, activityTitle, "Please wait while loading...");
            }
            await Task.Run(() => { this.updateSportAsync(); });

            activity?.RunOnUiThread(() =>
            {
                this.progressDialog?.Dismiss();

            });
        }

        private ImageView getImage(IFeedItem item)
        {
            var url = item.Image.url;
            var myImage = new ImageView(this.Activity);

            return myImage;
        }
        /// <summary>
        /// This gets the different videos in the RSS feed. 
        /// </summary>
        /// <returns></returns>
        private List<IFeedItem> GetFeedItems(string url)
        {
            // Returns whatever was parsed before any failure: an exception in the request or the
            // parsing leaves myList with the items added so far, and an unreachable feed gives an
            // empty list.
            List<IFeedItem> myList = new List<IFeedItem>();
            try
            {
                using var webStream = WebRequest.Create(url).GetResponse().GetResponseStream();

                var xmlDoc = new XmlDocument();
                // A null XmlResolver stops the loader from fetching external DTDs or entities
                // referenced by the feed.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(webStream);

                XmlNamespaceManager nsmgr = new XmlNamespaceManager
                    (xmlDoc.NameTable);
                // Registers the dc and content prefixes with the namespace URIs the root element
                // declares for them.
                nsmgr.AddNamespace("dc", xmlDoc.DocumentElement.GetNamespaceOfPrefix("dc"));
                nsmgr.AddNamespace("content", xmlDoc.DocumentElement.GetNamespaceOfPrefix("content"));
                // Items come from rss/channel/item. A missing title, link or description becomes
                // an empty string, a missing pubDate leaves PubDate at its default, and a missing
                // image element leaves Image unassigned.
                var itemNodes = xmlDoc.SelectNodes("rss/channel/item");
                for (int i = 0; i < itemNodes.Count; i++)
                {
                    FeedItem curItem = new FeedItem();
                    if (itemNodes[i].SelectSingleNode("title") != null)
                    {
                        curItem.Title = itemNodes[i].SelectSingleNode("title").InnerText;
                    }
                    else
                    {
                        curItem.Title = "";
                    }
                    if (itemNodes[i].SelectSingleNode("link") != null)
                    {
                        curItem.Link = itemNodes[i].SelectSingleNode("link").InnerText;
                    }
                    else
                    {
                        curItem.Link = "";
                    }
                    if (itemNodes[i].SelectSingleNode("pubDate") != null)
                    {
                        // Convert.ToDateTime parses with the current culture. A date it cannot
                        // read throws, which ends the loop and returns the items collected so far.
                        curItem.PubDate = Convert.ToDateTime(itemNodes[i].SelectSingleNode("pubDate").InnerText);
                    }
                    if (itemNodes[i].SelectSingleNode("description") != null)
                    {
                        curItem.Description = itemNodes[i].SelectSingleNode("description").InnerText;
                    }
                    else
                    {
                        curItem.Description = "";
                    }

                    if (itemNodes[i].SelectSingleNode("image") != null)
                    {
                        // The image url falls back to an empty string, while the image link is set
                        // only when its node is present.
                        FeedImage curImage = new FeedImage();
                        var imageNode = itemNodes[i].SelectSingleNode("image");
                        if (imageNode.SelectSingleNode("url") != null)
                        {
                            curImage.url = imageNode.SelectSingleNode("url").InnerText;
                        }
                        else
                        {
                            curImage.url = "";
                        }
                        if (imageNode.SelectSingleNode("link") != null)
                        {
                            curImage.link = imageNode.SelectSingleNode("link").InnerText;
                        }

                        curItem.Image = curImage;
                      
                    }

                    myList.Add(curItem);
                }
            }
            catch (Exception)
            {
            }

            return myList;

        }



    }



}
