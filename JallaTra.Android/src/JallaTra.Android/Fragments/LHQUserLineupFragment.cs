/*
 * Shows the lineup builder's footer in one of two modes chosen by LHQManager.isMultiBuilder. In
 * multi-builder mode it inflates a layout and wires a build button (gated by a player-pool count
 * on one site) and a build-rules button, each of which swaps in another fragment. Otherwise it
 * builds a 300-pixel green strip in code: a row of slot squares showing headshots or position
 * names, remaining and average salary text, and up/down arrows. The fragment's Tag ("top",
 * "bottom" or "optimizer") decides which arrow shows and where it navigates. Salary text is
 * re-read from LHQManager.Manager on each update.
 */
using Android.OS;
using Android.Content;
using JallaTra.Android;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;
using JallaTra.Core.Data;
using System.Collections.Generic;
using Android.Runtime;
using Android.Util;
using ObreRaAndroid.Transformations;
using Square.Picasso;

namespace JallaTra.Android
{
    public class LHQUserLineupFragment : Fragment
    {
        /// <summary>
        /// Last remaining-salary string shown; rewritten from the manager by UpdateRemainingSalary.
        /// </summary>
        string remainingSalary;
        string averageSalary;
        /// <summary>
        /// Slots and locked players come from LHQManager.Manager in OnCreateView and must be set
        /// before createSlots, because UpdateAverageSalary compares their counts.
        /// </summary>
        List<LHQSlots> slots;
        List<IProjection> lockedPlayers;
        /// <summary>
        /// Most recently built strip; createSlots detaches it from its parent before building a new
        /// one.
        /// </summary>
        global::Android.Views.View view;
        TextView remainingSalaryValue;
        TextView averageSalaryValue, averageSalaryLabel;
        ImageView arrowDownButton, arrowUpButton;
        RelativeLayout parentLayout;
        LHQUserLineupFragment userLineupFragment;
        /// <summary>
        /// Values that currentContext is compared against in UpArrowPressed to pick where the up
        /// arrow leads.
        /// </summary>
        public static readonly string OPTIMIZER_TAG = "optimizer_tag";
        public static readonly string FILTER_TAG = "filter_tag";
        public static readonly string PLAYER_POOL_TAG = "filter_tag";
        string tag = "LHQUserLineupFragment";
        public int mainContentId { get; set; }
        public string currentContext { get; set; }
        Button mMultiLineupBtn;
        Button mBuildRulesBtn;

        /// <summary>
        /// When true, the next up-arrow press only clears this flag and goes back, instead of
        /// opening another screen.
        /// </summary>
        public bool comingFromLineup = false;

        /// <summary>
        /// Public no-argument constructor, which Android uses when it recreates the fragment.
        /// </summary>
        public LHQUserLineupFragment()
        {
             
        }

        /// <summary>
        /// Seeds currentContext, which UpArrowPressed reads when this fragment is tagged "top".
        /// </summary>
        public LHQUserLineupFragment(string curentContext)
        {
            currentContext = curentContext;
        }

        /// <summary>
        /// Multi-builder mode returns the inflated layout. Otherwise the slot, salary and
        /// locked-player values are copied from the manager before createSlots runs, since the
        /// salary updates it makes read them.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            if (LHQManager.isMultiBuilder)
            {
                return inflater.Inflate(Resource.Layout.LHQUserLineupFragment, container, false);
            }
            else
            {
                slots = LHQManager.Manager.current_slots;
                remainingSalary = LHQManager.Manager.salaryRemaining.ToString();
                averageSalary = LHQManager.Manager.avgRemaining.ToString();
                lockedPlayers = LHQManager.Manager.lockedPlayers;
                view = createSlots();
                return view;
            }
        }

