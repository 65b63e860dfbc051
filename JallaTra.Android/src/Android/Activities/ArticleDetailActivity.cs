/*
 * Shows one article in a web view. OnCreate reads the article id from the starting intent and
 * hands it to openArticle, which asks DataManager for the post and parses the JSON reply in a
 * continuation off the UI thread. Posts that are not yet published are dropped. For the rest, the
 * HTML page is built and loaded on the UI thread, where a reader without incentives gets the
 * teaser of a product-linked post, or is sent to the premium upsell screen if there is no teaser.
 * After loading, an analytics event records the title and whether the post is linked to a product.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using AndroidX.AppCompat.App;
using JallaTra.Core.Models;
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JallaTra.Android
{
    [Activity(Label = "ArticleDetailActivity")]
    public class ArticleDetailActivity : Activity
    {
        /// <summary>
        /// Intent extra key under which callers put the article id. OnCreate has a local variable
        /// with the same name, so it reads the key through the class-qualified name.
        /// </summary>
        public static readonly string article_id = "ARTICLE_ID";

        /// <summary>
        /// Serializer settings with a camel-case contract resolver, used only when the inner data
        /// object is deserialized into Post.
        /// </summary>
        private static Newtonsoft.Json.JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings() { ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver() };

        /// <summary>
        /// Evaluated once, when the activity object is constructed. It is read later on the UI
        /// thread to decide whether product-linked posts are shown in full.
        /// </summary>
        bool userHasProduct = DataManager.Manager.hasAnyIncentives();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.web_view_layout);
            // A missing extra yields 0, which is still passed on as the post id.
            long article_id = this.Intent.GetLongExtra(ArticleDetailActivity.article_id, 0);
            openArticle(article_id);
        }

        protected override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(this, "NativeArticlePage");
        }

        /// <summary>
        /// Fetches the post, turns it into a self-contained HTML page and loads it into the
        /// web_view WebView. Returns at once when the id is null.
        /// </summary>
        private void openArticle(long? post_id)
        {
            if (post_id == null)
                return;

            var webView = FindViewById<WebView>(Resource.Id.web_view);

            // The reply is handled in a continuation, off the UI thread, where t.Result is the raw
            // JSON string. Any exception thrown inside the try ends the work silently and leaves
            // the web view empty.
            DataManager.Manager.getPostWithId((int)post_id).ContinueWith(t =>
            {
                var result = t.Result;
                try
                {
                    // The reply is parsed twice: first as a JObject to pick out its data member,
                    // then that member's JSON text is deserialized into Post, whose results field
                    // holds the article.
                    JallaTra.Core.Models.Post joPost =
                        JsonConvert.DeserializeObject<JallaTra.Core.Models.Post>
                        (
                            ((JObject)JsonConvert.DeserializeObject(result, typeof(JObject))).GetValue("data").ToString(),
                            ArticleDetailActivity.DefaultSerializerSettings);
                    var post = joPost.results;

                    DateTime now = System.DateTime.Now.ToUniversalTime();
                    // Leaves the page blank for a post with no publish time, the all-zero
                    // placeholder time, or a publish time later than now. The placeholder check
                    // has to come before DateTime.Parse, which cannot parse a zero year.
                    if (post.published_at == null || (post.published_at.Equals("0000-00-00 00:00:00")) || (DateTime.Parse(post.published_at) > now))
                    {
                        //this post isn't ready to be viewed
                        return;
                    }

                    // Activity navigation and WebView calls must run on the UI thread, so the rest
                    // of the work is posted there.
                    RunOnUiThread(() =>
                    {

                        var parsedText = post.parsed_text;
                        //check if userHasProduct before proceeding.
                        if (!userHasProduct)
                        {
                            // Gate for product-linked posts when the reader has no incentives:
                            // parsed_teaser replaces parsed_text. If there is no teaser, the
                            // upsell activity starts and this one finishes, so nothing is loaded.
                            if (post.product_id != null)
                            {
                                if (post.parsed_teaser != null)
                                {
                                    parsedText = post.parsed_teaser;
                                }
                                else
                                {
                                    Intent premiumUpsellActivity = new Intent(this, typeof(PremiumUpsellActivity));
                                    StartActivity(premiumUpsellActivity);
                                    Finish();
                                    return;
                                }
                            }
                        }
                        // Removes both spellings of the player-popup class attribute, with and
                        // without a trailing space, so those elements lose that class in the
                        // rendered page.
                        parsedText = parsedText.Replace("class=\"player-popup\"", "");
                        parsedText = parsedText.Replace("class=\"player-popup \"", "");
                        var title = post.title;
                        var profileLink = $"https://jallatra.com/profiles/{post.author_name}";
                        var userProfileImageStyle = "class = \"img avatar\"";

                        //begin build meta for the userRatingContainer
                        var time_last_updated = "";
                        var days_created = "";
                        // Each age picks its largest non-zero unit. For example, 1 day 5 hours
                        // gives "Created 1 days ago. ", 0 days 3 hours gives "3 hours", and
                        // anything under an hour gives minutes, possibly 0.
                        DateTime updatedAtTime = DateTime.Parse(post.updated_at);
                        DateTime createdAtTime = DateTime.Parse(post.created_at);
                        DateTime currentTime = DateTime.UtcNow;
                        var diffCreated = currentTime.Subtract(createdAtTime);
                        var diffUpdated = currentTime.Subtract(updatedAtTime);
                        if (diffCreated.Days > 0)
                        {
                            days_created = "Created " + diffCreated.Days + " days ago. ";
                        }
                        else if (diffCreated.Hours > 0)
                        {
                            days_created = "Created " + diffCreated.Hours + " hours ago. ";
                        }
                        else
                        {
                            days_created = "Created " + diffCreated.Minutes + " minutes ago. ";
                        }


                        if (diffUpdated.Days > 0)
                        {
                            time_last_updated = "Last Updated " + diffUpdated.Days + " days ago.";
                        }
                        else if (diffUpdated.Hours > 0)
                        {
                            time_last_updated = "Last Updated " + diffUpdated.Hours + " hours ago.";
                        }
                        else
                        {
                            time_last_updated = "Last Updated " + diffUpdated.Minutes + " minutes ago.";
                        }

                        // end build meta for the userRatingContainer
                        var dataString = "";
                        // The body starts as the article HTML with a closing article tag appended,
                        // and the opening markup is prepended below.
                        var dataItems = parsedText;
                        dataString = dataString + dataItems;
                        dataString = dataString + "</article>";

                      
                        // The title and user fields are HTML-encoded before going into the header
                        // markup and the profile and social links. The article HTML itself goes in
                        // as received, and the avatar source is derived from post.author_id.
                        var titleHtml = WebUtility.HtmlEncode(title);
                        var userNameHtml = WebUtility.HtmlEncode(post.user.name);
                        var userUsernameHtml = WebUtility.HtmlEncode(post.user.username);
                        var twitterUsernameHtml = WebUtility.HtmlEncode(post.user.twitter_username);
                        // Each Insert(0, ...) puts its text before everything built so far, so the
                        // final page order is the reverse of these lines: the inline $live/$rgu
                        // script, the stylesheet, the components, global, socket.io and postShow
                        // scripts, then the header and the body.
                        dataString = dataString.Insert(0, $"<div class=\"c70\"><article class=\"blk article\" data-role=\"taggable\"><div class=\"title\"><h1>{titleHtml}</h1><div class=\"meta\"><img {userProfileImageStyle} src=\"https://s3.amazonaws.com/valberio-avatars/jallatra_user_{post.author_id}.jpg\" /><div class=\"article-meta\"><p><a href=\"https://jallatra.com/profiles/{userUsernameHtml}\">{userNameHtml}<span>({userUsernameHtml})</span></a><a href=\"http://twitter.com/{twitterUsernameHtml}\" class=\"icn-twitter\"></a></p><span><span>{days_created}{time_last_updated}</span></span></div></div></div>");
                        dataString = dataString.Insert(0, "<script type=\"text/javascript\" src=\"https://valberio-rg.s3.amazonaws.com/js/_postShow.js\"></script>");
                        dataString = dataString.Insert(0, "<script src=\"https://valberio-rg.s3.amazonaws.com/js/socket.io.min.js\"></script>");
                        dataString = dataString.Insert(0, "<script src = \"https://valberio-rg.s3.amazonaws.com/js/_global.js\"></script>");
                        dataString = dataString.Insert(0, "<script type=\"text/javascript\" src=\"https://valberio-rg.s3.amazonaws.com/js/components/dist/_components.js\"></script>");
                        dataString = dataString.Insert(0, "<link rel = \"stylesheet\" type = \"text/css\" href = \"https://valberio-rg.s3.amazonaws.com/css/_global.css\">");
                        dataString = dataString.Insert(0, "<script type = \"text/javascript\" >var $live = false; $rgu = { 'products': [], 'groups':  [], 'defaultSite': 'fanduel', 'defaultSport': 'nfl' }</script>");

                        string mimeType = "text/html";
                        string encoding = "utf-8";
                        // JavaScript and DOM storage are turned on for the page's scripts. A plain
                        // WebViewClient keeps link navigation inside this WebView.
                        webView.Settings.JavaScriptEnabled = true;


                        webView.Settings.DomStorageEnabled = true;
                        webView.SetWebViewClient(new WebViewClient());
                        // The base URL lets relative references in the string-loaded HTML resolve
                        // against the site's origin.
                        webView.LoadDataWithBaseURL("https://jallatra.com", dataString, mimeType, encoding, null);


                        // Parallel key and value lists: entry i of paramKeys pairs with entry i of
                        // paramVals, so every Add to one list needs a matching Add to the other.
                        List<string> paramKeys = new List<string>();
                        List<string> paramVals = new List<string>();
                        paramKeys.Add("is_premium_content");
                        // is_premium_content is "true" whenever the post has a product id, whether
                        // or not the reader owns that product.
                        if (post.product_id != null)
                        {
                            paramVals.Add("true");
                        }
                        else
                        {
                            paramVals.Add("false");
                        }
                        paramKeys.Add("title");
                        paramVals.Add(post.title);
                        EventLogger.Logger.logEvent("grind_down_page_article_loaded", paramKeys, paramVals);


                    });
                }
                catch (Exception)
                {

                }
            });
        }
    }
}
