/*
 * Binds one ILegacyProjection to a list row. It fills the player name, position, salary and
 * opponent text, shows one sortable column chosen from the adapter's current sort order, and
 * builds a horizontally scrolled strip of stat tiles. SetSubviewsFromParentView must run first: it
 * finds the row's views, preallocates pooled tile views, and wires clicks that either forward a
 * sort request to the adapter or toggle the adapter's SectionExpanded flag for this row.
 * UpdateWithItem reads the adapter's highest and range values, its defaultOrder and currentOrder
 * lists and its sortingStat, so listAdapter and listPosition must be set before it runs. It also
 * records this holder in the adapter's cellArray, and PrepareForReuse blanks the text fields.
 */
namespace JallaTra.Android
{
    using System;
    using AndroidX.Core.Content;
    using global::Android.Widget;
    using global::Android.Graphics;
    using System.Collections.Generic;
    using global::Android.Views;
    //using JallaTra.Core.Helpers;
    using global::Android.App;
    using global::Android.Text;
    using JallaTra.Core.Models;
    using System.Diagnostics;

    public class PlayerProjectionsCellHolder : BaseModelListCellHolder<ILegacyProjection>
    {
        /// <summary>
        /// Pale background tints picked by setViewColor, one per quarter of the 0 to 1 scale.
        /// </summary>
        public Color blue = Color.Argb(255, 153, 194, 255);
        public Color green = Color.Argb(255, 184, 255, 184);
        public Color yellow = Color.Argb(255, 255, 255, 178);
        public Color red = Color.Argb(255, 255, 178, 178);

        /// <summary>
        /// These labels are matched against entries of the adapter's defaultOrder and currentOrder
        /// with string Equals (ordinal, case-sensitive), so they must match those lists exactly or
        /// getValueForPosition falls through to "N/A".
        /// </summary>
        private string floorString = "Floor";
        private string ceilingString = "Ceiling";
        private string ptsPerSalaryString = "Pt/$/K";
        private string projPtsString = "Proj. Pts";
        private string deviationString = "Deviation";
        private string statString = "Stat";

        private bool isLocked = false;
        private bool isExcluded = false;
        /// <summary>
        /// While true, taps on swipeLayout return early without toggling expansion.
        /// </summary>
        private bool isOpening = false;

        /// <summary>
        /// Set by UpdateWithItem and read by the player name click to build the profile path.
        /// </summary>
        private ILegacyProjection thisProjection;
        public FrameLayout CellLayout { get; set; }
        private TextView playerName { get; set; }
        private TextView position { get; set; }
        private TextView salary { get; set; }
        private TextView opponent { get; set; }

        private TextView position1Label { get; set; }
        private TextView position1Value { get; set; }

        private TextView position2Label { get; set; }
        private TextView position2Value { get; set; }

        private TextView position3Label { get; set; }
        private TextView position3Value { get; set; }

        private TextView position4Label { get; set; }
        private TextView position4Value { get; set; }

        private TextView position5Label { get; set; }
        private TextView position5Value { get; set; }

        public List<FrameLayout> statViewList = new List<FrameLayout>();

        private LinearLayout position1View { get; set; }
        private LinearLayout position2View { get; set; }
        private LinearLayout position3View { get; set; }
        private LinearLayout position4View { get; set; }
        private LinearLayout position5View { get; set; }

        private LinearLayout swipeLayout { get; set; }

        private Button position1Button { get; set; }
        private Button position2Button { get; set; }
        private Button position3Button { get; set; }
        private Button position4Button { get; set; }
        private Button position5Button { get; set; }

        public ImageView arrow { get; set; }

        /// <summary>
        /// Shared layout parameter instances, sized in SetSubviewsFromParentView: myparams places a
        /// tile's name label, myparams2 its value label below it, and myparams3 sizes the tile and
        /// its overlay button. Every tile holds the same instances, so changing one changes them
        /// all.
        /// </summary>
        FrameLayout.LayoutParams myparams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        FrameLayout.LayoutParams myparams2 = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        FrameLayout.LayoutParams myparams3 = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

