/*
 * Shows one post, chosen by id, inside an embedded WebView. NewInstance stores the id in the
 * fragment's arguments, OnCreate reads it back, and OnViewCreated binds the views before calling
 * openArticle. openArticle fetches the post asynchronously and parses the JSON in a continuation.
 * It then switches to the UI thread. There, video posts open a web-view activity, premium posts
 * fall back to a teaser or an upsell screen for users without a product, and the text is wrapped
 * in a generated HTML page and loaded. The continuation also logs an analytics event.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JallaTra.Android.Classes.Utils;
using JallaTra.Core.Models;
using Android.Widget;
using Android.Content.PM;
using AndroidX.DrawerLayout.Widget;

namespace JallaTra.Android
{
    public class GrindDownFragment : Fragment
    {
        /// <summary>
        /// Bundle key under which NewInstance stores the post id and OnCreate reads it back.
        /// </summary>
        public static readonly string POST_ID = "POST_ID";

        private long mPostId;

        bool isNonCore;

        LinearLayout webViewLayout;
        Button closeButton;
        Button backButton;
        WebView mWebview;
        ProgressBar mProgressBar;

        /// <summary>
        /// Passing the id through Arguments lets Android restore it when it recreates the fragment.
        /// </summary>
        public static GrindDownFragment NewInstance(long postId)
        {
            var fragment = new GrindDownFragment();
            Bundle bundle = new Bundle();
            bundle.PutLong(POST_ID, postId);
            fragment.Arguments = bundle;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Expects the fragment to come from NewInstance; without arguments, this lookup fails.
            mPostId = Arguments.GetLong(POST_ID);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_grind_down, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            mWebview = view.FindViewById<WebView>(Resource.Id.web_view);
            webViewLayout = (LinearLayout)view.FindViewById(Resource.Id.web_view_layout);
            closeButton = (Button)view.FindViewById(Resource.Id.close_button);
            backButton = (Button)view.FindViewById(Resource.Id.back_button);
            mProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progress_bar);

            // Runs after the lookups above because openArticle touches the progress bar, buttons
            // and layout.
            openArticle(mPostId);
        }

        private void openArticle(long? post_id)
        {
            Activity.RunOnUiThread(() =>
            {
                mProgressBar.Visibility = ViewStates.Visible;
            });

            // With no id, the method stops here and the progress bar stays visible.
            if (!post_id.HasValue)
                return;

            webViewLayout.SetVisibility(ViewStates.Visible);
            backButton.SetVisibility(ViewStates.Gone);
            closeButton.SetVisibility(ViewStates.Gone);
            // Close only hides the web view layout; each call to openArticle adds another handler.
            closeButton.Click += (sender, e) =>
            {
                webViewLayout.SetVisibility(ViewStates.Gone);
               
            };

            bool showTeaser = false;

            // The id is narrowed to int, so it must fit in 32 bits. The continuation runs off the
            // UI thread, which is why every view change below goes through RunOnUiThread.
            DataManager.Manager.getPostWithId((int)post_id).ContinueWith((Task) => {
                
                var response = Task.Result;


                try
                {
                    var json = JsonConvert.DeserializeObject(response, typeof(JObject));
                    var jobj = json as JObject;
                    // The post sits under the top-level "data" key. It is written back to text and
                    // deserialized again as a Post, whose results member supplies the fields used
                    // below.
                    var dataobj = jobj.GetValue("data");


                    var postJson = dataobj.ToString();



                    var post = JsonConvert.DeserializeObject<Post>(postJson, DefaultSerializerSettings).results;

                    Activity.RunOnUiThread(() =>
                    {
                        // For a post_type_id of 12, a YouTube id wins over a Vimeo id. The video
                        // opens in a separate activity and rendering continues below. A post with
                        // neither id stops here, with the progress bar still shown.
                        if (post.post_type_id == 12 && !showTeaser)
                        {
                            if (!string.IsNullOrEmpty(post.youtube_video_id))
                            {
                                var url = "https://www.youtube.com/watch?v=" + post.youtube_video_id;
                                Utilities.StartWebViewActivity(Activity, url);
                            }
                            else if (!string.IsNullOrEmpty(post.vimeo_video_id))
                            {
                                var url = "https://player.vimeo.com/video/" + post.vimeo_video_id;
                                Utilities.StartWebViewActivity(Activity, url);
                            } else
                            {
                                return;
                            }
                        }

                        string text = post.parsed_text;

                        // A post with a product_id is premium. Users without a product see
                        // parsed_teaser instead; if there is no teaser, they go to the upsell
                        // screen and the hosting activity is finished.
                        if (!userHasProduct)
                        {
                            if (post.product_id != null)
                            {
                                if (post.parsed_teaser != null)
                                {
                                    text = post.parsed_teaser;
                                } else
                                {
                                    var intent = new Intent(Activity, typeof(PremiumUpsellActivity));
                                    Activity.StartActivity(intent);
                                    Activity.Finish();
                                    return;
                                }
                            }
                            
                        }

                        // Strips the player-popup class attribute in both spellings, with and
                        // without a trailing space.
                        text = text.Replace("class=\"player-popup\"", "");
                        text = text.Replace("class=\"player-popup \"", "");
                        var title = post.title;
                        var authorUrl = $"https://site.example/profiles/{post.author_name}";
                        var authorName = post.author_name;
                        string modifiedOn = "";
                        string createdOn = "";

                        var updateDate = DateTime.Parse(post.updated_at);
                        var createDate = DateTime.Parse(post.created_at);
                        var currentTime = DateTime.UtcNow;

                        var timeSinceCreation = currentTime.Subtract(createDate);
                        var timeSinceUpdated = currentTime.Subtract(updateDate);

                        // Only the largest non-zero unit is shown: 1 day 5 hours gives "Created 1
                        // days ago.", 3 hours 20 minutes gives "Created 3 hours ago.", and 40
                        // minutes gives "Created 40 minutes ago.".
                        if (timeSinceCreation.Days > 0)
                        {
                            createdOn = "Created " + timeSinceCreation.Days.ToString() + " days ago. ";
                        }
                        else if (timeSinceCreation.Hours > 0)
                        {
                            createdOn = "Created " + timeSinceCreation.Hours.ToString() + " hours ago. ";
                        }
                        else
                        {
                            createdOn = "Created " + timeSinceCreation.Minutes.ToString() + " minutes ago. ";
                        }

                        // The update age follows the same rule, and the two strings are joined in
                        // the header.
                        if (timeSinceUpdated.Days > 0)
                        {
                            modifiedOn = "Last Updated " + timeSinceUpdated.Days.ToString() + " days ago.";
                        }
                        else if (timeSinceUpdated.Hours > 0)
                        {
                            modifiedOn = "Last Updated " + timeSinceUpdated.Hours.ToString() + " hours ago.";
                        }
                        else
                        {
                            modifiedOn = "Last Updated " + timeSinceUpdated.Minutes.ToString() + " minutes ago.";
                        }

                        // Closes the article element that the author section opens ahead of the
                        // post text.
                        text = text + "</article>";
                        // Title and user fields are HTML-encoded before they go into markup; the
                        // age strings hold only fixed text and numbers.
                        var authorSection = "<div class=\"c70\"><article class=\"blk article\" data-role=\"taggable\">" +
                          "<div class=\"title\"><h1>" + WebUtility.HtmlEncode(title) + "</h1><div class=\"meta\"><img class=\"img avatar\"" +
                          $" src=\"https://avatars.example/user_{WebUtility.HtmlEncode(Convert.ToString(post.author_id))}.jpg\" />" +
                          "<div class=\"article-meta\"><p><a href=\"https://site.example/profiles/" + WebUtility.HtmlEncode(post.user.username) + "\">" + WebUtility.HtmlEncode(post.user.name) + "<span>(" + WebUtility.HtmlEncode(post.user.username) + ")</span></a>" + "<a href=\"http://twitter.com/"
                          + WebUtility.HtmlEncode(post.user.twitter_username) + "\" class=\"icn-twitter\"></a></p><span><span>" + createdOn + modifiedOn + "</span></span></div></div></div>";

                        // Each Insert(0, ...) prepends, so the final order reverses these calls:
                        // the inline settings script, the stylesheet, the four scripts, the author
                        // section, the post text and the closing tag.
                        text = text.Insert(0, authorSection);
                        text = text.Insert(0, "<script type=\"text/javascript\" src=\"https://assets.example/js/_postShow.js\"></script>");
                        text = text.Insert(0, "<script src=\"https://assets.example/js/socket.io.min.js\"></script>");
                        text = text.Insert(0, "<script src = \"https://assets.example/js/_global.js\"></script>");
                        text = text.Insert(0, "<script type=\"text/javascript\" src=\"https://assets.example/js/components/dist/_components.js\"></script>");
                        text = text.Insert(0, "<link rel = \"stylesheet\" type = \"text/css\" href = \"https://assets.example/css/_global.css\">");
                        text = text.Insert(0, "<script type = \"text/javascript\" >var $live = false; $rgu = { 'products': [], 'groups':  [], 'defaultSite': 'fanduel', 'defaultSport': 'nfl' }</script>");
                        
                        var mime = "text/html";
                        var encoding = "utf-8";

                        // A plain WebViewClient keeps link navigation inside this WebView.
                        // JavaScript and DOM storage serve the prepended scripts.
                        mWebview.SetWebViewClient(new WebViewClient());
                        mWebview.Settings.JavaScriptEnabled = true;
                        mWebview.Settings.DomStorageEnabled = true;

                        // The base URL lets relative links and script requests in the generated
                        // page resolve against the site.
                        mWebview.LoadDataWithBaseURL("https://site.example", text, mime, encoding, "https://site.example");

                        // Back reloads the same generated page; a new handler is attached for
                        // every response.
                        backButton.Click += (sender, e) =>
                        {
                            mWebview.SetWebViewClient(new WebViewClient());
                            mWebview.Settings.JavaScriptEnabled = true;

                            mWebview.LoadDataWithBaseURL("https://site.example", text, mime, encoding, "https://site.example");

                            
                        };

                        // The progress bar is hidden only when rendering reaches this point.
                        mProgressBar.Visibility = ViewStates.Gone;
                    });

                    // Names and values are parallel lists matched by index, so each Add to one
                    // needs a matching Add to the other.
                    List<string> parameterNames = new List<string>();
                    List<string> parameterValues = new List<string>();

                    //Log Events
                    parameterNames.Add("is_premium_content");
                    // Logging runs on the background continuation without waiting for the queued
                    // UI work; the premium flag comes from product_id.
                    if(post.product_id != null)
                    {
                        parameterValues.Add("true");
                    } else
                    {
                        parameterValues.Add("false");
                    }

                    parameterNames.Add("title");
                    parameterValues.Add(post.title);

                    EventLogger.Logger.logEvent("grind_down_page_article_loaded", parameterNames, parameterValues);

                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Set when the fragment object is created, so this instance does not see later changes to
        /// the user's products.
        /// </summary>
        bool userHasProduct = DataManager.Manager.hasAnyIncentives();

        /// <summary>
        /// One static instance is used for deserializing every Post.
        /// </summary>
        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };
    }
}
