/*
 * Binds one player projection to a reusable list row and handles the row's taps.
 * SetSubviewsFromParentView looks up the views, wires the click handlers and clears the text.
 * UpdateWithItem then fills the row from a model each time the adapter binds this holder. Row
 * state lives on the adapter and its list fragment, indexed by listPosition: the expanded flags,
 * the locked-player list, the sort order and the headshot cache. listAdapter and listPosition must
 * therefore be set before any bind or tap. Headshots download on a background task and are posted
 * back to the UI thread, so a result is shown only if the holder still shows that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Fragment = AndroidX.Fragment.App.Fragment;
using AndroidX.Fragment.App;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    /// <summary>
    /// Outlives any single model, because the adapter reuses it for different rows. Every field
    /// that depends on a model (isLocked, thisProjection, texts, icons, headshot) must be rewritten
    /// in UpdateWithItem, or the previous row's values will show.
    /// </summary>
    public class LBPlayerProjectionsCellHolder : BaseModelListCellHolder<ILegacyProjection>
    {
        /// <summary>
        /// Mirrors whether the bound player is in lblist.lockedPlayers. UpdateWithItem recomputes
        /// it by id, and addPlayer flips it, so the icon and the list stay in step.
        /// </summary>
        private bool isLocked = false;
        /// <summary>
        /// While true, taps on the swipe layout return at once and the row's expanded state is left
        /// unchanged.
        /// </summary>
        private bool isOpening = false;
        /// <summary>
        /// The model last passed to UpdateWithItem. addPlayer and the player-name tap read it, so
        /// both act on the row as it is currently bound.
        /// </summary>
        private ILegacyProjection thisProjection;
        #region Ui Elements
        public FrameLayout CellLayout {get;set;}
        private TextView playerName { get; set; }

        private TextView teamNames {get;set;}

        private TextView salary {get;set;}
        private TextView position {get;set;}
        private TextView sortingStatValue {get;set;}
 
        private TextView position1Label {get;set;}
        private TextView position1Value {get;set;}
        private TextView position2Label { get; set; }
        private TextView position2Value { get; set; }
        private TextView position3Label { get; set; }
        private TextView position3Value { get; set; }
        private TextView position4Label { get; set; }
        private TextView position4Value { get; set; }
        private TextView position5Label { get; set; }
        private TextView position5Value { get; set; }
        private FrameLayout position1View { get; set; }

        private FrameLayout position2View { get; set; }

        private FrameLayout position3View { get; set; }

        private LinearLayout position4View { get; set; }

        private LinearLayout position5View { get; set; }

        private LinearLayout swipeLayout { get; set; }

        private Button position1Button { get; set; }
        private Button position2Button { get; set; }
        private Button position3Button { get; set; }
        private Button position4Button { get; set; }
        private Button position5Button { get; set; }
        private ImageButton addButton { get; set; }
        private ImageButton lockButton { get; set; }
        private ImageButton excludeButton { get; set; }
        private ImageView headshot { get; set; }
        /// <summary>
        /// Stat tiles built once, on this holder's first bind. Later binds refill them in order
        /// with the unfiltered stats of whichever model is bound.
        /// </summary>
        private List<StatView> myStatViews = new List<StatView>();
        
        public LinearLayout topSection { get; set; }
        public LinearLayout bottomSection { get; set; }
        public LinearLayout thirdRowSection { get; set; }
        public HorizontalScrollView scrollview { get; set; }
        public LinearLayout innerLayout { get; set; }

        /// <summary>
        /// Both properties must be assigned by the adapter before binding. Taps and UpdateWithItem
        /// index the adapter's SectionExpanded, ModelObjects, cellArray and the fragment's
        /// headshotList with listPosition.
        /// </summary>
        public LBPlayerProjectionsListAdapter listAdapter {get;set;}
        public int listPosition {get;set;}
        #endregion


        /// <summary>
        /// Quartile band colours picked by setViewColor, from the highest band (blue) down to the
        /// lowest (red).
        /// </summary>
        public Color blue = Color.Argb(255, 153, 194, 255);
        public Color green = Color.Argb(255, 184, 255, 184);
        public Color yellow = Color.Argb(255, 255, 255, 178);
        public Color red = Color.Argb(255, 255, 178, 178);

        /// <summary>
        /// These strings are compared with the entries of the adapter's currentOrder in
        /// getValueForPosition. They must match those entries exactly, or the value falls back to
        /// projected points.
        /// </summary>
        private string ptsPerSalaryString = "Pt/$/K";
        private string projPtsString = "Proj. Pts";
        private string statString = "Stat";

        public List<FrameLayout> statViewList = new List<FrameLayout>();

        /// <summary>
        /// Per-holder flag that gates the one-time building of the scrolling stat tiles in
        /// UpdateWithItem.
        /// </summary>
        private bool firstTime = true;

        /// <summary>
        /// Runs once per inflated row view. The click handlers read listAdapter and listPosition at
        /// tap time rather than at wiring time, so a reused holder acts on whatever row it
        /// currently shows.
        /// </summary>
        public override void SetSubviewsFromParentView(View parentView)
        {
            base.SetSubviewsFromParentView(parentView);

            // Set references
            CellLayout = parentView.FindViewById<FrameLayout>(Resource.Id.CellLayout);
            playerName = parentView.FindViewById<TextView>(Resource.Id.playerName);
            teamNames = parentView.FindViewById<TextView>(Resource.Id.teamNames);
            salary = parentView.FindViewById<TextView>(Resource.Id.salary);
            position = parentView.FindViewById<TextView>(Resource.Id.position);
            headshot = parentView.FindViewById<ImageView>(Resource.Id.headshot);
            sortingStatValue = parentView.FindViewById<TextView>(Resource.Id.sortingStatValue);
            position1Value = parentView.FindViewById<TextView>(Resource.Id.position1Value);
            position1Label = parentView.FindViewById<TextView>(Resource.Id.position1Label);
            position2Value = parentView.FindViewById<TextView>(Resource.Id.position2Value);
            position2Label = parentView.FindViewById<TextView>(Resource.Id.position2Label);
            position3Value = parentView.FindViewById<TextView>(Resource.Id.position3Value);
            position3Label = parentView.FindViewById<TextView>(Resource.Id.position3Label);
            position4Value = parentView.FindViewById<TextView>(Resource.Id.position4Value);
            position4Label = parentView.FindViewById<TextView>(Resource.Id.position4Label);
            position5Value = parentView.FindViewById<TextView>(Resource.Id.position5Value);
            position5Label = parentView.FindViewById<TextView>(Resource.Id.position5Label);

            // COLORS FOR TEXT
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
            sortingStatValue.SetTextColor(Color.DarkGray);
            salary.SetTextColor(Color.DarkGray);
            teamNames.SetTextColor(Color.DarkGray);
            position.SetTextColor(Color.Orange);
            

            position1View = parentView.FindViewById<FrameLayout>(Resource.Id.position1View);
            position2View = parentView.FindViewById<FrameLayout>(Resource.Id.position2View);
            position3View = parentView.FindViewById<FrameLayout>(Resource.Id.position3View);
            position4View = parentView.FindViewById<LinearLayout>(Resource.Id.position4View);
            position5View = parentView.FindViewById<LinearLayout>(Resource.Id.position5View);
           

            // Sizes the grey tile backgrounds. For example, density 2.0 gives barHeight
            // (int)(150.5) = 150 px. On a 1080 px wide screen a tile is 1080/4 - 20 = 250 by 130
            // px, and the 10 px X/Y offset centres it inside its quarter-width holder.
            var density = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
            // -1 is MatchParent; width and height are overwritten just below.
            var parms = new FrameLayout.LayoutParams(-1, -1);
            var screenWidth = global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;
            var barHeight = (int)(75 * density + 0.5f);
            parms.Width = (screenWidth / 4)-20;
            parms.Height = barHeight-20;
            var view1 = new View(global::Android.App.Application.Context);
            view1.SetX(10);
            view1.SetY(10);
            // All three backing views share this one LayoutParams object, so a change to it
            // affects all three.
            view1.LayoutParameters = parms;
            view1.SetBackgroundColor(Color.Rgb(235, 235, 235));
            // Inserted at index 0 so the grey block draws behind the label and value already in
            // the tile.
            position1View.AddView(view1, 0);

            var view2 = new View(global::Android.App.Application.Context);
            view2.SetX(10);
            view2.SetY(10);
            view2.LayoutParameters = parms;
            view2.SetBackgroundColor(Color.Rgb(235, 235, 235));
            position2View.AddView(view2, 0);

            var view3 = new View(global::Android.App.Application.Context);
            view3.SetX(10);
            view3.SetY(10);
            view3.LayoutParameters = parms;
            view3.SetBackgroundColor(Color.Rgb(235, 235, 235));
            position3View.AddView(view3, 0);

            position1Button = parentView.FindViewById<Button>(Resource.Id.position1Button);
            position2Button = parentView.FindViewById<Button>(Resource.Id.position2Button);
            position3Button = parentView.FindViewById<Button>(Resource.Id.position3Button);
            position4Button = parentView.FindViewById<Button>(Resource.Id.position4Button);
            position5Button = parentView.FindViewById<Button>(Resource.Id.position5Button);
            addButton = parentView.FindViewById<ImageButton>(Resource.Id.addButton);

            topSection = parentView.FindViewById<LinearLayout>(Resource.Id.topSection);
            bottomSection = parentView.FindViewById<LinearLayout>(Resource.Id.bottomSection);
            thirdRowSection = parentView.FindViewById<LinearLayout>(Resource.Id.thirdRowSection);
            scrollview = parentView.FindViewById<HorizontalScrollView>(Resource.Id.scrollview);
            innerLayout = parentView.FindViewById<LinearLayout>(Resource.Id.innerLayout);

            // Each position button sorts by the label its tile currently shows. After
            // UpdateWithItem these are Salary, Proj. Pts and Pt/$/K for the first three. Tiles 4
            // and 5 keep the empty labels that PrepareForReuse set.
            position1Button.Click += delegate
            {
                sortBy(position1Label.Text);
            };

            position2Button.Click += delegate
            {
                sortBy(position2Label.Text);
            };

            position3Button.Click += delegate
            {
                sortBy(position3Label.Text);
            };

            position4Button.Click += delegate
            {
                sortBy(position4Label.Text);
            };

            position5Button.Click += delegate
            {
                sortBy(position5Label.Text);
            };

            // Toggles whether this player is locked; see addPlayer.
            addButton.Click += delegate
            {
                addPlayer();
            };

            


            swipeLayout = parentView.FindViewById<LinearLayout>(Resource.Id.swipeLayout);
            // Flips this row's expanded flag on the adapter, then rebinds straight away so the
            // height and the third row update without waiting for the list to refresh.
            swipeLayout.Click += delegate
            {
                if(isOpening)
                {
                    return;
                }
                if(listAdapter.SectionExpanded[listPosition])
                {
                    listAdapter.SectionExpanded[listPosition] = false;
                }
                else
                {
                    listAdapter.SectionExpanded[listPosition] = true;
                }

                // Rebinds from the adapter's model at listPosition rather than from
                // thisProjection, so the row shows whatever the adapter now holds there.
                UpdateWithItem(listAdapter.ModelObjects[listPosition]);
            };

            playerName.Click += delegate
            {
                // The bound model must be a Projection, or the cast throws. The link is
                // "{website}/{insights}/{ProfileSlug}", taken from two string resources. If the
                // context or resources are null, those parts become empty strings in the
                // interpolation.
                var proj = (Projection)thisProjection;
                var baseUrl = listAdapter.activity.ApplicationContext?.Resources?.GetString(Resource.String.btrWebsite);
                var playerString = listAdapter.activity.ApplicationContext?.Resources?.GetString(Resource.String.btrInsights);
                var playerUrl = $"{baseUrl}/{playerString}/{proj.ProfileSlug}";

                if (playerUrl != null)
                    listAdapter.listActivity.StartWebViewActivity((playerUrl));
            };
            
            
            PrepareForReuse();
        }
        /// <summary>
        /// Toggles the lock. Both branches set lblist.changed so the list fragment knows its
        /// selection changed. Locking adds the model, shows the check icon and, unless the early
        /// return applies, swaps lblist into holderLayout. Unlocking shows the add icon and removes
        /// the model from the locked list.
        /// </summary>
        public void addPlayer()
        {
            if(isLocked)
            {
                // REMOVE PLAYER
                listAdapter.listActivity.lblist.changed = true;
                addButton.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.ic_add_blue_24dp));
                // Matching is by id because the locked list may hold a different object for the
                // same player. The first match is removed, then the exact instance, in case it is
                // also present.
                var list = listAdapter.listActivity.lblist.lockedPlayers.Where(proj2 => proj2.id == thisProjection.id).ToList();
                if (list.Count > 0)
                {
                    listAdapter.listActivity.lblist.lockedPlayers.Remove(list[0]);
                }
                listAdapter.listActivity.lblist.lockedPlayers.Remove(thisProjection);
                isLocked = false;
            } else
            {
                // Set Locked
                listAdapter.listActivity.lblist.changed = true;
                listAdapter.listActivity.lblist.lockedPlayers.Add(thisProjection);
                isLocked = true;
                addButton.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.ic_check_circle_green_24dp));
                // With preferred site id 20, the first lock stays on this list, because the count
                // is 1 and the method returns. The second lock, with count 2, replaces the view
                // with lblist. Any other site navigates on every lock.
                if (DataManager.Manager.PreferredSite.Id == 20 && listAdapter.listActivity.lblist.lockedPlayers.Count < 2)
                {
                        return;
                }
                else
                {
                    var trans = listAdapter.listActivity.Activity.SupportFragmentManager.BeginTransaction();
                    trans.Replace(Resource.Id.holderLayout, listAdapter.listActivity.lblist);
                    // CommitAllowingStateLoss lets the replace go through even after the activity
                    // has saved its state, where a plain Commit would throw.
                    trans.CommitAllowingStateLoss();
                }
            }
        }
        /// <summary>
        /// Sorting is owned by the adapter; the holder only forwards the chosen label.
        /// </summary>
        public void sortBy(string sortString)
        {
            listAdapter.sortBy(sortString);
        }
        /// <summary>
        /// Thresholds are strict. With getPercentile's outputs, 1 gives blue, 0.75 gives green (not
        /// above 0.75), 0.5 gives yellow and 0 gives red.
        /// </summary>
        public void setViewColor(LinearLayout view, float percent)
        {
            if(percent > 0.75)
            {
                view.SetBackgroundColor(blue);
            } else if(percent > 0.5)
            {
                view.SetBackgroundColor(green);
            } else if (percent > 0.25)
            {
                view.SetBackgroundColor(yellow);
            } else
            {
                view.SetBackgroundColor(red);
            }
        }
        /// <summary>
        /// Splits the range below high into quarters and returns the band myNum falls in. For
        /// example, high=40 and range=20 give cut points 35, 30 and 25. Then 36 returns 1, 32
        /// returns 0.75, 27 returns 0.5, and 25 or less returns 0, because each comparison is
        /// strict.
        /// </summary>
        public float getPercentile(float high, float range, float myNum)
        {
            var qone = high - (range * 0.25f);
            var qtwo = high - (range * 0.5f);
            var qthree = high - (range * 0.75f);

            if(myNum > qone)
            {
                return 1;
            } if(myNum > qtwo)
            {
                return 0.75f;
            } if(myNum > qthree)
            {
                return 0.5f;
            }
            return 0.0f;
        }
        /// <summary>
        /// Chooses the display text from the order name at stat_position in the adapter's
        /// currentOrder. Projected points, points per salary and the current sorting stat have
        /// their own formats. Any other name falls back to projected points.
        /// </summary>
        string getValueForPosition(int stat_position, ILegacyProjection model)
        {
            var highestPtPerSalary = listAdapter.highestPtPerSalary;
            var highestFloor = listAdapter.highestFloor;
            var highestCeiling = listAdapter.highestCeiling;
            var highestDeviation = listAdapter.highestDeviation;
            var highestProjPoints = listAdapter.highestProjPoints;
            var floorRange = listAdapter.floorRange;
            var ceilingRange = listAdapter.ceilingRange;
            var deviationRange = listAdapter.deviationRange;
            var projPointsRange = listAdapter.projPointsRange;
            var ptsPerSalaryRange = listAdapter.ptsPerSalaryRange;
            var order = listAdapter.currentOrder[stat_position];
            // Without a data manager or preferred site, the site id defaults to 2. The same
            // default is used in UpdateWithItem so both read the same fpts key.
            long currentSiteID = Convert.ToInt64(DataManager.Manager?.PreferredSite?.Id ?? 2);
            if (order.Equals(projPtsString))
            {
                double val = 0;
                // fpts is keyed by the site id as a string. A missing key leaves val at 0, shown
                // as "Proj 0.00".
                model.fpts.TryGetValue(currentSiteID.ToString(), out val);
                    
                var new_text = "Proj " + val.ToString("0.00");
                return new_text;
                
            }
            else if (order.Equals(ptsPerSalaryString))
            {
                var val_pt_salary = model.getPtsPerSalary(currentSiteID);
                return "Pt/$/K" + val_pt_salary.ToString("0.00");
                
            }
            else if (order.Equals(statString))
            {
                // sortingStat is a position in the first model's stat list (see the button Tag).
                // If this model has fewer stats, for example sortingStat 3 with only 2 stats, it
                // shows projected points instead of indexing out of range.
                if (listAdapter.sortingStat >= model.last_two_seasons.Count)
                {
                    double val = 0;
                    model.fpts.TryGetValue(currentSiteID.ToString(), out val);
                    var new_text = "Proj " + val.ToString("0.00");
                    return new_text;
                } else

                    return model.last_two_seasons[listAdapter.sortingStat].name + " " +
                        model.last_two_seasons[listAdapter.sortingStat].value;
            }
            else
            {
                double val = 0;
                model.fpts.TryGetValue(currentSiteID.ToString(), out val);
                var new_text = "Proj " + val.ToString("0.00");
                return new_text;
                
            }
        }

        /// <summary>
        /// Runs on a Task.Run thread, so the download blocks only that thread. The cache write and
        /// the ImageView update are posted to the UI thread. If the fragment has no activity,
        /// nothing is stored. The image is set only if this holder still shows row, since it may
        /// have been rebound while the download ran.
        /// </summary>
        private void getData(string xmlID, int row)
        {
            string url = "https://s3.amazonaws.com/example-players-" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/250x250/" + xmlID + ".jpg";
            var hsImage = GetImageBitmapFromUrl(url);
            var activity = ((Fragment)listAdapter.listActivity).Activity;
            activity?.RunOnUiThread(() =>
            {
                if (hsImage != null)
                {
                    // The cache entry's firsttime flag was already set before the download began.
                    // A failed or empty download therefore leaves headshot null, and later binds
                    // show no image rather than retrying.
                    listAdapter.listActivity.headshotList[row].headshot = hsImage;
                    if (listPosition == row)
                        headshot.SetImageBitmap(listAdapter.listActivity.headshotList[row].headshot);
                }
            });
        }
        /// <summary>
        /// Synchronous download. It returns null for an empty body or bytes that BitmapFactory
        /// cannot decode. Network failures surface as exceptions from DownloadData, which end the
        /// background task.
        /// </summary>
        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (WebClient webClient = new WebClient())
            {
                byte[] imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }
            return imageBitmap;
        }

        /// <summary>
        /// Records the tapped stat, then sets sortingPosition to the stat's index among the model's
        /// unfiltered stats. For example, with stats [A,B,C,D] and filter {B}, tapping D counts A
        /// and C, giving 2. If the name is never found, the count of all unfiltered stats remains.
        /// </summary>
        void statClick(ILegacyProjection model, IStat stat, Button my_button)
        {
            listAdapter.listActivity.sortingStatName = stat.name;
            listAdapter.listActivity.sortingPosition = 0;

            // START OF UGLY LOOP
            for (var i = 0; i < model.last_two_seasons.Count; i++) {
                var my_stat = model.last_two_seasons[i];
                if (!listAdapter.listActivity.statsFilter.Contains(my_stat.name)) {
                    if (my_stat.name.Equals(stat.name)) {
                        break;
                    } else listAdapter.listActivity.sortingPosition++;
                }
            }
            // END UGLY LOOP

            listAdapter.sortingStat = (int) my_button.Tag;
            sortBy("Stat");
        }
        /// <summary>
        /// Rebinds every view from model. This covers the lock icon, row height, stat tiles,
        /// matchup text, position, salary and its colour, the three fixed tiles and the headshot.
        /// On the first bind it also builds the scrolling tiles.
        /// </summary>
        public override void UpdateWithItem(ILegacyProjection model)
        {
            // A null model returns before the base call, so the row keeps whatever it showed
            // before.
            if (model == null) return;

            base.UpdateWithItem(model);
            try
            {
                thisProjection = model;
                long currentSiteID = DataManager.Manager?.PreferredSite?.Id ?? 2;
                if (model != null)
                {
                    // IS LOCKED
                    var list = listAdapter.listActivity.lblist.lockedPlayers.Where(proj2 => proj2.id == model.id).ToList(); ;
                    if(list.Count > 0)
                    {
                        isLocked = true;
                        addButton.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.ic_check_circle_green_24dp));
                    } else
                    {
                        isLocked = false;
                        addButton.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.ic_add_blue_24dp));
                    }

                        //START BIG LIST CELL ALTERATIONS
                        var density = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
                    // A collapsed row is barHeight tall and an expanded one twice that. For
                    // example, density 3.0 gives 225 px collapsed and 450 px expanded.
                    var barHeight = (int)(75 * density + 0.5f);
                    if (CellLayout.LayoutParameters == null)
                    {
                        // LayoutParameters can be null before the row is attached. AbsListView
                        // params are the type a ListView child expects.
                        CellLayout.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    }
                    if (listAdapter.SectionExpanded[listPosition] == false)
                    {
                        CellLayout.LayoutParameters.Height = barHeight;
                        thirdRowSection.SetVisibility(ViewStates.Gone);
                    }
                    else
                    {
                        CellLayout.LayoutParameters.Height = (barHeight * 2);
                        thirdRowSection.SetVisibility(ViewStates.Visible);
                    }
                    // The bottom section is hidden on every bind; only the third row toggles with
                    // the expanded flag.
                    bottomSection.SetVisibility(ViewStates.Gone);
                    //END BIG LIST CELL ALTERATIONS

                    //START OF MASSIVE SCROLLVIEW FOLDER
                    ProjectionTeam teamHolder1;
                    ProjectionTeam teamHolder2;
                    // Tiles are built from ModelObjects[0], not from model. Later models are
                    // filled in order, and the view_position guard skips any unfiltered stats
                    // beyond the built tiles.
                    if (firstTime)
                    {

                        firstTime = false;
                        
                        // -2 is WrapContent and -1 is MatchParent. Every tile holder shares
                        // holderParams and is a quarter of the screen wide, so about four fit
                        // across. Labels sit 10 dp from the top and values 35 dp.
                        FrameLayout.LayoutParams paramsLinear = new FrameLayout.LayoutParams(-2, -2);
                        FrameLayout.LayoutParams paramsText = new FrameLayout.LayoutParams(-2, -2);
                        FrameLayout.LayoutParams holderParams = new FrameLayout.LayoutParams(-1, -1);
                        FrameLayout.LayoutParams paramsHeight = new FrameLayout.LayoutParams(-1, -1);
                        var screenWidth1 = global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;
                        var screenHeight = (int)(75 * density + 0.5f);
                        holderParams.Width = screenWidth1 / 4;
                        holderParams.Height = screenHeight;
                        paramsHeight.Width = (screenWidth1 / 4) - 20;
                        paramsHeight.Height = screenHeight - 20;
                        paramsLinear.TopMargin = (int)(10 * density + 0.5f);
                        paramsText.TopMargin = (int)(35 * density + 0.5f);
                        paramsLinear.Gravity = GravityFlags.CenterHorizontal;
                        paramsText.Gravity = GravityFlags.CenterHorizontal;

                        // Clears innerLayout so the three fixed position tiles come first,
                        // followed by the stat tiles in stat order.
                        if(innerLayout.ChildCount > 0)
                            innerLayout.RemoveAllViews();

                        position1View.LayoutParameters = holderParams;
                        position1Label.LayoutParameters = paramsLinear;
                        position1Value.LayoutParameters = paramsText;
                        innerLayout.AddView(position1View);

                        position2View.LayoutParameters = holderParams;
                        position2Label.LayoutParameters = paramsLinear;
                        position2Value.LayoutParameters = paramsText;
                        innerLayout.AddView(position2View);

                        position3View.LayoutParameters = holderParams;
                        position3Label.LayoutParameters = paramsLinear;
                        position3Value.LayoutParameters = paramsText;
                        innerLayout.AddView(position3View);

                        CellLayout.SetBackgroundColor(Color.White);
                        var id = 0;
                        if (listAdapter.ModelObjects.Count > 0)
                        {
                            var proj = listAdapter.ModelObjects[0];
                            foreach (var stat in proj.last_two_seasons)
                            {

                                var my_button = new Button(global::Android.App.Application.Context);
                                my_button.LayoutParameters = holderParams;
                                // id advances for every stat, filtered or not, so a Tag is the
                                // stat's index in the full last_two_seasons list.
                                my_button.Tag = id;
                                my_button.SetBackgroundColor(Color.Transparent);
                                id++;
                                if (!listAdapter.listActivity.statsFilter.Contains(stat.name))
                                {

                                    var statHolder = new StatView();
                                    var backingView = new View(global::Android.App.Application.Context);
                                    backingView.SetX(10);
                                    backingView.SetY(10);
                                    backingView.LayoutParameters = paramsHeight;
                                    backingView.SetBackgroundColor(Color.Rgb(235, 235, 235));
                                    statHolder.view = new FrameLayout(global::Android.App.Application.Context);
                                    statHolder.name = new TextView(global::Android.App.Application.Context);
                                    statHolder.value = new TextView(global::Android.App.Application.Context);
                                    statHolder.view.LayoutParameters = holderParams;
                                    statHolder.name.LayoutParameters = paramsLinear;
                                    statHolder.value.LayoutParameters = paramsText;

                                    // The handler captures proj, the first model, and stat.
                                    // statClick therefore walks the first model's stats, whichever
                                    // model the row later shows.
                                    my_button.Click += (sender, e) => {
                                        statClick(proj, stat, my_button);
                                    };

                                    statHolder.view.AddView(backingView);
                                    statHolder.view.AddView(statHolder.name);
                                    statHolder.view.AddView(statHolder.value);
                                    statHolder.view.AddView(my_button);
                                    innerLayout.AddView(statHolder.view);
                                    myStatViews.Add(statHolder);
                                }
                            }
                        }
                    }

                    // view_position advances only for unfiltered stats. This follows the same
                    // filtering used when the tiles were built, so names land in matching tiles.
                    var view_position = 0;
                    for(int stat_position = 0; stat_position < model.last_two_seasons.Count; stat_position++) {
                        var stat = model.last_two_seasons[stat_position];
                        if(listAdapter.listActivity.statsFilter.Contains(stat.name)) continue;
                        if(view_position < myStatViews.Count) {
                            var statView = myStatViews[view_position++];
                            statView.name.Text = stat.name;
                            statView.name.TextAlignment = global::Android.Views.TextAlignment.Center;
                            statView.name.SetTextColor(Color.DarkGray);
                            statView.value.Text = stat.value;
                            statView.value.TextAlignment = global::Android.Views.TextAlignment.Center;
                            statView.value.SetTextColor(Color.DarkGray);
                        }
                    }
                    //END OF MASSIVE SCROLLVIEW FOLDER
                    CellLayout.RequestLayout();
                    // Puts the player's own team first. With home BOS and away NYK, a BOS player
                    // reads "BOS vs NYK" and a NYK player reads "NYK @ BOS".
                    teamHolder1 = model.schedule.team_away;
                    teamHolder2 = model.schedule.team_home;
                    
                    long teamID = Convert.ToInt64(model.player.team_id);
                    var hashtagHolder1 = "";
                    var hashtagHolder2 = "";
                    var versusTextHolder = "";

                    if (teamID == teamHolder2.id)
                    {
                        versusTextHolder = " vs ";
                        hashtagHolder1 = teamHolder1.hashtag;
                        hashtagHolder2 = teamHolder2.hashtag;
                    }
                    else
                    {
                        versusTextHolder = " @ ";
                        hashtagHolder1 = teamHolder2.hashtag;
                        hashtagHolder2 = teamHolder1.hashtag;
                    }

                    // First initial plus last name, for example "J Smith". An empty first name
                    // makes ElementAt(0) throw, which the catch below logs and rethrows.
                    playerName.Text = model.player.first_name.ElementAt(0) + " " + model.player.last_name;

                    // Positions longer than two characters are cut to their first two, for example
                    // "PG/SG" becomes "PG". Concatenating with "" turns the chars into a string.
                    if (model.schedule.GetPositionString(currentSiteID).Length > 2)
                    {
                        position.Text = model.schedule.GetPositionString(currentSiteID).ElementAt(0) + "" +
                                model.schedule.GetPositionString(currentSiteID).ElementAt(1) + "";
                    }
                    else
                    {
                        position.Text = model.schedule.GetPositionString(currentSiteID);
                    }
                    salary.Text = model.schedule.GetSalaryString(currentSiteID);
                    // Salary is shown in red when it exceeds the salary left in the fragment, and
                    // reset to dark grey otherwise, because a reused holder may still be red.
                    if (model.schedule.GetSalaryFloat(currentSiteID) > listAdapter.listActivity.salaryLeft)
                    {
                        salary.SetTextColor(Color.Red);
                    }
                    else
                    {
                        salary.SetTextColor(Color.DarkGray);
                    }

                    // The headline value follows the first entry of the adapter's current sort
                    // order.
                    sortingStatValue.Text = getValueForPosition(0, model);
                    teamNames.Text = hashtagHolder2 + versusTextHolder + hashtagHolder1;
                    // These fixed labels are what the position buttons pass to sortBy.
                    position1Label.Text = "Salary";
                    position2Label.Text = "Proj. Pts";
                    position3Label.Text = "Pt/$/K";
                    position1Value.Text = model.schedule.GetSalaryString(currentSiteID);
                    double val2 = 0;
                    model.fpts.TryGetValue(currentSiteID.ToString(), out val2);
                    position2Value.Text = val2.ToString("0.00");
                    var val_pt_salary = model.getPtsPerSalary(currentSiteID);
                    position3Value.Text = val_pt_salary.ToString("0.00");

                    // firsttime marks a row whose headshot was already requested. On the first
                    // request the image is cleared, so a reused holder does not show the previous
                    // row's face. row and xmlId are copied into locals so the background task
                    // keeps this row's values after a rebind.
                    if (!listAdapter.listActivity.headshotList[listPosition].firsttime)
                    {
                        listAdapter.listActivity.headshotList[listPosition].firsttime = true;
                        headshot.SetImageBitmap(null);
                        var row = listPosition;
                        var xmlId = model.player.xml_id;
                        Task.Run(() => getData(xmlId, row));
                    }
                    else if (listAdapter.listActivity.headshotList[listPosition].headshot != null)
                        headshot.SetImageBitmap(listAdapter.listActivity.headshotList[listPosition].headshot);
                    else
                        headshot.SetImageBitmap(null);

                    // Lets the adapter reach the model and the holder now showing this row.
                    listAdapter.listActivity.headshotList[listPosition].proj = model;
                    listAdapter.cellArray[listPosition] = this;


                }
                else
                {
                    PrepareForReuse();
                }
            } catch(Exception exc)
            {
                // Crashlytics error.
                var error = Logging.GetStackTrace(exc, Class.SimpleName);
                Crashlytics.Crashlytics.Log((int)LogPriority.Debug, Class.SimpleName, error);
                throw;
            }
        }

        /// <summary>
        /// Places the view at the rectangle's top-left and sets minimum size from its truncated
        /// edges. For example, a rect of (10.7, 5, 110.2, 55) gives a minimum width of 110 - 10 =
        /// 100 and a minimum height of 50.
        /// </summary>
        public void setPosition(View myView, RectF myPosition)
        {
            myView.SetX(myPosition.Left);
            myView.SetY(myPosition.Top);
            myView.SetMinimumWidth((int)myPosition.Right - (int)myPosition.Left);
            myView.SetMinimumHeight((int)myPosition.Bottom - (int)myPosition.Top);
        }

        /// <summary>
        /// Clears only the text fields. Icons, the headshot, the stat tiles and the height are left
        /// as they were and are rewritten by the next UpdateWithItem.
        /// </summary>
        public override void PrepareForReuse()
        {
            base.PrepareForReuse();

            playerName.Text = "";
            teamNames.Text = "";
            salary.Text = "";
            sortingStatValue.Text = "";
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