        /// <summary>
        /// Parallel pools: index i of each list forms one stat tile (frame, name label, value
        /// label, overlay button), reused on every bind.
        /// </summary>
        private List<FrameLayout> list_view = new List<FrameLayout>();
        private List<TextView> list_name = new List<TextView>();
        private List<TextView> list_value = new List<TextView>();
        private List<Button> list_button = new List<Button>();
        private Button my_button = new Button(Application.Context);
        /// <summary>
        /// Remembers the click handler currently attached to each pooled button, so rebinding can
        /// detach it before attaching a new one; without this each bind would stack another handler
        /// and one tap would sort several times.
        /// </summary>
        private Dictionary<Button, EventHandler> statButtonHandlers = new Dictionary<Button, EventHandler>();

        public LinearLayout topSection { get; set; }
        public LinearLayout bottomSection { get; set; }
        public LinearLayout thirdRowSection { get; set; }
        public HorizontalScrollView scrollview { get; set; }
        public LinearLayout innerLayout { get; set; }
        /// <summary>
        /// Caps the pooled tiles; stats at index 50 or later in last_two_seasons are never shown.
        /// </summary>
        private int MAX_STATS = 50;

        /// <summary>
        /// Both must be assigned before UpdateWithItem or any click runs, since nearly every path
        /// reads the adapter at listPosition.
        /// </summary>
        public PlayerProjectionsListAdapter listAdapter { get; set; }
        public int listPosition { get; set; }
        private Stopwatch stopwatch = new Stopwatch();

