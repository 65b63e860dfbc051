/*
 * Builds a lineup screen entirely in code: a header with Restart, a Teams toggle, a title, salary
 * and points labels and a refresh-icon rebuild button is laid over the list, along with a hidden
 * team filter list. A rebuild or data update runs GetAllProjectionsForSport on a background task,
 * which fetches projections and hands them to formatOptimal. formatOptimal has cleanOptimal drop
 * players without salary and players of filtered teams, then serializes either an LBObject or an
 * LBGenObject request, chosen by useOptimal, and passes it to getOptimalLineup. getLineup parses
 * lineupString into per-lineup lists, flattens them into rowProjections and rowPositions, and
 * pushes those to the adapter on the UI thread. teamFilter, lockedPlayers, excludedPlayers,
 * salaryLeft and the firstTime and changed flags are shared across these steps and the child
 * picker fragment.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Timers;
using System.Threading.Tasks;
using Android.App;
using Newtonsoft.Json;
using JallaTra.Core.Models;
using Android.Content;
using Android.Graphics;
using Android.Util;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Newtonsoft.Json.Serialization;

namespace JallaTra.Android
{

    public partial class LBListFragment : BaseModelListFragment<ILegacyProjection, LBCellHolder, LBListAdapter>
    {

        /// <summary>
        /// One inner list per parsed lineup, kept index-aligned with positionList; getLineup clears
        /// and rebuilds both from lineupString.
        /// </summary>
        public List<List<ILegacyProjection>> lineupList = new List<List<ILegacyProjection>>();
        /// <summary>
        /// Slot names for each lineup, in the same order as the players in the matching lineupList
        /// entry.
        /// </summary>
        public List<List<string>> positionList = new List<List<string>>();
        /// <summary>
        /// Site key passed to every schedule salary and position lookup; the constructor replaces
        /// the default of 2.
        /// </summary>
        public long site_id = 2;
        /// <summary>
        /// Selects the request and result format. True sends an LBObject asking for one lineup and
        /// parses an LBResult. False sends an LBGenObject asking for ten lineups and parses an
        /// LBGenResult.
        /// </summary>
        public bool useOptimal = true;
        /// <summary>
        /// JSON text that getLineup deserializes with DefaultSerializerSettings; it must hold a
        /// result in the format chosen by useOptimal before getLineup runs.
        /// </summary>
        public string lineupString = "";
        public string optimalLineupString = "";
        public ListView slateList;
        public TextView salaryRemaining;
        public TextView projectedPoints;
        /// <summary>
        /// Raw projections from the last fetch. getLineup looks up lineup players by id in this
        /// list rather than in the cleaned pool.
        /// </summary>
        public List<ILegacyProjection> optimalList;
        /// <summary>
        /// Cleaned player pool from cleanOptimal; it is the source for both the solver request and
        /// the per-slot candidate lists in getListForPosition.
        /// </summary>
        public List<ILegacyProjection> myOptimalList;
        /// <summary>
        /// Loading dialog shown by the rebuild button or UpdateData; dismissed in getLineup once
        /// rows are applied, or by the task continuation when the fetch faults.
        /// </summary>
        private ProgressDialog progressDialog;
        /// <summary>
        /// Cap minus the current lineup's salary, set on the UI thread by getLineup;
        /// goToProjections adds back the salary of the player being replaced.
        /// </summary>
        public int salaryLeft;
        /// <summary>
        /// True while the team filter list is on screen in place of the lineup list.
        /// </summary>
        public bool teamFilterShown = false;
        /// <summary>
        /// Hashtags of deselected teams; cleanOptimal drops every player whose team hashtag
        /// contains one of them, and an empty list filters nothing out.
        /// </summary>
        public List<string> teamFilter = new List<string>();
        public bool comingBack = false;
        public View teamsListView { get; set; }
        private ListView teamsTableList;
        private TeamsTableListAdapter team_adapter;
        /// <summary>
        /// Tracks the select button's mode: true means every team row is selected and teamFilter
        /// has been emptied.
        /// </summary>
        public bool teamAllSelected = true;
        /// <summary>
        /// Salary used by the current lineup, truncated to an int.
        /// </summary>
        public int salaryInt;
        private bool getTeamsBool = false;
        /// <summary>
        /// Game records collected by cleanOptimal, one per valid projection, then deduplicated by
        /// id in getTeams.
        /// </summary>
        private List<ProjectionSlateGame> gameList = new List<ProjectionSlateGame>();
        /// <summary>
        /// Two entries per game, home then away, in the same order as the team adapter rows and its
        /// isSelected flags.
        /// </summary>
        private List<ProjectionTeam> teamList = new List<ProjectionTeam>();
        /// <summary>
        /// Makes the automatic opening of the full-pool picker for site 20 happen only once per
        /// fragment instance.
        /// </summary>
        private bool dkfirsttime = true;
        /// <summary>
        /// Read together with firstTime: when both are false the fragment reuses the stored
        /// lineupString instead of fetching again.
        /// </summary>
        public bool changed = false;
        /// <summary>
        /// True until the first OnViewCreated completes, so the first view build always fetches
        /// rather than replaying a stored lineup.
        /// </summary>
        private bool firstTime = true;
        /// <summary>
        /// Flattened players of all parsed lineups; row i of the list shows rowProjections[i] in
        /// slot rowPositions[i].
        /// </summary>
        public List<ILegacyProjection> rowProjections = new List<ILegacyProjection>();
        /// <summary>
        /// Flattened slot names aligned with rowProjections; goToProjections indexes it by the
        /// tapped row.
        /// </summary>
        public List<string> rowPositions = new List<string>();
        /// <summary>
        /// Players left out of the solver pool, matched by id so re-fetched copies of the same
        /// player still match.
        /// </summary>
        public List<ILegacyProjection> excludedPlayers = new List<ILegacyProjection> { };
        /// <summary>
        /// Players sent with locked set, matched by id; on site 20 a rebuild needs at least two of
        /// them.
        /// </summary>
        public List<ILegacyProjection> lockedPlayers = new List<ILegacyProjection> { };
        private ImageButton optimalButton;
        private ISport _Sport;

        /// <summary>
        /// Used for the team logo path, the isMlb flag and league_id; it is set only when the
        /// constructor's sport lookup returns a value.
        /// </summary>
        public ISport Sport
        {
            get
            {
                return _Sport;
            }
            set
            {
                _Sport = value;
            }
        }
        // Use this for initialization
        // Constructor
        public LBListFragment(long site_id, bool use_optimal)
        {
            // Both values are stored before any view exists, because OnViewCreated and the request
            // builders read them.
            this.site_id = site_id;
            this.useOptimal = use_optimal;

            // The sport is resolved once here from the preferred sport id; if the lookup returns
            // null, Sport keeps its previous unset value.
            ISport currentSport = DataManager.Manager.GetSport(DataManager.Manager.PreferredSport.Id);
            if (currentSport != null)
            {
                this.Sport = currentSport;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// Positions are set with absolute Y offsets in pixels derived from dp. After the widgets
        /// are built, the team filter list is set up, team rows are built on a background task, and
        /// a stored lineup is replayed when the view is recreated without changes.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            optimalButton = new ImageButton(global::Android.App.Application.Context);
            FrameLayout.LayoutParams listParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            FrameLayout.LayoutParams refreshRelativeParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            ViewGroup.LayoutParams headerLayout = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            FrameLayout.LayoutParams teamsParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            FrameLayout.LayoutParams restartParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            FrameLayout.LayoutParams titleParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            ViewGroup.LayoutParams footerLayout = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            optimalButton.SetBackgroundColor(Color.Transparent);
            optimalButton.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.refresh));
            DisplayMetrics metrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
            int width = metrics.WidthPixels;
            float scale = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
            // Converts dp to pixels as dp times density plus 0.5, truncated; at density 2.0, 50 dp
            // gives 100 px, 110 dp gives 220 px and 130 dp gives 260 px.
            int dpHeight = (int)(50.0f * scale + 0.5f);
            int dpHeight2 = (int)(75.0f * scale + 0.5f);
            int dpHeight3 = (int)(110.0f * scale + 0.5f);
            int dpHeight4 = (int)(130.0f * scale + 0.5f);
            int buttonHeight = (int)(45.0f * scale + 0.5f);
            // Negative offsets truncate toward zero: at density 2.0, -15 × 2 + 0.5 = -29.5 becomes
            // -29.
            int buttonY = (int)(-15.0f * scale + 0.5f);
            int labelsY = (int)(70.0f * scale + 0.5f);
            int optimalPosition = (int)(56.0f * scale + 0.5f);
            // The list fills the screen height minus 130 dp and is pushed down by 110 dp so it
            // starts under the header; on a 1920 px screen at density 3 that is 1530 px tall at Y
            // 330.
            listParams.Height = metrics.HeightPixels - dpHeight4;
            ListView.LayoutParameters = listParams;
            ListView.SetY((float)dpHeight3);

            refreshRelativeParams.Height = dpHeight;
            refreshRelativeParams.Gravity = GravityFlags.Right;
            refreshRelativeParams.RightMargin = (int)(8.0f * scale + 0.5f);
            // The rebuild button sits 56 dp down inside the header, near the salary and points
            // labels at 70 dp, and is right-aligned with an 8 dp margin.
            optimalButton.SetY((float)optimalPosition);
            optimalButton.LayoutParameters = refreshRelativeParams;

            // The header is 110 dp tall and is added to the ListView's parent, so it overlays the
            // area the list was shifted away from.
            var headerContainer = new FrameLayout(global::Android.App.Application.Context);
            headerContainer.SetBackgroundColor(Color.Rgb(10, 54, 91)); ;
            headerLayout.Height = dpHeight3;
            headerContainer.LayoutParameters = headerLayout;
            headerContainer.SetY(0.0f);

            ((ViewGroup)this.ListView.Parent).AddView(headerContainer);

            var footerContainer = new FrameLayout(global::Android.App.Application.Context);
            footerContainer.SetBackgroundColor(Color.Rgb(10, 54, 91));
            footerLayout.Height = dpHeight;
            footerContainer.LayoutParameters = footerLayout;
            footerContainer.SetY(metrics.HeightPixels - dpHeight2);

            Button teamButton = new Button(global::Android.App.Application.Context);
            teamsParams.Gravity = GravityFlags.CenterVertical;
            teamsParams.Height = buttonHeight;
            teamsParams.Width = (int)((100.0f * scale + 0.5f));
            teamButton.Text = "Teams";
            teamButton.SetTextColor(Color.Orange);
            teamButton.TextSize = 20.0f;
            teamButton.SetBackgroundColor(Color.Transparent);
            teamButton.LayoutParameters = teamsParams;
            teamButton.SetY((float)buttonY);
            // The Teams button is 100 dp wide and starts 105 dp from the right edge, leaving about
            // 5 dp of margin.
            teamButton.SetX(width - (int)(105.0f * scale + 0.5f));

            // Swaps the lineup list and rebuild button for the team filter list and relabels the
            // button "Back", then reverses that on the next tap; teamsListView exists by then
            // because SetupTeamsList runs later in this method.
            teamButton.Click += delegate (object sender, EventArgs e)
            {
                if (teamFilterShown)
                {
                    teamFilterShown = false;
                    teamsListView.SetVisibility(ViewStates.Gone);
                    ListView.SetVisibility(ViewStates.Visible);
                    optimalButton.SetVisibility(ViewStates.Visible);
                    teamButton.Text = "Teams";
                }
                else
                {
                    teamFilterShown = true;
                    teamsListView.SetVisibility(ViewStates.Visible);
                    ListView.SetVisibility(ViewStates.Gone);
                    optimalButton.SetVisibility(ViewStates.Gone);
                    teamButton.Text = "Back";
                }
            };

            Button restartButton = new Button(global::Android.App.Application.Context);
            restartParams.Gravity = GravityFlags.CenterVertical;
            restartParams.Height = buttonHeight;
            restartButton.Text = "Restart";
            restartButton.SetTextColor(Color.Orange);
            restartButton.TextSize = 20.0f;
            restartButton.SetBackgroundColor(Color.Transparent);
            restartButton.LayoutParameters = restartParams;
            restartButton.SetY((float)buttonY);
            restartButton.SetX((int)(2.0f * scale + 0.5f));

            // Restart ends the hosting activity instead of resetting this fragment's state.
            restartButton.Click += delegate (object sender, EventArgs e)
            {
                this.Activity.Finish();
            };

            TextView title = new TextView(global::Android.App.Application.Context);
            titleParams.Gravity = GravityFlags.Center;
            titleParams.Height = buttonHeight;
            title.LayoutParameters = titleParams;
            title.SetY((float)buttonY);
            title.Gravity = GravityFlags.CenterVertical;
            title.Text = "QuickBuild";
            title.TextSize = 20.0f;
            title.SetTextColor(Color.White);
            title.SetBackgroundColor(Color.Transparent);

            headerContainer.AddView(restartButton);
            headerContainer.AddView(teamButton);
            headerContainer.AddView(title);

            salaryRemaining = new TextView(global::Android.App.Application.Context);
            FrameLayout.LayoutParams salaryParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            salaryParams.LeftMargin = (int)(17.0f * scale + 0.5f);
            salaryParams.Height = dpHeight;
            salaryRemaining.LayoutParameters = salaryParams;
            // Placeholder text until getLineup writes the real remaining salary.
            salaryRemaining.Text = "$0 Remaining";
            salaryRemaining.TextSize = 17.0f;
            salaryRemaining.SetTextColor(Color.White);
            salaryRemaining.SetBackgroundColor(Color.Transparent);
            salaryRemaining.SetY((float)labelsY);

            projectedPoints = new TextView(global::Android.App.Application.Context);
            FrameLayout.LayoutParams projParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            projParams.Height = dpHeight;
            projParams.Gravity = GravityFlags.Right;
            // The 140 dp right margin keeps the points label clear of the right-aligned rebuild
            // button.
            projParams.RightMargin = (int)(140.0f * scale + 0.5f);
            projectedPoints.LayoutParameters = projParams;
            projectedPoints.Text = "0 FP";
            projectedPoints.TextSize = 17.0f;
            projectedPoints.SetTextColor(Color.White);
            projectedPoints.SetBackgroundColor(Color.Transparent);
            projectedPoints.SetY((float)labelsY);

            headerContainer.AddView(salaryRemaining);
            headerContainer.AddView(projectedPoints);
            headerContainer.AddView(optimalButton);

            // Site 20 refuses to rebuild with fewer than two locked players and shows a warning
            // instead. Otherwise the same fetch as UpdateData runs, with its own dialog title.
            optimalButton.Click += delegate (object sender, EventArgs e)
            {
                if (DataManager.Manager.PreferredSite.Id == 20 && lockedPlayers.Count < 2)
                {
                    AlertDialog.Builder warnDialog = new AlertDialog.Builder(this.Activity);

                    warnDialog.SetTitle("Warning");
                    warnDialog.SetMessage("Can't rebuild without 2 players locked.");
                    warnDialog.SetCancelable(true);
                    warnDialog.SetPositiveButton("OK", (dialogSender, args) => { });

                    warnDialog.Show();
                }
                else
                {
                    var activity = Activity;
                    FragmentActivity mActivity = Activity;
                    // No dialog is shown while the pull-to-refresh spinner is active, so only one
                    // loading indicator appears.
                    bool isRefreshing = (Refresher != null && Refresher.Refreshing);
                    if (mActivity != null && !isRefreshing)
                    {
                        string loadingTitle = "Building Lineup";
                        progressDialog = ProgressDialog.Show(mActivity, loadingTitle, "Please wait while loading...");
                    }

                    // The fetch blocks while waiting for projections, so it runs off the UI
                    // thread; the continuation returns to the UI thread to touch the adapter.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        GetAllProjectionsForSport();
                    }).ContinueWith((task) =>
                    {
                        // The activity reference is captured at click time; if it was null then,
                        // the UI update is skipped.
                        activity?.RunOnUiThread(() =>
                        {
                            // The dialog is dismissed here only when the fetch faulted; on success
                            // getLineup is where it is dismissed once rows are applied.
                            if (task.IsFaulted)
                                progressDialog?.Dismiss();
                            ListAdapter.NotifyDataSetInvalidated();
                            ListAdapter.NotifyDataSetChanged();
                        });
                    });
                }

            };

            // The white background shows behind the overlaid header and list.
            this.View.SetBackgroundColor(Color.White);
            // Must run before getTeams, because getTeams attaches its adapter to the
            // teamsTableList created here.
            SetupTeamsList(savedInstanceState);
            // Team rows are built from whatever gameList holds at this moment; on the first view
            // build it may be empty, and cleanOptimal calls getTeams again when teamList is still
            // empty.
            System.Threading.Tasks.Task.Run(() =>
                {
                    getTeams();
                });

            // When the view is recreated with no pending change, the stored lineupString is parsed
            // again so the lists and labels are refilled without a new fetch.
            if (!firstTime && !changed)
            {
                getLineup();
            }
            // Both flags are reset so that only a later change makes UpdateData fetch again.
            firstTime = false;
            changed = false;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Reports this screen under a fixed name to the event logger each time it becomes
            // visible.
            EventLogger.Logger.setCurrentScreen(Activity, "QBLineupsPage");
        }

        /// <summary>
        /// Inflates the team filter layout, sizes it to the screen height minus 125 dp, places it
        /// 100 dp down, and adds it hidden to the list's parent so the Teams button can swap it in.
        /// </summary>
        private void SetupTeamsList(Bundle savedInstanceState)
        {
            var inflater = GetLayoutInflater(savedInstanceState);
            teamsListView = inflater.Inflate(Resource.Layout.home_matchup_layout, (ViewGroup)View, false);
            ViewGroup.LayoutParams listParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            DisplayMetrics metrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
            int width = metrics.WidthPixels;
            float scale = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
            int dpHeight3 = (int)(50.0f * scale + 0.5f);
            int buttonDpHeight3 = (int)(125.0f * scale + 0.5f);

            listParams.Height = metrics.HeightPixels - buttonDpHeight3;
            // The offset is the 50 dp value doubled; at density 2.0 that is 100 px × 2 = 200 px.
            teamsListView.SetY(dpHeight3 * 2);
            teamsListView.LayoutParameters = listParams;

            teamsTableList = (ListView)teamsListView.FindViewById(Resource.Id.list1);

            Button selectButton = (Button)teamsListView.FindViewById(Resource.Id.selectButton);
            // In select-all mode, every team hashtag goes into teamFilter and all rows are
            // unmarked; otherwise every row is marked and the filter is emptied. Clearing first
            // keeps the list free of duplicate hashtags.
            selectButton.Click += delegate (object sender, EventArgs e)
            {
                if (teamAllSelected)
                {
                    teamFilter.Clear();
                    // The adapter list is the teamList built by getTeams, so this handler relies
                    // on getTeams having run.
                    foreach (ProjectionTeam team in team_adapter.list)
                    {
                        teamFilter.Add(team.hashtag);
                    }
                    teamAllSelected = false;
                    team_adapter.isSelected = Enumerable.Repeat(false, team_adapter.list.Count).ToArray();
                    selectButton.Text = "Select All";
                }
                else
                {
                    teamAllSelected = true;
                    selectButton.Text = "Deselect All";
                    team_adapter.isSelected = Enumerable.Repeat(true, team_adapter.list.Count).ToArray();
                    this.teamFilter.Clear();
                }

                // The filter takes effect only at the next rebuild, because cleanOptimal reads
                // teamFilter while preparing the pool.
                team_adapter.NotifyDataSetChanged();
            };


            ((ViewGroup)this.ListView.Parent).AddView(teamsListView);
            ((ViewGroup)this.ListView.Parent).RequestLayout();
            teamsListView.SetVisibility(ViewStates.Gone);
        }

        /// <summary>
        /// Maps a slot name to eligible players in myOptimalList by substring tests on each
        /// player's position string. The slot name is lower-cased first; flex, g2 and g3 need an
        /// exact match, while util, if, of and f/c match anywhere in the name, so the order of the
        /// branches decides which one wins.
        /// </summary>
        public List<ILegacyProjection> getListForPosition(string pos)
        {
            List<ILegacyProjection> posList = new List<ILegacyProjection>();

            if (pos.ToLower().Equals("flex"))
            {
                // A flex slot accepts any player whose position string contains WR, RB or TE, so a
                // combined value such as "RB/WR" also qualifies.
                posList = myOptimalList.Where(proj => (proj.schedule.GetPositionString(site_id).Contains("WR") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("RB") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("TE"))).ToList();
            }
            else if (pos.ToLower().Contains("util"))
            {
                // A util slot accepts any position code from either list below, so the same test
                // serves every sport whose slots include util.
                posList = myOptimalList.Where(proj => (proj.schedule.GetPositionString(site_id).Contains("PG") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("SG") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("SF") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("PF") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("C") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("1B") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("2B") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("3B") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("SS") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("LF") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("RF") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("CF") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("OF") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("DH"))).ToList();
            }
            else if (pos.ToLower().Equals("g2") || pos.ToLower().Equals("g3"))
            {
                // Only slots named exactly g2 or g3 take this branch; any other name containing g
                // falls through to the later tests.
                posList = myOptimalList.Where(proj => (proj.schedule.GetPositionString(site_id).Contains("PG") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("SG"))).ToList();
            }
            else if (pos.ToLower().Contains("if"))
            {
                posList = myOptimalList.Where(proj => (proj.schedule.GetPositionString(site_id).Contains("C") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("1B") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("2B") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("3B") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("SS") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("IF"))).ToList();
            }
            else if (pos.ToLower().Contains("of"))
            {
                posList = myOptimalList.Where(proj => (proj.schedule.GetPositionString(site_id).Contains("LF") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("RF") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("CF") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("OF"))).ToList();
            }
            else if (pos.ToLower().Contains("f/c"))
            {
                posList = myOptimalList.Where(proj => (proj.schedule.GetPositionString(site_id).Contains("SF") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("PF") ||
                                                      proj.schedule.GetPositionString(site_id).Contains("C"))).ToList();
            }
            else
            {
                // Default branch: the slot name is matched case-sensitively as given, so "QB"
                // matches a position string such as "QB".
                posList = myOptimalList.Where(proj => (proj.schedule.GetPositionString(site_id).Contains(pos))).ToList();
            }

            return posList;
        }

        /// <summary>
        /// The budget is salaryLeft plus the salary of the player in the tapped row, so a swap can
        /// use the freed money; for example, 1200 left plus a 6500 player gives 7700. Candidates
        /// come from the slot named at the same row index.
        /// </summary>
        public void goToProjections(int position, ILegacyProjection thisProjection)
        {

            int salaryAvailable = salaryLeft;
            if (thisProjection != null)
                salaryAvailable = salaryLeft + (int)thisProjection.schedule.GetSalaryFloatForSlate(DataManager.Manager.PreferredSite.Id, DataManager.Manager.currentSlate.importId);
            LBPlayerProjectionsListFragment nextFragment = null;

            List<ILegacyProjection> posList = getListForPosition(rowPositions[position]);

            nextFragment = new LBPlayerProjectionsListFragment(rowPositions[position], salaryAvailable, posList);
            // The back reference lets the picker fragment reach this fragment's lists and methods.
            nextFragment.lblist = this;

            if (!nextFragment.IsAdded)
            {
                var transaction = Activity.SupportFragmentManager.BeginTransaction();
                // Replacing holderLayout and adding the transaction to the back stack makes the
                // back key return to this lineup.
                transaction.Replace(Resource.Id.holderLayout, nextFragment, "projview");
                transaction.AddToBackStack(null);
                // CommitAllowingStateLoss lets the transaction proceed even after the activity has
                // saved its state, at the cost of the transaction not being restored if the
                // activity is recreated.
                transaction.CommitAllowingStateLoss();
            }
            else
            {
                var transaction = Activity.SupportFragmentManager.BeginTransaction();
                transaction.Show(nextFragment);
                transaction.CommitAllowingStateLoss();
            }
        }

        /// <summary>
        /// Opens the picker with no slot, the whole cleaned pool and the full salary cap; getLineup
        /// calls it once on site 20.
        /// </summary>
        public void goToDKProjectionsFirstTime()
        {
            // 35000 is the starting value, replaced by the site's cap for the lower-cased sport
            // hashtag.
            long max_salary = 35000;
            DataManager.Manager.PreferredSite.salary_caps.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out max_salary);
            int salaryCap = (int)max_salary;
            LBPlayerProjectionsListFragment nextFragment = null;

            nextFragment = new LBPlayerProjectionsListFragment(null, salaryCap, myOptimalList);
            nextFragment.lblist = this;

            if (!nextFragment.IsAdded)
            {
                var transaction = Activity.SupportFragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.holderLayout, nextFragment, "projview");
                transaction.AddToBackStack(null);
                transaction.CommitAllowingStateLoss();
            }
            else
            {
                var transaction = Activity.SupportFragmentManager.BeginTransaction();
                transaction.Show(nextFragment);
                transaction.CommitAllowingStateLoss();
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
			base.OnListItemClick(l, v, position, id);
        }

        /// <summary>
        /// The URL is passed to WebViewActivity under the shared intent key; NewTask lets the
        /// activity start as a new task.
        /// </summary>
        public void StartWebViewActivity(string url)
        {
            var intent = new Intent(Activity, typeof(JallaTra.Android.WebViewActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            intent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);
            StartActivity(intent);
        }

        public void HandleIntent(Intent intent)
        {
        }

        private void quitActivity()
        {
        }

        public override int ContentViewResourceId
        {
            get
            {
                return Resource.Layout.list_general;
            }
        }

        public override int CellResourceId
        {
            get
            {
                return Resource.Layout.list_cell_player_projection_optimal;
            }
        }

        /// <summary>
        /// When the view is being revisited with no change, the returned task only runs
        /// quitActivity, and the rows already in the adapter stay as they are. Otherwise it runs
        /// the same fetch-and-build sequence as the rebuild button, under a "Loading Optimal"
        /// dialog.
        /// </summary>
        public override Task UpdateData()
        {

            if (!firstTime && !changed)
            {
                return System.Threading.Tasks.Task.Run(() =>
                {
                    quitActivity();
                });

            }
            var activity = Activity;

            //Get the current activity (being careful for nulls etc:
            FragmentActivity mActivity = Activity;
            bool isRefreshing = (Refresher != null && Refresher.Refreshing);
            // Cleared first so that when no dialog is shown (no activity, or a refresh in
            // progress), the later Dismiss calls find null and do nothing.
            progressDialog = null;
            if (mActivity != null && !isRefreshing)
            {
                string title = "Loading Optimal";
                progressDialog = ProgressDialog.Show(mActivity, title, "Please wait while loading...");
            }
            //On a background thread, fetch the data that should be displayed in our list (or its adapter):
            return System.Threading.Tasks.Task.Run(() =>
            {
                GetAllProjectionsForSport();
            }).ContinueWith((task) =>
            {
                activity?.RunOnUiThread(() =>
                {
                    if (task.IsFaulted)
                        progressDialog?.Dismiss();
                    ListAdapter.NotifyDataSetInvalidated();
                    ListAdapter.NotifyDataSetChanged();
                });
            });
        }

        /// <summary>
        /// Camel-case property naming, used only when getLineup deserializes lineupString; requests
        /// are serialized with JsonConvert's defaults.
        /// </summary>
        static Newtonsoft.Json.JsonSerializerSettings DefaultSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Downloads one logo per team, one after another, on the calling background thread.
        /// Bitmaps are appended in teamList order so imageList index i matches team row i, and the
        /// adapter is refreshed once at the end; a team whose download returns no bytes gets a null
        /// entry.
        /// </summary>
        private void getTeamImages()
        {
            for (int i = 0; i < teamList.Count; i++)
            {
                ProjectionTeam projectionTeam = teamList[i];
                // The logo path is built from the lower-cased sport hashtag and the team id.
                string teamLogoUrl = "https://images.example/team_logos/" + Sport.Hashtag.ToLower() + "/" + projectionTeam.id + ".png";
                Bitmap teamImage = GetImageBitmapFromUrl(teamLogoUrl);
                team_adapter.imageList.Add(teamImage);
            }
            if (this.Activity != null)
            {
                this.Activity.RunOnUiThread(() =>
                {
                    team_adapter.NotifyDataSetChanged();
                });
            }
        }

        /// <summary>
        /// Rebuilds the team rows from gameList: each game yields its home team and then its away
        /// team, each marked with isHome, the game date and the other team's hashtag as opponent. A
        /// new adapter is created each time and attached on the UI thread.
        /// </summary>
        private void getTeams()
        {
            // Keeps the first record for each game id; cleanOptimal adds one record per player, so
            // nine players from one game collapse to a single game.
            gameList = gameList.GroupBy(schedule => schedule.id)
                                     .Select(group => group.First()).ToList();
            teamList.Clear();
            foreach (ProjectionSlateGame game in gameList)
            {
                ProjectionTeam homeTeam = new ProjectionTeam();
                ProjectionTeam awayTeam = new ProjectionTeam();
                // The team objects come from the game record by cast, and the flags below are set
                // on them directly.
                homeTeam = (ProjectionTeam)game.team_home;
                homeTeam.isHome = true;
                homeTeam.date = game.date;
                awayTeam = (ProjectionTeam)game.team_away;
                awayTeam.isHome = false;
                awayTeam.date = game.date;
                homeTeam.opponent = awayTeam.hashtag;
                awayTeam.opponent = homeTeam.hashtag;
                teamList.Add(homeTeam);
                teamList.Add(awayTeam);
            }
            team_adapter = new TeamsTableListAdapter(this.Activity, teamList);
            // The image list starts empty and is refilled by getTeamImages in teamList order.
            team_adapter.imageList.Clear();

            // Logos download in parallel with the slate check below, so rows can appear before
            // their images do.
            System.Threading.Tasks.Task.Run(() =>
            {
                getTeamImages();
            });
            // Teams that do not appear in any game of the current slate are unmarked and added to
            // teamFilter, so their players are dropped at the next cleaning; the check is skipped
            // when no slate is set.
            for (int i = 0; i < teamList.Count; i++)
            {
                ProjectionTeam team = teamList[i];
                if (DataManager.Manager.currentSlate != null)
                {
                    // Team ids in slate games are held as strings and parsed for the comparison
                    // with each team's numeric id.
                    if (DataManager.Manager.currentSlate.games.Where(t => (long.Parse(t.teamAwayId) == team.id || long.Parse(t.teamHomeId) == team.id)).ToList().Count <= 0)
                    {
                        teamFilter.Add(team.hashtag);
                        team_adapter.isSelected[i] = false;
                    }
                }
            }

            if (this.Activity != null)
            {
                this.Activity.RunOnUiThread(() =>
                {
                    teamsTableList.Adapter = team_adapter;
                    // Removing the handler before adding it leaves exactly one subscription,
                    // however many times getTeams runs.
                    this.teamsTableList.ItemClick -= TeamListClick;
                    this.teamsTableList.ItemClick += TeamListClick;
                    team_adapter.NotifyDataSetChanged();
                });
            }
        }

        /// <summary>
        /// Toggles one team: a marked row becomes unmarked and its hashtag is added to teamFilter;
        /// an unmarked row is marked again and its hashtag is removed from the filter.
        /// </summary>
        private void TeamListClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (team_adapter.isSelected[e.Position])
            {
                ProjectionTeam currentTeam = team_adapter.list[e.Position];
                teamFilter.Add(currentTeam.hashtag);
                team_adapter.isSelected[e.Position] = false;
            }
            else
            {
                ProjectionTeam currentTeam = team_adapter.list[e.Position];
                // List.Remove drops only the first matching hashtag.
                teamFilter.Remove(currentTeam.hashtag);
                team_adapter.isSelected[e.Position] = true;
            }
            team_adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Downloads synchronously, so it must be called off the UI thread. It returns null when
        /// the response has no bytes, and BitmapFactory also returns null when the bytes cannot be
        /// decoded.
        /// </summary>
        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (var webClient = new System.Net.WebClient())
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
        /// Edits and returns the list it is given; formatOptimal passes a copy so optimalList stays
        /// whole. Valid players get cached points-per-salary, projection and deviation values plus
        /// one game record each. Players with no projection, no salary or zero salary are then
        /// removed, followed by the players of filtered teams.
        /// </summary>
        private List<ILegacyProjection> cleanOptimal(List<ILegacyProjection> list, int sport_id=1)
        {
            // Cleared so gameList reflects only the pool being cleaned now.
            gameList.Clear();
            List<ILegacyProjection> removeList = new List<ILegacyProjection>();
            foreach (ILegacyProjection proj in list)
            {
                //Delete nulls and all information if salary is 0 
                if (proj == null)
                {
                    removeList.Add(proj);
                }
                else if (proj.schedule.GetSalary(site_id) == null)
                {
                    removeList.Add(proj);
                }
                else if (proj.schedule.GetSalaryFloat(site_id) == 0.0f)
                {
                    removeList.Add(proj);
                }
                //If not null or zero then fill with pts per salary and projections
                else
                {
                    // These values are stored on the projection so later readers can use them
                    // without recomputing.
                    proj.ptsPerSalary = proj.getPtsPerSalary(site_id);
                    proj.projection = proj.getProjection(site_id);
                    proj.deviationFloat = proj.getDeviationFloat(site_id);

                    //Add games into GameList
                    ProjectionSlateGame projGame = new ProjectionSlateGame();
                    projGame.id = proj.schedule.id.ToString();
                    projGame.date = proj.schedule.date;
                    projGame.team_away = (IProjectionTeam)proj.schedule.team_away;
                    projGame.team_home = (IProjectionTeam)proj.schedule.team_home;
                    projGame.sport_id = proj.schedule.sport_id;
                    gameList.Add(projGame);
                }
            }

            // Runs getTeams synchronously on this background thread once gameList is filled, but
            // only while no team rows exist yet and sport_id is not 6.
            if (sport_id != 6 && teamList.Count == 0)
            {
                getTeams();
            }

            //Remove all nulls and empty salary values
            foreach (ILegacyProjection removeProj in removeList)
            {
                list.Remove(removeProj);
            }

            //Create list of lists for the teams to remove (just in case multiple teams are filtered)
            List<List<ILegacyProjection>> teamFilterList = new List<List<ILegacyProjection>>();

            if (teamFilter != null)
            {
                if (teamFilter.Count > 0)
                {

                    foreach (string filterIter in teamFilter)
                    {
                        // Matching uses containment, so a filter entry removes every player whose
                        // team hashtag includes that text.
                        List<ILegacyProjection> filterProjList = list.Where(proj => proj.getTeamHashTag().Contains(filterIter)).ToList();
                        teamFilterList.Add(filterProjList);
                    }
                }
            }

            // Each filter's matches were materialized with ToList before any removal, so removing
            // does not disturb a live query.
            if (teamFilterList.Count > 0)
            {
                foreach (List<ILegacyProjection> removeProjList in teamFilterList)
                {
                    foreach (ILegacyProjection removeProj in removeProjList)
                    {
                        list.Remove(removeProj);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Runs on the caller's background thread: the fetch task is unwrapped by Task.Run and
        /// waited on through Result, so a failed fetch throws here and faults the outer task, whose
        /// continuation then dismisses the dialog.
        /// </summary>
        public void GetAllProjectionsForSport()
        {
            // The previous list object is emptied before the field points to a new one.
            if (optimalList != null)
                optimalList.Clear();
            optimalList = new List<ILegacyProjection> { };
            System.Threading.Tasks.Task<List<ILegacyProjection>> all_projections =
            System.Threading.Tasks.Task.Run<List<ILegacyProjection>>(new Func<System.Threading.Tasks.Task<List<ILegacyProjection>>>(() =>
            {
                return DataManager.Manager.GetAllProjectionsForSport(null);
            }));

            this.optimalList = all_projections.Result;
            

            // Cleaning and request building use the preferred sport's id, which selects the
            // teamless and team-loading behavior downstream.
            formatOptimal(optimalList, (int)DataManager.Manager.PreferredSport.Id);
        }

        /// <summary>
        /// Builds the multi-lineup request: every non-excluded player with locked set by id, five
        /// empty stacks, the site's slots and cap for the sport, and solver settings. It serializes
        /// the request and passes the JSON to getOptimalLineup.
        /// </summary>
        private void formatGenLineups()
        {
            LBGenObject lbGenObject = new LBGenObject();
            IList<LBGenPlayer> newHomePlayers = new List<LBGenPlayer>();
            IList<LBSlots> newHomeSlots = new List<LBSlots>();
            LBGenData lbData = new LBGenData();
            LBGenLineupSlots lbSlots = new LBGenLineupSlots();
            List<LBGenStack> lbStacks = new List<LBGenStack>();
            long defSalCap = 35000;
            var site = DataManager.Manager.PreferredSite.Name.ToLower();
            var sport = DataManager.Manager.PreferredSport.Hashtag.ToLower();
            long outputCount = 10;
            
            for (int i = 0; i < myOptimalList.Count; i++)
            {
                ILegacyProjection proj = myOptimalList[i];

                LBGenPlayer newPlayer = new LBGenPlayer();
                // Projection and salary here use the site_id lookups, while the single-lineup
                // request in formatOptimal takes salary for the current slate.
                newPlayer.fpts = (double)proj.getProjection(site_id);
                newPlayer.id = proj.id;
                if (Sport.Id == 2)
                    newPlayer.isMlb = true;
                else
                    newPlayer.isMlb = false;
                // Lock and exclusion are matched by id, not by reference, because each fetch
                // produces new projection objects.
                List<ILegacyProjection> checkLocked = lockedPlayers.Where<ILegacyProjection>(proj2 => proj2.id == proj.id).ToList();
                if (excludedPlayers.Where<ILegacyProjection>(proj2 => proj2.id == proj.id).ToList().Count <= 0)
                {
                    if (checkLocked.Count > 0)
                        newPlayer.locked = true;
                    else
                        newPlayer.locked = false;
                    newPlayer.liked = false;
                    newPlayer.opp_hash = proj.getOpponentHashTag();
                    newPlayer.order = "N/C";
                    newPlayer.point_per_dollar = (double)proj.getPtsPerSalary(site_id);

                    newPlayer.pos = proj.schedule.GetPositionArray(site_id);
                    newPlayer.salary = (double)proj.schedule.GetSalaryFloat(site_id);
                    LBTeam team = new LBTeam();
                    team.id = proj.player.team_id;
                    team.name = proj.getTeamHashTag();
                    team.scheduleId = proj.schedule_id;
                    newPlayer.team = team;
                    newPlayer.team_hash = proj.getTeamHashTag();

                    newPlayer.first_name = proj.player.first_name;
                    newPlayer.last_name = proj.player.last_name;
                    newPlayer.formatted_salary = proj.schedule.GetSalaryString(site_id);
                    newPlayer.league_id = Sport.Id.ToString() ?? "";
                    newPlayer.player_id = proj.player_id;

                    newHomePlayers.Add(newPlayer);
                }
            }

            // Five empty stacks named "Stack 1" through "Stack 5", each with zero exposure and no
            // players.
            for (int i = 0; i < 5; i++)
            {
                LBGenStack newStack = new LBGenStack();
                newStack.exposure = 0;
                newStack.name = "Stack " + (i + 1);
                newStack.players = new List<string> { };
                lbStacks.Add(newStack);
            }
           

            
            // Slots and cap are looked up by the lower-cased sport hashtag on the preferred site.
            DataManager.Manager.PreferredSite.slots.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out newHomeSlots);
            DataManager.Manager.PreferredSite.salary_caps.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out defSalCap);

            lbSlots.positions = newHomeSlots;
            lbSlots.valid = true;
            lbData.lineup = lbSlots;

            lbData.salaryCap = defSalCap;
            lbData.site = site;
            lbData.sport = sport;
            lbData.outputCount = outputCount;
            lbData.maxExposure = 100;
            // The minimum salary is 98 percent of the cap, truncated; a 50000 cap gives 49000 and
            // a 35000 cap gives 34300.
            lbData.minSalary = (long)(defSalCap * 0.98);
            lbData.correlations = new LBGenCorrelations();
            lbData.flex = new LBGenFlex();
            lbData.iterations = 50;
            lbData.opponentSetting = new List<string> { };
            // Only sport ids 1 and 2 get opponent position codes; every other sport sends an empty
            // list.
            if (DataManager.Manager.PreferredSport.Id == 1)
            {
                lbData.opponentSetting.Add("D");
                lbData.opponentSetting.Add("DEF");
                lbData.opponentSetting.Add("DST");
            }
            else if (DataManager.Manager.PreferredSport.Id == 2)
            {
                lbData.opponentSetting.Add("P");
                lbData.opponentSetting.Add("SP");
            }
            
            lbData.outputCount = outputCount;
            lbData.variability = 1;

            lbGenObject.pool = newHomePlayers;
            lbGenObject.stacks = lbStacks;
            lbGenObject.data = lbData;
            string str = JsonConvert.SerializeObject(lbGenObject);
            getOptimalLineup(str);
        }

        /// <summary>
        /// The cleaned pool is stored in myOptimalList, then one of two requests is built from it.
        /// The single-lineup request asks for one lineup, takes salary for the current slate, and
        /// is flagged teamless when sport_id is 6.
        /// </summary>
        private void formatOptimal(List<ILegacyProjection> optimalList, int sport_id = 1)
        {            
            // ToList hands cleanOptimal a copy, so its removals leave optimalList whole for id
            // lookups in getLineup.
            myOptimalList = cleanOptimal(optimalList.ToList(), sport_id);
            if (!useOptimal)
            {
                formatGenLineups();
            }
            else
            {
                LBObject lbObject = new LBObject();
                IList<LBPlayer> newHomePlayers = new List<LBPlayer>();
                IList<LBSlots> newHomeSlots = new List<LBSlots>();
                long defSalCap = 35000;
                var site = DataManager.Manager.PreferredSite.Name.ToLower();
                var sport = DataManager.Manager.PreferredSport.Hashtag.ToLower();
                long outputCount = 1;
                bool isTeamless = false;
                if (sport_id == 6)
                {
                    isTeamless = true;
                }
                for (int i = 0; i < myOptimalList.Count; i++)
                {
                    ILegacyProjection proj = myOptimalList[i];

                    LBPlayer newPlayer = new LBPlayer();
                    newPlayer.fpts = (double)proj.getProjection(site_id);
                    // The id is sent as text, matching getLineup's comparison of
                    // proj.id.ToString() with each returned player value.
                    newPlayer.id = proj.id.ToString();
                    if (Sport.Id == 2)
                        newPlayer.isMlb = true;
                    else
                        newPlayer.isMlb = false;
                    List<ILegacyProjection> checkLocked = lockedPlayers.Where<ILegacyProjection>(proj2 => proj2.id == proj.id).ToList();
                    if (excludedPlayers.Where<ILegacyProjection>(proj2 => proj2.id == proj.id).ToList().Count <= 0)
                    {
                        if (checkLocked.Count > 0)
                            newPlayer.locked = true;
                        else
                            newPlayer.locked = false;
                        newPlayer.minLiked = 0;
                        newPlayer.opp_hash = proj.getOpponentHashTag();
                        newPlayer.order = "N/C";
                        newPlayer.point_per_dollar = (double)proj.getPtsPerSalary(site_id);
                        newPlayer.pos = proj.schedule.GetPositionArray(site_id);
                        // This requires DataManager.Manager.currentSlate to be set, because its
                        // import id selects the salary.
                        newPlayer.salary = (double)proj.schedule.GetSalaryFloatForSlate(DataManager.Manager.PreferredSite.Id, DataManager.Manager.currentSlate.importId);
                        LBTeam team = new LBTeam();
                        team.id = proj.player.team_id;
                        team.name = proj.getTeamHashTag();
                        team.scheduleId = proj.schedule_id;
                        newPlayer.team = team;
                        newPlayer.team_hash = proj.getTeamHashTag();

                        newHomePlayers.Add(newPlayer);
                    }
                }

                DataManager.Manager.PreferredSite.slots.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out newHomeSlots);
                DataManager.Manager.PreferredSite.salary_caps.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out defSalCap);

                lbObject.pool = newHomePlayers;
                lbObject.slots = newHomeSlots;
                // Slots and cap come from the same per-sport lookups as the multi-lineup request,
                // with the cap converted to double for this format.
                lbObject.salaryCap = (double)defSalCap;
                lbObject.isTeamless = isTeamless;
                lbObject.site = site;
                lbObject.sport = sport;
                lbObject.outputCount = outputCount;
                lbObject.total = 1;
                string str = JsonConvert.SerializeObject(lbObject);
                getOptimalLineup(str);
            }

        }

        /// <summary>
        /// Rebuilds every lineup list from lineupString and pushes the result to the adapter on the
        /// UI thread. The single-lineup format reads only the first lineup, while the multi-lineup
        /// format reads them all, and each lineup posts its own update of the salary and points
        /// labels.
        /// </summary>
        private void getLineup()
        {
            // All four lists are cleared first so repeated calls do not append to earlier results.
            lineupList.Clear();
            positionList.Clear();
            rowProjections.Clear();
            rowPositions.Clear();
            if (useOptimal)
            {
                LBResult lbResult = JsonConvert.DeserializeObject<LBResult>(lineupString, DefaultSerializerSettings);
                // Both counters start at 0, so the first lineup passes the check and the break at
                // the end stops the loop; only the first lineup is used.
                int counterNumber = 0;
                int lineupIndex = 0;
                foreach (LBLineups lineup in lbResult.lineups)
                {
                    if (counterNumber != lineupIndex)
                    {
                        lineupIndex++;
                        continue;
                    }

                    List<ILegacyProjection> lineupProjection = new List<ILegacyProjection>();
                    List<string> positions = new List<string>();
                    foreach (LBPositions pos in lineup.positions)
                    {
                        // Players are found by id text in optimalList; a returned player not found
                        // there is skipped along with its slot name, which keeps positions and
                        // players aligned.
                        List<ILegacyProjection> resultProjections = optimalList.Where(proj => proj.id.ToString().Equals(pos.player)).ToList();
                        if (resultProjections.Count > 0)
                        {

                            ILegacyProjection currentProjection = resultProjections[0];

                            positions.Add(pos.posName);
                            lineupProjection.Add(currentProjection);
                        }
                    }
                    lineupList.Add(lineupProjection);
                    positionList.Add(positions);

                    // The label update captures this lineup and runs on the UI thread, since the
                    // method may be running on a background thread.
                    if (this.Activity != null)
                    {
                        this.Activity.RunOnUiThread(() =>
                        {
                            long max_salary = 35000;
                            DataManager.Manager.PreferredSite.salary_caps.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out max_salary);
                            // For example, with a 50000 cap and a lineup salary of 48700,
                            // salaryLeft becomes 1300 and the label reads "$1300 Remaining".
                            salaryLeft = (int)(max_salary - lineup.salary);
                            salaryRemaining.Text = "$" + (max_salary - lineup.salary).ToString() + " Remaining";
                            salaryInt = (int)lineup.salary;
                            projectedPoints.Text = lineup.projPts.ToString() + " FP";
                        });
                    }
                    break;
                }
            }

            else
            {

                LBGenResult lbResult = JsonConvert.DeserializeObject<LBGenResult>(lineupString, DefaultSerializerSettings);

                // Every lineup is read here; each one posts its own label update, so the labels
                // and salaryLeft end with the values of the last lineup.
                foreach (LBGenLineups lineup in lbResult.lineups)
                {
                    List<ILegacyProjection> lineupProjection = new List<ILegacyProjection>();
                    List<string> positions = new List<string>();
                    foreach (LBGenPosition pos in lineup.positions)
                    {
                        // Here the match uses the numeric id of the nested player object rather
                        // than its text form.
                        List<ILegacyProjection> resultProjections = optimalList.Where(proj => proj.id == pos.player.id).ToList();
                        if (resultProjections.Count > 0)
                        {
                            ILegacyProjection currentProjection = resultProjections[0];

                            positions.Add(pos.posName);
                            lineupProjection.Add(currentProjection);
                        }
                    }
                    lineupList.Add(lineupProjection);
                    positionList.Add(positions);
                    if (this.Activity != null)
                    {
                        this.Activity.RunOnUiThread(() =>
                        {
                            long max_salary = 35000;
                            DataManager.Manager.PreferredSite.salary_caps.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out max_salary);
                            salaryLeft = (int)(max_salary - lineup.salary);
                            salaryRemaining.Text = "$" + (max_salary - lineup.salary).ToString() + " Remaining";
                            salaryInt = (int)lineup.salary;
                            projectedPoints.Text = lineup.projPts.ToString() + " FP";
                        });
                    }
                }
            }

            // Flattens lineups in order; two nine-player lineups give 18 rows, with rowPositions
            // following the same order.
            foreach (List<ILegacyProjection> lineupProjections in lineupList)
            {
                foreach (ILegacyProjection thisProjection in lineupProjections)
                {
                    rowProjections.Add(thisProjection);
                }
            }

            foreach (List<string> positions in positionList)
            {
                foreach (string thisPosition in positions)
                {
                    rowPositions.Add(thisPosition);
                }
            }
            
            //Then, back on the UI thread, update the ListAdapter, and tell it that its
            //data has changed (with NotifyDataSetChanged()), so anything bound to that
            //adapter is updated, including the ListView:
            if (this.Activity != null)
            {
                this.Activity.RunOnUiThread(() =>
                {
                    // The per-row arrays are sized to the new row count, and every lock and
                    // exclude flag starts false.
                    ListAdapter.cellArray = new LBCellHolder[rowProjections.Count];
                    ListAdapter.isLocked = Enumerable.Repeat(false, rowProjections.Count).ToArray();
                    ListAdapter.isExcluded = Enumerable.Repeat(false, rowProjections.Count).ToArray();
                    //Send positions over for header above
                    ListAdapter.posList = rowPositions;
                    // lineupCount is the size of the first lineup, or 0 when no lineup was parsed.
                    if (lineupList.Count > 0)
                    {
                        ListAdapter.lineupCount = lineupList[0].Count;
                    }
                    else
                    {
                        ListAdapter.lineupCount = 0;
                    }

                    ListAdapter.listActivity = this;
                    ListAdapter.ModelObjects.Clear();
                    // The adapter gets a copy, so the next getLineup clearing rowProjections does
                    // not empty the adapter's list.
                    ListAdapter.ModelObjects = rowProjections.ToList<ILegacyProjection>();
                    //Dismiss LoadingDialog when data is loaded
                    progressDialog?.Dismiss();
                    ListAdapter.NotifyDataSetInvalidated();
                    ListAdapter.NotifyDataSetChanged();
                    // On site 20, the first build hides the lineup list and opens the full-pool
                    // picker once; dkfirsttime prevents it from opening again.
                    if (DataManager.Manager.PreferredSite.Id == 20 && dkfirsttime)
                    {
                        dkfirsttime = false;
                        ListView.Visibility = ViewStates.Invisible;
                        goToDKProjectionsFirstTime();
                    }
                });
            }
        }
    }

}
