/*
 * Binds alert items to a recycled list row. SetSubviewsFromParentView caches the row's views and
 * fixed styling once, then UpdateWithItem refills them each time the holder is reused while
 * scrolling. Headshots, author avatars and site icons are downloaded synchronously inside Task.Run
 * workers and applied back through the list activity's RunOnUiThread. The headshotXmlId field lets
 * a late headshot be dropped when the row has since been rebound. Name and source click handlers
 * are swapped on each bind, tapping the premium block opens a dialog through OnClick, and items
 * with a product id are hidden behind that block unless DataManager reports a user with
 * incentives.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using System;
using AndroidX.Core.Content;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using static AndroidX.RecyclerView.Widget.RecyclerView;
using Android.App;
using Android.Runtime;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;
using Android.Webkit;
using System.Net;
using System.Threading.Tasks;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    /// <summary>
    /// Holds one alert row and rebinds it per IResult. listAdapter must be set before binding,
    /// because click handlers and background image callbacks reach the activity only through it.
    /// </summary>
    public class AlertCellHolder : BaseModelListCellHolder<IResult>, View.IOnClickListener
    {
        public AlertListAdapter listAdapter { get; set; }
        public int listPosition { get; set; }

        TextView name { get; set; }
        TextView team { get; set; }
        TextView date { get; set; }
        TextView title { get; set; }
        TextView source { get; set; }
        TextView otherTag { get; set; }

        ImageView headshot { get; set; }
        ImageView priorityImage { get; set; }

        LinearLayout playerLayout { get; set; }
        LinearLayout sourceLayout { get; set; }

        LinearLayout otherPlayerTopLayout { get; set; }
        LinearLayout otherPlayerFirstLayout { get; set; }
        LinearLayout projectionsLayout { get; set; }

        LinearLayout expertLayout { get; set; }
        ImageView expertHeadshot { get; set; }

        LinearLayout premiumLayout { get; set; }
        LinearLayout premiumTopLayout { get; set; }
        LinearLayout premiumBottomLayout { get; set; }
        TextView premiumTitle { get; set; }
        TextView premiumDescription { get; set; }

        LinearLayout analysisLayout { get; set; }
        LinearLayout titleLayout { get; set; }

        TextView fdProj { get; set; }
        TextView fdPtPerDollar { get; set; }
        TextView fdSalary { get; set; }

        TextView dkProj { get; set; }
        TextView dkPtPerDollar { get; set; }
        TextView dkSalary { get; set; }

        TextView expertUsername { get; set; }
        TextView expertName { get; set; }
        ImageView fdIcon { get; set; }
        ImageView dkIcon { get; set; }

        WebView analysis { get; set; }

        /// <summary>
        /// Kept so the handler from the previous bind can be unsubscribed before a new one is
        /// attached. Without this, a reused row would run the handlers of every item it had shown.
        /// </summary>
        EventHandler nameClick;
        EventHandler sourceClick;
        /// <summary>
        /// Player id whose headshot this row is currently waiting for. Background downloads compare
        /// against it before painting, so a row rebound to another item, or to one with no download
        /// (null), ignores late results.
        /// </summary>
        string headshotXmlId;

        /// <summary>
        /// Runs once per inflated row: it caches every child view, applies fixed colors and fonts,
        /// shows the generic headshot, and makes this holder the premium block's click listener, so
        /// UpdateWithItem only has to set content. Every looked-up id must exist in the layout,
        /// since later calls use the views without null checks.
        /// </summary>
        public override void SetSubviewsFromParentView(View parentView)
        {
            base.SetSubviewsFromParentView(parentView);

            this.name = (TextView)parentView.FindViewById(Resource.Id.name);
            this.team = (TextView)parentView.FindViewById(Resource.Id.team);
            this.date = (TextView)parentView.FindViewById(Resource.Id.time);
            this.title = (TextView)parentView.FindViewById(Resource.Id.title);
            this.source = (TextView)parentView.FindViewById(Resource.Id.source);
            this.otherTag = (TextView)parentView.FindViewById(Resource.Id.other_tag);
            this.headshot = (ImageView)parentView.FindViewById(Resource.Id.headshot);
            this.priorityImage = (ImageView)parentView.FindViewById(Resource.Id.priority);

            this.playerLayout = (LinearLayout)parentView.FindViewById(Resource.Id.player_alert_layout);
            this.sourceLayout = (LinearLayout)parentView.FindViewById(Resource.Id.source_layout);

            this.otherPlayerTopLayout = (LinearLayout)parentView.FindViewById(Resource.Id.other_player_layout);
            this.otherPlayerFirstLayout = (LinearLayout)parentView.FindViewById(Resource.Id.other_player_first_layout);
            this.projectionsLayout = (LinearLayout)parentView.FindViewById(Resource.Id.projections_layout);

            // Placeholder headshot, kept until a downloaded image arrives or when no download is
            // started.
            this.headshot.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.icon_alert_headshot));
            this.analysis = (WebView)parentView.FindViewById(Resource.Id.analysis_desc);

            this.expertLayout = (LinearLayout)parentView.FindViewById(Resource.Id.expert_layout);
            this.analysisLayout = (LinearLayout)parentView.FindViewById(Resource.Id.analysis_layout);
            this.titleLayout =  (LinearLayout)parentView.FindViewById(Resource.Id.title_layout);

            this.premiumLayout = (LinearLayout)parentView.FindViewById(Resource.Id.premium_layout);
            // Taps anywhere on the premium block go to OnClick below.
            this.premiumLayout.SetOnClickListener(this);
            this.premiumTopLayout = (LinearLayout)parentView.FindViewById(Resource.Id.premium_top_layout);
            this.premiumBottomLayout = (LinearLayout)parentView.FindViewById(Resource.Id.premium_desc_layout);
            this.premiumTitle = (TextView)parentView.FindViewById(Resource.Id.premium_title);
            this.premiumDescription = (TextView)parentView.FindViewById(Resource.Id.premium_description);

            this.fdProj = (TextView)parentView.FindViewById(Resource.Id.fd_proj);
            this.fdPtPerDollar = (TextView)parentView.FindViewById(Resource.Id.fd_cost_val);
            this.fdSalary = (TextView)parentView.FindViewById(Resource.Id.fd_points_val);

            this.dkProj = (TextView)parentView.FindViewById(Resource.Id.dk_proj);
            this.dkPtPerDollar = (TextView)parentView.FindViewById(Resource.Id.dk_cost_val);
            this.dkSalary = (TextView)parentView.FindViewById(Resource.Id.dk_points_val);

            this.fdIcon = (ImageView)parentView.FindViewById(Resource.Id.fd_icon);
            this.dkIcon = (ImageView)parentView.FindViewById(Resource.Id.dk_icon);
            this.expertHeadshot = (ImageView)parentView.FindViewById(Resource.Id.expert_image);
            this.expertName = (TextView)parentView.FindViewById(Resource.Id.expert_name);
            this.expertUsername= (TextView)parentView.FindViewById(Resource.Id.expert_username);

            this.playerLayout.SetBackgroundColor(Color.Rgb(238, 238, 238));
            this.expertLayout.SetBackgroundColor(Color.Rgb(238, 238, 238));

            this.title.SetTypeface(null, TypefaceStyle.Bold);
            this.title.SetTextColor(Color.Black);
            this.date.SetTextColor(Color.Black);
            this.team.SetTextColor(Color.Black);
            this.source.SetTextColor(Color.Blue);
            this.otherTag.SetTextColor(Color.Black);

            this.premiumTitle.SetTypeface(null, TypefaceStyle.Bold);
            this.premiumTitle.SetTextColor(Color.White);
            this.premiumDescription.SetTextColor(Color.White);
            this.premiumLayout.SetBackgroundColor(Color.Rgb(53, 76, 69));
            this.premiumTopLayout.SetBackgroundColor(Color.Rgb(115, 190, 0));
            this.premiumBottomLayout.SetBackgroundColor(Color.Rgb(115, 190, 0));
            this.expertName.SetTextColor(Color.Black);
            this.expertUsername.SetTextColor(Color.Black);

            this.PrepareForReuse();
        }

        /// <summary>
        /// Runs on a worker thread via Task.Run. It builds the headshot address from the
        /// lower-cased sport hashtag and the player's id, downloads it while blocking, then posts
        /// to the UI thread. If the activity is detached (Activity is null), the post is skipped.
        /// </summary>
        private void getData(string xmlID, string sport)
        {
            string url = "https://s3.amazonaws.com/valberio-players-"+sport.ToLower()+"/250x250/"+xmlID+".jpg";

            Bitmap image = GetImageBitmapFromUrl(url);

            this.listAdapter.listActivity.Activity?.RunOnUiThread(() => {
                // Drops the bitmap when the row was rebound during the download and now expects a
                // different id or none.
                if (xmlID == this.headshotXmlId)
                {
                    this.headshot.SetImageBitmap(image);
                }
            });
        }

        /// <summary>
        /// Blocking download with WebClient, so here it is only called from Task.Run bodies. An
        /// empty response yields null, and BitmapFactory also returns null for bytes it cannot
        /// decode; SetImageBitmap(null) then clears the view. Download errors are not caught here
        /// and propagate to the caller.
        /// </summary>
        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (var webClient = new WebClient())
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
        /// Worker-thread download of the author's avatar, applied on the UI thread while the list
        /// activity is still attached.
        /// </summary>
        private void getExpert(string urlString)
        {
            Bitmap image = GetImageBitmapFromUrl(urlString);

            this.listAdapter.listActivity.Activity?.RunOnUiThread(() => {
                this.expertHeadshot.SetImageBitmap(image);
            });
        }

        /// <summary>
        /// Binds one alert: resets per-bind state, fills the text fields, starts background
        /// downloads, lays out extra players in wrapped rows, and finally applies premium gating.
        /// Order matters: gating runs last so its Gone settings win over the Visible ones set
        /// earlier. It also copies title.Text, so the title must already be bound by then.
        /// </summary>
        public override void UpdateWithItem(IResult item)
        {
            base.UpdateWithItem(item);
            // Cleared first, so a headshot download still running for the previous item no longer
            // matches and is discarded.
            this.headshotXmlId = null;
            // Detaches the previous bind's name handler; a new one is attached only when the item
            // has players.
            this.name.Click -= nameClick;

            if (item != null)
            {
                // Resets every section to visible, because a recycled row may still carry Gone
                // states from its last item. The blocks below hide what does not apply.
                projectionsLayout.SetVisibility(ViewStates.Visible);
                otherPlayerTopLayout.SetVisibility(ViewStates.Visible);
                sourceLayout.SetVisibility(ViewStates.Visible);
                analysisLayout.SetVisibility(ViewStates.Visible);
                titleLayout.SetVisibility(ViewStates.Visible);

                if (item.title != null)
                {
                    this.title.Text = item.title;
                }
                else {
                    this.title.Text = "";
                }

                // Only the first player drives the name, team, headshot and projections; the
                // others are listed in the other-players rows.
                if (item.players.Count > 0)
                {
                    if (item.players[0].first_name != null && item.players[0].last_name != null)
                    {
                        this.name.Text = item.players[0].first_name + " " + item.players[0].last_name;
                    }
                    else {
                        this.name.Text = "";
                    }

                    if (item.players[0].team != null && item.players[0].team.name != null)
                    {
                        this.team.Text = item.players[0].team.name;
                    }
                    else {
                        this.team.Text = "";
                    }

                    // isSearch is nullable. Only true gives black text; false and null both give
                    // blue.
                    if (item.isSearch != null && item.isSearch == true)
                    {
                        this.name.SetTextColor(Color.Black);
                    }
                    else {
                        this.name.SetTextColor(Color.Blue);
                    }

                    // Default used in the headshot address when the player has no sport id;
                    // otherwise the sport's hashtag from DataManager is used. long.Parse throws on
                    // non-numeric sport_id text.
                    string sport = "1";
                    if (item.players[0].sport_id != null)
                    {
                        sport = DataManager.Manager.GetSport(long.Parse(item.players[0].sport_id)).Hashtag; ;
                    }

                    nameClick = (a, b) =>
                    {
                        // Navigates only when a pivot exists and isSearch is either null, or false
                        // with both slug and player id present; true never navigates. Example:
                        // slug a-b, id 7 and preferred site 5 give base/path/a-b-7?site=5.
                        if (item.players[0].pivot != null && (item.isSearch == null || (item.isSearch == false && item.players[0].slug != null && item.players[0].pivot.player_id != null)))
                        {
                            var baseUrl = this.listAdapter.activity.ApplicationContext?.Resources?.GetString(Resource.String.base_url);
                            var playerPath = this.listAdapter.activity.ApplicationContext?.Resources?.GetString(Resource.String.player_path);
                            var playerUrl = string.Format("{0}/{1}/{2}?site={3}", baseUrl, playerPath, item.players[0].slug+"-"+ item.players[0].pivot.player_id, DataManager.Manager.PreferredSite.Id);
                            if (playerUrl != null)
                            {
                                this.listAdapter.listActivity.StartWebViewActivity(playerUrl);
                            }
                        }
                    };
                    this.name.Click += nameClick;

                    // Premium items (product_id set) download the real headshot only for a
                    // logged-in user with incentives, otherwise they keep the placeholder.
                    // Non-premium items download whenever an xml id exists.
                    if (item.players[0].xml_id != null)
                    {
                        if (item.product_id != null)
                        {
                            if (DataManager.Manager.thisUser != null && DataManager.Manager.hasAnyIncentives())
                            {
                                // Set before the task starts, so the UI-thread check in getData
                                // sees the id it expects.
                                this.headshotXmlId = item.players[0].xml_id;
                                Task.Run(() => {
                                    this.getData(item.players[0].xml_id, sport);
                                });
                            }
                            else
                            {
                                this.headshot.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.icon_alert_headshot));
                            }
						}
                        else {
                            this.headshotXmlId = item.players[0].xml_id;
                            Task.Run(() => {
                                this.getData(item.players[0].xml_id, sport);
                            });
						}
                    }
                    else
                    {
                        this.headshot.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.icon_alert_headshot));
                    }
                }
                else {
                    this.name.Text = item.title != null ? item.title : "";
                    this.headshot.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.icon_alert_headshot));
				}

                // Priority color by tag id: 55 and 56 each get their own color, any other id gets
                // a third, and a missing id reuses the color of 56. Premium items override this
                // color further down.
                if (item.priority_tag_id != null)
                {
                    if (item.priority_tag_id.Equals("55"))
                    {
                        this.priorityImage.SetBackgroundColor(Color.Rgb(235, 33, 45));
                    }
                    else if (item.priority_tag_id.Equals("56"))
                    {
                        this.priorityImage.SetBackgroundColor(Color.Rgb(251, 188, 5));
                    }
                    else
                    {
                        this.priorityImage.SetBackgroundColor(Color.Rgb(0, 148, 217));
                    }
                }
                else {

                    this.priorityImage.SetBackgroundColor(Color.Rgb(251, 188, 5));
				}

                // The parsed value is treated as UTC and shown in the America/New_York zone,
                // looked up by its IANA id, as two-digit month, day and year with 12-hour time and
                // AM/PM. If created_at does not parse, TryParse leaves utcTime at
                // DateTime.MinValue and that value is still converted and shown.
                DateTime utcTime;
                DateTime.TryParse(item.created_at,out utcTime);
                TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
                DateTime convertedTime = TimeZoneInfo.ConvertTimeFromUtc(utcTime, timeZoneInfo);
                this.date.Text = convertedTime.ToString("MM/dd/yy h:mmtt");

                // A null analysis is replaced on the item itself, so the WebView always receives a
                // string.
                if(item.parsed_analysis == null)
                {
                    item.parsed_analysis = "";
				}
                string mimeType = "text/html";
                string encoding = "utf-8";
                // A plain WebViewClient makes links tapped in the analysis load inside this
                // WebView rather than being handed to another app. The base URL lets relative
                // links in the HTML resolve, and JavaScript is enabled for the content.
                analysis.SetWebViewClient(new WebViewClient());
                analysis.Settings.JavaScriptEnabled = true;
                analysis.LoadDataWithBaseURL("https://jallatra.com", item.parsed_analysis, mimeType, encoding, "https://jallatra.com");

                // The source line shows only when a name exists; a name without a url shows the
                // text with no new click target.
                if (item.source_name != null)
                {
                    sourceLayout.SetVisibility(ViewStates.Visible);
                    this.source.Text = "As reported by " + item.source_name;
                    this.source.Click -= sourceClick;
                    if (item.source_url != null) {
                        sourceClick = (a, b) =>
                        {
                            this.listAdapter.listActivity.StartWebViewActivity(item.source_url);
                        };
                        this.source.Click += sourceClick;
					}
                }
                else {
                    sourceLayout.SetVisibility(ViewStates.Gone);
                }

                // Players after the first are laid out as a flow: the first row holds the tag plus
                // names that fit, and each name that would overflow starts a new row.
                if (item.players.Count > 1)
                {
                    int rows = 0;
                    otherPlayerTopLayout.SetVisibility(ViewStates.Visible);
                    // Measure(0, 0) passes unspecified specs, so MeasuredWidth is the tag's
                    // natural width; it seeds the first row's used width.
                    this.otherTag.Measure(0, 0);
                    int widthUsed = otherTag.MeasuredWidth;

                    int displayWidth = global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;
                    ViewGroup.LayoutParams layoutParams = new ViewGroup.LayoutParams(
                                                            ViewGroup.LayoutParams.WrapContent,
                                                            ViewGroup.LayoutParams.WrapContent);

                    // Rebuilt on every bind: only the first row is kept, holding only the tag, so
                    // rows from a previous item do not pile up.
                    this.otherPlayerTopLayout.RemoveAllViews();
                    this.otherPlayerTopLayout.AddView(this.otherPlayerFirstLayout);
                    this.otherPlayerFirstLayout.RemoveAllViews();
                    this.otherPlayerFirstLayout.AddView(this.otherTag);

                    // Current overflow row. This initial layout is never attached; it is replaced
                    // at the first overflow, and until then rows stays 0 so names go to the first
                    // row instead.
                    var player_others = new LinearLayout(global::Android.App.Application.Context);
                    for (var i = 1; i < item.players.Count; i++)
                    {
                        var players = "";
                        if (item.players[i].first_name != null && item.players[i].last_name != null)
                        {
                            players = item.players[i].first_name + " " + item.players[i].last_name;
                        }
                        // Every name except the last gets a trailing comma, so a player with a
                        // null first or last name still shows as a lone comma.
                        if (i < item.players.Count - 1)
                        {
                            players = players + ", ";
                        }
                        TextView text = new TextView(global::Android.App.Application.Context);
                        text.LayoutParameters = layoutParams;
                        text.Text = players;

                        if (item.isSearch != null && item.isSearch == true)
                        {
                            text.SetTextColor(Color.Black);
                        }
                        else {
                            text.SetTextColor(Color.Blue);
                        }

                        text.Measure(0, 0);
                        var itemWidthUsed = text.MeasuredWidth;

                        // Example on a 1080 px screen with a 200 px tag: a 900 px name gives 1100
                        // > 1080, so a new row is made and widthUsed becomes 900. A following 150
                        // px name gives 1050, which fits, and because rows is 1 it joins that new
                        // row. widthUsed changes only here, when a row starts.
                        if (itemWidthUsed + widthUsed > displayWidth)
                        {
                            rows += 1;
                            var newRowLayout = new LinearLayout(global::Android.App.Application.Context);
                            newRowLayout.LayoutParameters = layoutParams;

                            newRowLayout.AddView(text);
                            this.otherPlayerTopLayout.AddView(newRowLayout);

                            widthUsed = itemWidthUsed;
                            player_others = newRowLayout;
                        }
                        else if(rows == 0)
                        {
                            this.otherPlayerFirstLayout.AddView(text);
                        }
                        else {
                            player_others.AddView(text);
                        }
                        // Copy of i for the closure. A for-loop variable is shared by all
                        // iterations, so without the copy every handler would see the final value,
                        // which is past the end of the list.
                        int currentplayer=i;
						text.Click += (a, b) =>
						{
                            // Same navigation rule shape as the first player's handler, applied to
                            // the player at currentplayer.
                            if (item.isSearch == null || (item.isSearch == false && item.players[currentplayer].slug != null && item.players[currentplayer].pivot != null && item.players[currentplayer].pivot.player_id != null))
                            {
                                var baseUrl = this.listAdapter.activity.ApplicationContext?.Resources?.GetString(Resource.String.base_url);
                                var playerPath = this.listAdapter.activity.ApplicationContext?.Resources?.GetString(Resource.String.player_path);
                                var playerUrl = string.Format("{0}/{1}/{2}?site={3}", baseUrl, playerPath, item.players[currentplayer].slug + "-" + item.players[currentplayer].pivot.player_id, DataManager.Manager.PreferredSite.Id);
                                if (playerUrl != null)
                                {
                                    this.listAdapter.listActivity.StartWebViewActivity(playerUrl);
                                }
                            }
						};
                    }
                }
                else
                {
                    this.otherPlayerTopLayout.Visibility = ViewStates.Gone;
                }
                

                // Projections come only from the first player's projected_stats. Ids 2 and 20
                // select which site's projection, points per salary and salary text feed the fd
                // and dk fields; numbers are shown with two decimals, e.g. 7.5 becomes 7.50.
                if (item.players.Count > 0)
                {
                    if (item.players[0].projected_stats != null && item.players[0].projected_stats.Count > 0)
                    {
                        projectionsLayout.SetVisibility(ViewStates.Visible);

                        var current_player = item.players[0];
                        float fd_proj = current_player.getProjection(2);
                        float dk_proj = current_player.getProjection(20);

                        float fd_ptsperdollar = current_player.getPtsPerSalary(2);
                        float dk_ptsperdollar = current_player.getPtsPerSalary(20);

                        string fd_salary = current_player.GetSalaryString(2);
                        string dk_salary = current_player.GetSalaryString(20);

                        this.fdProj.Text = fd_proj.ToString("0.00");
                        this.fdPtPerDollar.Text = fd_ptsperdollar.ToString("0.00");
                        this.fdSalary.Text = fd_salary;

                        this.dkProj.Text = dk_proj.ToString("0.00");
                        this.dkPtPerDollar.Text = dk_ptsperdollar.ToString("0.00");
                        this.dkSalary.Text = dk_salary;

						// Site icons are fetched again on a worker thread each time a row with
						// projections binds.
						Task.Run(() => {
                            this.getSiteImages();
						});
                    }
                    else {
                        projectionsLayout.SetVisibility(ViewStates.Gone);
					}
				}
                else {
                    projectionsLayout.SetVisibility(ViewStates.Gone);
				}

                // Without a user or without incentives, the row collapses to the premium block, a
                // fixed label in the name field and the title copied into premiumTitle; with both,
                // the premium block is hidden and the full content stays. The description text is
                // set only in the two locked cases.
                if (item.product_id != null)
                {
                    this.priorityImage.SetBackgroundColor(Color.Rgb(115, 190, 0));
                    if (DataManager.Manager.thisUser == null)
                    {
                        this.premiumDescription.Text = "Get immediate access to our expert analysis. Our Premium Takes help you make the right pick, every time. Login for access.";
                    }
                    else if (!DataManager.Manager.hasAnyIncentives())
                    {
                        this.premiumDescription.Text = "Get immediate access to our expert analysis. Our Premium Takes help you make the right pick, every time. Subscribe for access.";

                    }
                    if (DataManager.Manager.thisUser == null || !DataManager.Manager.hasAnyIncentives())
                    {
                        this.premiumTitle.Text = this.title.Text;

                        this.name.Text = "Acme Premium Members";
                        this.team.Text = "";
                        projectionsLayout.SetVisibility(ViewStates.Gone);
                        otherPlayerTopLayout.SetVisibility(ViewStates.Gone);
                        sourceLayout.SetVisibility(ViewStates.Gone);
                        analysisLayout.SetVisibility(ViewStates.Gone);
                        titleLayout.SetVisibility(ViewStates.Gone);
                        premiumLayout.SetVisibility(ViewStates.Visible);
                    }
                    else
                    {
                        premiumLayout.SetVisibility(ViewStates.Gone);
                    }
                }
                else
                {
                    premiumLayout.SetVisibility(ViewStates.Gone);
                }
                // The author section shows whichever fields are present; a null name or username
                // leaves that text view unchanged.
                if (item.user != null)
                {
                    expertLayout.SetVisibility(ViewStates.Visible);
                    if (item.user.name != null)
                    {
                        this.expertName.Text = item.user.name;
                    }
                    if (item.user.username != null)
                    {
                        this.expertUsername.Text = "By: " + item.user.username;
                    }

                    // The avatar address is built from the user's id, and the download runs off
                    // the UI thread.
                    var expert_url = "https://s3.amazonaws.com/valberio-avatars/jallatra_user_" + item.user.id + ".jpg";

                    Task.Run(() => {
                        this.getExpert(expert_url);
                    });
                }else
                {
                    expertLayout.SetVisibility(ViewStates.Gone);
                }
            }
            else
            {
                // For a null item, headshotXmlId and the name handler were already reset above;
                // nothing else in this class is cleared here.
                this.PrepareForReuse();
            }
        }

        /// <summary>
        /// Loads icons for the first two entries of DataManager.Manager.Sites, so that list must
        /// hold at least two. Downloads run one after another on the calling worker thread. The UI
        /// update uses the site id captured before the lambda, routes 2 to fdIcon and 20 to dkIcon,
        /// and ignores any other id. IconName is used directly as the download address.
        /// </summary>
        private void getSiteImages()
        {
            for (int i = 0; i < 2;i++)
            {
                var site = DataManager.Manager.Sites[i];
                var currentSite = site.Id;
                if (site != null && site.IconName != null)
                {
                    Bitmap image = GetImageBitmapFromUrl(site.IconName);

                    this.listAdapter.listActivity.Activity?.RunOnUiThread(() =>
                    {
                        if (currentSite == 2)
                        {
                            this.fdIcon.SetImageBitmap(image);
                        }
                        else if (currentSite == 20)
                        {
                            this.dkIcon.SetImageBitmap(image);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Moves a view to the rectangle's top-left corner and sets its minimum size to the
        /// rectangle's size. Each edge is truncated to int before subtracting, e.g. Left 10.7 and
        /// Right 110.2 give a minimum width of 110 - 10 = 100.
        /// </summary>
        public void setPosition(View myView, RectF myPosition)
        {
            myView.SetX(myPosition.Left);
            myView.SetY(myPosition.Top);
            myView.SetMinimumWidth((int)myPosition.Right - (int)myPosition.Left);
            myView.SetMinimumHeight((int)myPosition.Bottom - (int)myPosition.Top);
        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }

        /// <summary>
        /// Offers three choices in a dialog when the premium block is tapped. Login navigates to
        /// the login destination using the navigation controller found from the tapped view. Learn
        /// More opens PremiumUpsellActivity only when the adapter's activity is a MainActivity.
        /// dialog is assigned from Show after the buttons are built; the button lambdas capture the
        /// variable, so when pressed they see the shown dialog.
        /// </summary>
        public void OnClick(View v)
        {
            var activity = this.listAdapter.activity as MainActivity;
            global::Android.App.AlertDialog dialog = null;
            global::Android.App.AlertDialog.Builder alert = new global::Android.App.AlertDialog.Builder(activity);
            alert.SetTitle("Premium");
            alert.SetMessage("This is a premium feature. Please login to access, or click Learn More to gain access.");
            alert.SetPositiveButton("Login", (sender, args) =>
            {
                var nc = Navigation.FindNavController(v);
                nc.Navigate(Resource.Id.login);
            });
            alert.SetNegativeButton("cancel", (sender, args) =>
            {
                dialog.Dismiss();
            });

            alert.SetNeutralButton("Learn More", (sender, args) =>
            {
                dialog?.Dismiss();
                Intent i = new Intent(activity, typeof(PremiumUpsellActivity));
                activity?.StartActivity(i);
            });
            dialog = alert.Show();
        }
    }
}