        /// <summary>
        /// Runs once per inflated row view: clears and refills the tile pools, looks up the fixed
        /// subviews by id, attaches click handlers, then blanks the text through PrepareForReuse.
        /// </summary>
        public override void SetSubviewsFromParentView(View parentView)
        {
            base.SetSubviewsFromParentView(parentView);

            // Clearing first keeps the pools at exactly MAX_STATS entries and index-aligned if
            // this runs again for the same holder.
            list_view.Clear();
            list_name.Clear();
            list_value.Clear();
            list_button.Clear();
            statButtonHandlers.Clear();

            // Density is the dp-to-pixel scale; with density 2.0, pixels = (int)(75 * 2.0 + 0.5) =
            // 150, the collapsed row height.
            float height = Application.Context.Resources.DisplayMetrics.Density;
            int width = Application.Context.Resources.DisplayMetrics.WidthPixels;
            int pixels = (int)(75 * height + 0.5f);

            // Each tile takes 1/4.5 of the screen width, for example 1080 / 4.5 = 240 pixels, so
            // about four and a half tiles are visible before scrolling.
            myparams3.Width = (int)(width / 4.5);
            myparams3.Height = pixels;

            // The name label sits 12dp and the value label 37dp from the tile top; at density 3.0
            // that is 36 and 111 pixels.
            myparams.TopMargin = (int)(12 * height + 0.5f);
            myparams2.TopMargin = (int)(37 * height + 0.5f);
            myparams.Gravity = GravityFlags.Center;
            myparams2.Gravity = GravityFlags.Center;

            // Only creates and styles the tile views; they are attached to a tile frame and to
            // innerLayout later in UpdateWithItem.
            for (int i = 0; i < MAX_STATS; i++)
            {
                Button newButton = new Button(Application.Context);

                newButton.SetBackgroundColor(Color.Transparent);

                TextView nameTextView1 = new TextView(Application.Context);
                nameTextView1.TextAlignment = TextAlignment.Center;

                nameTextView1.SetTextColor(Color.DarkGray);

                TextView valueTextView1 = new TextView(Application.Context);
                valueTextView1.TextAlignment = TextAlignment.Center;

                valueTextView1.SetTextColor(Color.DarkGray);

                FrameLayout newFrameLayout = new FrameLayout(Application.Context);
                nameTextView1.LayoutParameters = myparams;
                valueTextView1.LayoutParameters = myparams2;
                newFrameLayout.LayoutParameters = myparams3;
                newButton.LayoutParameters = myparams3;

                list_view.Add(newFrameLayout);
                list_name.Add(nameTextView1);
                list_value.Add(valueTextView1);
                list_button.Add(newButton);
            }

            // The direct casts require the layout to contain these ids with these view types.
            CellLayout = (FrameLayout)parentView.FindViewById(Resource.Id.CellLayout);
            playerName = (TextView)parentView.FindViewById(Resource.Id.player_name);
            position = (TextView)parentView.FindViewById(Resource.Id.player_position);
            salary = (TextView)parentView.FindViewById(Resource.Id.player_salary);
            opponent = (TextView)parentView.FindViewById(Resource.Id.player_opponent);
            position1Value = (TextView)parentView.FindViewById(Resource.Id.position1Value);
            position1Label = (TextView)parentView.FindViewById(Resource.Id.position1Label);
            position2Value = (TextView)parentView.FindViewById(Resource.Id.position2Value);
            position2Label = (TextView)parentView.FindViewById(Resource.Id.position2Label);
            position3Value = (TextView)parentView.FindViewById(Resource.Id.position3Value);
            position3Label = (TextView)parentView.FindViewById(Resource.Id.position3Label);
            position4Value = (TextView)parentView.FindViewById(Resource.Id.position4Value);
            position4Label = (TextView)parentView.FindViewById(Resource.Id.position4Label);
            position5Value = (TextView)parentView.FindViewById(Resource.Id.position5Value);
            position5Label = (TextView)parentView.FindViewById(Resource.Id.position5Label);

            arrow = (ImageView)parentView.FindViewById(Resource.Id.arrowImageViewRight);

            position1Value.SetTextColor(Color.DarkGray);
            position1Label.SetTextColor(Color.DarkGray);
            position2Value.SetTextColor(Color.DarkGray);
            position2Label.SetTextColor(Color.DarkGray);
            position3Value.SetTextColor(Color.DarkGray);
            position3Label.SetTextColor(Color.DarkGray);
            position4Value.SetTextColor(Color.DarkGray);
            position4Label.SetTextColor(Color.DarkGray);
            position5Value.SetTextColor(Color.DarkGray);
            position5Label.SetTextColor(Color.DarkGray);
            opponent.SetTextColor(Color.DarkGray);
            salary.SetTextColor(Color.DarkGray);
            position.SetTextColor(Color.DarkGray);

            position1View = (LinearLayout)parentView.FindViewById(Resource.Id.position1View);
            position2View = (LinearLayout)parentView.FindViewById(Resource.Id.position2View);
            position3View = (LinearLayout)parentView.FindViewById(Resource.Id.position3View);
            position4View = (LinearLayout)parentView.FindViewById(Resource.Id.position4View);
            position5View = (LinearLayout)parentView.FindViewById(Resource.Id.position5View);

            position1Button = (Button)parentView.FindViewById(Resource.Id.position1Button);
            position2Button = (Button)parentView.FindViewById(Resource.Id.position2Button);
            position3Button = (Button)parentView.FindViewById(Resource.Id.position3Button);
            position4Button = (Button)parentView.FindViewById(Resource.Id.position4Button);
            position5Button = (Button)parentView.FindViewById(Resource.Id.position5Button);

            topSection = (LinearLayout)parentView.FindViewById(Resource.Id.top_section);
            bottomSection = (LinearLayout)parentView.FindViewById(Resource.Id.bottom_section);
            thirdRowSection = (LinearLayout)parentView.FindViewById(Resource.Id.third_row_view);
            scrollview = (HorizontalScrollView)parentView.FindViewById(Resource.Id.scrollView);
            innerLayout = (LinearLayout)parentView.FindViewById(Resource.Id.inner_layout);

            // Each header button sorts by its label's text at click time, so it follows whatever
            // UpdateWithItem last wrote into that label.
            position1Button.Click += (a, b) =>
            {
                this.sortBy(position1Label.Text);
            };

            position2Button.Click += (a, b) =>
            {
                this.sortBy(position2Label.Text);
            };

            position3Button.Click += (a, b) =>
            {
                this.sortBy(position3Label.Text);
            };

            position4Button.Click += (a, b) =>
            {
                this.sortBy(position4Label.Text);
            };

            position5Button.Click += (a, b) =>
            {
                this.sortBy(position5Label.Text);
            };

            swipeLayout = (LinearLayout)parentView.FindViewById(Resource.Id.swipeLayout);

            // Toggles the expanded flag for this row and rebinds right away, using the adapter's
            // model at listPosition so height, arrow and third row update.
            swipeLayout.Click += (a, b) =>
            {
                if (isOpening == true)
                {
                    return;
                }

                if (this.listAdapter.SectionExpanded[this.listPosition] == true)
                {
                    this.listAdapter.SectionExpanded[this.listPosition] = false;
                }
                else
                {
                    this.listAdapter.SectionExpanded[this.listPosition] = true;
                }

                UpdateWithItem(this.listAdapter.ModelObjects[this.listPosition]);
            };

            // Builds a path of the form defaultType/type/ProfileSlug from two string resources and
            // opens it in the web view activity; a null resource string becomes an empty segment
            // in the interpolated text.
            playerName.Click += (a, b) =>
            {
                var projection = (ILegacyProjection)this.thisProjection;

                var defaultType = this.listAdapter.activity.ApplicationContext?.Resources?.GetString(Resource.String.app_player_type_default);
                var type = this.listAdapter.activity.ApplicationContext?.Resources?.GetString(Resource.String.app_player_type_player);

                var url = $"{defaultType}/{type}/{projection.ProfileSlug}";

                if (url != null)
                {
                    this.listAdapter.listActivity.StartWebViewActivity(url);
                }
            };

            // PrepareForReuse comes last because it writes to the text views found above.
            this.CellLayout.SetBackgroundColor(Color.White);
            this.PrepareForReuse();
        }

