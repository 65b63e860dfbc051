/*
 * Shows a paged list of college basketball articles read from an RSS feed. OnViewCreated sets up
 * the toolbar, finds the views and calls getArticles, which shows the progress bar and moves the
 * blocking download onto a Task.Run worker. getArticlesAsync fetches page mCurrentPage, builds a
 * fresh adapter and hands it to the RecyclerView on the UI thread. getMoreArticles follows the
 * same path through getMoreArticlesAsync, which advances the page and appends to the existing
 * adapter, so it depends on a first load having created mAdapter. GetFeedItems maps feed items to
 * FeedItem objects, skipping some and keeping whatever was parsed before an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Util;
using JallaTra.Core.Models;
using AndroidX.Fragment.App;

namespace JallaTra.Android.Classes.Fragments.NonCoreSports
{
    public class CollegeBasketballFragment : Fragment
    {
        /// <summary>
        /// Root of every feed request; the category path and page query are appended per call.
        /// </summary>
        string baseUrl = "https://jallatra.example/";
        /// <summary>
        /// Page of the latest request; starts at 1 for the first load and grows by one per
        /// getMoreArticlesAsync call.
        /// </summary>
        int mCurrentPage = 1;
        /// <summary>
        /// Holds the first page's items; replaced wholesale by each getArticlesAsync run and passed
        /// to the adapter built there.
        /// </summary>
        List<IFeedItem> mArticleList = new List<IFeedItem>();
        private ProgressBar mProgressBar;
        private ArticleRecyclerAdapter mAdapter;
        private RecyclerView mRecyclerView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.collegebasketball_layout, container, false);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The as-cast gives null if the host is not an AppCompatActivity, and the calls below
            // would then throw; the toolbar becomes the action bar with home button and title
            // turned off.
            AppCompatActivity ac = this.Activity as AppCompatActivity;
            var toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            ac.SetSupportActionBar(toolbar);
            ac.SupportActionBar.SetHomeButtonEnabled(false);
            ac.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            ac.SupportActionBar.SetDisplayShowTitleEnabled(false);

            mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.nonCoreArticleList);
            mProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            // Called only after both views are found, because the background work writes to the
            // recycler view and progress bar.
            getArticles();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Reports this screen name to the event logger each time the fragment returns to the
            // foreground.
            EventLogger.Logger.setCurrentScreen(Activity, "CBBArticlePage");
        }

        /// <summary>
        /// Shows the spinner through the UI thread first, then runs the synchronous download inside
        /// Task.Run so the HTTP request does not block the UI thread.
        /// </summary>
        public async void getArticles() {
            Activity.RunOnUiThread(() =>
            {
                mProgressBar.Visibility = ViewStates.Visible;
            });
            await Task.Run(() => { getArticlesAsync(); });
        }

        /// <summary>
        /// Same pattern as getArticles but appends the next page; two quick calls request two
        /// successive pages.
        /// </summary>
        public async void getMoreArticles()
        {
            Activity.RunOnUiThread(() =>
            {
                mProgressBar.Visibility = ViewStates.Visible;
            });
            await Task.Run(() => { getMoreArticlesAsync(); });
        }

        private void getArticlesAsync()
        {
            // With mCurrentPage at 1 the query ends in cbb.rss?page=1.
            var url = baseUrl + "featured/category/cbb.rss";
            url += "?page=" + mCurrentPage.ToString();

            var feedItems = GetFeedItems(url);

            mArticleList = feedItems;
            // A new adapter is built on every full load, so pages appended earlier drop out of the
            // list.
            mAdapter = new ArticleRecyclerAdapter(this, mArticleList, true);
            var activity = Activity;
            // Activity is null once the fragment is detached; returning here skips all view work
            // and leaves the spinner as it was.
            if (activity == null)
            {
                return;
            }
            RecyclerView.LayoutManager mLayoutManager = new LinearLayoutManager(activity);

            // Adapter, layout manager and spinner are set on the UI thread because this method
            // runs on a pool thread.
            activity.RunOnUiThread(() => {
                mRecyclerView.SetAdapter(mAdapter);
                mRecyclerView.SetLayoutManager(mLayoutManager);
                mProgressBar.Visibility = ViewStates.Gone;
            });
        }

        private void getMoreArticlesAsync()
        {
            // Incremented before the URL is built, so the first call after the initial load
            // requests page 2.
            mCurrentPage++;

            var url = baseUrl + "featured/category/cbb.rss";
            url += "?page=" + mCurrentPage.ToString();

            var feedItems = GetFeedItems(url);

            // Uses the adapter created by getArticlesAsync; if that has not run yet, mAdapter is
            // still null here.
            mAdapter.AddData(feedItems);

            // The null-conditional call lets a detached fragment skip hiding the spinner.
            Activity?.RunOnUiThread(() =>
            {
                mProgressBar.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// Downloads the feed synchronously and turns each rss/channel/item element into a
        /// FeedItem. Any exception from the request, XML loading or a field parse falls into the
        /// empty catch, and the items gathered so far are returned: if the third item has an
        /// unreadable pubDate, only the first two come back, and an unreachable feed gives an empty
        /// list.
        /// </summary>
        private List<IFeedItem> GetFeedItems(string url)
        {
            List<IFeedItem> feedItems = new List<IFeedItem>();
            try
            {
                using Stream requestStream = WebRequest.Create(url).GetResponse().GetResponseStream();
                XmlDocument document = new XmlDocument();
                // With no resolver, external resources referenced by the document are not fetched
                // while loading.
                document.XmlResolver = null;

                document.Load(requestStream);
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(document.NameTable);
                nsmgr.AddNamespace("dc", document.DocumentElement.GetNamespaceOfPrefix("dc"));
                nsmgr.AddNamespace("content", document.DocumentElement.GetNamespaceOfPrefix("content"));

                // Relative to the document itself, so only items under an un-namespaced rss >
                // channel nesting are found.
                XmlNodeList nodeList = document.SelectNodes("rss/channel/item");
                for (int i = 0; i < nodeList.Count; i++)
                {
                    var feedItem = new FeedItem();

                    if (nodeList[i].SelectSingleNode("title") != null)
                    { 
                        feedItem.Title = nodeList[i].SelectSingleNode("title").InnerText;
                    }
                    else
                    {
                        feedItem.Title = "";
                    }
                    if (nodeList[i].SelectSingleNode("link") != null)
                    { 
                        feedItem.Link = nodeList[i].SelectSingleNode("link").InnerText;
                    }
                    else
                    {
                        feedItem.Link = "";
                    }
                    if (nodeList[i].SelectSingleNode("pubDate") != null)
                    { 
                        // Convert.ToDateTime reads the text with the current culture; text it
                        // cannot read throws and ends the whole parse. A missing pubDate leaves
                        // PubDate at its default.
                        feedItem.PubDate = Convert.ToDateTime(nodeList[i].SelectSingleNode("pubDate").InnerText);
                    }
                    if (nodeList[i].SelectSingleNode("description") != null)
                    { 
                        feedItem.Description = nodeList[i].SelectSingleNode("description").InnerText;
                    }
                    else
                    {
                        feedItem.Description = "";
                    }

                    XmlNode node = nodeList[i];
                    // The string indexer matches a child element by its qualified name, so the
                    // feed must use exactly the jallatra prefix.
                    if (node["jallatra:id"] != null)
                    { 
                        feedItem.post_id = int.Parse(node["jallatra:id"].InnerText);
                    }
                    if (node["jallatra:post_type"] != null)
                    { 
                        feedItem.post_type = int.Parse(node["jallatra:post_type"].InnerText);
                        // Keeps only the five listed post types; an item with any other type is
                        // skipped, while an item with no post_type element passes this check.
                        if (feedItem.post_type != 3 &&
                            feedItem.post_type != 20 &&
                            feedItem.post_type != 12 &&
                            feedItem.post_type != 18 &&
                            feedItem.post_type != 15)
                        {
                            continue;
                        }
                    }
                    if (node["jallatra:redirect_url"] != null)
                    {
                        continue; //Don't process redirect urls
                    }

                    // Boolean.Parse accepts only true or false text (any case); anything else
                    // throws and stops the parse.
                    if (node["jallatra:core"] != null)
                    { 
                        feedItem.isCore = Boolean.Parse(node["jallatra:core"].InnerText);
                    }
                    // The presence of product_id alone marks the item premium; without it
                    // product_id is -1 and isPremium is false.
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
                    // The image element is optional; when present, a missing url becomes an empty
                    // string and a missing link stays unset.
                    if (nodeList[i].SelectSingleNode("image") != null)
                    { 
                        var feedImage = new FeedImage();
                        var feedImageNode = nodeList[i].SelectSingleNode("image");
                        if (feedImageNode.SelectSingleNode("url") != null)
                        { 
                            feedImage.url = feedImageNode.SelectSingleNode("url").InnerText;
                        }
                        else
                        {
                            feedImage.url = "";
                        }
                        if (feedImageNode.SelectSingleNode("link") != null)
                        { 
                            feedImage.link = feedImageNode.SelectSingleNode("link").InnerText;
                        }
                        feedItem.Image = feedImage;

                    }
                    feedItems.Add(feedItem);
                }
            }
            catch (Exception e) { }

            return feedItems;
        }
    }
}
