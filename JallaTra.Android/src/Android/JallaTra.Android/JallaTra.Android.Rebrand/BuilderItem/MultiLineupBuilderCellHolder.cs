/*
 * Binds one row of a lineup-builder list to a projection model. SetSubviewsFromParentView looks up
 * the child views once and wires the tap handlers, then UpdateWithItem fills the row each time it
 * is given a model, so the first must run before the second. Much of the row's state lives in the
 * adapter: a per-position expansion flag, the default and current column orders, the selected stat
 * index and the cell array this holder stores itself in. Taps on column buttons and stat tiles
 * pass a column name to the adapter's sortBy, and a tap on the swipe row flips the expansion flag
 * and rebinds the row.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Widget;
using JallaTra.Core.Models;
using Android.Views;
using AndroidX.Core.Content;
using Color = Android.Graphics.Color;
using JallaTra.Core.Data;

namespace JallaTra.Android
{


    /// <summary>
    /// An instance is rebound by calling UpdateWithItem with another model; PrepareForReuse blanks
    /// its text views, and UpdateWithItem falls back to it when the model is null.
    /// </summary>
    public class MultiLineupBuilderCellHolder : BaseModelListCellHolder<ILegacyProjection>
    {
        public FrameLayout CellLayout { get; set; }

        //Stuff on the Main Row
        TextView playerName { get; set; }
        TextView position { get; set; }
        TextView salary { get; set; }
        TextView opponent { get; set; }

        /// <summary>
        /// Five label/value slots. UpdateWithItem fills only slot 1, with the column that is first
        /// in the adapter's current order, while PrepareForReuse blanks all five.
        /// </summary>
        TextView position1Label { get; set; }
        TextView position1Value { get; set; }

        TextView position2Label { get; set; }
        TextView position2Value { get; set; }

        TextView position3Label { get; set; }
        TextView position3Value { get; set; }

        TextView position4Label { get; set; }
        TextView position4Value { get; set; }

        TextView position5Label { get; set; }
        TextView position5Value { get; set; }

        /// <summary>
        /// Slot containers, passed to getValueForPosition as the view whose background it may
        /// clear.
        /// </summary>
        LinearLayout position1View { get; set; }

        LinearLayout position2View { get; set; }

        LinearLayout position3View { get; set; }

        LinearLayout position4View { get; set; }

        LinearLayout position5View { get; set; }

        /// <summary>
        /// Tapping this row toggles the expanded state for listPosition.
        /// </summary>
        LinearLayout swipeLayout { get; set; }

        /// <summary>
        /// Each button sorts by the text its paired label holds at the moment it is tapped.
        /// </summary>
        Button position1Button { get; set; }
        Button position2Button { get; set; }
        Button position3Button { get; set; }
        Button position4Button { get; set; }
        Button position5Button { get; set; }

        /// <summary>
        /// Shows a down arrow while the row is collapsed and an up arrow while it is expanded.
        /// </summary>
        public ImageView arrow { get; set; }

        public LinearLayout topSection { get; set; }

        public LinearLayout bottomSection { get; set; }

        //Expanded/Sliding Section
        public LinearLayout thirdRowSection { get; set; }

        public HorizontalScrollView scrollview { get; set; }

        /// <summary>
        /// Holds the stat tiles, which are removed and rebuilt on every UpdateWithItem.
        /// </summary>
        public LinearLayout innerLayout { get; set; }

        private bool isLocked = false;

        private bool isExcluded = false;


        /// <summary>
        /// Must be set before UpdateWithItem runs or any handler fires. It supplies expansion
        /// flags, column orders, column maxima and spans, and the sort entry point.
        /// </summary>
        public MultiLineupBuilderListAdapter listAdapter { get; set; }

        /// <summary>
        /// Index into the adapter's SectionExpanded, ModelObjects and cellArray, so it must be
        /// within range for all three.
        /// </summary>
        public int listPosition { get; set; }

        /// <summary>
        /// While true, taps on the swipe row are ignored.
        /// </summary>
        private bool isOpening = false;

        /// <summary>
        /// The model from the most recent UpdateWithItem, read by the player-name tap handler.
        /// </summary>
        private ILegacyProjection thisProjection;

        /// <summary>
        /// Background tiers that setViewColor picks from a percent value, from highest (blue) to
        /// lowest (red).
        /// </summary>
        public Color blue = Color.Argb(255, 153, 194, 255);
        public Color green = Color.Argb(255, 184, 255, 184);
        public Color yellow = Color.Argb(255, 255, 255, 178);
        public Color red = Color.Argb(255, 255, 178, 178);

        /// <summary>
        /// Column names compared with Equals against entries of the adapter's default and current
        /// orders, so they must match those entries exactly, case included.
        /// </summary>
        private string floorString = "Floor";
        private string ceilingString = "Ceiling";
        private string ptsPerSalaryString = "Pt/$/K";
        private string projPtsString = "Proj. Pts";
        private string deviationString = "Deviation";

        /// <summary>
        /// The same literal is passed to sortBy when a stat tile is tapped.
        /// </summary>
        private string statString = "Stat";

        public List<FrameLayout> statViewList = new List<FrameLayout>();

        /// <summary>
        /// Each direct cast throws if the view found is of another type. A missing id yields null,
        /// and the first later call on that field throws.
        /// </summary>
        public override void SetSubviewsFromParentView(View parentView)
        {
            // The base setup runs before this holder's own lookups and handlers.
            base.SetSubviewsFromParentView(parentView);
            //Find All Views
            CellLayout = (FrameLayout) parentView.FindViewById(Resource.Id.CellLayout);

            playerName = (TextView) parentView.FindViewById(Resource.Id.PlayerName);
            position = (TextView) parentView.FindViewById(Resource.Id.Position);
            salary = (TextView) parentView.FindViewById(Resource.Id.Salary);
            opponent = (TextView) parentView.FindViewById(Resource.Id.Opponent);

            position1Value = (TextView) parentView.FindViewById(Resource.Id.Position1Value);
            position1Label = (TextView) parentView.FindViewById(Resource.Id.Position1Text);

            position2Value = (TextView) parentView.FindViewById(Resource.Id.Position2Value);
            position2Label = (TextView) parentView.FindViewById(Resource.Id.Position2Text);


            position3Value = (TextView) parentView.FindViewById(Resource.Id.Position3Value);
            position3Label = (TextView) parentView.FindViewById(Resource.Id.Position3Text);


            position4Value = (TextView) parentView.FindViewById(Resource.Id.Position4Value);
            position4Label = (TextView) parentView.FindViewById(Resource.Id.Position4Text);


            position5Value = (TextView) parentView.FindViewById(Resource.Id.Position5Value);
            position5Label = (TextView) parentView.FindViewById(Resource.Id.Position5Text);

            arrow = (ImageView) parentView.FindViewById(Resource.Id.Arrow);

            // Text colours are set once here rather than on every bind, because they do not depend
            // on the model.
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


            position1View = (LinearLayout) parentView.FindViewById(Resource.Id.Position1View);
            position2View = (LinearLayout) parentView.FindViewById(Resource.Id.Position2View);
            position3View = (LinearLayout) parentView.FindViewById(Resource.Id.Position3View);
            position4View = (LinearLayout) parentView.FindViewById(Resource.Id.Position4View);
            position5View = (LinearLayout) parentView.FindViewById(Resource.Id.Position5View);

            position1Button = (Button) parentView.FindViewById(Resource.Id.Position1Button);
            position2Button = (Button) parentView.FindViewById(Resource.Id.Position2Button);
            position3Button = (Button) parentView.FindViewById(Resource.Id.Position3Button);
            position4Button = (Button) parentView.FindViewById(Resource.Id.Position4Button);
            position5Button = (Button) parentView.FindViewById(Resource.Id.Position5Button);

            topSection = (LinearLayout) parentView.FindViewById(Resource.Id.TopSection);
            bottomSection = (LinearLayout) parentView.FindViewById(Resource.Id.BottomSection);

            thirdRowSection = (LinearLayout) parentView.FindViewById(Resource.Id.ThirdRowSection);

            scrollview = (HorizontalScrollView) parentView.FindViewById(Resource.Id.ScrollView);

            innerLayout = (LinearLayout) parentView.FindViewById(Resource.Id.InnerLayout);

            // Each lambda reads the label's Text when tapped, not when attached, so the sort key
            // follows whatever UpdateWithItem last wrote there.
            position1Button.Click += (a, b) => { sortBy(position1Label.Text); };
            position2Button.Click += (a, b) => { sortBy(position2Label.Text); };
            position3Button.Click += (a, b) => { sortBy(position3Label.Text); };
            position4Button.Click += (a, b) => { sortBy(position4Label.Text); };
            position5Button.Click += (a, b) => { sortBy(position5Label.Text); };

            swipeLayout = (LinearLayout) parentView.FindViewById(Resource.Id.SwipeLayout);

            // Flips the flag and rebinds. For example, if SectionExpanded[4] is false, a tap sets
            // it to true and rebinds ModelObjects[4], so the row grows to twice its height and
            // shows the third row.
            swipeLayout.Click += (a, b) =>
            {
                if (isOpening)
                {
                    return;
                }

                if (listAdapter.SectionExpanded[listPosition])
                {
                    listAdapter.SectionExpanded[listPosition] = false;
                }
                else
                {
                    listAdapter.SectionExpanded[listPosition] = true;
                }

                // The rebind uses the adapter's model at this position, not thisProjection, so it
                // reflects the adapter's current list.
                UpdateWithItem(listAdapter.ModelObjects[listPosition]);
            };

            // Builds a profile URL from two string resources and the bound model's profile slug,
            // joined with slashes: resources "A" and "B" with slug "x" give "A/B/x". If the
            // context or resources are null, the interpolation inserts empty text.
            playerName.Click += (a, b) =>
            {
                ILegacyProjection projection = (ILegacyProjection) thisProjection;
                var GRStringObject = listAdapter.activity.ApplicationContext?.Resources?.GetString(Resource.String.gr_url);
                var slugString = listAdapter.activity.ApplicationContext?.Resources?.GetString(Resource.String.profile_url);
                var final_url = $@"{GRStringObject}/{slugString}/{projection.ProfileSlug}";
                if (final_url != null)
                {
                    // The URL is opened through the adapter's list activity.
                    listAdapter.listActivity.StartWebViewActivity(final_url);
                }
            };

            CellLayout.SetBackgroundColor(Color.White);

            // Blanks all text, so a newly set-up row shows nothing until it is bound.
            PrepareForReuse();
        }

        /// <summary>
        /// Ordering is owned by the adapter; this only forwards the column name.
        /// </summary>
        public void sortBy(string sortString)
        {
            listAdapter.sortBy(sortString);
        }


        /// <summary>
        /// Comparisons are strict, so a value exactly on a boundary falls to the lower tier: 1
        /// gives blue, 0.75 gives green, 0.5 gives yellow, and 0.25 or below gives red.
        /// </summary>
        public void setViewColor(LinearLayout view, float percent)
        {
            if (percent > .75)
            {
                view.SetBackgroundColor(blue);
            }
            else if (percent > .5)
            {
                view.SetBackgroundColor(green);
            }
            else if (percent > .25)
            {
                view.SetBackgroundColor(yellow);
            }
            else
            {
                view.SetBackgroundColor(red);
            }
        }

        /// <summary>
        /// Places myNum in quarter bands measured down from high. With high 20 and range 10 the
        /// cutoffs are 17.5, 15 and 12.5, so 18 gives 1, 16 gives 0.75, 13 gives 0.5, and 12.5 or
        /// less gives 0. A range of 0 puts all cutoffs at high, so only values above high give 1.
        /// Results are only ever 1, 0.75, 0.5 or 0.
        /// </summary>
        public float getPercentile(float high, float range, float myNum)
        {
            var high75 = high - (range * 0.25f);
            var high50 = high - (range * 0.5f);
            var high25 = high - (range * 0.75f);

            if (myNum > high75)
            {
                return 1;
            }

            if (myNum > high50)
            {
                return .75f;
            }

            if (myNum > high25)
            {
                return .5f;
            }

            return 0;
        }

        /// <summary>
        /// Maps a column index to a column name, taken from the current order when sorted is true
        /// and the default order otherwise. It then returns that model value as text with two
        /// decimals, or "N/A" when the value is absent. Several branches also clear the given
        /// view's background. stat_position must be a valid index in the chosen order.
        /// </summary>
        private string getValueForPosition(
            int stat_position, ILegacyProjection model, ViewGroup view, bool sorted)
        {
            // Column maxima and spans read from the adapter, used as the inputs to getPercentile.
            var highestPtPerSalary = (float) listAdapter.highestPtPerSalary;
            var highestFloor = listAdapter.highestFloor;
            var highestCeiling = listAdapter.highestCeiling;
            var highestDeviation = listAdapter.highestDeviation;
            var highestProjPoints = (float) listAdapter.highestProjPoints;

            var floorRange = listAdapter.floorRange;
            var ceilingRange = listAdapter.ceilingRange;
            var deviationRange = listAdapter.deviationRange;
            var projPointsRange = (float) listAdapter.projPointsRange;
            var ptsPerSalaryRange = (float) listAdapter.ptsPerSalaryRange;


            var position_string = "";

            if (sorted)
            {
                position_string = listAdapter.currentOrder[stat_position];
            }
            else
            {
                position_string = listAdapter.defaultOrder[stat_position];
            }
            
            // Site id of the preferred site, or 2 when the manager or its preferred site is null.
            var site_id = DataManager.Manager?.PreferredSite?.Id ?? 2;

 
            if (position_string.Equals(floorString))
            {
                // When the model has no floor, the slot's background is cleared and "N/A" is
                // shown.
                if (model.floor != null)
                {
                    var floor_value = (float) model.getFloor(DataManager.Manager.PreferredSite.Id).Value;
                    var percentile = getPercentile((float) highestFloor, (float) floorRange, floor_value);
                    // "0.00" always gives two decimals: 7 becomes "7.00" and 12.3 becomes "12.30".
                    return floor_value.ToString("0.00");
                }
                else
                {
                    view.SetBackgroundColor(Color.Transparent);
                    return "N/A";
                }
            }
            else if (position_string.Equals(ceilingString))
            {
                if (model.ceiling != null)
                {
                    var ceiling_value = (float) model.getCeiling(DataManager.Manager.PreferredSite.Id).Value;
                    var percentile = getPercentile((float) highestCeiling, (float) ceilingRange, ceiling_value);
                    return ceiling_value.ToString("0.00");
                }
                else
                {
                    view.SetBackgroundColor(Color.Transparent);
                    return "N/A";
                }
            }
            else if (position_string.Equals(projPtsString))
            {
                // Projected points are keyed by site id as a string. If the key is missing,
                // TryGetValue leaves fpts at 0, so the slot shows "0.00" rather than "N/A".
                var fpts = 0.0;
                model.fpts.TryGetValue(site_id.ToString(), out fpts);
                
                var percentile = getPercentile((float) highestProjPoints, (float) projPointsRange, (float) fpts);

                return fpts.ToString("0.00");
            }
            else if (position_string.Equals(deviationString))
            {
                // Deviation is shown without any tier colour, with the background cleared in both
                // branches.
                if (model.deviationFloat != null)
                {
                    view.SetBackgroundColor(Color.Transparent);
                    return model.deviationFloat.Value.ToString("0.00");
                }
                else
                {
                    view.SetBackgroundColor(Color.Transparent);
                    return "N/A";
                }
            }
            else if (position_string.Equals(ptsPerSalaryString))
            {
                // Points per salary come from the model for the resolved site id and are formatted
                // like the other numeric columns.
                var ptsPerSalary = model.getPtsPerSalary(site_id);
                var percentile = getPercentile(highestPtPerSalary, (float) ptsPerSalaryRange ,(float) ptsPerSalary);

                return ptsPerSalary.ToString("0.00");
            }
            else if (position_string.Equals(statString))
            {
                // Shows the value of the season stat at the adapter's sortingStat index. That
                // index must lie within last_two_seasons.
                view.SetBackgroundColor(Color.Transparent);
                return model.last_two_seasons[listAdapter.sortingStat].value;
            }
            else
            {
                // Any column name not matched above clears the background and shows "N/A".
                view.SetBackgroundColor(Color.Transparent);
                return "N/A";
            }

        }

        /// <summary>
        /// Builds one stat tile: a FrameLayout with the label 12dp from the top, the value 37dp
        /// from the top, and a transparent button over both. The tile is screen width / 4.5 wide
        /// and 75dp tall. At density 2.0 and 1080px width that gives a 240x150px tile with margins
        /// of 24px and 74px.
        /// </summary>
        FrameLayout getView(int position, ILegacyProjection model)
        {
            float ViewDensity = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;

            var text_margin_param = new FrameLayout.LayoutParams(
                LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);

            var value_margin_param = new FrameLayout.LayoutParams(
                LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);

            var frame_param = new FrameLayout.LayoutParams(
                LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);

            var screenWidth = global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;
            // Adding 0.5 before truncating rounds dp to pixels: 75 * 2.0 + 0.5 = 150.5, which
            // truncates to 150.
            var screenHeight = (int) (75 * ViewDensity + 0.5f);

            // The label comes from the default order, and the value is looked up with sorted
            // false, so both refer to the same column.
            var stat_string = listAdapter.defaultOrder[position];

            frame_param.Width = (int) (screenWidth / 4.5);
            frame_param.Height = screenHeight;

            text_margin_param.TopMargin = (int) (12 * ViewDensity + 0.5f);
            value_margin_param.TopMargin = (int) (37 * ViewDensity + 0.5f);

            text_margin_param.Gravity = GravityFlags.CenterHorizontal;
            value_margin_param.Gravity = GravityFlags.CenterHorizontal;

            FrameLayout theView = new FrameLayout(global::Android.App.Application.Context);
            TextView label = new TextView(global::Android.App.Application.Context);
            TextView value = new TextView(global::Android.App.Application.Context);

            // frame_param is one shared object, so the tile and its button get the same size and
            // the button covers the tile.
            theView.LayoutParameters = frame_param;
            label.LayoutParameters = text_margin_param;
            value.LayoutParameters = value_margin_param;

            Button my_button = new Button(global::Android.App.Application.Context);
            my_button.LayoutParameters = frame_param;
            // The tag holds the column name that the click handler reads back as the sort key.
            my_button.Tag = stat_string;
            my_button.SetBackgroundColor(Color.Transparent);


            label.Text = stat_string;
            label.TextAlignment = global::Android.Views.TextAlignment.Center;
            label.SetTextColor(Color.DarkGray);

            value.Text = getValueForPosition(position, model, theView, false);
            value.TextAlignment = global::Android.Views.TextAlignment.Center;
            value.SetTextColor(Color.DarkGray);

            my_button.Click +=
                (object sender, EventArgs e) => { sortBy((string) my_button.Tag); };

            // Views are added in this order so the button is drawn last, sits on top in the
            // FrameLayout, and receives the taps.
            theView.AddView(label);
            theView.AddView(value);
            theView.AddView(my_button);

            return theView;
        }

        /// <summary>
        /// Sets the row height from the expansion flag, rebuilds the stat tiles, fills the main-row
        /// text and slot 1, then stores this holder in the adapter's cellArray at listPosition.
        /// </summary>
        public override void UpdateWithItem(ILegacyProjection model)
        {
            base.UpdateWithItem(model);
            thisProjection = model;
            var highestPtPerSalary = (float) listAdapter.highestPtPerSalary;
            var highestFloor = listAdapter.highestFloor;
            var highestCeiling = listAdapter.highestCeiling;
            var highestDeviation = listAdapter.highestDeviation;
            var highestProjPoints = (float) listAdapter.highestProjPoints;

            var floorRange = listAdapter.floorRange;
            var ceilingRange = listAdapter.ceilingRange;
            var deviationRange = listAdapter.deviationRange;
            var projPointsRange = (float) listAdapter.projPointsRange;
            var ptsPerSalaryRange = (float) listAdapter.ptsPerSalaryRange;
            
            var site_id = DataManager.Manager?.PreferredSite?.Id ?? 2;

            if (model != null)
            {
                float ViewDensity =
                    global::Android.App.Application.Context.Resources.DisplayMetrics.Density;

                var screenHeight = (int) (75 * ViewDensity + 0.5f);

                //Default Height Expanded
                if (CellLayout.LayoutParameters == null)
                {
                    CellLayout.LayoutParameters =
                        new AbsListView.LayoutParams(
                            ViewGroup.LayoutParams.MatchParent,
                            ViewGroup.LayoutParams.WrapContent);
                }

                // A collapsed row is 75dp tall with a down arrow. An expanded row is 150dp and
                // shows the third row, while the bottom section stays hidden in both states.
                if (listAdapter.SectionExpanded[listPosition] == false)
                {
                    CellLayout.LayoutParameters.Height = screenHeight;
                    bottomSection.SetVisibility(ViewStates.Gone);
                    thirdRowSection.SetVisibility(ViewStates.Gone);
                    arrow.SetImageDrawable(ContextCompat.GetDrawable(
                        global::Android.App.Application.Context,
                        Resource.Drawable.ic_keyboard_arrow_down));
                }
                else
                {
                    arrow.SetImageDrawable(
                        ContextCompat.GetDrawable(
                            global::Android.App.Application.Context,
                            Resource.Drawable.ic_keyboard_arrow_up));

                    CellLayout.LayoutParameters.Height = screenHeight * 2;

                    bottomSection.SetVisibility(ViewStates.Gone);
                    thirdRowSection.SetVisibility(ViewStates.Visible);
                }

                // The holder is reused, so tiles from the previous bind are removed before new
                // ones are added.
                if (innerLayout.ChildCount > 0)
                {
                    innerLayout.RemoveAllViews();
                }

                var stat_num = 0;

                // Stat-tile parameters, using the same sizes and margins as getView.
                var text_margin_param = new FrameLayout.LayoutParams(
                    LinearLayout.LayoutParams.WrapContent,
                    LinearLayout.LayoutParams.WrapContent);

                var value_margin_param = new FrameLayout.LayoutParams(
                    LinearLayout.LayoutParams.WrapContent,
                    LinearLayout.LayoutParams.WrapContent);

                var frame_param = new FrameLayout.LayoutParams(
                    FrameLayout.LayoutParams.MatchParent,
                    FrameLayout.LayoutParams.MatchParent);

                var screenWidth = global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;
                screenHeight = (int) (75 * ViewDensity + 0.5f);

                frame_param.Width = (int) (screenWidth / 4.5);
                frame_param.Height = screenHeight;

                text_margin_param.TopMargin = (int) (12 * ViewDensity + 0.5f);
                value_margin_param.TopMargin = (int) (37 * ViewDensity + 0.5f);

                text_margin_param.Gravity = GravityFlags.CenterHorizontal;
                value_margin_param.Gravity = GravityFlags.CenterHorizontal;

                // Builds tiles for default-order columns 0 to 3, so the default order needs at
                // least four entries. When the preferred sport id is 3 all four are shown in
                // order; otherwise only columns 0 and 3 are shown.
                var firstStat = getView(0, model);
                var secondStat = getView(1, model);
                var thirdStat = getView(2, model);
                var fourthStat = getView(3, model);

                innerLayout.AddView(firstStat);

                if (DataManager.Manager.PreferredSport.Id == 3)
                {
                    innerLayout.AddView(secondStat);
                    innerLayout.AddView(thirdStat);
                }

                innerLayout.AddView(fourthStat);

                // Adds one tile for each last-two-seasons stat whose name is not in the activity's
                // statsFilter. The button tag stores the stat's index in the full, unfiltered
                // list.
                for (var num = 0; num < model.last_two_seasons.Count; num++)
                {
                    var stat = model.last_two_seasons[num];
                    Button my_button = new Button(global::Android.App.Application.Context);
                    my_button.LayoutParameters = frame_param;
                    my_button.Tag = num;
                    my_button.SetBackgroundColor(Color.Transparent);

                    stat_num++;

                    if (listAdapter.listActivity.statsFilter.Contains(stat.name) == false)
                    {
                        FrameLayout theView = new FrameLayout(global::Android.App.Application.Context);
                        TextView label = new TextView(global::Android.App.Application.Context);
                        TextView value = new TextView(global::Android.App.Application.Context);
                        theView.LayoutParameters = frame_param;
                        label.LayoutParameters = text_margin_param;
                        value.LayoutParameters = value_margin_param;

                        // stat and my_button are declared inside the loop body, so each handler
                        // captures its own stat. The handler counts the unfiltered stats before
                        // the tapped one to get sortingPosition. With stats [A,B,C,D] and B
                        // filtered out, tapping D counts A and C, so sortingPosition is 2.
                        my_button.Click += (object sender, EventArgs e) =>
                        {
                            listAdapter.listActivity.sortingStatName = stat.name;

                            listAdapter.listActivity.sortingPosition = 0;

                            for (var num2 = 0; num2 < model.last_two_seasons.Count; num2++)
                            {
                                var stat2 = model.last_two_seasons[num2];
                                if (listAdapter.listActivity.statsFilter.Contains(stat2.name) == false)
                                {
                                    if (stat2.name.Equals(stat.name))
                                    {
                                        break;
                                    }

                                    listAdapter.listActivity.sortingPosition++;
                                }
                            }

                            // sortingStat is the tapped stat's index in the full list (3 for D in
                            // that example), which is the index getValueForPosition uses for the
                            // Stat column. sortingPosition counts visible stats only.
                            listAdapter.sortingStat = (int) my_button.Tag;
                            sortBy("Stat");
                        };

                        label.Text = stat.name;
                        label.TextAlignment = global::Android.Views.TextAlignment.Center;
                        label.SetTextColor(Color.DarkGray);

                        value.Text = stat.value;
                        value.TextAlignment = global::Android.Views.TextAlignment.Center;
                        value.SetTextColor(Color.DarkGray);

                        theView.AddView(label);
                        theView.AddView(value);
                        theView.AddView(my_button);

                        innerLayout.AddView(theView);
                    }
                }

                // Requests a new layout after the height change and the rebuilt tiles.
                CellLayout.RequestLayout();

                var awayTeam = model.schedule.team_away;
                var homeTeam = model.schedule.team_home;
                var playerTeamId = Convert.ToInt64(model.player.team_id);

                var opponentString = "";
                var teamString = "";

                // When the preferred sport id is 6, no opponent is shown and the position has no
                // team suffix.
                if (DataManager.Manager.PreferredSport.Id == 6)
                {
                    opponentString = "";
                }
                else if (playerTeamId == homeTeam.id)
                {
                    // If the player's team id equals the home team id, the row reads "vs" plus the
                    // away hashtag and the team is home; otherwise it reads "@" plus the home
                    // hashtag and the team is away.
                    opponentString = "vs " + awayTeam.hashtag;
                    teamString = homeTeam.hashtag;
                }
                else
                {
                    opponentString = "@" + homeTeam.hashtag;
                    teamString = awayTeam.hashtag;
                }

                playerName.Text = model.player.first_name + " " + model.player.last_name;
            

                if (DataManager.Manager.PreferredSport.Id == 6)
                {
                    position.Text = model.schedule.GetPositionString(site_id);
                }
                else
                {
                    position.Text = model.schedule.GetPositionString(site_id) + " (" + teamString + ")";
                }

                salary.Text = model.schedule.GetSalaryString(site_id);
                opponent.Text = opponentString;

                // Slot 1 shows the first column of the current order, read with sorted true.
                position1Value.Text = getValueForPosition(0, model, position1View, true);

                // When that column is the Stat column, the label shows the name of the selected
                // season stat instead of the literal column name.
                if (listAdapter.currentOrder[0].Equals(statString))
                {
                    position1Label.Text = model.last_two_seasons[listAdapter.sortingStat].name;
                }
                else
                {
                    position1Label.Text = listAdapter.currentOrder[0];
                }


                CellLayout.SetBackgroundColor(Color.White);


                // Stores this holder in the adapter's cellArray at listPosition.
                listAdapter.cellArray[listPosition] = this;
            }
            else
            {
                // A null model leaves the row blank.
                PrepareForReuse();
            }
        }

        /// <summary>
        /// Moves the view to the rectangle's left/top corner and sets its minimum size from the
        /// rectangle. Each edge is truncated before subtracting, so Left 10.7 and Right 50.2 give a
        /// minimum width of 40.
        /// </summary>
        public void setPosition(View myView, RectF myPosition)
        {
            myView.SetX(myPosition.Left);
            myView.SetY(myPosition.Top);
            myView.SetMinimumWidth((int) (myPosition.Right) - (int) (myPosition.Left));
            myView.SetMinimumHeight((int) (myPosition.Bottom) - (int) (myPosition.Top));
        }

        /// <summary>
        /// Clears text only. Backgrounds, the stat tiles in innerLayout and the row height stay as
        /// they were until the next UpdateWithItem.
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