        /// <summary>
        /// Delegates to the adapter, which holds the ordering state and the model list.
        /// </summary>
        public void sortBy(string sortString)
        {
            this.listAdapter.sortBy(sortString);
        }

        /// <summary>
        /// Maps a percentile to a tint with strict comparisons: 0.8 gives blue, exactly 0.75 gives
        /// green, 0.5 gives yellow, and 0.25 or less gives red.
        /// </summary>
        public void setViewColor(LinearLayout view, float percent)
        {
            if (percent > 0.75)
            {
                view.SetBackgroundColor(this.blue);
            }
            else if (percent > 0.5)
            {
                view.SetBackgroundColor(this.green);
            }
            else if (percent > 0.25)
            {
                view.SetBackgroundColor(this.yellow);
            }
            else
            {
                view.SetBackgroundColor(this.red);
            }
        }

        /// <summary>
        /// Buckets myNum by quarters of range below high, using strict comparisons. Example: high
        /// 20 and range 8 give bounds 18, 16 and 14, so 19 returns 1, 17 returns 0.75, 15 returns
        /// 0.5, and 14 returns 0. With range 0 every bound equals high, so only values above high
        /// return 1.
        /// </summary>
        public float getPercentile(float high, float range, float myNum)
        {
            var lowBound = high - (range * 0.25f);
            var midBound = high - (range * 0.5f);
            var topBound = high - (range * 0.75f);
            if (myNum > lowBound)
            {
                return 1;
            }
            else if (myNum > midBound)
            {
                return 0.75f;
            }
            else if (myNum > topBound)
            {
                return 0.5f;
            }
            else
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// Looks up the column name at stat_position in currentOrder when sorted is true, otherwise
        /// in defaultOrder, and returns that column's value for the model as display text. The N/A,
        /// deviation and Stat branches also clear the given view's background; the other numeric
        /// branches leave it unchanged.
        /// </summary>
        private string getValueForPosition(int stat_position, ILegacyProjection model, ViewGroup view, bool sorted)
        {
            var highestPtPerSalary = this.listAdapter.highestPtPerSalary;
            var highestFloor = this.listAdapter.highestFloor;
            var highestCeiling = this.listAdapter.highestCeiling;
            var highestDeviation = this.listAdapter.highestDeviation;
            var highestProjPoints = this.listAdapter.highestProjPoints;

            var floorRange = this.listAdapter.floorRange;
            var ceilingRange = this.listAdapter.ceilingRange;
            var deviationRange = this.listAdapter.deviationRange;
            var projPointsRange = this.listAdapter.projPointsRange;
            var ptsPerSalaryRange = this.listAdapter.ptsPerSalaryRange;

            var typestr = "";
            if (sorted == true)
            {
                // stat_position must be a valid index into the chosen order list.
                typestr = this.listAdapter.currentOrder[stat_position];
            }
            else
            {
                typestr = this.listAdapter.defaultOrder[stat_position];
            }

            // Falls back to site id 2 when there is no manager or preferred site; the id selects
            // per-site values below.
            var siteId = DataManager.Manager?.PreferredSite?.Id ?? 2;
            if (typestr.Equals(this.floorString))
            {
                // A model with no floor shows "N/A" on a transparent background.
                if (model.floor != null)
                {
                    var floor = model.getFloor(DataManager.Manager.PreferredSite.Id);
                    var curValue = (float)floor.Value;
                    var pct = this.getPercentile((float)highestFloor, (float)floorRange, curValue);
                    // Two-decimal formatting, so 7.5 displays as "7.50".
                    return curValue.ToString("0.00");
                }
                else
                {
                    view.SetBackgroundColor(Color.Transparent);
                    return "N/A";
                }
            }
            else if (typestr.Equals(this.ceilingString))
            {
                if (model.ceiling != null)
                {
                    var ceiling = model.getCeiling(DataManager.Manager.PreferredSite.Id);
                    var curValue = (float)ceiling.Value;
                    var pct = this.getPercentile((float)highestCeiling, (float)ceilingRange, curValue);
                    return curValue.ToString("0.00");
                }
                else
                {
                    view.SetBackgroundColor(Color.Transparent);
                    return "N/A";
                }
            }
            else if (typestr.Equals(this.projPtsString))
            {
                // fpts is keyed by the site id as a string; if the key is missing, TryGetValue
                // leaves curValue at 0 and the cell shows "0.00".
                double curValue = 0.0;
                model.fpts.TryGetValue(siteId.ToString(), out curValue);
                var pct = this.getPercentile(highestProjPoints, projPointsRange, (float)curValue);
                return curValue.ToString("0.00");
            }
            else if (typestr.Equals(this.deviationString))
            {
                // Deviation is always shown on a transparent background, whether or not a value
                // exists.
                if (model.deviationFloat != null)
                {
                    var curValue = (float)model.deviationFloat;
                    view.SetBackgroundColor(Color.Transparent);
                    return curValue.ToString("0.00");
                }
                else
                {
                    view.SetBackgroundColor(Color.Transparent);
                    return "N/A";
                }
            }
            else if (typestr.Equals(this.ptsPerSalaryString))
            {
                // The value for the preferred site, or for site 2 as fallback, formatted to two
                // decimals.
                var ptsPerSalary = model.getPtsPerSalary(siteId);
                var curValue = (float)ptsPerSalary;
                var pct = this.getPercentile(highestPtPerSalary, ptsPerSalaryRange, curValue);
                return ptsPerSalary.ToString("0.00");
            }
            else if (typestr.Equals(this.statString))
            {
                // Shows the raw value text of the stat the adapter is sorting by, at index
                // sortingStat in last_two_seasons.
                view.SetBackgroundColor(Color.Transparent);
                var curString = model.last_two_seasons[this.listAdapter.sortingStat].value;
                return curString;
            }

            // A column name matching none of the labels above shows "N/A".
            view.SetBackgroundColor(Color.Transparent);
            return "N/A";
        }

        /// <summary>
        /// Builds a new, unpooled tile for defaultOrder[position]. Its value comes from the
        /// unsorted lookup, and its transparent overlay button carries the column name in Tag, so a
        /// tap sorts by that column.
        /// </summary>
        private FrameLayout getView(int position, ILegacyProjection model)
        {
            var positionString = this.listAdapter.defaultOrder[position];

            FrameLayout newLayout = new FrameLayout(Application.Context);
            newLayout.LayoutParameters = myparams3;
            TextView labelTextView = new TextView(Application.Context);
            labelTextView.LayoutParameters = myparams;
            TextView valueTextView = new TextView(Application.Context);
            valueTextView.LayoutParameters = myparams2;

            Button my_button = new Button(Application.Context);
            my_button.LayoutParameters = myparams3;
            my_button.Tag = positionString;
            my_button.SetBackgroundColor(Color.Transparent);

            labelTextView.Text = positionString;
            labelTextView.TextAlignment = TextAlignment.Center;

            labelTextView.SetTextColor(Color.DarkGray);

            valueTextView.Text = this.getValueForPosition(position, model, newLayout, false);
            valueTextView.TextAlignment = TextAlignment.Center;

            valueTextView.SetTextColor(Color.DarkGray);

            my_button.Click += (sender, e) =>
            {
                this.sortBy((string)my_button.Tag);
            };

            newLayout.AddView(labelTextView);
            newLayout.AddView(valueTextView);
            newLayout.AddView(my_button);

            return newLayout;
        }

        /// <summary>
        /// Binds a projection to the row: sets the expanded or collapsed height, rebuilds the
        /// scrolled tile strip, fills the header text and the first sortable column, and registers
        /// this holder in cellArray. A null model only clears the text.
        /// </summary>
        public override void UpdateWithItem(ILegacyProjection model)
        {
            base.UpdateWithItem(model);

            this.thisProjection = model;

            var highestPtPerSalary = this.listAdapter.highestPtPerSalary;
            var highestFloor = this.listAdapter.highestFloor;
            var highestCeiling = this.listAdapter.highestCeiling;
            var highestDeviation = this.listAdapter.highestDeviation;
            var highestProjPoints = this.listAdapter.highestProjPoints;

            var floorRange = this.listAdapter.floorRange;
            var ceilingRange = this.listAdapter.ceilingRange;
            var deviationRange = this.listAdapter.deviationRange;
            var projPointsRange = this.listAdapter.projPointsRange;
            var ptsPerSalaryRange = this.listAdapter.ptsPerSalaryRange;

            var siteId = DataManager.Manager?.PreferredSite?.Id ?? 2;

            if (model != null)
            {
                var h = Application.Context.Resources.DisplayMetrics.Density;
                // Collapsed height is 75dp and expanded height is twice that; at density 2.0 this
                // is 150 or 300 pixels.
                var pixels = (int)(75 * h + 0.5f);

                // A root view without layout params gets list-style params here so Height can be
                // assigned below.
                if (this.CellLayout.LayoutParameters == null)
                {
                    this.CellLayout.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                }

                // The bottom section is hidden in both states; expanding only reveals the third
                // row and flips the arrow icon.
                if (this.listAdapter.SectionExpanded[this.listPosition] == false)
                {
                    this.CellLayout.LayoutParameters.Height = pixels;

                    this.bottomSection.SetVisibility(ViewStates.Gone);
                    this.thirdRowSection.SetVisibility(ViewStates.Gone);

                    arrow.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.ic_expand_more_black_24dp));
                }
                else
                {
                    arrow.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.ic_expand_less_black_24dp));
                    this.CellLayout.LayoutParameters.Height = pixels * 2;

