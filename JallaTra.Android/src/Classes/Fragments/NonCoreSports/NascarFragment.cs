/*
 * Lists NASCAR-category RSS articles in a RecyclerView, one page per request, behind a toolbar
 * that replaces the host's action bar. Once the views are found, getArticles shows a progress bar
 * and, on a thread-pool thread, fetches the current page. It then wraps the result in a new
 * ArticleRecyclerAdapter and attaches it on the UI thread. getMoreArticles moves to the next page
 * and appends to that adapter, so it must follow a completed full load. GetFeedItems performs the
 * blocking download and XML parsing for both paths and drops filtered items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace JallaTra.Android.Classes.Fragments.NonCoreSports
{
    public class NascarFragment : Fragment
    {
        /// <summary>
        /// Base for request URLs; the NASCAR feed path and the page query are appended.
        /// </summary>
        string baseUrl = "https://jallatra.example/";

        /// <summary>
        /// Starts at 1 and only grows, through getMoreArticlesAsync. A repeated full load reuses
        /// the current value instead of starting over.
        /// </summary>
        int mCurrentPage = 1;
        ProgressBar mProgressBar;
        /// <summary>
        /// Holds the list from the latest full load, which also becomes the adapter's data.
        /// </summary>
        List<IFeedItem> mArticleList = new List<IFeedItem>();

        /// <summary>
        /// Created in getArticlesAsync and reused by getMoreArticlesAsync, which has nothing to
        /// append to until a full load has completed.
        /// </summary>
        ArticleRecyclerAdapter mAdapter;

        RecyclerView mRecyclerView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment system inserts the view into container
            // itself.
            return inflater.Inflate(Resource.Layout.fragment_nascar_articles, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // SetSupportActionBar and SupportActionBar exist only on AppCompatActivity, so the
            // host must be one.
            var activity = Activity as AppCompatActivity;
            activity.SetSupportActionBar(view.FindViewById<Toolbar>(Resource.Id.toolbar));
            activity.SupportActionBar.SetHomeButtonEnabled(false);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            activity.SupportActionBar.SetDisplayShowTitleEnabled(false);

            mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.nascar_recycler_view);
            mProgressBar = view.FindViewById<ProgressBar>(Resource.Id.nascar_pb);
            // Called only after the recycler view and progress bar are looked up, since the load's
            // UI-thread callback uses both.
            getArticles();
        }
        public override void OnResume()
        {
            base.OnResume();
            // Sends the analytics screen name each time the fragment resumes.
            EventLogger.Logger.setCurrentScreen(Activity, "NascarArticlePage");
        }
        /// <summary>
        /// async void, so control returns to OnViewCreated at the await, and completion and errors
        /// cannot be observed by the caller.
        /// </summary>
        public async void getArticles()
        {
            Activity.RunOnUiThread(() =>
            {
                mProgressBar.Visibility = ViewStates.Visible;
            });

            // The fetch is synchronous network I/O, so it is kept off the UI thread.
            await Task.Run(() =>
            {
                getArticlesAsync();
            });
        }
        public async void getMoreArticles()
        {
            Activity.RunOnUiThread(() =>
            {
                mProgressBar.Visibility = ViewStates.Visible;
            });

            await Task.Run(() =>
            {
                getMoreArticlesAsync();
            });
        }
        /// <summary>
        /// Requests the NASCAR feed at mCurrentPage, for example "?page=1" on first display. The
        /// result is stored in mArticleList and becomes the new adapter's data.
        /// </summary>
        private void getArticlesAsync()
        {
            string requestUrl = baseUrl + "featured/category/nascar.rss";
            requestUrl += "?page=" + mCurrentPage.ToString();
            var newList = GetFeedItems(requestUrl);
            mArticleList = newList;

            mAdapter = new ArticleRecyclerAdapter(this, mArticleList, true);
            var activity = Activity;
            // If the fragment was detached during the request, Activity is null and no view is
            // touched.
            if (activity == null) return;
            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(activity);

            // Adapter, layout manager and progress-bar changes must happen on the UI thread, since
            // this method runs on a pool thread.
            activity.RunOnUiThread(() =>
            {
                mRecyclerView.SetAdapter(mAdapter);
                mRecyclerView.SetLayoutManager(layoutManager);


                mProgressBar.Visibility = ViewStates.Gone;
            });
        }
        private void getMoreArticlesAsync()
        {
            // Pre-increment: starting from 1, the first call fetches page 2.
            mCurrentPage++;
            string requestUrl = baseUrl + "featured/category/nascar.rss";
            requestUrl += "?page=" + mCurrentPage.ToString();
            // Appends even an empty result, for example after a failed request, and the page
            // number is not rolled back.
            mAdapter.AddData(GetFeedItems(requestUrl));

            // Skips hiding the bar if the fragment is no longer attached.
            Activity?.RunOnUiThread(() =>
            {
                mProgressBar.Visibility = ViewStates.Gone;
            });


        }
        /// <summary>
        /// Fetches and parses the RSS at url into FeedItems, one per rss/channel/item in document
        /// order.
        /// </summary>
        private List<IFeedItem> GetFeedItems(string url)
        {
            var list = new List<IFeedItem>();
            try
            {
                using Stream xmlStream = System.Net.WebRequest.Create(url).GetResponse().GetResponseStream();
                XmlDocument doc = new XmlDocument();
                // A null resolver stops XmlDocument from fetching external DTDs or entities named
                // in the feed.
                doc.XmlResolver = null;
                doc.Load(xmlStream);

                var namespaceManager = new XmlNamespaceManager(doc.NameTable);
                namespaceManager.AddNamespace("dc", doc.DocumentElement.GetNamespaceOfPrefix("dc"));
                namespaceManager.AddNamespace("content", doc.DocumentElement.GetNamespaceOfPrefix("content"));


                XmlNodeList nodes = doc.SelectNodes("rss/channel/item");
                for (int i = 0; i < nodes.Count; i++)
                {
                    var item = new FeedItem();

                    if (nodes[i].SelectSingleNode("title") != null)
                    {
                        item.Title = nodes[i].SelectSingleNode("title").InnerText;
                    }
                    else
                    {
                        item.Title = "";
                    }

                    if (nodes[i].SelectSingleNode("link") != null)
                    {
                        item.Link = nodes[i].SelectSingleNode("link").InnerText;
                    }
                    else
                    {
                        item.Link = "";
                    }

                    if (nodes[i].SelectSingleNode("pubDate") != null)
                    {
                        // An unparseable date throws into the outer catch, ending the loop with
                        // only the earlier items.
                        item.PubDate = Convert.ToDateTime(nodes[i].SelectSingleNode("pubDate").InnerText);
                    }

                    if (nodes[i].SelectSingleNode("description") != null)
                    {
                        item.Description = nodes[i].SelectSingleNode("description").InnerText;
                    }
                    else
                    {
                        item.Description = "";
                    }

                    XmlNode node = nodes[i];

                    // The indexer looks up a child by its prefixed name, so only elements
                    // literally named "jallatra:…" match.
                    if (node["jallatra:id"] != null)
                    {
                        item.post_id = int.Parse(node["jallatra:id"].InnerText);
                    }

                    if (node["jallatra:post_type"] != null)
                    {
                        item.post_type = int.Parse(node["jallatra:post_type"].InnerText);
                        // Keeps only standard, quick, short_form, poll and video posts. Items
                        // lacking a post_type element are kept.
                        if (item.post_type != (int)PostType.standard && item.post_type != (int)PostType.quick && item.post_type != (int)PostType.short_form &&
                             item.post_type != (int)PostType.poll && item.post_type != (int)PostType.video)
                        {
                            continue;
                        }
                    }

                    // Items with a redirect element are excluded from the list.
                    if (node["jallatra:redirect_url"] != null)
                    {
                        continue;
                    }

                    if (node["jallatra:core"] != null)
                    {
                        item.isCore = bool.Parse(node["jallatra:core"].InnerText);
                    }

                    // product_id is -1 and isPremium false whenever the product element is
                    // missing.
                    if (node["jallatra:product_id"] != null)
                    {
                        item.isPremium = true;
                        item.product_id = int.Parse(node["jallatra:product_id"].InnerText);
                    }
                    else
                    {
                        item.isPremium = false;
                        item.product_id = -1;
                    }

                    if (nodes[i].SelectSingleNode("image") != null)
                    {
                        FeedImage image = new FeedImage();
                        XmlNode imageNode = nodes[i].SelectSingleNode("image");
                        if (imageNode.SelectSingleNode("url") != null)
                        {
                            image.url = imageNode.SelectSingleNode("url").InnerText;
                        }
                        else
                        {
                            image.url = "";
                        }

                        // Unlike url, link gets no "" default and stays unset when absent.
                        if (imageNode.SelectSingleNode("link") != null)
                        {
                            image.link = imageNode.SelectSingleNode("link").InnerText;
                        }
                        item.Image = image;
                    }
                    list.Add(item);
                }
            }
            catch (Exception e)
            {
            }
            // Any failure caught above leaves list holding just the items parsed so far, possibly
            // none.
            return list;
        }
    }
}
