/*
 * Fragment that shows one sport's RSS article feed in a RecyclerView and pages through it.
 * OnViewCreated builds the adapter over an empty list and starts a background fetch of the first
 * page. UpdateData reloads page one and GetMoreArticles appends the next page, both behind a
 * progress dialog. All three go through GetFeedItems, which downloads the feed, parses each item
 * into a FeedItem and filters some out. Network work runs on the thread pool, and UI changes are
 * posted back with RunOnUiThread on an Activity captured before the task starts.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Threading;
using System.Xml;
using System.Net;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Widget;

using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class ArticleListFragment : AndroidX.Fragment.App.Fragment
    {
        private ProgressDialog progressDialog;
        /// <summary>
        /// Starts from the preferred sport's hashtag, but OnCreate replaces it with the argument
        /// stored by NewInstance.
        /// </summary>
        private string currentSport = DataManager.Manager.PreferredSport.Hashtag;
        string baseUrl = "https://news.example/featured/category/";
        ArticleRecyclerAdapter mAdapter;

        /// <summary>
        /// Last page requested; addMoreArticlesAsync increments it before fetching, so the first
        /// extra load asks for page 2.
        /// </summary>
        public int currentPage = 1;
        /// <summary>
        /// Lets only one GetMoreArticles load run at a time; volatile because it is cleared from a
        /// task continuation or from the UI thread.
        /// </summary>
        private volatile bool loadingMore;

        /// <summary>
        /// Factory used instead of the constructor: the sport goes into the Arguments bundle, which
        /// survives fragment re-creation, and OnCreate reads it back.
        /// </summary>
        public static ArticleListFragment NewInstance(string sport)
        {
            var f = new ArticleListFragment();
            var args = new Bundle();
            args.PutString("homeSport", sport);
            f.Arguments = args;
            
            return f;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Falls back to "all" when no sport argument was stored.
            currentSport = Arguments.GetString("homeSport", "all");

        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var v = inflater.Inflate(Resource.Layout.article_list, container, false);
            return v;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            RecyclerView articleList = view.FindViewById<RecyclerView>(Resource.Id.article_recycler_view);


            // For a sport value of "soccer" this gives baseUrl followed by "soccer.rss".
            string url = baseUrl + currentSport + ".rss";
            List<IFeedItem> items = new List<IFeedItem>();
            this.mAdapter = new ArticleRecyclerAdapter(this, items, false);
            RecyclerView.LayoutManager mLayoutManager = new LinearLayoutManager(Activity);

            articleList.SetAdapter(this.mAdapter);
            articleList.SetLayoutManager(mLayoutManager);

            DividerItemDecoration divider = new DividerItemDecoration(Activity, DividerItemDecoration.Vertical);
            articleList.AddItemDecoration(divider);

            // Activity is captured now because the fragment may be detached and Activity null by
            // the time the fetch ends; the null check then skips the UI update.
            var uiContext = Activity;
            Task.Run(() => GetFeedItems(url)).ContinueWith((task) => {
                if (uiContext != null)
                    uiContext.RunOnUiThread(() => {
                        // task.Result does not throw here, because GetFeedItems catches its own
                        // exceptions and always returns a list, possibly empty.
                        this.mAdapter.UpdateData(task.Result);
                    });
            });
            

        }

        /// <summary>
        /// Opens the article detail screen and passes the id as an intent extra under
        /// ArticleDetailActivity.article_id.
        /// </summary>
        public void StartWebViewActivity(long articleId)
        {
            Intent webActivity = new Intent(Activity, typeof(ArticleDetailActivity));
            webActivity.SetFlags(ActivityFlags.NewTask);
            webActivity.PutExtra(ArticleDetailActivity.article_id, articleId);
            StartActivity(webActivity);
        }

        public void UpdateData()
        {
            var uiContext = Activity;
            progressDialog = ProgressDialog.Show(Activity, "Loading Articles", "Please wait while loading...");
            Task.Run(() => {
                // updateSportAsync runs synchronously inside the task, so the continuation
                // dismisses the dialog only after the feed has been fetched and handed to the
                // adapter.
                updateSportAsync();
            }).ContinueWith((task) => {
                if (uiContext != null)
                    uiContext.RunOnUiThread(() => {
                        this.progressDialog?.Dismiss();
                });
            });
        }

        public void GetMoreArticles()
        {
            if (loadingMore)
                return;
            loadingMore = true;
            progressDialog = ProgressDialog.Show(Activity, "Loading Articles", "Please wait while loading...");
            Task.Run(() => {
                addMoreArticlesAsync();
            }).ContinueWith((task) => {
                if (Activity != null)
                    Activity.RunOnUiThread(() => {
                        this.progressDialog?.Dismiss();
                        // Cleared only after the page has been appended, so rows bound in the
                        // meantime cannot start a second load; if the fragment is detached, the
                        // flag is reset without touching the UI.
                        loadingMore = false;
                    });
                else
                    loadingMore = false;
            });

        }

        void addMoreArticlesAsync()
        {
            
            // E.g. currentPage 1 becomes 2 and the request goes to the sport's ".rss?page=2"
            // address.
            currentPage++;

            string url = baseUrl + currentSport + ".rss?page=" + currentPage.ToString();
            mAdapter.AddData(GetFeedItems(url));
        }

        void updateSportAsync()
        {

            string url = baseUrl + currentSport + ".rss";
            mAdapter.UpdateData(GetFeedItems(url));
        }

        /// <summary>
        /// Downloads the feed synchronously and returns its items in document order, so it is only
        /// called from background tasks. Any exception while downloading or parsing ends the loop,
        /// and the items gathered so far are returned, which may be none.
        /// </summary>
        List<IFeedItem> GetFeedItems(string url)
        {
            List<IFeedItem> feedItems = new List<IFeedItem>();
            try
            {
                using Stream stream = WebRequest.Create(url).GetResponse().GetResponseStream();
                XmlDocument myxml = new XmlDocument();
                // With no resolver, external DTDs or entities referenced by the feed are not
                // fetched.
                myxml.XmlResolver = null;
                myxml.Load(stream);

                XmlNamespaceManager ns = new XmlNamespaceManager(myxml.NameTable);
                // Maps the dc and content prefixes to whatever URIs the root element declares for
                // them.
                ns.AddNamespace("dc", myxml.DocumentElement.GetNamespaceOfPrefix("dc"));
                ns.AddNamespace("content", myxml.DocumentElement.GetNamespaceOfPrefix("content"));
                XmlNodeList nodeList = myxml.SelectNodes("rss/channel/item");
                for (int i = 0; i < nodeList.Count; i++)
                {


                    FeedItem item = new FeedItem();
                    // A missing title, link or description becomes an empty string rather than
                    // null, so the cell holders can call Replace on Description.
                    if (nodeList[i].SelectSingleNode("title") != null)
                    {
                        item.Title = nodeList[i].SelectSingleNode("title").InnerText;
                    }
                    else
                    {
                        item.Title = "";
                    }
                    if (nodeList[i].SelectSingleNode("link") != null)
                    {
                        item.Link = nodeList[i].SelectSingleNode("link").InnerText;
                    }
                    else
                    {
                        item.Link = "";
                    }

                    {
                        if (nodeList[i].SelectSingleNode("pubDate") != null)
                        {
                            item.PubDate = Convert.ToDateTime(nodeList[i].SelectSingleNode("pubDate").InnerText);

                            var nowTime = DateTime.Now;

                            // Items whose date text equals the zero-date string or whose date lies
                            // after the device's current time are skipped. A pubDate that
                            // Convert.ToDateTime cannot parse throws, which ends the whole parse
                            // through the catch below.
                            if (item.PubDate.ToString().Equals("0000-00-00 00:00:00") || item.PubDate > nowTime)
                            {
                                continue;

                            }
                        }
                    }
                    if (nodeList[i].SelectSingleNode("description") != null)
                    {
                        item.Description = nodeList[i].SelectSingleNode("description").InnerText;
                    }
                    else
                    {
                        item.Description = "";
                    }


                    XmlNode rotoNode = nodeList[i];


                    // The node indexer matches child elements by qualified name, so these lookups
                    // only find elements written with the jallatra prefix. A non-numeric value
                    // makes int.Parse throw and ends the parse.
                    if (rotoNode["jallatra:id"] != null)
                    {
                        item.post_id = int.Parse(rotoNode["jallatra:id"].InnerText);

                    }
                    if (rotoNode["jallatra:post_type"] != null)
                    {
                        item.post_type = int.Parse(rotoNode["jallatra:post_type"].InnerText);

                        // Only post types 3, 12, 15, 18 and 20 are kept; an item with no post_type
                        // element passes this filter.
                        if (item.post_type != 3 && item.post_type != 20 && item.post_type != 12 && item.post_type != 18 && item.post_type != 15)
                        {
                            continue;
                        }
                    }

                    // Items that carry a redirect_url element are never added; only the others get
                    // core, premium and image data and reach the list.
                    if (rotoNode["jallatra:redirect_url"] == null)
                    {
                        if (rotoNode["jallatra:core"] != null)
                        {
                            item.isCore = bool.Parse(rotoNode["jallatra:core"].InnerText);

                        }
                        // A product_id element marks the item premium; without one, product_id is
                        // -1 and isPremium is false.
                        if (rotoNode["jallatra:product_id"] != null)
                        {
                            item.isPremium = true;
                            item.product_id = int.Parse(rotoNode["jallatra:product_id"].InnerText);
                        }
                        else
                        {
                            item.isPremium = false;
                            item.product_id = -1;
                        }

                        // The image element is optional. When it is present, a missing url becomes
                        // an empty string, while a missing link leaves image.link unset.
                        if (nodeList[i].SelectSingleNode("image") != null)
                        {
                            FeedImage image = new FeedImage();
                            XmlNode imageNode = nodeList[i].SelectSingleNode("image");
                            if (imageNode.SelectSingleNode("url") != null)
                            {
                                image.url = imageNode.SelectSingleNode("url").InnerText;
                            }
                            else
                            {
                                image.url = "";
                            }
                            if (imageNode.SelectSingleNode("link") != null)
                            {
                                image.link = imageNode.SelectSingleNode("link").InnerText;
                            }
                            item.Image = image;
                        }
                        feedItems.Add(item);
                    }
                }

            }
            catch (Exception)
            {


            }

            return feedItems;

        }

    }

    /// <summary>
    /// Holds a threading timer and an Int32 counter as public fields.
    /// </summary>
    class TimerExampleState
    {
        public System.Threading.Timer tmr;
        public Int32 counter;

    }

}