                    this.bottomSection.SetVisibility(ViewStates.Gone);
                    this.thirdRowSection.SetVisibility(ViewStates.Visible);
                }

                // Emptying the strip first stops a rebind from appending a second set of tiles.
                if (this.innerLayout.ChildCount > 0)
                {
                    this.innerLayout.RemoveAllViews();
                }

                int test = 0;
                // Four fixed tiles come from defaultOrder indices 0 to 3, so that list needs at
                // least four entries; tiles 1 and 2 are added only when the preferred sport id is
                // 3.
                var singleProjectionLayout = this.getView(0, model);
                var obpProjectionLayout = this.getView(1, model);
                var slgProjectionLayout = this.getView(2, model);
                var projectionLayout = this.getView(3, model);

                this.innerLayout.AddView(singleProjectionLayout);
                if (DataManager.Manager.PreferredSport.Id == 3)
                {
                    this.innerLayout.AddView(obpProjectionLayout);
                    this.innerLayout.AddView(slgProjectionLayout);
                }

                this.innerLayout.AddView(projectionLayout);

                // Visits stats up to the smaller of their count and MAX_STATS; a filtered stat is
                // skipped but still uses up its index, so pool slot i always matches stat i.
                for (var i = 0; i < model.last_two_seasons.Count && i < MAX_STATS; i++)
                {
                    Stat stat = model.last_two_seasons[i];
                    var my_button = list_button[i];
                    // The handler reads this Tag back as the stat's index in last_two_seasons and
                    // stores it as the adapter's sortingStat.
                    my_button.Tag = i;

                    test++;

                    // Stats whose names are in the activity's statsFilter get no tile.
                    if (this.listAdapter != null && this.listAdapter.listActivity != null &&
                        this.listAdapter.listActivity.statsFilter.Contains((string)stat.name))
                    {
                        continue;
                    }

                    var newLayout = list_view[i];

                    var nameLabel = list_name[i];

                    var valueLabel = list_value[i];

                    // Records the tapped stat's name, then sets sortingPosition to the number of
                    // unfiltered stats before it. Example: stats A, B and C with B filtered;
                    // tapping C counts A, skips B and stops at C, giving 1.
                    EventHandler handler = (sender, e) =>
                    {
                        this.listAdapter.listActivity.sortingStatName = stat.name;
                        this.listAdapter.listActivity.sortingPosition = 0;
                        for (int j = 0; j < model.last_two_seasons.Count; j++)
                        {
                            var tmpStat = (IStat)model.last_two_seasons[j];

                            if (this.listAdapter.listActivity.statsFilter.Contains(tmpStat.name))
                            {
                                continue;
                            }
                            else if (tmpStat.name.Equals(stat.name))
                            {
                                break;
                            }
                            else
                            {
                                this.listAdapter.listActivity.sortingPosition++;
                            }
                        }
                        this.listAdapter.sortingStat = (int)my_button.Tag;
                        this.sortBy("Stat");
                    };

                    // Swaps the button's previous handler for the new one, so each pooled button
                    // keeps exactly one click handler.
                    EventHandler oldHandler;
                    if (statButtonHandlers.TryGetValue(my_button, out oldHandler))
                    {
                        my_button.Click -= oldHandler;
                    }
                    statButtonHandlers[my_button] = handler;
                    my_button.Click += handler;

                    nameLabel.Text = stat.name;
                    valueLabel.Text = stat.value;

                    // Pooled views can still be attached from the previous bind, and Android
                    // throws when adding a view that already has a parent, so each one is detached
                    // before being added again.
                    if (nameLabel.Parent != null)
                    {
                        ((ViewGroup)nameLabel.Parent).RemoveView(nameLabel);
                    }
                    if (valueLabel.Parent != null)
                    {
                        ((ViewGroup)valueLabel.Parent).RemoveView(valueLabel);
                    }
                    if (newLayout.Parent != null)
                    {
                        ((ViewGroup)newLayout.Parent).RemoveView(newLayout);
                    }
                    if (my_button.Parent != null)
                    {
                        ((ViewGroup)my_button.Parent).RemoveView(my_button);
                    }

                    newLayout.AddView(nameLabel);
                    newLayout.AddView(valueLabel);
                    newLayout.AddView(my_button);

                    this.innerLayout.AddView(newLayout);
                }

