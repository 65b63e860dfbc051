/*
 * Loads player projections for the chosen sport and site and lets the user narrow them by
 * position, team, salary range, name search and hidden stat columns. It can also package the
 * remaining pool as JSON for lineup generation. UpdateData fetches projections in a background
 * continuation and drops entries with no usable salary for site_id. It caches per-site values on
 * each item, records the salary span and builds the team list, then posts to the UI thread to
 * reset the adapter and run UpdateFilter. cleanProjections is the shared base that UpdateFilter,
 * UpdateSearchFilter and useExpertProjections start from, while teamFilter, positionFilter and the
 * two salary sliders hold the user's current choices. Sport, stat group and site changes go
 * through updateSportId or updateSiteId, which check access with hasProduct before reloading or
 * recomputing.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Android.Text;
using Android.Text.Style;
using Android.Graphics;
using AndroidX.Core.Content;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Android;
//using JallaTra.Core.Models.Attributes;
using JallaTra.Core.Push;
using JallaTra.Core.Networking;
using Square.Picasso;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using static Android.Content.Res.Resources;
using Java.Util;

namespace JallaTra.Android
{
    public partial class MultiLineupBuilderFragment : BaseModelListFragment<ILegacyProjection, MultiLineupBuilderCellHolder, MultiLineupBuilderListAdapter>
    {

        /// <summary>
        /// updateRanges writes same-named fields on ListAdapter, not these fragment fields, so the
        /// list cells read their ranges from the adapter.
        /// </summary>
        public float highestPtPerSalary;

        public float highestFloor;
        public float highestCeiling;
        public float highestDeviation;
        public float highestProjPoints;
        /// <summary>
        /// Largest salary seen for site_id in the last load. Together with minSalary it sets the
        /// salary sliders' span: salaries from 3000 to 11000 give sliders that run from 0 to 8000.
        /// </summary>
        public float maxSalary;

        /// <summary>
        /// Raw result of the last projections fetch, or an empty array when the task returned null.
        /// updateSiteId recomputes from it, and setupStatGroupFilters and UpdateStatsFilter read
        /// stat names from its first element.
        /// </summary>
        private ILegacyProjection[] myProjections;

        /// <summary>
        /// Projections that have a nonzero salary for site_id. Every filter and the search start
        /// from this set, so narrowing the view never drops a player for good. It stays null until
        /// a load succeeds, which UpdateSearchFilter and useExpertProjections check before using
        /// it.
        /// </summary>
        private ILegacyProjection[] cleanProjections;

        public bool isExpanded = false;
        /// <summary>
        /// Tracks the state of the teams panel's select button: true means the next tap excludes
        /// every team, and false means the next tap brings them all back.
        /// </summary>
        public bool teamAllSelected = true;
        /// <summary>
        /// Set by the stat group buttons. For sport id 2, setupPositionFilters builds no position
        /// buttons when this is true.
        /// </summary>
        public bool pitcherSelected = false;

        protected readonly ISettingsManager SettingsManager = new SettingsManager();

        private static readonly KiloFormatter _KiloFormatter = new KiloFormatter("0.0K");

        /// <summary>
        /// Stat group string sent with the projections request. UpdateData and updateSportId send
        /// it only when Sport.Id is 2 and send null otherwise.
        /// </summary>
        private string currentStatGroup = "mlb-hitter";
        /// <summary>
        /// Label last picked in the source dialog. selectProjections matches it by substring, not
        /// by equality.
        /// </summary>
        private string currentProjectionSource = "JallaTra";

        private string sendStatGroup;

        /// <summary>
        /// Site whose salaries, positions and projections are read throughout. OnCreate narrows it
        /// to 2 or 20, and UpdateData resets it to 2 when hasProduct fails.
        /// </summary>
        private long site_id = 2;

        /// <summary>
        /// Set by the optimal and multiple buttons. When true, formatOptimal builds a one-lineup
        /// request; when false, it hands off to formatGenLineups, which asks for ten lineups.
        /// </summary>
        private bool useOptimal = true;

        private TeamsTableListAdapter team_adapter;

        private global::Android.App.ProgressDialog progressDialog;

        /// <summary>
        /// Pool produced by cleanOptimal inside formatOptimal. formatGenLineups reads this field,
        /// so formatOptimal must fill it before handing off.
        /// </summary>
        public List<ILegacyProjection> myOptimalList = new List<ILegacyProjection>();

        /// <summary>
        /// Both lists are matched by projection id, not by reference. A pool entry whose id is in
        /// excludedPlayers is left out of both request formats, and an id in lockedPlayers sets
        /// that entry's locked flag.
        /// </summary>
        public List<ILegacyProjection> excludedPlayers = new List<ILegacyProjection>();
        public List<ILegacyProjection> lockedPlayers = new List<ILegacyProjection>();

        /// <summary>
        /// Index of sortingStatName among the stats not hidden by statsFilter, recomputed in
        /// UpdateStatsFilter.
        /// </summary>
        public int sortingPosition = 0;
        public string sortingStatName;

        public string optimalLineupString = "";

        public int screenwidth = 1000;

        private ListView teamsTableList;

        private bool teamFilterShown = false;
        private IMenuItem settingsItem;

        private Button nbaButton { get; set; }
        private Button nflButton { get; set; }
        private Button mlbButton { get; set; }
        private Button nhlButton { get; set; }
        private Button pgaButton { get; set; }

        private Button statGroupButton1 { get; set; }
        private Button statGroupButton2 { get; set; }

        private SeekBar maxSlider { get; set; }
        private SeekBar minSlider { get; set; }

        private TextView maxValue { get; set; }
        private TextView minValue { get; set; }

        private TextView maxSalaryMinLabel { get; set; }
        private TextView maxSalaryMaxLabel { get; set; }

        private TextView minSalaryMinLabel { get; set; }
        private TextView minSalaryMaxLabel { get; set; }

        private EditText playerSearch { get; set; }

        /// <summary>
        /// Smallest salary in the last load. Slider progress is an offset added to this value. The
        /// load methods reset it to 100000000 before scanning, so it only falls toward real
        /// salaries.
        /// </summary>
        public float minSalary = 9999999;

        private LinearLayout positionLayout { get; set; }
        private LinearLayout statGroupLayout { get; set; }

        private LinearLayout statScrollLayout { get; set; }

        private Button optimalButton { get; set; }
        private Button multipleButton { get; set; }

        /// <summary>
        /// Kept so setupPositionFilters can take the previous sport's buttons out of positionLayout
        /// before it adds new ones.
        /// </summary>
        private List<Button> positionButtons = new List<Button>();

        /// <summary>
        /// Positions the user has switched on. An empty list means no narrowing by position.
        /// </summary>
        private List<string> positionFilter = new List<string>();

        /// <summary>
        /// Hashtags of teams to hide from the list. It is kept in step with
        /// team_adapter.isSelected, where false marks a hidden team.
        /// </summary>
        public List<string> teamFilter = new List<string>();

        public List<Button> statsButtons = new List<Button>();
        /// <summary>
        /// Names of stat columns the user has hidden. The list is cleared whenever the stat buttons
        /// are rebuilt.
        /// </summary>
        public List<string> statsFilter = new List<string>();

        public View settingsView { get; set; }

        public View tutorialView { get; set; }
        public View teamsListView { get; set; }

        public ListView list { get; set; }

        public override bool RefreshEnabled => false;

        private ISport _Sport;
        /// <summary>
        /// Current sport. SetupSettingsView reads Sport.Id directly, so OnCreate has to have loaded
        /// it before the view is built.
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


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AnalyticsManager.Manager.SetScreen("MultiLineupBuilder");

            //try to load the preferred sport into objects
            ISport local_sport = DataManager.Manager.GetSport(DataManager.Manager.PreferredSport.Id);
            // An unknown preferred sport id returns null here, and Sport then keeps its previous
            // value.
            if (local_sport != null)
            {
                Sport = local_sport;
            }

            var activity = Activity as MainTabActivity;

            // Falls back to 2 when no preferred site is set. Any id other than 2 and 20 is also
            // forced to 2, so a preferred site of 43 loads with site_id 2.
            site_id = DataManager.Manager.PreferredSite?.Id ?? 2;
            //incase no value, else upgraded user currently without site_id from last version
            if (site_id != 2 && site_id != 20)
            {
                site_id = 2;
            }

            HandleIntent(Activity?.Intent);

            HasOptionsMenu = true; //needed to show filter in APP BAR

            // Adds a child fragment with no container. Its SiteSelected event reaches updateSiteId
            // through OnSiteSelected.
            AddSiteSelectionFragment();
        }

        private void OnSiteSelected(ISite site)
        {
            updateSiteId(site.Id);
        }
        private void AddSiteSelectionFragment()
        {
            var siteSelectionFragment = new SiteSelectionFragment();
            siteSelectionFragment.SiteSelected += OnSiteSelected;

            var transaction = ChildFragmentManager.BeginTransaction();
            // Added by tag only, with no layout container, so the fragment takes no space in this
            // screen's layout.
            transaction.Add(siteSelectionFragment, "site_selection_fragment");
            transaction.Commit();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.multi_filter_menu, menu);
            // Kept so the Teams button can later retitle this menu item.
            settingsItem = menu.FindItem(Resource.Id.action_settings);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_settings)
            {
                // Toggles between the settings panel and the player list using visibility alone.
                // The teams panel is not touched here and stays as the Teams button last left it.
                if (settingsView.Visibility == ViewStates.Gone)
                {
                    item.SetTitle("Player Pool");
                    settingsView.SetVisibility(ViewStates.Visible);
                    ListView.SetVisibility(ViewStates.Gone);
                }
                else
                {
                    item.SetTitle(Resource.String.title_settings);
                    settingsView.SetVisibility(ViewStates.Gone);
                    ListView.SetVisibility(ViewStates.Visible);
                }
                return true;
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            (Activity as MainTabActivity).previousPage = 2;
            // Order matters here. SetupSettingsView creates the sliders and labels that
            // UpdateFilter and the footer rely on, and SetupTeamsList creates teamsListView, which
            // the footer's Teams button shows when tapped.
            SetupSettingsView(view, savedInstanceState);

            SetupFooter(savedInstanceState);

            SetupTeamsList(savedInstanceState);

            ListView.FastScrollEnabled = true;

            // The screen opens on the settings panel, with the player list hidden.
            settingsView.SetVisibility(ViewStates.Visible);
            ListView.SetVisibility(ViewStates.Gone);
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);
            float density = Application.Context.Resources.DisplayMetrics.Density;
            // Converts 75dp to pixels with rounding. At density 2.0 a cell is 150 px collapsed and
            // three times that, 450 px, when expanded.
            int listcellSize = (int)((75 * density) + 0.5f);

            // cellArray is indexed by adapter position and must already hold a holder for this
            // row. Each load resizes it to the number of rows.
            MultiLineupBuilderCellHolder cell = ListAdapter.cellArray[position];

            // SectionExpanded remembers each row's state, so a second tap on a row collapses it
            // again.
            if (ListAdapter.SectionExpanded[position])
            {
                ListAdapter.SectionExpanded[position] = false;
                v.LayoutParameters.Height = listcellSize;
                cell.bottomSection.SetVisibility(ViewStates.Gone);
                cell.thirdRowSection.SetVisibility(ViewStates.Gone);
                cell.arrow.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.ic_arrow_down));
                v.RequestLayout();
            }
            else
            {
                ListAdapter.SectionExpanded[position] = true;
                cell.arrow.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.ic_arrow_up));
                // Height is set directly on the row's layout params, so RequestLayout is needed
                // for the new size to take effect.
                v.LayoutParameters.Height = listcellSize * 3;
                cell.bottomSection.SetVisibility(ViewStates.Visible);
                cell.thirdRowSection.SetVisibility(ViewStates.Visible);
                v.RequestLayout();
            }
            // Rebinds the cell so its contents match the new expanded or collapsed state.
            cell.UpdateWithItem(ListAdapter.ModelObjects[position]);
        }

        public void HandleIntent(Intent intent)
        {

        }

        private void SetupTeamsList(Bundle savedInstanceState)
        {
            LayoutInflater layoutInflater = GetLayoutInflater(savedInstanceState);
            // Inflated without attaching; the view is added to the fragment view's parent below,
            // so it overlays the list area rather than sitting inside the fragment's own view.
            teamsListView = layoutInflater.Inflate(Resource.Layout.list_layout, (ViewGroup)this.View, false);
            teamsTableList = teamsListView.FindViewById<global::Android.Widget.ListView>(Resource.Id.tableListView);
            Button selectButton = teamsListView.FindViewById<Button>(Resource.Id.selectButton);
            selectButton.Click += (object sender, EventArgs e) =>
            {
                // team_adapter is only created once a load finishes, so taps before then do
                // nothing.
                if (team_adapter == null)
                {
                    return;
                }
                // When every team is shown, the tap hides them all: every hashtag goes into
                // teamFilter and every isSelected flag turns false. The other branch empties
                // teamFilter and selects every team. The button text names the action the next tap
                // will take.
                if (teamAllSelected)
                {
                    teamFilter.Clear();
                    foreach(ProjectionTeam team in team_adapter.list)
                    {
                        teamFilter.Add(team.hashtag);
                    }
                    teamAllSelected = false;
                    team_adapter.isSelected = Enumerable.Repeat(false, team_adapter.list.Count).ToArray();
                    selectButton.Text = "Select All";
                }else
                {
                    teamAllSelected = true;
                    selectButton.Text = "Deselect All";
                    team_adapter.isSelected = Enumerable.Repeat(true, team_adapter.list.Count).ToArray();
                    teamFilter.Clear();
                }
                // UpdateFilter applies the new exclusions to the player list before the team rows
                // redraw.
                UpdateFilter();
                team_adapter.NotifyDataSetChanged();
            };

            ((ViewGroup)this.View.Parent).AddView(teamsListView);
            ((ViewGroup)this.View.Parent).RequestLayout();

            // Stays hidden until the footer's Teams button shows it.
            teamsListView.SetVisibility(ViewStates.Gone);
        }

        private void TeamListClick(object sender, ListView.ItemClickEventArgs e)
        {
            // A shown team becomes hidden: its hashtag is added to teamFilter and its flag turns
            // false. A second tap reverses both. UpdateFilter reads only teamFilter, so running it
            // before the flag flips gives the same result.
            if (team_adapter.isSelected[e.Position])
            {
                ProjectionTeam team = team_adapter.list[e.Position];
                teamFilter.Add(team.hashtag);
                UpdateFilter();
                team_adapter.isSelected[e.Position] = false;
            }
            else
            {
                ProjectionTeam team = team_adapter.list[e.Position];
                teamFilter.Remove(team.hashtag);
                UpdateFilter();
                team_adapter.isSelected[e.Position] = true;
            }
            team_adapter.NotifyDataSetChanged();
        }

        private void SetupFooter(Bundle savedInstanceState)
        {
            DisplayMetrics dm = Resources.DisplayMetrics;
            int width = dm.WidthPixels;

            float density = Application.Context.Resources.DisplayMetrics.Density;
            // Both bars are 50dp tall, converted to pixels with rounding.
            int heightButtons = (int)((50 * density) + 0.5f);
            LinearLayout.LayoutParams footerParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            footerParams.Width = width;
            footerParams.Height = heightButtons;
            footerParams.Gravity = GravityFlags.Bottom;

            LinearLayout footerLayout = new LinearLayout(Application.Context);
            footerLayout.LayoutParameters = footerParams;
            footerLayout.SetBackgroundColor(global::Android.Graphics.Color.Rgb(235, 235, 235));

            // List height is the screen height minus 178dp of bars. At density 2.0 and a 2000 px
            // screen, that is 2000 - 356 = 1644 px.
            float screenHeight = dm.HeightPixels - (int)((178 * density) + 0.5f);
            // The search bar sits at Y 0, the footer directly below it, and the list starts at
            // 100dp, under both bars.
            footerLayout.SetY(density * 50); //moving it down 50 to allow for the top bar


            LinearLayout searchLayout = new LinearLayout(Application.Context);
            searchLayout.LayoutParameters = footerParams;
            searchLayout.SetBackgroundColor(ColorHelper.GetColor(Application.Context, Resource.Color.pDarkDarkTeal));
            searchLayout.SetY(0);

            FrameLayout.LayoutParams listViewParams = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.WrapContent);
            listViewParams.Height = (int)(screenHeight);
            ListView.LayoutParameters = listViewParams;
            ListView.SetY(density * 100);

            Button buildButton = new Button(Application.Context);
            ViewGroup.LayoutParams buildParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // The three footer buttons each take a third of the screen width.
            buildParams.Width = dm.WidthPixels / 3;


            buildButton.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            buildButton.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.pLight));
            buildButton.Text = "Build Lineup";
            buildButton.TextAlignment = TextAlignment.Center;
            buildButton.LayoutParameters = buildParams;
            footerLayout.AddView(buildButton);
            buildButton.Click += (object sender, EventArgs e) =>
            {
                var activity = Activity as MainTabActivity;
                // Shows a warning when the preferred site id is none of 2, 20 and 43. It reads
                // DataManager's preferred site, not site_id.
                if (DataManager.Manager.PreferredSite.Id != 2 && DataManager.Manager.PreferredSite.Id != 20 && DataManager.Manager.PreferredSite.Id != 43) //added to support FD
                {
                    Activity.RunOnUiThread(() => {
                        AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
                        alert.SetTitle("Warning");
                        alert.SetMessage("QuickBuild doesn't currently support the selected site");
                        alert.SetCancelable(true);
                        alert.SetPositiveButton("OK", (a, b) =>
                        {
                        });
                        alert.Show();
                    });
                }
                
            };

            ViewGroup.LayoutParams searchParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            searchParams.Width = dm.WidthPixels;
            playerSearch = new EditText(Application.Context);
            playerSearch.Hint = "Search";
            playerSearch.LayoutParameters = searchParams;
            playerSearch.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.pLight));
            playerSearch.SetHintTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.pLight));
            playerSearch.SetHighlightColor(ColorHelper.GetColor(Application.Context, Resource.Color.pLight));
            // Runs the search on every change to the text, including clearing it, which
            // UpdateSearchFilter treats as going back to the filtered list.
            playerSearch.TextChanged += (sender, e) =>
            {
                UpdateSearchFilter(playerSearch.Text);
            };
            searchLayout.AddView(playerSearch);
            ((ViewGroup)(ListView.Parent)).AddView(searchLayout);

            ((ViewGroup)(ListView.Parent)).AddView(footerLayout);


            ViewGroup.LayoutParams teamParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            teamParams.Width = dm.WidthPixels / 3;

            Button teamButton = new Button(Application.Context);
            teamButton.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.pLight));
            teamButton.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            teamButton.Text = "Teams";
            teamButton.TextAlignment = TextAlignment.Center;
            teamButton.LayoutParameters = teamParams;
            footerLayout.AddView(teamButton);
            teamButton.Click += (object sender, EventArgs e) =>
            {
                // Also retitles the settings menu item, so the next tap on it swaps back between
                // the settings panel and the player list.
                teamFilterShown = true;
                settingsItem.SetTitle(Resource.String.playerPool);
                teamsListView.SetVisibility(ViewStates.Visible);
                ListView.SetVisibility(ViewStates.Gone);
            };

            ViewGroup.LayoutParams spsettParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            spsettParams.Width = dm.WidthPixels / 3;

            Button spsetButton = new Button(Application.Context);
            spsetButton.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.pLight));
            spsetButton.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            spsetButton.Text = "Source";
            spsetButton.TextAlignment = TextAlignment.Center;
            spsetButton.LayoutParameters = spsettParams;
            footerLayout.AddView(spsetButton);
            spsetButton.Click += (object sender, EventArgs e) =>
            {
                // Only sport ids 1 and 2 get the extra paid sources; any other sport offers just
                // the first, default entry.
                string[] items = new string[] { "JallaTra" };
                if (DataManager.Manager.PreferredSport.Id == 1)
                {
                    string[] nflSources = new string[] { "JallaTra", "The BLITZ ($)", "TheSeige NFL ($)" };
                    items = nflSources;
                }
                else if (DataManager.Manager.PreferredSport.Id == 2)
                {
                    string[] mlbSources = new string[] { "JallaTra", "The BAT ($)", "TheSeige MLB ($)" };
                    items = mlbSources;
                }
                // Starts at 0 and the dialog opens with nothing checked (-1), so pressing OK
                // without a choice applies the first entry.
                int currentSelection = 0;
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                builder.SetTitle("Make your selection");
                builder.SetSingleChoiceItems(items, -1, (sender3, e3) =>
                {
                    // Only the index is kept; mySelection is read again from items when OK is
                    // pressed.
                    currentSelection = e3.Which;
                    var mySelection = items[currentSelection];
                });

                builder.SetPositiveButton("OK", (sender2, e2) =>
                {
                    var myProj = items[currentSelection];
                    selectProjections(myProj);
                });
                builder.Show();
            };
        }

        private void selectProjections(string proj)
        {

            currentProjectionSource = proj;

            // Each paid source requires its product id. With it, useExpertProjections merges that
            // source's values into the loaded projections. Without it, the user sees a login
            // warning when thisUser is null, or a no-access warning otherwise.
            if (currentProjectionSource.Contains("The BAT"))
            {
                if (DataManager.Manager.hasProductWithId(300))
                {
                    useExpertProjections(1842806);
                }
                else
                {
                    if (DataManager.Manager.thisUser == null)
                    {
                        Activity.RunOnUiThread(() => {
                            AlertDialog.Builder alert = new AlertDialog.Builder(base.Activity);
                            alert.SetTitle("Warning");
                            alert.SetMessage("This feature requires login to access. Please login to your account and try again.");
                            alert.SetCancelable(true);
                            alert.SetPositiveButton("OK", (a, b) =>
                            {
                            });
                            alert.Show();
                        });
                    }
                    else
                    {
                        Activity.RunOnUiThread(() => {
                            AlertDialog.Builder alert = new AlertDialog.Builder(base.Activity);
                            alert.SetTitle("Warning");
                            alert.SetMessage("This feature isn't available for your account.");
                            alert.SetCancelable(true);
                            alert.SetPositiveButton("OK", (a, b) =>
                            {
                            });
                            alert.Show();
                        });
                    }
                }
            }
            else if (currentProjectionSource.Contains("The BLITZ"))
            {
                if (DataManager.Manager.hasProductWithId(380))
                {
                    useExpertProjections(2009661);
                }
                else
                {
                    if (DataManager.Manager.thisUser == null)
                    {
                        Activity.RunOnUiThread(() => {
                            AlertDialog.Builder alert = new AlertDialog.Builder(base.Activity);
                            alert.SetTitle("Warning");
                            alert.SetMessage("This feature requires login to access. Please login to your account and try again.");
                            alert.SetCancelable(true);
                            alert.SetPositiveButton("OK", (a, b) =>
                            {
                            });
                            alert.Show();
                        });
                    }
                    else
                    {
                        Activity.RunOnUiThread(() => {
                            AlertDialog.Builder alert = new AlertDialog.Builder(base.Activity);
                            alert.SetTitle("Warning");
                            alert.SetMessage("This feature isn't available for your account.");
                            alert.SetCancelable(true);
                            alert.SetPositiveButton("OK", (a, b) =>
                            {
                            });
                            alert.Show();
                        });
                    }
                }
            }
            else if (currentProjectionSource.Contains("TheSeige NFL"))
            {
                if (DataManager.Manager.hasProductWithId(378))
                {
                    // Site id 2 and other sites map to different post ids, which
                    // useExpertProjections handles as separate cases that share slot index 4.
                    if(DataManager.Manager.PreferredSite.Id == 2)
                    {
                        useExpertProjections(2047498);
                    }
                    else
                    {
                        useExpertProjections(2047472);
                    }
                }
                else
                {
                    if (DataManager.Manager.thisUser == null)
                    {
                        Activity.RunOnUiThread(() => {
                            AlertDialog.Builder alert = new AlertDialog.Builder(base.Activity);
                            alert.SetTitle("Warning");
                            alert.SetMessage("This feature requires login to access. Please login to your account and try again.");
                            alert.SetCancelable(true);
                            alert.SetPositiveButton("OK", (a, b) =>
                            {
                            });
                            alert.Show();
                        });
                    }
                    else
                    {
                        Activity.RunOnUiThread(() => {
                            AlertDialog.Builder alert = new AlertDialog.Builder(base.Activity);
                            alert.SetTitle("Warning");
                            alert.SetMessage("This feature isn't available for your account.");
                            alert.SetCancelable(true);
                            alert.SetPositiveButton("OK", (a, b) =>
                            {
                            });
                            alert.Show();
                        });
                    }
                }
            }
            else if (currentProjectionSource.Contains("TheSeige"))
            {
                if (DataManager.Manager.hasProductWithId(356))
                {
                    useExpertProjections(1783142);
                }
                else
                {
                    if (DataManager.Manager.thisUser == null)
                    {
                        Activity.RunOnUiThread(() => {
                            AlertDialog.Builder alert = new AlertDialog.Builder(base.Activity);
                            alert.SetTitle("Warning");
                            alert.SetMessage("This feature requires login to access. Please login to your account and try again.");
                            alert.SetCancelable(true);
                            alert.SetPositiveButton("OK", (a, b) =>
                            {
                            });
                            alert.Show();
                        });
                    }
                    else
                    {
                        Activity.RunOnUiThread(() => {
                            AlertDialog.Builder alert = new AlertDialog.Builder(base.Activity);
                            alert.SetTitle("Warning");
                            alert.SetMessage("This feature isn't available for your account.");
                            alert.SetCancelable(true);
                            alert.SetPositiveButton("OK", (a, b) =>
                            {
                            });
                            alert.Show();
                        });
                    }
                }
            }
            else
            {
                // The first, default entry reloads the base projections from the server instead of
                // merging extra values.
                UpdateData();
            }
        }

        private void SetupTutorial(Bundle savedInstanceState)
        {
            LayoutInflater layoutInflater = GetLayoutInflater(savedInstanceState);
            // Added to the fragment view's parent. The continue button only hides the overlay and
            // leaves it in the hierarchy.
            tutorialView = layoutInflater.Inflate(Resource.Layout.multi_builder_tutorial, (ViewGroup)this.View, false);
            ((ViewGroup)this.View.Parent).AddView(tutorialView);

            Button continueButton = tutorialView.FindViewById<Button>(Resource.Id.startBuildingButton);
            continueButton.Click += (object sender, EventArgs e) =>
            {
                tutorialView.SetVisibility(ViewStates.Gone);
            };
        }

        private void SetupSettingsView(View view, Bundle savedInstanceState)
        {
            LayoutInflater layoutInflater = GetLayoutInflater(savedInstanceState);
            settingsView = layoutInflater.Inflate(Resource.Layout.multi_builder_settings, (ViewGroup)this.View, false);

            nbaButton = settingsView.FindViewById<Button>(Resource.Id.nbaButton);
            nflButton = settingsView.FindViewById<Button>(Resource.Id.nflButton);
            mlbButton = settingsView.FindViewById<Button>(Resource.Id.mlbButton);
            nhlButton = settingsView.FindViewById<Button>(Resource.Id.nhlButton);
            pgaButton = settingsView.FindViewById<Button>(Resource.Id.pgaButton);

            positionLayout = settingsView.FindViewById<LinearLayout>(Resource.Id.positionLayout);

            statGroupLayout = settingsView.FindViewById<LinearLayout>(Resource.Id.statGroupLayout);

            statScrollLayout = settingsView.FindViewById<LinearLayout>(Resource.Id.statScrollLayout);

            statGroupButton1 = settingsView.FindViewById<Button>(Resource.Id.statGroupButton1);
            statGroupButton2 = settingsView.FindViewById<Button>(Resource.Id.statGroupButton2);

            optimalButton = settingsView.FindViewById<Button>(Resource.Id.optimalLineupButton);
            multipleButton = settingsView.FindViewById<Button>(Resource.Id.multipleLineupsButton);

            // Every sport button starts unselected. The switch then highlights the button for the
            // preferred sport id (1, 2, 3, 4 or 6), and any other id falls back to nbaButton.
            setButtonColor(nbaButton, false);
            setButtonColor(mlbButton, false);
            setButtonColor(nflButton, false);
            setButtonColor(nhlButton, false);
            setButtonColor(pgaButton, false);

            // Default highlights match the field defaults: the hitter stat group and optimal mode.
            setButtonColor(statGroupButton1, true);
            setButtonColor(statGroupButton2, false);

            setButtonColor(optimalButton, true);
            setButtonColor(multipleButton, false);

            switch (DataManager.Manager.PreferredSport.Id)
            {

                case 1:
                    setButtonColor(nflButton, true);
                    break;
                case 2:
                    setButtonColor(mlbButton, true);
                    break;
                case 3:
                    setButtonColor(nbaButton, true);
                    break;
                case 4:
                    setButtonColor(nhlButton, true);
                    break;
                case 6:
                    setButtonColor(pgaButton, true);
                    break;
                default:
                    setButtonColor(nbaButton, true);
                    break;
            }

            maxSlider = settingsView.FindViewById<SeekBar>(Resource.Id.maxSalarySeekBar);
            minSlider = settingsView.FindViewById<SeekBar>(Resource.Id.minSalarySeekBar);
            maxValue = settingsView.FindViewById<TextView>(Resource.Id.maxSalaryValue);
            minValue = settingsView.FindViewById<TextView>(Resource.Id.minSalaryValue);
            maxSalaryMinLabel = settingsView.FindViewById<TextView>(Resource.Id.maxSalaryMinLabel);
            maxSalaryMaxLabel = settingsView.FindViewById<TextView>(Resource.Id.maxSalaryMaxLabel);
            minSalaryMinLabel = settingsView.FindViewById<TextView>(Resource.Id.minSalaryMinLabel);
            minSalaryMaxLabel = settingsView.FindViewById<TextView>(Resource.Id.minSalaryMaxLabel);
            // setupSalarySliders attaches the ProgressChanged handlers once, here. Later loads
            // only reset the ranges through updateSalarySlidersMinMax.
            setupSalarySliders();

            // Switching the stat group changes the group sent with the request and, for pitchers,
            // the position buttons. updateSportId then reloads with the current sport.
            statGroupButton1.Click += (object sender, EventArgs e) =>
            {
                setButtonColor(statGroupButton1, true);
                setButtonColor(statGroupButton2, false);
                pitcherSelected = false;
                currentStatGroup = "mlb-hitter";
                updateSportId(DataManager.Manager.PreferredSport.Id);
            };

            statGroupButton2.Click += (object sender, EventArgs e) =>
            {
                setButtonColor(statGroupButton1, false);
                setButtonColor(statGroupButton2, true);
                pitcherSelected = true;
                currentStatGroup = "mlb-pitcher";
                updateSportId(DataManager.Manager.PreferredSport.Id);
            };

            // The mode buttons only set useOptimal; nothing reloads until a request is built.
            optimalButton.Click += (object sender, EventArgs e) =>
            {
                setButtonColor(optimalButton, true);
                setButtonColor(multipleButton, false);
                useOptimal = true;
            };

            multipleButton.Click += (object sender, EventArgs e) =>
            {
                setButtonColor(optimalButton, false);
                setButtonColor(multipleButton, true);
                useOptimal = false;
            };


            // Each sport button stores its sport in DataManager.PreferredSport, which OnCreate
            // reads the next time the screen is made, then reloads through updateSportId.
            nbaButton.Click += (object sender, EventArgs e) =>
            {
                setButtonColor(nbaButton, true);
                setButtonColor(mlbButton, false);
                setButtonColor(nflButton, false);
                setButtonColor(nhlButton, false);
                setButtonColor(pgaButton, false);
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(3);
                updateSportId(DataManager.Manager.PreferredSport.Id);
            };

            nflButton.Click += (object sender, EventArgs e) =>
            {
                setButtonColor(nbaButton, false);
                setButtonColor(mlbButton, false);
                setButtonColor(nflButton, true);
                setButtonColor(nhlButton, false);
                setButtonColor(pgaButton, false);
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(1);
                updateSportId(DataManager.Manager.PreferredSport.Id);
            };

            mlbButton.Click += (object sender, EventArgs e) =>
            {
                setButtonColor(nbaButton, false);
                setButtonColor(mlbButton, true);
                setButtonColor(nflButton, false);
                setButtonColor(nhlButton, false);
                setButtonColor(pgaButton, false);
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(2);
                updateSportId(DataManager.Manager.PreferredSport.Id);
            };

            nhlButton.Click += (object sender, EventArgs e) =>
            {
                setButtonColor(nbaButton, false);
                setButtonColor(mlbButton, false);
                setButtonColor(nflButton, false);
                setButtonColor(nhlButton, true);
                setButtonColor(pgaButton, false);
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(4);
                updateSportId(DataManager.Manager.PreferredSport.Id);
            };

            pgaButton.Click += (object sender, EventArgs e) =>
            {
                setButtonColor(nbaButton, false);
                setButtonColor(mlbButton, false);
                setButtonColor(nflButton, false);
                setButtonColor(nhlButton, false);
                setButtonColor(pgaButton, true);
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(6);
                updateSportId(DataManager.Manager.PreferredSport.Id);
            };

            setupPositionFilters();

            ((ViewGroup)this.View.Parent).AddView(settingsView);
            ((ViewGroup)this.View.Parent).RequestLayout();

            //don't show stat group layout if sport doesn't support multiple stat groups
            if (Sport.Id == 2)
            {
                statGroupLayout.SetVisibility(ViewStates.Visible);
            }
            else
            {
                statGroupLayout.SetVisibility(ViewStates.Gone);
            }

            // Hidden here, but OnViewCreated makes it visible again once the other views are set
            // up.
            settingsView.SetVisibility(ViewStates.Gone);
        }

        private void setupStatGroupFilters()
        {
            // Old stat buttons are removed first so a reload does not stack a second set.
            foreach (Button removeButton in statsButtons)
            {
                statScrollLayout.RemoveView(removeButton);
            }
            statsButtons.Clear();
            // Clearing statsFilter means any hidden stats become visible again on each load.
            statsFilter.Clear();

            List<string> stats = new List<string>();

            // Button names follow the first projection's allStats in order. An empty load yields
            // no buttons.
            if (myProjections.Count() > 0)
            {
                ILegacyProjection proj = myProjections[0];
                for (int i = 0; i < proj.allStats.Count; i++)
                {
                    IStat stat = proj.allStats[i];
                    stats.Add(stat.name);
                }
            }


            // Each stat button is a fifth of the screen width, so more than five stats run past
            // the screen edge inside statScrollLayout.
            int width = (int)(Resources.DisplayMetrics.WidthPixels / 5);

            float density = Application.Context.Resources.DisplayMetrics.Density;
            int height = (int)((50 * density) + 0.5f);

            for (int i = 0; i < stats.Count; i++)
            {
                var statButton = new Button(Application.Context);
                statButton.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.pLight));
                statButton.SetText(stats[i], TextView.BufferType.Normal);
                statButton.SetBackgroundColor(global::Android.Graphics.Color.White);
                LinearLayout.LayoutParams lpButton = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                lpButton.Width = width;
                lpButton.Height = height;
                statButton.LayoutParameters = lpButton;
                statScrollLayout.AddView(statButton, lpButton);
                statsButtons.Add(statButton);
                statButton.RequestLayout();

                statButton.Click += (object sender, EventArgs e) =>
                {
                    Button thisButton = (Button)sender;

                    // A tap hides or shows a stat: hidden stats are listed in statsFilter and
                    // drawn in light gray.
                    if (statsFilter.Contains(thisButton.Text))
                    {
                        statsFilter.Remove(thisButton.Text);
                        statButton.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.pLight));
                    }
                    else
                    {
                        statsFilter.Add(thisButton.Text);
                        statButton.SetTextColor(global::Android.Graphics.Color.LightGray);
                    }

                    UpdateStatsFilter();
                };
            };

            // Layout is requested on the UI thread because this method also runs from UpdateData's
            // posted block.
            Activity.RunOnUiThread(() =>{ statScrollLayout.RequestLayout(); settingsView.RequestLayout(); });
        }

        private void UpdateStatsFilter()
        {
            if (myProjections.Count() > 0)
            {
                ILegacyProjection proj = myProjections[0];
                sortingPosition = 0;
                // Counts the visible stats that come before sortingStatName in last_two_seasons.
                // With stats A, B, C, D, B hidden and sorting on C, the loop skips B and stops at
                // C with sortingPosition 1. If the name is not found, the result is the count of
                // all visible stats.
                for (int i = 0; i < proj.last_two_seasons.Count; i++)
                {
                    IStat stat = proj.last_two_seasons[i];
                    if (!statsFilter.Contains(stat.name))
                    {
                        if (stat.name.Equals(sortingStatName))
                        {
                            break;
                        }
                        sortingPosition++;
                    }
                }
            }

            // The adapter reads statsFilter and sortingPosition when it redraws, so both
            // notifications follow the update.
            ListAdapter.NotifyDataSetChanged();
            ListAdapter.NotifyDataSetInvalidated();
        }

        private void setupPositionFilters()
        {
            // The previous sport's buttons are removed so only the current sport's positions are
            // shown.
            foreach (Button removeButton in positionButtons)
            {
                positionLayout.RemoveView(removeButton);
            }
            positionButtons.Clear();
            positionFilter.Clear();

            // Sport ids other than 1 to 4, and sport 2 with the pitcher group, get an empty list
            // and so no position buttons.
            List<string> positions = new List<string>();
            if (Sport.Id == 1)
            {
                positions = new List<string>() {
                    "QB",
                    "RB",
                    "WR",
                    "TE",
                    "K",
                    "D"
                };
            }
            else if (Sport.Id == 2)
            {
                if (pitcherSelected)
                {
                    positions = new List<string>();
                }
                else
                {
                    positions = new List<string>() {
                    "C",
                    "1B",
                    "2B",
                    "3B",
                    "SS",
                    "OF"
                };
                }
            }
            else if (Sport.Id == 3)
            {
                positions = new List<string>() {
                    "PG",
                    "SG",
                    "SF",
                    "PF",
                    "C"
                };
            }
            else if (Sport.Id == 4)
            {
                positions = new List<string>() {
                    "G",
                    "W",
                    "D",
                    "C"
                };
            }

            // Buttons split the screen width evenly: 1080 px over 6 positions gives 180 px each.
            int width = (int)(Resources.DisplayMetrics.WidthPixels / (float)positions.Count);

            float density = Application.Context.Resources.DisplayMetrics.Density;
            int height = (int)((50 * density) + 0.5f);

            for (int i = 0; i < positions.Count; i++)
            {
                var posButton = new Button(Application.Context);
                posButton.SetText(positions[i], TextView.BufferType.Normal);
                // Gray text means off. Turning a position on adds it to positionFilter and
                // switches to the theme color.
                posButton.SetTextColor(global::Android.Graphics.Color.LightGray);
                posButton.SetBackgroundColor(global::Android.Graphics.Color.White);
                LinearLayout.LayoutParams lpButton = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                lpButton.Width = width;
                lpButton.Height = height;
                posButton.LayoutParameters = lpButton;
                positionLayout.AddView(posButton, lpButton);
                positionButtons.Add(posButton);
                posButton.RequestLayout();

                posButton.Click += (object sender, EventArgs e) =>
                {
                    Button thisButton = (Button)sender;
                    if (positionFilter.Contains(thisButton.Text))
                    {
                        positionFilter.Remove(thisButton.Text);
                        posButton.SetTextColor(global::Android.Graphics.Color.LightGray);
                    }
                    else
                    {
                        positionFilter.Add(thisButton.Text);
                        posButton.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.pLight));
                    }
                    UpdateFilter();
                };
            };

            Activity.RunOnUiThread(() => { positionLayout.RequestLayout(); settingsView.RequestLayout(); });
        }

        public void UpdateSearchFilter(string searchString)
        {
            // Nothing has loaded yet, so there is no base set to search.
            if (cleanProjections == null)
            {
                return;
            }
            // Clearing the box restores the list narrowed by position, team and salary.
            if (searchString.Equals(""))
            {
                UpdateFilter();
                return;
            }
            // A non-empty search starts from all of cleanProjections and ignores the position,
            // team and salary filters.
            List<ILegacyProjection> projList = cleanProjections.ToList();

            // Matching is case-insensitive on first name, last name, "first last" and team
            // hashtag. Searching "ann l" finds a player named Ann Lee through the combined name.
            projList = projList.Where(proj => proj.player.first_name.ToLower().Contains(searchString.ToLower()) ||
            proj.player.last_name.ToLower().Contains(searchString.ToLower()) ||
            (proj.player.first_name.ToLower()+" "+ proj.player.last_name.ToLower()).Contains(searchString.ToLower()) ||
            proj.getTeamHashTag().ToLower().Contains(searchString.ToLower())).ToList();

            ListAdapter.ModelObjects = projList.ToList();
            // Re-sorts by the adapter's current sort, since the replacement list arrives in
            // cleanProjections order.
            ListAdapter.sortBy(ListAdapter.currentSort);
        }

        public void UpdateFilter()
        {
            // toRemove collects the players kept for display; each step below narrows it further.
            List<List<ILegacyProjection>> listsToRemove = new List<List<ILegacyProjection>>();
            List<ILegacyProjection> toRemove;
            // The position step keeps a player whose position string for site_id contains any
            // selected position. Matching is by substring.
            if (positionFilter != null && positionFilter.Count > 0)
            {
                foreach (string filterIter in positionFilter)
                {
                    List<ILegacyProjection> projListTemp = cleanProjections.Where(proj => proj.schedule.GetPositionString(site_id).Contains(filterIter)).ToList();
                    listsToRemove.Add(projListTemp);
                }
            }

            toRemove = new List<ILegacyProjection>();
            if (listsToRemove.Count > 0)
            {
                foreach (List<ILegacyProjection> list in listsToRemove)
                {
                    toRemove.AddRange(list);
                }
                // A player whose position string contains two selected positions lands in two
                // lists, so duplicates are dropped here.
                toRemove = toRemove.Distinct().ToList();
            }
            else
            {
                // With no positions selected, every player in cleanProjections passes this step.
                toRemove = cleanProjections.ToList();
            }

            listsToRemove.Clear();

            //team filter
            if (teamFilter != null && teamFilter.Count > 0)
            {
                // The team step removes every player whose team hashtag contains an excluded
                // hashtag.
                foreach (string filterIter in teamFilter)
                {
                    List<ILegacyProjection> projListTemp = toRemove.Where(proj => proj.getTeamHashTag().Contains(filterIter)).ToList();
                    listsToRemove.Add(projListTemp);
                }
            }

            if (listsToRemove.Count > 0)
            {
                foreach (List<ILegacyProjection> list in listsToRemove)
                {
                    foreach (ILegacyProjection proj in list)
                    {
                        toRemove.Remove(proj);
                    }
                }
            }
            // The salary step runs last on whatever survived the position and team steps.
            listsToRemove.Clear();

            //salary filter
            toRemove = toRemove.Where(proj => proj.schedule.GetSalaryFloat(site_id) <= (maxSlider.Progress + minSalary) && proj.schedule.GetSalaryFloat(site_id) >= (minSlider.Progress + minSalary)).ToList();

            // The adapter gets a copy, so later changes to toRemove do not reach it.
            ListAdapter.ModelObjects = toRemove.ToList();
            ListAdapter.sortBy(ListAdapter.currentSort);
        }

        private bool hasProduct()
        {
            // Access check for the current site_id and Sport.Id. updateSportId, updateSiteId and
            // UpdateData all gate on it, and Sport must be set before it runs.
            return DataManager.Manager.checkForProductIdBySiteAndSport((int)site_id, (int)Sport.Id, true);

        }

        private void showPopup()
        {
            // The message depends on whether anyone is logged in: no user gets a login prompt, and
            // a logged-in user gets the unlock offer.
            if (DataManager.Manager.thisUser == null)
            {
                Activity.RunOnUiThread(() => {
                    AlertDialog.Builder alert = new AlertDialog.Builder(base.Activity);
                    alert.SetTitle("Warning");
                    alert.SetMessage("This feature requires login to access. Please login to your account and try again. Using default site instead.");
                    alert.SetCancelable(true);
                    alert.SetPositiveButton("OK", (a, b) =>
                    {
                    });
                    alert.Show();
                });
            }
            else
            {
                Activity.RunOnUiThread(() => {
                    AlertDialog.Builder alert = new AlertDialog.Builder(base.Activity);
                    alert.SetTitle("Warning");
                    alert.SetMessage("This feature isn't available for your account. Please visit Jallatra.example to unlock access. Using default site instead.");
                    alert.SetCancelable(true);
                    alert.SetNeutralButton("Cancel", (a, b) =>
                    {
                    });
                    alert.SetPositiveButton("Unlock", (a, b) =>
                    {
                        // The unlock button opens the browser on a page whose query carries the
                        // site name for site_id and the sport hashtag.
                        AnalyticsManager.Manager.SetScreen("ProjStatsIncentivesUrl");

                        var uri = global::Android.Net.Uri.Parse("https://jallatra.example/projected-stats?site=" + DataManager.Manager.GetSite(site_id).Name + "&sport=" + Sport.Hashtag);
                        var webIntent = new Intent(Intent.ActionView, uri);
                        StartActivity(webIntent);
                    });
                    alert.Show();
                });
            }
        }

        private void updateSportId(long sport_id)
        {

            //try to load the preferred sport into objects
            ISport local_sport = DataManager.Manager.GetSport(sport_id);
            // An unknown sport id returns null, and Sport then keeps its current value.
            if (local_sport != null)
            {
                Sport = local_sport;
            }

            // Without access, the popup shows and nothing reloads, although Sport has already
            // changed by this point.
            if (!hasProduct())
            {
                showPopup();
                return;
            }

            var activity = Activity as MainTabActivity;

            // Only sport id 2 sends a stat group with the request.
            if (Sport.Id == 2)
            {
                sendStatGroup = currentStatGroup;
            }
            else
            {
                sendStatGroup = null;
            }

            if (Sport.Id != 2)
            {
                statGroupLayout.SetVisibility(ViewStates.Gone);
            }
            else
            {
                statGroupLayout.SetVisibility(ViewStates.Visible);
            }

            // Rebuilds the position buttons for the new sport, clears team exclusions, then
            // reloads; UpdateData builds a new team list from the fresh data.
            setupPositionFilters();
            teamFilter.Clear();
            UpdateData();
        }


        private void updateSiteId(long my_site_id)
        {
            // site_id changes before the access check, so it stays on the new id even when the
            // popup shows.
            site_id = my_site_id;
            if (!hasProduct())
            {
                showPopup();
                return;
            }

            // No fetch has completed yet, so there is nothing to recompute for the new site.
            if(myProjections == null)
            {
                return;
            }

            List<ILegacyProjection> optimalList = myProjections.ToList();

            // The extremes are reset before the scan so the new site's salaries fully replace the
            // old span.
            maxSalary = 0;
            minSalary = 100000000;

            List<ILegacyProjection> toRemove = new List<ILegacyProjection>();

            // Same screening as UpdateData: null items and items with no salary, or a zero salary,
            // for the new site are dropped. Cached points, projection and deviation are refreshed
            // for that site.
            foreach (ILegacyProjection item in optimalList)
            {
                if (item == null)
                {
                    toRemove.Add(item);
                    continue;
                }

                if (item.schedule.GetSalary(site_id) == null)
                {
                    toRemove.Add(item);
                    continue;
                }

                if (item.schedule.GetSalaryFloat(site_id) == 0)
                {
                    toRemove.Add(item);
                    continue;
                }

                item.ptsPerSalary = item.getPtsPerSalary(site_id);
                item.projection = item.getProjection(site_id);
                item.deviationFloat = item.getDeviationFloat(site_id);

                // The salary string is parsed with float.Parse, which follows the current
                // culture's number format.
                if (float.Parse(item.schedule.GetSalary(site_id).salary) > maxSalary)
                {
                    maxSalary = float.Parse(item.schedule.GetSalary(site_id).salary);
                }
                if (float.Parse(item.schedule.GetSalary(site_id).salary) < minSalary)
                {
                    minSalary = float.Parse(item.schedule.GetSalary(site_id).salary);
                }
            }

            foreach (ILegacyProjection removeItem in toRemove)
            {
                optimalList.Remove(removeItem);
            }
  
            updateRanges(optimalList);
            // Sorted by points per salary, highest first; cleanProjections takes this order.
            optimalList = optimalList.OrderByDescending(o => o.ptsPerSalary).ToList(); 
            cleanProjections = optimalList.ToArray();

            // Per-row arrays are rebuilt at the new length so old expanded, locked or excluded
            // flags do not carry over to different rows.
            ListAdapter.cellArray = new MultiLineupBuilderCellHolder[optimalList.Count];
            ListAdapter.SectionExpanded = Enumerable.Repeat(false, optimalList.Count).ToArray();
            ListAdapter.isLocked = Enumerable.Repeat(false, optimalList.Count).ToArray();
            ListAdapter.isExcluded = Enumerable.Repeat(false, optimalList.Count).ToArray();
            updateSalarySlidersMinMax();

            // Sets the full list without calling UpdateFilter, so position, team and salary
            // filters are not reapplied until the next filter change.
            ListAdapter.ModelObjects = optimalList.ToArray();
        }

        private void updateRanges(List<ILegacyProjection> list)
        {
            // Max and Min over nullable values skip nulls and return null for an empty list, hence
            // GetValueOrDefault. The float Max and Min throw on an empty list, which is why those
            // calls are guarded by Count.
            ListAdapter.highestFloor = list.Max(t => t.getFloor(DataManager.Manager.PreferredSite.Id)).GetValueOrDefault();
            ListAdapter.highestCeiling = list.Max(t => t.getCeiling(DataManager.Manager.PreferredSite.Id)).GetValueOrDefault();
            if (list.Count > 0)
            {
                ListAdapter.highestProjPoints = list.Max(t => t.projection);
            }
            else
            {
                ListAdapter.highestProjPoints = 0;
            }

            ListAdapter.highestDeviation = list.Max(t => t.deviationFloat).GetValueOrDefault();
            if (list.Count > 0)
            {
                ListAdapter.highestPtPerSalary = list.Max(t => t.ptsPerSalary);
            }
            else
            {
                ListAdapter.highestPtPerSalary = 0;
            }


            float smallestPtsPerSalary = 0;
            if (list.Count > 0)
            {
                smallestPtsPerSalary = list.Min(t => t.ptsPerSalary);
            }

            // Each range is highest minus lowest. Points per salary from 2.5 to 4.0 gives 1.5, and
            // a single player gives 0.
            ListAdapter.ptsPerSalaryRange = ListAdapter.highestPtPerSalary - smallestPtsPerSalary;

            // Floor and ceiling are read for DataManager's preferred site id, while the cached
            // projection values were computed for site_id.
            double floorSlider = list.Min(t => t.getFloor(DataManager.Manager.PreferredSite.Id)).GetValueOrDefault();
            ListAdapter.floorRange = ListAdapter.highestFloor - floorSlider;

            double ceilingSlider = list.Min(t => t.getCeiling(DataManager.Manager.PreferredSite.Id)).GetValueOrDefault();
            ListAdapter.ceilingRange = ListAdapter.highestCeiling - ceilingSlider;

            float smallestProjPoints = 0;
            if (list.Count > 0)
            {
                smallestProjPoints = list.Min(t => t.projection);
            }
            ListAdapter.projPointsRange = ListAdapter.highestProjPoints - smallestProjPoints;

            float smallestDev = list.Min(t => t.deviationFloat).GetValueOrDefault();
            ListAdapter.deviationRange = ListAdapter.highestDeviation - smallestDev;
        }

        private void updateSalarySlidersMinMax()
        {
            // Both sliders run from 0 to the salary span. Salaries from 3000 to 11000 give Max
            // 8000, with the max thumb at 8000 and the min thumb at 0, so the whole range starts
            // selected.
            maxSlider.Max = (int)(maxSalary - minSalary);
            minSlider.Max = (int)(maxSalary - minSalary);

            // Once the ProgressChanged handlers are attached, setting Progress here can raise
            // them, and each one runs UpdateFilter.
            maxSlider.Progress = (int)(maxSalary - minSalary);
            minSlider.Progress = 0;

            // Values shown are offsets plus minSalary, formatted through _KiloFormatter.
            maxValue.Text = string.Format(_KiloFormatter, "${0:K}", maxSlider.Progress + minSalary);
            minValue.Text = string.Format(_KiloFormatter, "${0:K}", minSlider.Progress + minSalary);

            maxSalaryMaxLabel.Text = string.Format(_KiloFormatter, "${0:K}", maxSalary);
            maxSalaryMinLabel.Text = string.Format(_KiloFormatter, "${0:K}", minSalary);

            minSalaryMaxLabel.Text = string.Format(_KiloFormatter, "${0:K}", maxSalary);
            minSalaryMinLabel.Text = string.Format(_KiloFormatter, "${0:K}", minSalary);
        }

        public void setupSalarySliders()
        {
            updateSalarySlidersMinMax();

            maxSlider.ProgressChanged += (object sender, SeekBar.ProgressChangedEventArgs e) =>
            {
                //Snaps to $100's
                maxSlider.Progress = (maxSlider.Progress - (maxSlider.Progress % 100));
                // After snapping (4567 becomes 4500), the max thumb is held at or above the min
                // thumb. The min handler below mirrors this the other way.
                if ((sender as SeekBar).Progress < minSlider.Progress)
                {
                    maxSlider.Progress = minSlider.Progress;
                }
                maxValue.Text = string.Format(_KiloFormatter, "${0:K}", maxSlider.Progress + minSalary);
                UpdateFilter();
            };
            minSlider.ProgressChanged += (object sender, SeekBar.ProgressChangedEventArgs e) =>
            {
                // Same hundred-step snap for the min thumb, which is then held at or below the max
                // thumb.
                minSlider.Progress = (minSlider.Progress - (minSlider.Progress % 100));
                if ((sender as SeekBar).Progress > maxSlider.Progress)
                {
                    minSlider.Progress = maxSlider.Progress;
                }
                minValue.Text = string.Format(_KiloFormatter, "${0:K}", minSlider.Progress + minSalary);
                UpdateFilter();
            };
        }

        private List<ILegacyProjection> cleanOptimal(List<ILegacyProjection> list)
        {
            List<ILegacyProjection> toRemove = new List<ILegacyProjection>();
            // Changes and returns the list it is given. It drops null or unpriced entries for
            // site_id, refreshes cached values, then removes players on excluded teams. Position,
            // salary and search narrowing are not applied here.
            foreach (ILegacyProjection item in list)
            {
                if (item == null)
                {
                    toRemove.Add(item);
                    continue;
                }

                if (item.schedule.GetSalary(site_id) == null)
                {
                    toRemove.Add(item);
                    continue;
                }

                if (item.schedule.GetSalaryFloat(site_id) == 0)
                {
                    toRemove.Add(item);
                    continue;
                }

                item.ptsPerSalary = item.getPtsPerSalary(site_id);
                item.projection = item.getProjection(site_id);
                item.deviationFloat = item.getDeviationFloat(site_id);
            }

            foreach (ILegacyProjection removeItem in toRemove)
            {
                list.Remove(removeItem);
            }

            List<List<ILegacyProjection>> listsToRemove = new List<List<ILegacyProjection>>();

            //team filter
            if (teamFilter != null && teamFilter.Count > 0)
            {
                foreach (string filterIter in teamFilter)
                {
                    List<ILegacyProjection> projListTemp = list.Where(proj => proj.getTeamHashTag().Contains(filterIter)).ToList();
                    listsToRemove.Add(projListTemp);
                }
            }

            if (listsToRemove.Count > 0)
            {
                foreach (List<ILegacyProjection> listTemp in listsToRemove)
                {
                    foreach (ILegacyProjection proj in listTemp)
                    {
                        list.Remove(proj);
                    }
                }
            }
            listsToRemove.Clear();

            return list;
        }

        private void formatGenLineups()
        {
            LBGenObject lbGenObj = new LBGenObject();
            IList<LBGenPlayer> tempPool = new List<LBGenPlayer>();
            IList<LBSlots> tempSlots = new List<LBSlots>();
            LBGenData tempData = new LBGenData();
            LBGenLineupSlots tempLineupSlots = new LBGenLineupSlots();
            List<LBGenStack> tempStack = new List<LBGenStack>();
            // Starting value only. TryGetValue below writes the type's default into the out
            // variable when the key is missing.
            long tempDataSalaryCap = 35000;

            string site = DataManager.Manager.PreferredSite.Name.ToLower();

            string sport = DataManager.Manager.PreferredSport.Hashtag.ToLower();

            // This format asks for ten lineups, while formatOptimal asks for one.
            long numLineups = 10;

            for (int i = 0; i < myOptimalList.Count; i++)
            {
                ILegacyProjection proj = myOptimalList[i];
                LBGenPlayer lbPlayer = new LBGenPlayer();

                lbPlayer.fpts = proj.getProjection(site_id);
                lbPlayer.id = proj.id;
                if (Sport.Id == 2)
                {
                    lbPlayer.isMlb = true;
                }
                else
                {
                    lbPlayer.isMlb = false;
                }

                List<ILegacyProjection> foundIterMon = lockedPlayers.Where(proj2 => proj2.id == proj.id).ToList();

                // Excluded ids are skipped; kept players are flagged locked when their id is in
                // lockedPlayers.
                if (excludedPlayers.Where(proj2 => proj2.id == proj.id).ToList().Count < 1)
                {
                    if (foundIterMon.Count > 0)
                    {
                        lbPlayer.locked = true;
                    }
                    else
                    {
                        lbPlayer.locked = false;
                    }

                    lbPlayer.liked = false;
                    lbPlayer.opp_hash = proj.getOpponentHashTag();
                    lbPlayer.order = "N/C";
                    lbPlayer.point_per_dollar = proj.getPtsPerSalary(site_id);
                    lbPlayer.pos = proj.schedule.GetPositionArray(site_id);
                    lbPlayer.salary = proj.schedule.GetSalaryFloat(site_id);

                    LBTeam team = new LBTeam();
                    team.id = proj.player.team_id;
                    team.name = proj.getTeamHashTag();
                    team.scheduleId = proj.schedule_id;
                    lbPlayer.team = team;
                    lbPlayer.team_hash = proj.getTeamHashTag();
                    lbPlayer.first_name = proj.player.first_name;
                    lbPlayer.last_name = proj.player.last_name;
                    lbPlayer.formatted_salary = proj.schedule.GetSalaryString(site_id);
                    // The league id is sent as the sport id turned into text.
                    lbPlayer.league_id = Sport.Id + "";
                    lbPlayer.player_id = proj.player_id;


                    tempPool.Add(lbPlayer);
                }
            }

            // Five empty stacks named Stack 1 to Stack 5, each with zero exposure and no players.
            for(int i = 0; i < 5; i++)
            {
                LBGenStack tempStackObject = new LBGenStack();
                tempStackObject.exposure = 0;
                tempStackObject.name = "Stack " + (i + 1);
                tempStackObject.players = new List<string>();

                tempStack.Add(tempStackObject);
            }

            // Slots and salary cap are looked up on the preferred site by the lowercased sport
            // hashtag.
            DataManager.Manager.PreferredSite.slots.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out tempSlots);
            DataManager.Manager.PreferredSite.salary_caps.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out tempDataSalaryCap);
            tempLineupSlots.positions = tempSlots;
            tempLineupSlots.valid = true;

            tempData.lineup = tempLineupSlots;
            tempData.salaryCap = tempDataSalaryCap;
            tempData.site = site;
            tempData.sport = sport;
            tempData.outputCount = numLineups;
            tempData.maxExposure = 100;
            // Minimum salary is 98% of the cap, truncated to a whole number: a cap of 50000 gives
            // 49000.
            tempData.minSalary = (long)(tempDataSalaryCap * 0.98);
            tempData.correlations = new LBGenCorrelations();
            tempData.flex = new LBGenFlex();
            tempData.iterations = 50;
            tempData.opponentSetting = new List<string>();
            // Opponent position names are set only for sport ids 1 and 2; other sports send an
            // empty list.
            if (DataManager.Manager.PreferredSport.Id == 1)
            {
                tempData.opponentSetting.Add("D");//not used for LineupBuilder
                tempData.opponentSetting.Add("DEF");
                tempData.opponentSetting.Add("DST");
            }
            else if (DataManager.Manager.PreferredSport.Id == 2)
            {
                tempData.opponentSetting.Add("P");
                tempData.opponentSetting.Add("SP");//not used for LineupBuilder
            }
            tempData.outputCount = numLineups;
            tempData.variability = 1;

            lbGenObj.pool = tempPool;
            lbGenObj.stacks = tempStack;
            lbGenObj.data = tempData;

            // The object is serialized with Newtonsoft.Json and handed to getOptimalLineup.
            string resultPost = Newtonsoft.Json.JsonConvert.SerializeObject(lbGenObj);

            getOptimalLineup(resultPost);
        }
        private void formatOptimal(List<ILegacyProjection> optimalList)
        {
            // Works on a copy, so cleanOptimal's removals do not touch the caller's list.
            myOptimalList = cleanOptimal(optimalList.ToList());

            // In multiple-lineup mode, the pool built by cleanOptimal is handed to
            // formatGenLineups instead.
            if (!useOptimal)
            {
                formatGenLineups();
                return;
            }

            LBObject lbObj = new LBObject();
            IList<LBPlayer> tempPool = new List<LBPlayer>();
            IList<LBSlots> tempSlots = new List<LBSlots>();
            long tempDataSalaryCap = 35000;
            bool is_teamless = false;

            string site = DataManager.Manager.PreferredSite.Name.ToLower();

            string sport = DataManager.Manager.PreferredSport.Hashtag.ToLower();

            long numLineups = 1;

            for (int i = 0; i < myOptimalList.Count; i++)
            {
                ILegacyProjection proj = myOptimalList[i];
                LBPlayer lbPlayer = new LBPlayer();
                lbPlayer.fpts = proj.getProjection(site_id);
                // The id is sent as a string in this format; formatGenLineups sets LBGenPlayer.id
                // from proj.id directly.
                lbPlayer.id = proj.id + "";
                if (Sport.Id == 2)
                {
                    lbPlayer.isMlb = true;
                }
                else
                {
                    lbPlayer.isMlb = false;
                }

                List<ILegacyProjection> foundIterMon = lockedPlayers.Where(proj2 => proj2.id == proj.id).ToList();

                // Excluded ids are left out of the pool; kept players are flagged locked when
                // their id is in lockedPlayers.
                if (excludedPlayers.Where(proj2 => proj2.id == proj.id).ToList().Count < 1)
                {
                    if (foundIterMon.Count > 0)
                    {
                        lbPlayer.locked = true;
                    }
                    else
                    {
                        lbPlayer.locked = false;
                    }

                    lbPlayer.minLiked = 0;
                    lbPlayer.opp_hash = proj.getOpponentHashTag();
                    lbPlayer.order = "N/C";
                    lbPlayer.point_per_dollar = proj.getPtsPerSalary(site_id);
                    lbPlayer.pos = proj.schedule.GetPositionArray(site_id);
                    lbPlayer.salary = proj.schedule.GetSalaryFloat(site_id);

                    LBTeam team = new LBTeam();
                    team.id = proj.player.team_id;
                    team.name = proj.getTeamHashTag();
                    team.scheduleId = proj.schedule_id;
                    lbPlayer.team = team;
                    lbPlayer.team_hash = proj.getTeamHashTag();

                    tempPool.Add(lbPlayer);
                }
            }

            // As in formatGenLineups, a missing key leaves tempSlots null and the cap 0, because
            // TryGetValue writes defaults.
            DataManager.Manager.PreferredSite.slots.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out tempSlots);
            DataManager.Manager.PreferredSite.salary_caps.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out tempDataSalaryCap);

            lbObj.pool = tempPool;
            lbObj.slots = tempSlots;
            lbObj.salaryCap = tempDataSalaryCap;
            lbObj.isTeamless = is_teamless;
            lbObj.site = site;
            lbObj.sport = sport;
            lbObj.outputCount = numLineups;

            string resultPost = Newtonsoft.Json.JsonConvert.SerializeObject(lbObj);

            getOptimalLineup(resultPost);
        }
        private void setButtonColor(Button b, bool selected)
        {
            // Selected buttons get the theme color behind white text; unselected ones get the
            // reverse.
            if (selected)
            {
                b.SetBackgroundColor(ColorHelper.GetColor(Application.Context, Resource.Color.pLight));
                b.SetTextColor(global::Android.Graphics.Color.White);
            }
            else
            {
                b.SetBackgroundColor(global::Android.Graphics.Color.White);
                b.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.pLight));
            }

        }
        public override int ContentViewResourceId => Resource.Layout.multi_builder_fragment;
        public override int CellResourceId => Resource.Layout.multi_builder_listitem;

        public void StartWebViewActivity(string url)
        {
            // Opens WebViewActivity with the url stored under the WebView data key.
            var intent = new Intent(Activity, typeof(WebViewActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            intent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);
            StartActivity(intent);
        }
        private void useExpertProjections(int post_id)
        {
            // Values are merged into loaded projections, so nothing happens before the first
            // successful load.
            if (cleanProjections == null)
            {
                return;
            }
            // The copy holds the same projection objects, so changes to their fpts show through
            // cleanProjections.
            List<ILegacyProjection> projections = cleanProjections.ToList();

            List<string> expertList = new List<string>();
            List<string> expertListDK = new List<string>();

            // index picks the column positions for this source in DataManager's slot arrays.
            int index = 0;

            if (post_id == 1842806)
            { //The BAT - only FanDuel
                index = 0;
                // Builds comma-separated lines from the source objects with a header row first,
                // then points all three projection column slots at column 1, the fpts value.
                expertList = DataManager.Manager.theBatList.ConvertAll(p => p.rg_id + "," + p.fpts).Prepend("player_id,fpts").ToList();
                DataManager.Manager.fdProjSlot[index] = DataManager.Manager.dkProjSlot[index] = DataManager.Manager.fdraftProjSlot[index] = 1;
            }
            else if (post_id == 1797496)
            { //Lucror NBA Projections - only FanDuel
                index = 1;
                expertList = DataManager.Manager.LucrorList;
            }
            else if (post_id == 1783142)
            {//The Seige MLB Projections 
                index = 2;
                expertList = DataManager.Manager.theSeigeListFD;
                expertListDK = DataManager.Manager.theSeigeListDK;
            }
            else if (post_id == 1783144)
            {//The Seige NFL Projections //replaced, not used
                index = 2;
                expertList = DataManager.Manager.theSeigeListFD;
                expertListDK = DataManager.Manager.theSeigeListDK;
            }
            else if (post_id == 2009661)
            {//The Blitz Projections 
                index = 3;
                expertList = DataManager.Manager.theBlitzList.ConvertAll(p => p.rg_id + "," + p.fpts).Prepend("player_id,fpts").ToList();
                DataManager.Manager.fdProjSlot[index] = DataManager.Manager.dkProjSlot[index] = DataManager.Manager.fdraftProjSlot[index] = 1;
            }
            else if (post_id == 2047472)
            {//The Seige NFL Projections 
                index = 4;
                expertList = DataManager.Manager.theSeigeListFD_NFL;
                expertListDK = DataManager.Manager.theSeigeListDK_NFL;
            }
            else if (post_id == 2047498)
            {//The Seige RO Projections 
                index = 4;
                expertList = DataManager.Manager.theSeigeListFD_NFL;
                expertListDK = DataManager.Manager.theSeigeListDK_NFL;
            }

            // These post ids come with two lists: values from expertList replace key "2", and
            // values from expertListDK replace key "20".
            if (post_id == 1783142 || post_id == 1783144 || post_id == 2047472 || post_id == 2047498)
            {
                // j starts at 1 to skip the header row.
                for (int j = 1; j < expertList.Count; j++)
                {
                    List<string> value = Regex.Split(expertList[j], ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)").ToList();
                    // Rows too short to hold the value column are skipped.
                    if (value.Count > DataManager.Manager.fdProjSlot[index])
                    {

                        string temp = value[DataManager.Manager.playerIDSlot[index]];
                        List<ILegacyProjection> foundIterMon = projections.Where(proj2 => proj2.player_id.Equals(temp)).ToList();

                        if (foundIterMon.Count > 0)
                        {
                            // Remove before Add replaces any existing value for the key.
                            foundIterMon[0].fpts.Remove("2");
                            foundIterMon[0].fpts.Add("2", double.Parse(value[DataManager.Manager.fdProjSlot[index]]));
                        }
                    }
                }

                // The second list is read the same way, using the column positions in dkProjSlot.
                for (int j = 1; j < expertListDK.Count; j++)
                {
                    List<string> value = Regex.Split(expertListDK[j], ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)").ToList();
                    if (value.Count > DataManager.Manager.dkProjSlot[index])
                    {

                        string temp = value[DataManager.Manager.playerIDSlot[index]];
                        List<ILegacyProjection> foundIterMon = projections.Where(proj2 => proj2.player_id.Equals(temp)).ToList();

                        if (foundIterMon.Count > 0)
                        {
                            foundIterMon[0].fpts.Remove("20");
                            foundIterMon[0].fpts.Add("20", double.Parse(value[DataManager.Manager.dkProjSlot[index]]));
                        }
                    }
                }
            }
            else
            {
                // The remaining post ids use one list per source that carries values for keys "2",
                // "20" and "43".
                for (int j = 1; j < expertList.Count; j++)
                {
                    // RemoveEmptyEntries drops blank fields, so column positions count only
                    // non-empty fields.
                    List<string> value = expertList[j].Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
                    if (value.Count > DataManager.Manager.fdraftProjSlot[index])
                    {

                        string temp = value[DataManager.Manager.playerIDSlot[index]];
                        List<ILegacyProjection> foundIterMon = projections.Where(proj2 => proj2.player_id.Equals(temp)).ToList();

                        if (foundIterMon.Count > 0)
                        {
                            foundIterMon[0].fpts.Remove("2");
                            foundIterMon[0].fpts.Add("2", double.Parse(value[DataManager.Manager.fdProjSlot[index]]));
                            foundIterMon[0].fpts.Remove("20");
                            foundIterMon[0].fpts.Add("20", double.Parse(value[DataManager.Manager.dkProjSlot[index]]));
                            foundIterMon[0].fpts.Remove("43");
                            foundIterMon[0].fpts.Add("43", double.Parse(value[DataManager.Manager.fdraftProjSlot[index]]));
                        }
                    }
                }
            }

            // Shows all of cleanProjections; position, team and salary filters are not reapplied
            // here.
            SetProjections(cleanProjections);
        }


        private void SetProjections(ILegacyProjection[] projections)
        {
            // Skipped when the fragment has no activity. Otherwise the list swap runs on the UI
            // thread, so this method can be called from any thread.
            Activity?.RunOnUiThread(() =>
            {
                ListAdapter.ModelObjects = projections.ToArray();
                ListAdapter.sortBy(ListAdapter.currentSort);
                ListAdapter.NotifyDataSetInvalidated();
                ListAdapter.NotifyDataSetChanged();
            });
        }

        public override Task UpdateData()
        {
            // The activity and adapter are captured now, because the continuation runs later, off
            // the UI thread.
            var activity = Activity;
            var currentActivity = Activity;
            var listAdapter = ListAdapter;

            // Only sport id 2 sends a stat group with the request.
            if (Sport.Id == 2)
            {
                sendStatGroup = currentStatGroup;
            }
            else
            {
                sendStatGroup = null;
            }

            List<ProjectionSlateGame> gameList = new List<ProjectionSlateGame>();
            List<ProjectionTeam> teamList = new List<ProjectionTeam>();

            var bool_refreshing = (Refresher != null && Refresher.Refreshing);

            // Without access, the popup shows and site_id is forced to 2, but loading still goes
            // ahead.
            var has_product = hasProduct();
            if (!has_product)
            {
                showPopup();
                site_id = 2;
            }

            // No progress dialog is shown while the pull-to-refresh control is already spinning.
            if (currentActivity != null && !bool_refreshing)
            {
                //Show progress dialog
                string msg = "Retrieving Player Projections";
                progressDialog = global::Android.App.ProgressDialog.Show(currentActivity, msg, "Please wait while loading...");
            }

            // ContinueWith is given no scheduler, so the body runs off the UI thread, and every
            // view change inside is posted with RunOnUiThread.
            return DataManager.Manager.UpdateProjections(Sport, sendStatGroup, null).ContinueWith(task =>
            {
                //process projections first
                myProjections = task.Result ?? new ILegacyProjection[0];

                ILegacyProjection[] array = myProjections.ToArray();

                //then optimize those projections for list
                if (listAdapter != null)
                {
                    activity?.RunOnUiThread(() =>
                    {
                        listAdapter.listActivity = this;
                        listAdapter.activity = Activity;
                    });

                    List<ILegacyProjection> local_projections = array.ToList();

                    List<ILegacyProjection> toRemove = new List<ILegacyProjection>();

                    maxSalary = 0;
                    minSalary = 100000000;

                    // Drops null items and items with no salary, or a zero salary, for site_id.
                    // Cached values are filled for the survivors, and the salary span is tracked
                    // from them.
                    foreach (ILegacyProjection item in local_projections)
                    {
                        if (item == null)
                        {
                            toRemove.Add(item);
                            continue;
                        }

                        if (item.schedule.GetSalary(site_id) == null)
                        {
                            toRemove.Add(item);
                            continue;
                        }

                        if (item.schedule.GetSalaryFloat(site_id) == 0)
                        {
                            toRemove.Add(item);
                            continue;
                        }
                        item.ptsPerSalary = item.getPtsPerSalary(site_id);
                        item.projection = item.getProjection(site_id);
                        item.deviationFloat = item.getDeviationFloat(site_id);
                        // AddEcr runs only when the access check passed.
                        if (has_product)
                        {
                            item.AddEcr(DataManager.Manager.PreferredSite.Id);
                        }

                        if (float.Parse(item.schedule.GetSalary(site_id).salary) > maxSalary)
                        {
                            maxSalary = float.Parse(item.schedule.GetSalary(site_id).salary);
                        }
                        if (float.Parse(item.schedule.GetSalary(site_id).salary) < minSalary)
                        {
                            minSalary = float.Parse(item.schedule.GetSalary(site_id).salary);
                        }

                        // Each kept projection adds its game; several players share a game, so
                        // duplicates are removed later.
                        ProjectionSlateGame game = new ProjectionSlateGame();
                        game.id = item.schedule.id.ToString();
                        game.date = item.schedule.date;
                        game.team_away = item.schedule.team_away;
                        game.team_home = item.schedule.team_home;
                        game.sport_id = item.schedule.sport_id;

                        gameList.Add(game);

                    }

                    foreach (ILegacyProjection item in toRemove)
                    {
                        local_projections.Remove(item);
                    }

                    // When nothing survives the screening, the dialog closes and a warning names
                    // the sport. cleanProjections and the list keep their previous contents.
                    if (local_projections.Count <= 0)
                    {
                        //Show pop-up with warning to user
                        this.Activity.RunOnUiThread(() => {
                            progressDialog?.Dismiss();
                            string output = "No projections available currently for " + Sport.Hashtag + ", please check back later or change sport and filter settings.";
                            AlertDialog.Builder alert = new AlertDialog.Builder(base.Activity);
                            alert.SetTitle("Warning");
                            alert.SetMessage(output);
                            alert.SetCancelable(true);
                            alert.SetPositiveButton("OK", (a, b) =>
                            {
                            });
                            alert.Show();
                        });

                        return;
                    }

                    // cleanProjections keeps the unsorted order, while the list gets the copy
                    // sorted by points per salary, highest first.
                    cleanProjections = local_projections.ToArray();
                    local_projections = local_projections.OrderByDescending(o => o.ptsPerSalary).ToList();

                    // Sport id 6 builds no team list, so the teams panel keeps whatever adapter it
                    // had.
                    if (DataManager.Manager.PreferredSport.Id != 6)
                    {
                        //remove duplicates
                        gameList = gameList.GroupBy(schedule => schedule.id).Select(group => group.First()).ToList();

                        foreach (ProjectionSlateGame game in gameList)
                        {
                            ProjectionTeam homeTeam = new ProjectionTeam();
                            ProjectionTeam awayTeam = new ProjectionTeam();

                            // The cast requires the game's team objects to be ProjectionTeam
                            // instances; they are edited in place and linked to each other as
                            // opponents.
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

                        team_adapter = new TeamsTableListAdapter(activity, teamList);

                        team_adapter.imageList.Clear();

                        // Logos download one at a time on this background thread. A failed
                        // download adds null, so imageList stays index-aligned with teamList.
                        for (int i = 0; i < teamList.Count; i++)
                        {
                            ProjectionTeam team = teamList[i];
                            string photo_url = "https://s3.amazonaws.com/example-images/team_logos/" + Sport.Hashtag.ToLower() + "/" + team.id.ToString() + ".png";
                            global::Android.Graphics.Bitmap photo = GetImageBitmapFromUrl(photo_url);
                            team_adapter.imageList.Add(photo);
                        }

                        for (int i = 0; i < teamList.Count; i++)
                        {
                            ProjectionTeam team = teamList[i];
                            // Game times are read as UTC in the given format and converted to
                            // local time. Teams whose game has already started are hidden by
                            // default and unselected.
                            DateTime date = DateTime.ParseExact(team.date, "yyyy-MM-dd HH:mm:ss", null);
                            date = DateTime.SpecifyKind(date, DateTimeKind.Utc);
                            date = date.ToLocalTime();
                            if ( date.CompareTo( DateTime.Now ) < 0 )
                            {
                                teamFilter.Add(team.hashtag);
                                team_adapter.isSelected[i] = false;
                            }
                        }

                        activity?.RunOnUiThread(() =>
                        {
                            teamsTableList.Adapter = team_adapter;
                            // Removing the handler before adding it keeps repeated loads from
                            // attaching TeamListClick more than once.
                            teamsTableList.ItemClick -= TeamListClick;
                            teamsTableList.ItemClick += TeamListClick;
                            UpdateFilter();
                            team_adapter.NotifyDataSetChanged();
                        });
                    }

                    activity?.RunOnUiThread(() =>
                    {
                        listAdapter.listActivity = this;
                        listAdapter.activity = Activity;
                        updateRanges(local_projections);

                        updateSalarySlidersMinMax();

                        setupStatGroupFilters();

                        // Per-row arrays are sized to the new list so adapter positions index them
                        // correctly.
                        listAdapter.SectionExpanded = Enumerable.Repeat(false, local_projections.Count).ToArray();
                        listAdapter.isLocked = Enumerable.Repeat(false, local_projections.Count).ToArray();
                        listAdapter.isExcluded = Enumerable.Repeat(false, local_projections.Count).ToArray();
                        listAdapter.cellArray = new MultiLineupBuilderCellHolder[local_projections.Count];


                        // The adapter first receives the full sorted list, then UpdateFilter
                        // narrows it with the current position, team and salary choices.
                        listAdapter.ModelObjects = local_projections.ToArray();
                        ListAdapter.sortBy(ListAdapter.currentSort);
                        UpdateFilter();

                        listAdapter.NotifyDataSetInvalidated();
                        listAdapter.NotifyDataSetChanged();
                        //Dismiss the progress dialog
                        progressDialog?.Dismiss();
                    });
                }
            });
        }

        private global::Android.Graphics.Bitmap GetImageBitmapFromUrl(string url)
        {
            // Downloads synchronously, so this must not run on the UI thread; UpdateData calls it
            // from its background continuation.
            global::Android.Graphics.Bitmap imageBitmap = null;
            try
            {
                using (var webClient = new WebClient())
                {
                    var imageBytes = webClient.DownloadData(url);
                    // An empty download leaves the result null, as does a WebException; other
                    // exceptions are not caught here.
                    if (imageBytes != null && imageBytes.Length > 0)
                    {
                        imageBitmap = global::Android.Graphics.BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    }
                }
            }
            catch (WebException)
            {
            }
            return imageBitmap;
        }
    }
}
