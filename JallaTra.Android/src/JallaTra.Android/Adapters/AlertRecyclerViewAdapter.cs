/*
 * Binds a list of alert results to recycled card views, each showing a headline, the first player
 * with headshot and team, other players, posting time, analysis text, source, projections, expert
 * and a premium lock. OnBindViewHolder resets a reused holder, fills it from the alert at that
 * position, then switches between a full-list layout (when built with an AlertsFragment) and a
 * compact stream layout (when not). Premium alerts are locked unless DataManager has a user with
 * incentives. Click listeners open player pages in a web view activity or call PremiumPrompt, and
 * the static keys and values lists feed the home-page click log.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Classes.Utils;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using Square.Picasso;
using System;
using System.Collections.Generic;
using Result = JallaTra.Core.Models.Result;

namespace JallaTra.Android
{
    public class AlertRecyclerViewAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Every bind appends one key/value pair here, so these lists hold one entry per bind
        /// performed so far, not one per alert; OnClickViewHolder passes both lists whole to the
        /// event logger.
        /// </summary>
        public static List<string> keys = new List<string>();
        public static List<string> values = new List<string>();

        /// <summary>
        /// The caller's list instance, so AddData changes the caller's list too, while UpdateData
        /// swaps in a different list.
        /// </summary>
        private List<Result> mAlerts;
        private AlertsFragment mFragment;
        private AppCompatActivity mActivity;

        /// <summary>
        /// Both casts use "as", so an activity that is not a MainTabActivity leaves mActivity null,
        /// and a fragment that is not an AlertsFragment leaves mFragment null, which selects the
        /// stream layout at the end of OnBindViewHolder.
        /// </summary>
        public AlertRecyclerViewAdapter(List<Result> alerts, AndroidX.Fragment.App.Fragment fragment, Activity activity)
        {
            mActivity = activity as MainTabActivity;
            mAlerts = alerts;
            mFragment = fragment as AlertsFragment;
        }

        /// <summary>
        /// Steps run in order: make sections visible, fill data, apply premium locking, then the
        /// list or stream customizations; later steps hide or overwrite what earlier ones set, so
        /// moving a step changes the result.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The value records whether this alert has a product_id, which is what marks it as
            // premium content throughout this method.
            keys.Add("is_premium_content");
            if (mAlerts[position].product_id != null)
                values.Add("true");
            else
                values.Add("false");
            AlertViewHolder alertHolder = (AlertViewHolder)holder;
            #region Set Layout Visibility
            //Set layout visibility
            alertHolder.projectionsLayout.SetVisibility(ViewStates.Visible);
            // Holders are recycled, so sections hidden while binding an earlier alert must be
            // shown again before this alert decides what to hide.
            alertHolder.otherPlayerTopLayout.SetVisibility(ViewStates.Visible);
            alertHolder.sourceLayout.SetVisibility(ViewStates.Visible);
            alertHolder.analysisLayout.SetVisibility(ViewStates.Visible);
            alertHolder.titleLayout.SetVisibility(ViewStates.Visible);


            #endregion

            #region Populate Data
            //Manditory but can be empty
            if (mAlerts[position].title != null)
            {
                // A null title becomes an empty string, not a skipped assignment, so a recycled
                // holder never keeps the previous alert's title.
                alertHolder.title.Text = mAlerts[position].title;
            }
            else
            {
                alertHolder.title.Text = "";
            }

            //Player Section
            if (mAlerts[position].players.Count > 0)
            {
                //Set Player Public Display
                if (mAlerts[position].players[0].first_name != null && mAlerts[position].players[0].last_name != null)
                {
                    // The name is only shown when both first and last name exist; a single missing
                    // part clears the field.
                    alertHolder.name.Text = mAlerts[position]?.players[0]?.first_name + " " + mAlerts[position]?.players[0]?.last_name;
                }
                else
                {
                    alertHolder.name.Text = "";
                }
                if (mAlerts[position].players[0].team != null && mAlerts[position].players[0].team.name != null)
                {
                    alertHolder.team.Text = mAlerts[position].players[0].team.name;
                }
                else
                {
                    alertHolder.team.Text = "";
                }
                //Make player name colored to reveal pop up
                if (mAlerts[position].isSearch != null && (bool)mAlerts[position].isSearch)
                {
                    // isSearch is nullable; only an explicit true gives black text, while null or
                    // false gives blue.
                    alertHolder.name.SetTextColor(Color.Black);
                }
                else
                {
                    alertHolder.name.SetTextColor(Color.Blue);
                }

                //use 1 if sport id not found to guarantee an Url.
                string sport = "1";
                if (mAlerts[position].players[0].sport_id != null)
                {
                    // sport_id is parsed as a long and mapped to that sport's Hashtag, which
                    // getImageUrl lowercases; without a sport_id the default "1" still yields a
                    // complete URL, while a non-numeric sport_id makes long.Parse throw.
                    sport = DataManager.Manager.GetSport(long.Parse(mAlerts[position].players[0].sport_id)).Hashtag;
                }

                // A new listener per bind captures this holder and this alert, so a reused holder
                // never opens the previous alert's player.
                alertHolder.name.SetOnClickListener(new OnClickName(mActivity as MainTabActivity, alertHolder, mAlerts[position]));
                //Set image
                if (mAlerts[position].players[0].xml_id != null)
                {
                    // Premium alerts load the real headshot only for a logged-in user with
                    // incentives; other viewers get the default drawable. Non-premium alerts
                    // always load the real headshot, with the default shown as a placeholder.
                    if (mAlerts[position].product_id != null)
                    {
                        if (DataManager.Manager.thisUser != null && DataManager.Manager.hasAnyIncentives())
                            Picasso.With(alertHolder.headshot.Context)
                                .Load(getImageUrl(mAlerts[position].players[0]?.xml_id, sport))
                                .Placeholder(ContextCompat.GetDrawable(Application.Context, JallaTra.Android.Resource.Drawable.default_player))
                                .Into(alertHolder.headshot);
                        else
                            alertHolder.headshot.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, JallaTra.Android.Resource.Drawable.default_player));
                    }
                    else
                        Picasso.With(alertHolder.headshot.Context)
                                .Load(getImageUrl(mAlerts[position].players[0]?.xml_id, sport))
                                .Placeholder(ContextCompat.GetDrawable(Application.Context, JallaTra.Android.Resource.Drawable.default_player))
                                .Into(alertHolder.headshot);
                }
                else
                {
                    // Without an xml_id there is no image URL to build, so the default drawable is
                    // set directly.
                    alertHolder.headshot.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, JallaTra.Android.Resource.Drawable.default_player));
                }
            }
            else if (mAlerts[position].title != null)
            {
                // With no players the title also serves as the name.
                alertHolder.name.Text = mAlerts[position].title;
            }
            //Setup Priority
            if (mAlerts[position].priority_tag_id != null)
            {
                alertHolder.priorityImage.SetMaxHeight(alertHolder.playerLayout.Height);
                // The tag id is matched as an exact string: "55" and "56" each get their own
                // color, any other tag gets blue, and alerts with no tag get the same amber as
                // "56".
                if (mAlerts[position].priority_tag_id.Equals("55"))
                {
                    alertHolder.priorityImage.SetBackgroundColor(Color.Rgb(235, 33, 45));
                }
                else if (mAlerts[position].priority_tag_id.Equals("56"))
                {
                    alertHolder.priorityImage.SetBackgroundColor(Color.Rgb(251, 188, 5));
                }
                else
                {
                    alertHolder.priorityImage.SetBackgroundColor(Color.Rgb(0, 148, 217));
                }
            }
            else
            {
                alertHolder.priorityImage.SetBackgroundColor(Color.Rgb(251, 188, 5));
            }
            //Setup Date
            DateTime.TryParse(mAlerts[position].created_at, out DateTime result);
            // If created_at does not parse, result keeps DateTime's default value and that value
            // is what gets converted and shown.
            TimeZoneInfo easternZone = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
            DateTime easternZoneTime = TimeZoneInfo.ConvertTimeFromUtc(result, easternZone);
            // The "tt" designator follows the minutes with no space, so 2:05 in the afternoon
            // shows as "2:05PM".
            alertHolder.date.Text = easternZoneTime.ToString("MM/dd/yy h:mmtt");
            //Setup Analysis with Default Settings
            if (mAlerts[position].parsed_analysis == null) mAlerts[position].parsed_analysis = "";
            alertHolder.analysis.SetWebViewClient(new WebViewClient());
            alertHolder.analysis.Settings.JavaScriptEnabled = true;
            // FromHtml turns the analysis markup into styled text, and ToString keeps only its
            // plain characters, so the card shows the analysis without tags or styling.
            string analysisAsText = Html.FromHtml(mAlerts[position].parsed_analysis).ToString();
            alertHolder.analysisText.Text = analysisAsText;
            // Setup Source section
            if (mAlerts[position].source_name != null)
            {
                alertHolder.sourceLayout.SetVisibility(ViewStates.Visible);
                // The sourceLayout visibility call above is needed on this path because the same
                // layout is hidden when an alert has no source_name.
                alertHolder.source.Text = "As reported by " + mAlerts[position].source_name;
                if (mAlerts[position].source_url != null)
                {
                    alertHolder.source.SetOnClickListener(new OnClickSource(mAlerts[position].source_url));
                }
                else
                {
                    // The listener is cleared, not left alone, so a recycled holder does not open
                    // the previous alert's source link.
                    alertHolder.source.SetOnClickListener(null);
                }
            }
            else
            {
                alertHolder.sourceLayout.SetVisibility(ViewStates.Gone);
            }


            //Setup Players- Don't repeat the first player
            if (mAlerts[position].players.Count > 1)
            {
                // Lays out players after the first as wrapping rows: width tracks the pixels used
                // in the current row, number counts extra rows created, and the first row starts
                // with the otherTag label.
                int number = 0;
                alertHolder.otherPlayerTopLayout.SetVisibility(ViewStates.Visible);
                // Measure(0, 0) passes unspecified size specs, so MeasuredWidth is the view's
                // natural width before any parent limits it.
                alertHolder.otherTag.Measure(0, 0);
                int width = alertHolder.otherTag.MeasuredWidth;
                int totalWidth = global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;
                ViewGroup.LayoutParams layoutParamsMatchWrap = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                // The rows are rebuilt on every bind; without clearing, a recycled holder would
                // keep the previous alert's names and extra rows.
                alertHolder.otherPlayerTopLayout.RemoveAllViews();
                alertHolder.otherPlayerTopLayout.AddView(alertHolder.otherPlayerFirstLayout);
                alertHolder.otherPlayerFirstLayout.RemoveAllViews();
                alertHolder.otherPlayerFirstLayout.AddView(alertHolder.otherTag);
                // Tracks the newest extra row; it is only written to after number becomes
                // non-zero, which replaces it with a real row first.
                LinearLayout rowSoFar = new LinearLayout(global::Android.App.Application.Context);
                for (int i = 1; i < mAlerts[position].players.Count; i++)
                {

                    string name = "";
                    if (mAlerts[position].players[i].first_name != null && mAlerts[position].players[i].last_name != null)
                    {
                        name = mAlerts[position].players[i].first_name + " " + mAlerts[position].players[i].last_name;
                    }
                    // Every name except the last gets a trailing comma, so the rows read as one
                    // comma-separated list.
                    if (i < mAlerts[position].players.Count - 1)
                    {
                        name += ", ";
                    }

                    TextView other = new TextView(global::Android.App.Application.Context);

                    other.LayoutParameters = layoutParamsMatchWrap;
                    other.Text = name;
                    if (mAlerts[position].isSearch != null && (bool)mAlerts[position].isSearch)
                    {
                        other.SetTextColor(Color.Black);
                    }
                    else
                    {
                        other.SetTextColor(Color.Blue);
                    }

                    other.Measure(0, 0);
                    int newWidth = other.MeasuredWidth;
                    // Example: a 1080 px screen, a 200 px label and three 400 px names: 600 and
                    // then 1000 fit in the first row, but 1400 exceeds 1080, so the third name
                    // starts a new row and width resets to 400.
                    if (newWidth + width > totalWidth)
                    {
                        number++;
                        LinearLayout newParent = new LinearLayout(global::Android.App.Application.Context);
                        newParent.LayoutParameters = layoutParamsMatchWrap;
                        newParent.AddView(other);
                        alertHolder.otherPlayerTopLayout.AddView(newParent);
                        width = newWidth;
                        rowSoFar = newParent;
                    }
                    else if (number == 0)
                    {
                        alertHolder.otherPlayerFirstLayout.AddView(other);
                        width += newWidth;
                    }
                    else
                    {
                        rowSoFar.AddView(other);
                        width += newWidth;
                    }
                    // The for-loop variable is shared by all iterations, so each handler needs its
                    // own copy; otherwise every name would open the player at the index i has once
                    // the loop ends.
                    int currentplayer = i;
                    // Opens this player's page built from name and id like OnClickName, or shows a
                    // toast when either name part is missing.
                    other.Click += (sender, args) =>
                    {
                        if (mAlerts[position].players.Count > 0)
                        {
                            if (mAlerts[position].players[currentplayer].first_name != null && mAlerts[position].players[currentplayer].last_name != null)
                            {
                                string jallatra_root = "http://fantasysports.example/";
                                string players = "players/";
                                string dashes = mAlerts[position].players[currentplayer].first_name + "-" + mAlerts[position].players[currentplayer].last_name + "-" + mAlerts[position].players[currentplayer].id.ToString();

                                string newUrl = jallatra_root + players + dashes + "?site=" + DataManager.Manager.PreferredSite.Id.ToString();
                                Utilities.StartWebViewActivity(global::Android.App.Application.Context, newUrl);
                                return;
                            }
                        }
                        Toast.MakeText(global::Android.App.Application.Context, "No Info Available", ToastLength.Short).Show();
                    };
                };

            }
            else
            {
                // A single player is already shown in the name field, so the other-players section
                // is hidden.
                alertHolder.otherPlayerTopLayout.SetVisibility(ViewStates.Gone);
            }



            //display stats
            if (mAlerts[position].players.Count > 0)
            {
                // Projections come only from the first player and only when that player has
                // projected stats.
                if (mAlerts[position].players[0].projected_stats != null && mAlerts[position].players[0].projected_stats.Count > 0)
                {
                    alertHolder.projectionsLayout.SetVisibility(ViewStates.Visible);
                    PlayerAlert player = mAlerts[position].players[0];
                    // The same two site ids are used for projection, points per salary, salary and
                    // icon, so each label pair on the card stays tied to one site.
                    float p_fd = player.getProjection(2);
                    float p_dk = player.getProjection(20);
                    float v_fd = player.getPtsPerSalary(2);
                    float v_dk = player.getPtsPerSalary(20);
                    string s_fd = player.GetSalaryString(2);
                    string s_dk = player.GetSalaryString(20);
                    // "0.00" always gives two decimals, so 12.5 shows as "12.50".
                    alertHolder.fdProj.Text = p_fd.ToString("0.00");
                    alertHolder.fdPtPerDollar.Text = v_fd.ToString("0.00");
                    alertHolder.fdSalary.Text = s_fd;
                    alertHolder.dkProj.Text = p_dk.ToString("0.00");
                    alertHolder.dkPtPerDollar.Text = v_dk.ToString("0.00");
                    alertHolder.dkSalary.Text = s_dk;
                    // Each site's icon comes from DataManager's IconName for the same id used for
                    // its numbers.
                    Picasso.With(alertHolder.fdIcon.Context)
                            .Load(DataManager.Manager.GetSite(2).IconName)
                            .Into(alertHolder.fdIcon);
                    Picasso.With(alertHolder.dkIcon.Context)
                            .Load(DataManager.Manager.GetSite(20).IconName)
                            .Into(alertHolder.dkIcon);
                }
                else
                {
                    alertHolder.projectionsLayout.SetVisibility(ViewStates.Gone);
                }
            }
            else
            {
                alertHolder.projectionsLayout.SetVisibility(ViewStates.Gone);
            }

            //Setup premium
            if (mAlerts[position].product_id != null)
            {
                //Customize For Only Premium Takes
                alertHolder.priorityImage.SetBackgroundColor(Color.Rgb(115, 190, 0));
                // A premium alert always gets the green priority color; the description then
                // depends on the viewer: no user gets the login text, a user without incentives
                // gets the subscribe text.
                if (DataManager.Manager.thisUser == null)
                {
                    alertHolder.premiumDescription.Text = "Get immediate access to our expert analysis. Our Premium Takes help you make the right pick, every time. Login for access.";
                }
                else if (!DataManager.Manager.hasAnyIncentives())
                {
                    alertHolder.premiumDescription.Text = "Get immediate access to our expert analysis. Our Premium Takes help you make the right pick, every time. Subscribe for access.";
                }
                //Only show is for free
                if (DataManager.Manager.thisUser == null || !DataManager.Manager.hasAnyIncentives())
                {
                    // For locked viewers the headline moves into the premium block, the name is
                    // replaced, and every detail section is hidden, so only the premium layout and
                    // date remain.
                    alertHolder.premiumTitle.Text = alertHolder.title.Text;
                    alertHolder.name.Text = "RG Premium Members";
                    alertHolder.team.Text = "";


                    alertHolder.projectionsLayout.SetVisibility(ViewStates.Gone);
                    alertHolder.otherPlayerTopLayout.SetVisibility(ViewStates.Gone);
                    alertHolder.sourceLayout.SetVisibility(ViewStates.Gone);
                    alertHolder.analysisLayout.SetVisibility(ViewStates.Gone);
                    alertHolder.titleLayout.SetVisibility(ViewStates.Gone);
                    alertHolder.premiumLayout.SetVisibility(ViewStates.Visible);
                }
                else //Hide for Paid
                {
                    // A paying viewer sees the premium alert like a normal one, with no lock
                    // block.
                    alertHolder.premiumLayout.SetVisibility(ViewStates.Gone);
                }

            }
            else //hide premium online
            {
                alertHolder.premiumLayout.SetVisibility(ViewStates.Gone);
            }

            //Display Expert Information
            if (mAlerts[position].user != null)
            {
                // Name and username are only written when present, so a missing one keeps whatever
                // text the holder already had.
                alertHolder.expertLayout.SetVisibility(ViewStates.Visible);
                if (mAlerts[position].user.name != null)
                {
                    alertHolder.expertName.Text = mAlerts[position].user.name;
                }
                //show username, use name to display bigger
                if (mAlerts[position].user.username != null)
                {
                    alertHolder.expertUsername.Text = "By: " +  mAlerts[position].user.username;
                }

                // The avatar URL is built from the expert's user id alone, without checking that
                // an image exists for it.
                string url = "https://images.example/avatars/user_" + mAlerts[position].user.id.ToString() + ".jpg";
                Picasso.With(alertHolder.expertHeadshot.Context)
                    .Load(url)
                    .Into(alertHolder.expertHeadshot);
            }
            else
            {
                alertHolder.expertLayout.SetVisibility(ViewStates.Gone);
            }
            #endregion

            #region Customizations 
            //Customize Lists
            if (mFragment != null)
            {
                // Binding the last item asks the fragment for more alerts, which is how the full
                // list pages in new data as the user scrolls.
                if (position == mAlerts.Count - 1)
                {
                    ((AlertsFragment)mFragment).GetMoreAlerts();
                }
                // The full list shows the whole analysis with no ellipsis, undoing the three-line
                // limit a recycled holder may carry from stream mode.
                alertHolder.analysisText.SetMaxLines(int.MaxValue);
                alertHolder.analysisText.Ellipsize = null;
                // This return means the premium description listener below is only set in stream
                // mode.
                return;
            }
            else //Otherwise this is part of a stream
            {
                //Customize for home page display

                alertHolder.analysisText.SetMaxLines(3);
                // Stream cards show at most three analysis lines, ending in an ellipsis.
                alertHolder.analysisText.Ellipsize = TextUtils.TruncateAt.End;
                // Only stream cards get a whole-card click, which logs the click and prompts when
                // the card is locked.
                alertHolder.ItemView.SetOnClickListener(new OnClickViewHolder(mActivity as MainTabActivity, alertHolder));

                //Set hide source for now
                alertHolder.otherPlayerTopLayout.SetVisibility(ViewStates.Gone);
                // These sections are hidden after the data step filled them, so stream cards show
                // only the headline, player, date and analysis text.
                alertHolder.sourceLayout.SetVisibility(ViewStates.Gone);
                alertHolder.expertLayout.SetVisibility(ViewStates.Gone);
                alertHolder.projectionsLayout.SetVisibility(ViewStates.Gone);


                // These styles override the blue or black name color set earlier.
                alertHolder.name.SetTextColor(ColorHelper.GetColor(mActivity, JallaTra.Android.Resource.Color.colorSecondaryVariant));
                alertHolder.name.SetTypeface(alertHolder.name.Typeface, TypefaceStyle.Bold);
                alertHolder.playerLayout.SetBackgroundColor(ColorHelper.GetColor(mActivity, JallaTra.Android.Resource.Color.colorOnBackground));

                alertHolder.title.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 18f);
                alertHolder.title.SetTypeface(alertHolder.name.Typeface, TypefaceStyle.Bold);

                alertHolder.analysis.SetVisibility(ViewStates.Gone);

                //Set Priority Image size correctly
                alertHolder.priorityImage.SetMinimumHeight(alertHolder.ItemView.Height);

                // A locked premium card in the stream swaps in a disabled thumbnail, a distinct
                // priority color and upsell text, and turns the premium block white with black
                // text.
                if (!DataManager.Manager.hasAnyIncentives() && mAlerts[position].product_id != null)
                {
                    alertHolder.headshot.SetImageResource(JallaTra.Android.Resource.Drawable.disabled_premium_takes_thumb);
                    alertHolder.headshot.Background = null;
                    alertHolder.priorityImage.SetBackgroundColor(Color.Rgb(169, 143, 79));
                    alertHolder.name.Text = "Go Premium to Unlock";
                    alertHolder.analysisText.Text = "Get immediate access to our expert analysis. Our Premium Takes help you make the right play, every time.";
                    alertHolder.premiumBottomLayout.SetBackgroundColor(Color.White);
                    alertHolder.premiumTitle.SetTextColor(Color.Black);
                    alertHolder.premiumLayout.SetBackgroundColor(Color.White);
                    alertHolder.premiumDescription.SetTextColor(Color.Black);
                    alertHolder.premiumTopLayout.SetBackgroundColor(Color.White);
                }
            }
            // The description opens the premium prompt whatever the user's state.
            alertHolder.premiumDescription.SetOnClickListener(new OnClickPremiumDescription(mActivity as MainTabActivity));
            #endregion
        }

        /// <summary>
        /// Appends to the current list but does not notify the RecyclerView, so new rows appear
        /// only after a later change notification.
        /// </summary>
        public void AddData(List<Result> alertItemList)
        {
            foreach (Result singleListItem in alertItemList)
            {
                mAlerts.Add(singleListItem);
            }
        }

        /// <summary>
        /// Replaces the list reference and redraws every row; later AddData calls then append to
        /// this new list.
        /// </summary>
        public void UpdateData(List<Result> alertItemList)
        {
            mAlerts = alertItemList;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// The item is inflated with the parent for layout params but not attached, since the
        /// RecyclerView attaches it itself.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(JallaTra.Android.Resource.Layout.alert_item, parent, false);

            return new AlertViewHolder(itemView, mActivity);
        }

        /// <summary>
        /// A null list counts as empty so the RecyclerView asks for no rows.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (mAlerts == null)
                {
                    return 0;
                }
                return mAlerts.Count;
            }
        }

        /// <summary>
        /// With the default sport "1" and xml_id "abc", this yields a path ending in
        /// "players-1/250x250/abc.jpg".
        /// </summary>
        private string getImageUrl(string xmlID, string sport)
        {
            return "https://images.example/players-" + sport.ToLower() + "/250x250/" + xmlID + ".jpg";
        }

        /// <summary>
        /// Opens the source URL given at construction in the in-app web view activity.
        /// </summary>
        private class OnClickSource : Java.Lang.Object, View.IOnClickListener
        {
            string url;

            public OnClickSource(string url)
            {
                this.url = url;
            }

            public void OnClick(View v)
            {
                Utilities.StartWebViewActivity(global::Android.App.Application.Context, url);
            }
        }


        /// <summary>
        /// Shows a dialog offering login, cancel or learn more, logging an event for the dialog
        /// being shown and for each button.
        /// </summary>
        public static void PremiumPrompt(MainTabActivity activity)
        {
            // Declared before the builder so the button lambdas can capture it; it only gets a
            // value once Show returns, and the null-conditional dismiss calls cover any earlier
            // use.
            global::Android.App.AlertDialog dialog = null;
            global::Android.App.AlertDialog.Builder builder = new global::Android.App.AlertDialog.Builder(activity);

            builder.SetTitle("Premium");
            builder.SetMessage("This is a premium feature. Please login to access, or click Learn More to gain access.");
            builder.SetPositiveButton("Login", (a, b) => {
                EventLogger.Logger.logEvent("alert_page_premium_alert_login_clicked");
                // Login navigates the activity's nav host to the login destination.
                Navigation.FindNavController(activity, JallaTra.Android.Resource.Id.nav_host_fragment).Navigate(JallaTra.Android.Resource.Id.nav_login);
            });
            builder.SetNegativeButton("cancel", (sender, args) => {
                EventLogger.Logger.logEvent("alert_page_premium_alert_cancel_clicked");
                dialog?.Dismiss();
            });
            builder.SetNeutralButton("Learn More", (sender, args) => {

                EventLogger.Logger.logEvent("alert_page_premium_alert_learn_more_clicked");
                dialog?.Dismiss();
                Intent intent = new Intent(activity, typeof(PremiumUpsellActivity));
                activity?.StartActivity(intent);
            });
            // The dialog is kept so the cancel and learn-more handlers can dismiss it.
            dialog = builder.Show();
            EventLogger.Logger.logEvent("alert_page_premium_alert_shown");
        }
    }

    /// <summary>
    /// Handles taps on the first player's name: locked cards prompt for premium, others open that
    /// player's page.
    /// </summary>
    public class OnClickName : Java.Lang.Object, View.IOnClickListener
    {

        AlertViewHolder viewHolder;
        Result alert;

        MainTabActivity activity;

        public OnClickName(MainTabActivity activity, AlertViewHolder viewHolder, Result alert)
        {
            this.activity = activity;
            this.viewHolder = viewHolder;
            this.alert = alert;
        }

        public void OnClick(View v)
        {
            // Locked means the viewer has no incentives and the premium block is showing, which
            // the bind only does for premium alerts.
            if (!DataManager.Manager.hasAnyIncentives() && viewHolder.premiumLayout.Visibility == ViewStates.Visible)
            {
                AlertRecyclerViewAdapter.PremiumPrompt(activity);
                return;
            }

            if (alert.players.Count > 0)
            {
                if (alert.players[0].first_name != null && alert.players[0].last_name != null)
                {
                    string jallatra_root = "http://fantasysports.example/";
                    string players = "players/";
                    // The path joins first name, last name and id with dashes, so first name "A",
                    // last name "B", id 7 and preferred site 3 give "players/A-B-7?site=3".
                    string dashes = alert.players[0].first_name + "-" + alert.players[0].last_name + "-" + alert.players[0].id.ToString();

                    string newUrl = jallatra_root + players + dashes + "?site=" + DataManager.Manager.PreferredSite.Id.ToString();
                    Utilities.StartWebViewActivity(activity, newUrl);
                    return;
                }

            }
            Toast.MakeText(activity, "No Info Available", ToastLength.Short).Show();

        }



    }

    /// <summary>
    /// Whole-card click for stream cards, used for logging and premium prompting.
    /// </summary>
    public class OnClickViewHolder : Java.Lang.Object, View.IOnClickListener
    {

        AlertViewHolder viewHolder;
        MainTabActivity activity;

        public OnClickViewHolder(MainTabActivity activity, AlertViewHolder viewHolder)
        {
            this.activity = activity;
            this.viewHolder = viewHolder;
        }

        public void OnClick(View v)
        {
            // The shared static lists go into the log as they stand at click time, not just this
            // card's entry.
            EventLogger.Logger.logEvent("home_page_alert_clicked", AlertRecyclerViewAdapter.keys, AlertRecyclerViewAdapter.values);
            if (!DataManager.Manager.hasAnyIncentives() && viewHolder.premiumLayout.Visibility == ViewStates.Visible)
            {
                AlertRecyclerViewAdapter.PremiumPrompt(activity);
            }
        }
    }

    /// <summary>
    /// Tap handler for the premium description text that always shows the premium prompt.
    /// </summary>
    public class OnClickPremiumDescription : Java.Lang.Object, View.IOnClickListener
    {
        MainTabActivity activity;

        public OnClickPremiumDescription(MainTabActivity activity)
        {
            this.activity = activity;
        }

        public void OnClick(View v)
        {
            EventLogger.Logger.logEvent("alert_page_standalone_premium_clicked");
            AlertRecyclerViewAdapter.PremiumPrompt(activity);
        }
    }
}