                // Requests a new layout pass so the height change and new tiles take effect.
                this.CellLayout.RequestLayout();

                // Opponent text depends on which side the player's team is: if team_id matches the
                // home team it reads "vs " plus the away hashtag, otherwise "@" plus the home
                // hashtag. For sport id 6 it is empty.
                var team_away = model.schedule.team_away;
                var team_home = model.schedule.team_home;

                var team_id = Convert.ToInt64(model.player.team_id);

                var opp_hashtag = "";
                var player_hashtag = "";

                if (DataManager.Manager.PreferredSport.Id == 6)
                {
                    opp_hashtag = "";
                }
                else if (team_id == team_home.id)
                {
                    opp_hashtag = "vs " + team_away.hashtag;
                    player_hashtag = team_home.hashtag;
                }
                else
                {
                    opp_hashtag = "@" + team_home.hashtag;
                    player_hashtag = team_away.hashtag;
                }

                playerName.Text = model.player.first_name + " " + model.player.last_name;

                // For sport id 6 the position text omits the team hashtag suffix.
                if (DataManager.Manager.PreferredSport.Id == 6)
                {
                    position.Text = model.schedule.GetPositionString((long)siteId);
                }
                else
                {
                    position.Text = model.schedule.GetPositionString((long)siteId) + " (" + player_hashtag + ")";
                }
                salary.Text = model.schedule.GetSalaryString(siteId);
                opponent.Text = opp_hashtag;