        /// <summary>
        /// Runs after the view exists, so the footer buttons can be looked up or the slot squares
        /// added to parentLayout.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            if (LHQManager.isMultiBuilder) SetupFooterUi(view);
            else updateLineup();
        }

        /// <summary>
        /// The lineup count shown on the button comes from the manager. In manage mode num_lineups
        /// is overwritten with the number of entered lineups first, so 4 entered lineups means the
        /// next build makes 4.
        /// </summary>
        private void SetupFooterUi(View view)
        {
            mMultiLineupBtn = view.FindViewById<Button>(Resource.Id.multiLineupBtn);

            if (LHQManager.Manager.isManage)
            {
                int outputCount = LHQManager.Manager.enteredLineups.Count;
                LHQManager.Manager.num_lineups = outputCount;
                mMultiLineupBtn.Text = "REBUILD LINEUPS";
                Log.Debug(this.Class.SimpleName, $"output count: {outputCount}");
            }
            else
            {
                // With num_lineups = 5 this reads "BUILD 5 LINEUPS".
                mMultiLineupBtn.Text = "BUILD " + LHQManager.Manager.num_lineups.ToString() + " LINEUPS";
            }

            mBuildRulesBtn = view.FindViewById<Button>(Resource.Id.buildRulesBtn);
            mMultiLineupBtn.Click += (sender, args) =>
            {
                // Locks, likes and excludes are added together. When the preferred site's id is
                // 20, one lock and nothing else gives 1, so a toast is shown and nothing is built.
                if (LHQManager.Manager.lockedPlayers.Count + LHQManager.Manager.likedPlayers.Count + LHQManager.Manager.excludedPlayers.Count < 2 &&
                   DataManager.Manager.PreferredSite.Id == 20)
                {
                    Toast.MakeText(this.Activity, "Can't build without at least 2 player pool modifications (lock or exclude).", ToastLength.Short).Show();
                    return;
                }
                var multiLineupParentFragment = LHQMultiLineupParentFragment.NewInstance(null);

                // Stops without a transaction if NewInstance returns null.
                if (multiLineupParentFragment == null) return;

                var transaction = Activity.SupportFragmentManager.BeginTransaction();

                // Added to the back stack so that Back returns to this footer.
                transaction.Replace(Resource.Id.fragment_lhq_container, multiLineupParentFragment);
                transaction.AddToBackStack(null);
                transaction.Commit();
            };

            mBuildRulesBtn.Click += (sender, args) =>
            {
                var frag = new LHQBuildRulesFragment();
                var transaction = Activity.SupportFragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.fragment_lhq_container, frag);
                transaction.AddToBackStack(null);
                transaction.Commit();
            };
        }

        private void AddPlayerToLineup()
        {

        }

        /// <summary>
        /// Builds the whole single-lineup strip in code. Both salary updates run during
        /// construction, so each label and value view must be created before its update call. Slot
        /// squares are added later by updateLineup.
        /// </summary>
        private global::Android.Views.View createSlots()
        {
            if (view != null)
            {
                var parentView = (ViewGroup)view.Parent;
                if (parentView != null)
                    parentView.RemoveView(view);
            }

            parentLayout = new RelativeLayout(Activity);
            parentLayout.Id = global::Android.Views.View.GenerateViewId();
            // Fixed height of 300 pixels, with MatchParent width.
            parentLayout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 300);
            parentLayout.SetPadding(5, 5, 5, 5);
            parentLayout.SetBackgroundColor(ColorHelper.GetColor(Activity, Resource.Color.limeGreen));

            // This layout will sit on the bottom of parentLayout to show everything except the player images.
            RelativeLayout textFooterLayout = new RelativeLayout(Activity);
            textFooterLayout.Id = global::Android.Views.View.GenerateViewId();

            // Layout will be attached to the bottom of its parent.
            RelativeLayout.LayoutParams textFooterParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            textFooterParams.AddRule(LayoutRules.AlignParentBottom);
            textFooterLayout.LayoutParameters = textFooterParams;

            // This is the prefix of the 'Remaining Salary : ' text.
            TextView remainingSalaryLabel = new TextView(Activity);
            remainingSalaryLabel.Id = global::Android.Views.View.GenerateViewId();
            var remainingSalaryLabelParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            remainingSalaryLabel.Text = "Remaining Salary: ";

            // This is the remaining number.
            remainingSalaryValue = new TextView(Activity);
            RelativeLayout.LayoutParams remainingSalaryValueParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // Puts the value directly after the label on the same line.
            remainingSalaryValueParams.AddRule(LayoutRules.EndOf, remainingSalaryLabel.Id);
            remainingSalaryValue.LayoutParameters = remainingSalaryValueParams;
            remainingSalaryValue.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.limeGreenBrighterAF));
            // Fills remainingSalaryValue from the manager now that it exists.
            UpdateRemainingSalary();

            // This will be the avg number.
            averageSalaryValue = new TextView(Activity);
            averageSalaryValue.Id = global::Android.Views.View.GenerateViewId();
            RelativeLayout.LayoutParams averageSalaryValueParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // The average value sits at the end edge, and the "AVG: " label is placed just before
            // it.
            averageSalaryValueParams.AddRule(LayoutRules.AlignParentEnd);
            averageSalaryValue.LayoutParameters = averageSalaryValueParams;

            // This will be the prefix to the avg salary. "AVG: 5000"
            averageSalaryLabel = new TextView(Activity);
            averageSalaryLabel.Id = global::Android.Views.View.GenerateViewId();
            var averageSalaryLabelParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            averageSalaryLabelParams.AddRule(LayoutRules.StartOf, averageSalaryValue.Id);
            averageSalaryLabel.LayoutParameters = averageSalaryLabelParams;
            averageSalaryLabel.Text = "AVG: ";

            // Needs averageSalaryLabel assigned as well, because it changes the label's visibility
            // too.
            UpdateAverageSalary();

            //These are the up & down navigation arrows.
            int viewHeight = this.Resources.DisplayMetrics.WidthPixels / 9;
            // Both arrows share these params and sit in the same end-centred spot; UpdateNavArrow
            // decides which one is visible.
            RelativeLayout.LayoutParams arrowParams = new RelativeLayout.LayoutParams(viewHeight, viewHeight);
            arrowParams.AddRule(LayoutRules.AlignParentEnd);
            arrowParams.AddRule(LayoutRules.CenterVertical);

            arrowDownButton = new ImageView(Activity);
            arrowDownButton.Id = global::Android.Views.View.GenerateViewId();
            arrowDownButton.LayoutParameters = arrowParams;
            arrowDownButton.SetImageResource(Resource.Drawable.arrow_down_full);
            arrowDownButton.SetBackgroundResource(Resource.Drawable.rounded_grey_border);

            arrowUpButton = new ImageView(Activity);
            arrowUpButton.Id = global::Android.Views.View.GenerateViewId();
            arrowUpButton.LayoutParameters = arrowParams;
            arrowUpButton.SetImageResource(Resource.Drawable.arrow_up_full);
            arrowUpButton.SetBackgroundResource(Resource.Drawable.rounded_grey_border);

            // Sets arrow visibility from the fragment's Tag.
            UpdateNavArrow();

            userLineupFragment = new LHQUserLineupFragment();

            arrowUpButton.Click += (o, e) =>
            {
                UpArrowPressed();
            };

            arrowDownButton.Click += (o, e) =>
            {
                DownArrowPressed();
            };

            // Tapping anywhere on the strip acts like pressing whichever arrow is visible.
            parentLayout.Click += (a, b) =>
            {
                if (arrowDownButton.Visibility == ViewStates.Visible)
                    DownArrowPressed();

                if (arrowUpButton.Visibility == ViewStates.Visible)
                    UpArrowPressed();
            };

            parentLayout.AddView(textFooterLayout);
            parentLayout.AddView(arrowDownButton);
            parentLayout.AddView(arrowUpButton);
            textFooterLayout.AddView(remainingSalaryLabel);
            textFooterLayout.AddView(remainingSalaryValue);
            textFooterLayout.AddView(averageSalaryValue);
            textFooterLayout.AddView(averageSalaryLabel);

            return parentLayout;
        }

        /// <summary>
        /// Goes back through the activity and then refreshes arrow visibility.
        /// </summary>
        private void DownArrowPressed()
        {
            Activity.OnBackPressed();
            UpdateNavArrow();
        }

        private void UpArrowPressed()
        {
            // One-shot path: the flag is cleared before going back, so a second press takes the
            // normal route.
            if (comingFromLineup)
            {
                comingFromLineup = false;
                Activity.OnBackPressed();
                UpdateNavArrow();
            }
            else
            {
                LHQFilterFragment playerPoolFrag = new LHQFilterFragment();
                LHQLineupOptimizer optimizerFragment = new LHQLineupOptimizer();
                var transaction = Activity.SupportFragmentManager.BeginTransaction();
                // For a "top" fragment, currentContext picks the target: the filter fragment
                // replaces fragment_container, the optimizer context goes back, or the player pool
                // activity starts. This transaction is committed without a back-stack entry.
                if (base.Tag.Equals("top"))
                {
                    if (currentContext == FILTER_TAG)
                    {
                        transaction.Replace(Resource.Id.fragment_container, playerPoolFrag);
                    }
                    if (currentContext == OPTIMIZER_TAG)
                    {
                        Activity.OnBackPressed();
                    }
                    if (currentContext == PLAYER_POOL_TAG)
                    {
                        Intent intent = new Intent(Activity, typeof(LHQPlayerPoolActivity));
                        StartActivity(intent);
                    }
                    transaction.SetTransition(FragmentTransaction.TransitFragmentClose);
                    transaction.Commit();
                }
                else if (optimizerFragment != null && userLineupFragment != null)
                {
                    // Fragments that aren't "top" open the optimizer. The back-stack name
                    // "user_lineup" lets Back return here.
                    transaction.Replace(Resource.Id.fragment_container, optimizerFragment);
                    transaction.AddToBackStack("user_lineup");
                    transaction.SetTransition(FragmentTransaction.TransitFragmentClose);
                    transaction.Commit();
                }
                UpdateNavArrow();
            }
        }

        /// <summary>
        /// Adds one square per slot to parentLayout and then refreshes both salary texts. It does
        /// nothing in multi-builder mode, where parentLayout is never built.
        /// </summary>
        public void updateLineup()
        {
            if (LHQManager.isMultiBuilder) return;
            List<RelativeLayout> layoutsList = new List<RelativeLayout>();

            int viewHeight = this.Resources.DisplayMetrics.WidthPixels / 9;

            foreach (LHQSlots slot in slots)
            {
                RelativeLayout rl = new RelativeLayout(Activity);
                RelativeLayout.LayoutParams rlp = new RelativeLayout.LayoutParams(viewHeight, viewHeight);
                rlp.AddRule(LayoutRules.CenterVertical);
                rl.SetGravity(GravityFlags.Center);
                rl.Id = global::Android.Views.View.GenerateViewId();

                // Every slot after the first is placed to the right of the previous square, found
                // by the slot's index minus one. The -20 start margin makes neighbouring squares
                // overlap by 20 pixels.
                if(layoutsList.Count > 0)
                {
                    rlp.MarginStart = -20;
                    rlp.AddRule(LayoutRules.RightOf, layoutsList[slots.IndexOf(slot) - 1].Id);
                }

                rl.LayoutParameters = rlp;
                rl.SetBackgroundResource(Resource.Drawable.rounded_grey_border);

                layoutsList.Add(rl);

    
                // A slot holding a projection shows the player's headshot, built from the player's
                // xml_id and the lower-cased sport hashtag.
                if (slot.proj != null)
                {
                    var url = SharedQB.ImageUtils.createHeadshotUrlString(slot.proj.player.xml_id, JallaTra.Core.Data.DataManager.Manager.PreferredSport.Hashtag.ToLower());

                    var flp = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

                    ImageView img = new ImageView(Activity);
                    img.LayoutParameters = flp;
                    img.SetAdjustViewBounds(true);
                    img.SetScaleType(ImageView.ScaleType.FitXy);
                    rl.AddView(img);

                    // Picasso shows blank_headshot while the image loads and crops the result into
                    // a circle.
                    Picasso.With(img.Context)
                    .Load(url)
                    .Placeholder(Resource.Drawable.blank_headshot)
                    .Transform(new CircleTransformation(0, "00000000"))
                    .Into(img);

                }
                else
                {
                    TextView slotName = new TextView(Activity);
                    slotName.SetTextAppearance(Activity, Resource.Style.font);
                    // Empty slots show their position name, cut to its first two characters, so
                    // "FLEX" shows as "FL".
                    if (slots[slots.IndexOf(slot)].posName.Length > 2)
                    {
                        slotName.Text = slots[slots.IndexOf(slot)].posName.Substring(0,2);
                        slotName.SetTextSize(ComplexUnitType.Sp, 12f);
                    }
                    else
                    {
                        slotName.Text = slots[slots.IndexOf(slot)].posName;
                        slotName.SetTextSize(ComplexUnitType.Sp, 12f);
                    }
                    rl.AddView(slotName);
                }

                parentLayout.AddView(rl);
            }
            UpdateAverageSalary();
            UpdateRemainingSalary();

        }

        /// <summary>
        /// Hides the average when the locked-player count equals the slot count, as with 8 locked
        /// players in 8 slots. The text is refreshed from the manager either way.
        /// </summary>
        public void UpdateAverageSalary()
        {
            if (lockedPlayers.Count == slots.Count)
            {
                averageSalaryLabel.Visibility = ViewStates.Gone;
                averageSalaryValue.Visibility = ViewStates.Gone;
            }
            else
            {
                averageSalaryLabel.Visibility = ViewStates.Visible;
                averageSalaryValue.Visibility = ViewStates.Visible;
            }
            
            averageSalary = LHQManager.Manager.avgRemaining.ToString();
            averageSalaryValue.Text = averageSalary;
        }

        /// <summary>
        /// Re-reads the manager's remaining salary each time, so callers can use it after the
        /// lineup changes.
        /// </summary>
        public void UpdateRemainingSalary()
        {
            remainingSalary = LHQManager.Manager.salaryRemaining.ToString();
            remainingSalaryValue.Text = remainingSalary;
        }

        /// <summary>
        /// A "top" fragment shows only the down arrow and resets currentContext to the optimizer
        /// tag. Tags that contain "bottom", or equal "optimizer", show only the up arrow. Any other
        /// tag leaves visibility unchanged.
        /// </summary>
        private void UpdateNavArrow()
        {
            if (base.Tag.Equals("top"))
            {
                arrowUpButton.Visibility = ViewStates.Gone;
                arrowDownButton.Visibility = ViewStates.Visible;
                currentContext = OPTIMIZER_TAG;
            } 
            else if (base.Tag.Contains("bottom") || base.Tag.Equals("optimizer"))
            {
                arrowUpButton.Visibility = ViewStates.Visible;
                arrowDownButton.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Lets callers change the context that UpArrowPressed checks, though UpdateNavArrow
        /// overwrites it for "top" fragments.
        /// </summary>
        public void SetCurrentContext(string context)
        {
            currentContext = context;
        }
    }
}