                // The first column uses the sorted order, so it shows whichever column is
                // currently sorted; when that column is Stat, its label shows the chosen stat's
                // name.
                position1Value.Text = this.getValueForPosition(0, model, position1View, true);

                if (listAdapter.currentOrder[0].Equals(this.statString))
                {
                    position1Label.Text = model.last_two_seasons[this.listAdapter.sortingStat].name;
                }
                else
                {
                    position1Label.Text = listAdapter.currentOrder[0];
                }

                this.CellLayout.SetBackgroundColor(Color.White);

                // Records this holder as the one bound at listPosition.
                this.listAdapter.cellArray[this.listPosition] = this;
            }
            else
            {
                this.PrepareForReuse();
            }
        }

        /// <summary>
        /// Moves the view to the rectangle's top-left and sets its minimum size from the rectangle.
        /// Each edge is cast to int before subtracting, so Left 10.7 and Right 50.2 give a width of
        /// 50 - 10 = 40.
        /// </summary>
        public void setPosition(View myView, RectF myPosition)
        {
            myView.SetX(myPosition.Left);
            myView.SetY(myPosition.Top);

            myView.SetMinimumWidth((int)myPosition.Right - (int)myPosition.Left);
            myView.SetMinimumHeight((int)myPosition.Bottom - (int)myPosition.Top);
        }

        /// <summary>
        /// Blanks the header text and the five column labels and values; pooled tiles and
        /// background colors are left as they are.
        /// </summary>
        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
            playerName.Text = "";
            position.Text = "";
            salary.Text = "";
            opponent.Text = "";
            position1Value.Text = "";
            position1Label.Text = "";
            position2Value.Text = "";
            position2Label.Text = "";
            position3Value.Text = "";
            position3Label.Text = "";
            position4Value.Text = "";
            position4Label.Text = "";
            position5Value.Text = "";
            position5Label.Text = "";
        }
    }
}
