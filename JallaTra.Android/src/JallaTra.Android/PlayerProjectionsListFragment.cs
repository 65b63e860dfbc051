/*
 * Shows a list of player projections and lets the user filter them, switch their source and send
 * them to a lineup builder. UpdateData fetches every projection for the sport and drops entries
 * with no usable salary for the current site_id. It caches per-site values on each projection,
 * fills the adapter and builds the team list. UpdateFilter then derives the visible rows from
 * cleanProjections by position, hidden team and salary slider range, while UpdateSearchFilter
 * replaces that with a name or team text match. Settings, team and tutorial overlays are added to
 * the parent of the fragment's view and toggled from the menu item and footer buttons. Sport and
 * site changes pass through hasProduct first, and formatOptimal or formatGenLineups serialize the
 * filtered pool, locks and exclusions into JSON for getOptimalLineup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

using Android.App;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using Newtonsoft.Json;

using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Android.Media;
using AndroidX.Core.Content;
using Android.Preferences;
using Android.Text;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using AndroidX.Fragment.App;

namespace JallaTra.Android
{
	public partial class PlayerProjectionsListFragment : BaseModelListFragment<ILegacyProjection, PlayerProjectionsCellHolder, PlayerProjectionsListAdapter>
	{
		public float highestPtPerSalary;
		public float highestFloor;
		public float highestCeiling;
		public float highestDeviation;
		public float highestProjPoints;
		public float maxSalary;
		/// <summary>
		/// Lowest salary found by the last scan. Each scan resets it to 99999999 so that any real
		/// salary replaces it. It is also the offset of both salary sliders: progress 0 stands for
		/// this salary.
		/// </summary>
		public float minSalary = 9.999999E+06f;

		/// <summary>
		/// Unfiltered result of the last fetch. updateSiteId recomputes from it, and the stat
		/// filters read stat names from its first entry.
		/// </summary>
		private ILegacyProjection[] myProjections;
		/// <summary>
		/// Projections that passed the salary checks. Every filter and the search start from this
		/// array, so it must be filled before UpdateFilter or UpdateSearchFilter run.
		/// </summary>
		private ILegacyProjection[] cleanProjections;
		public bool isExpanded = false;
		public bool pitcherSelected = false;
		/// <summary>
		/// Set to currentStatGroup only when the sport id is 2, and to null for any other sport,
		/// every time the sport or the data is refreshed.
		/// </summary>
		private string sendStatGroup;
		/// <summary>
		/// Switched between the hitter and pitcher values by the two stat group buttons in the
		/// settings view.
		/// </summary>
		private string currentStatGroup = "mlb-hitter";
		public bool teamAllSelected = true;
		private string currentProjectionSource = "JallaTra";
		/// <summary>
		/// Chosen by the optimal and multiple buttons. When true, formatOptimal sends a
		/// single-lineup request; when false, it hands off to formatGenLineups.
		/// </summary>
		private bool useOptimal = true;
		/// <summary>
		/// Both pool builders compare these lists by id. A matching excluded player is left out of
		/// the pool, and a matching locked player is flagged as locked.
		/// </summary>
		public List<ILegacyProjection> excludedPlayers = new List<ILegacyProjection>();
		public List<ILegacyProjection> lockedPlayers = new List<ILegacyProjection>();
		public string optimalLineupString = "";
		public int screenwidth = 1000;
		protected readonly ISettingsManager SettingsManager = new SettingsManager();

		private TeamsTableListAdapter team_adapter;
		private global::Android.App.ProgressDialog progressDialog;
		public List<ILegacyProjection> myOptimalList = new List<ILegacyProjection>();
		/// <summary>
		/// Hashtags of teams to hide, not teams to show, so an empty list means every team is
		/// visible. A projection is matched when its team hashtag contains an entry.
		/// </summary>
		public List<string> teamFilter = new List<string>();
		private List<Button> positionButtons = new List<Button>();
		/// <summary>
		/// Positions to show. An empty list shows all positions, and several entries combine as an
		/// OR.
		/// </summary>
		private List<string> positionFilter = new List<string>();
		public List<Button> statsButtons = new List<Button>();
		/// <summary>
		/// Names of stats the user has hidden. UpdateStatsFilter skips them when it locates
		/// sortingStatName.
		/// </summary>
		public List<string> statsFilter = new List<string>();
		/// <summary>
		/// Index of sortingStatName among the stats that are not hidden; UpdateStatsFilter
		/// recomputes it.
		/// </summary>
		public int sortingPosition = 0;
		public string sortingStatName;
		/// <summary>
		/// Site used for salary, position and projection lookups. OnCreate limits it to 2 or 20,
		/// but updateSiteId and UpdateData can set other values later.
		/// </summary>
		private long site_id = 2;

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
		private LinearLayout positionLayout { get; set; }
		private LinearLayout statGroupLayout { get; set; }
		private LinearLayout statScrollLayout { get; set; }

		private Button optimalButton { get; set; }
		private Button multipleButton { get; set; }

		public override bool RefreshEnabled => false;

		public ISport Sport { get; set; }

		public View settingsView { get; set; }
		public View tutorialView { get; set; }

		public View teamsListView { get; set; }

		private ListView teamsTableList;

		/// <summary>
		/// True while the team list overlay is up. The settings menu item then closes that overlay
		/// instead of toggling the settings view.
		/// </summary>
		private bool teamFilterShown;

		/// <summary>
		/// Shared by all instances and used for every salary label through the "${0:K}" format.
		/// </summary>
		private static readonly KiloFormatter _KiloFormatter = new KiloFormatter("0.0K");

		private IMenuItem settingsItem;


		public ListView list { get; set; }

		/// <summary>
		/// Resolves the preferred sport into Sport and picks site_id. It turns on the options menu
		/// and adds the site picker, whose SiteSelected event reaches updateSiteId through
		/// OnSiteSelected.
		/// </summary>
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			AnalyticsManager.Manager.SetScreen("Projections-" + DataManager.Manager.PreferredSite.Name + "-" + DataManager.Manager.PreferredSport.Hashtag);
			ISport sportObject = DataManager.Manager.GetSport(DataManager.Manager.PreferredSport.Id);
			// When the lookup returns null, Sport keeps its earlier value, which is null on a new
			// instance.
			if (sportObject != null)
			{
                Sport = sportObject;
            }
			MainActivity activity = (MainActivity)Activity;
			site_id = DataManager.Manager.PreferredSite?.Id ?? 2;
			// Only 2 and 20 survive: a preferred site of 43, or no preferred site at all, leaves
			// site_id at 2.
			if(site_id != 2 && site_id != 20){
				site_id = 2;
			}

			HandleIntent(Activity?.Intent);

			HasOptionsMenu = true;

			AddSiteSelectionFragment();
		}

		private void OnSiteSelected(ISite site)
		{
			updateSiteId(site.Id);
		}

		/// <summary>
		/// The picker is added with a tag and no container view, inside this fragment's
		/// ChildFragmentManager, so it lives and dies with this fragment.
		/// </summary>
		private void AddSiteSelectionFragment()
		{
			SiteSelectionFragment siteSelectionFragment = new SiteSelectionFragment();
			siteSelectionFragment.SiteSelected += OnSiteSelected;
			var transaction = ChildFragmentManager.BeginTransaction();
			transaction.Add(siteSelectionFragment, "site_selection_fragment");
			transaction.Commit();
		}

		/// <summary>
		/// settingsItem is kept so the footer's Teams button can retitle this item while the team
		/// list is showing.
		/// </summary>
		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			inflater.Inflate(Resource.Menu.settings, menu);
			settingsItem = menu.FindItem(Resource.Id.action_settings);
		}

		/// <summary>
		/// One menu item cycles three states. With the team list open it returns to the player
		/// list; with settings hidden it shows settings; otherwise it hides settings. Each branch
		/// resets the title to match.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.action_settings)
			{
				if (teamFilterShown)
				{
					item.SetTitle(Resource.String.action_settings);
					settingsView.SetVisibility(ViewStates.Gone);
					teamsListView.SetVisibility(ViewStates.Gone);
					ListView.SetVisibility(ViewStates.Visible);
					teamFilterShown = false;
					return true;
				}
				if (settingsView.Visibility == ViewStates.Gone)
				{
					item.SetTitle(Resource.String.show_players);
					settingsView.SetVisibility(ViewStates.Visible);
					ListView.SetVisibility(ViewStates.Gone);
				}
				else
				{
					item.SetTitle(Resource.String.action_settings);
					settingsView.SetVisibility(ViewStates.Gone);
					ListView.SetVisibility(ViewStates.Visible);
				}
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
           	        // Runs the overlay setup after the base class has built the list. The settings
           	        // view has to exist before the footer and the team list, because its sliders
           	        // and buttons are read by the filters those overlays trigger.
           	        base.OnViewCreated(view, savedInstanceState);

			((MainActivity)Activity).previousPage = 2;

			SetupSettingsView(view, savedInstanceState);
			SetupFooter(savedInstanceState);
			SetupTeamsList(savedInstanceState);
			// The flag is written before the tutorial is shown, so the tutorial appears once per
			// install even if the user leaves without pressing its button.
			if (!SettingsManager.Read<bool?>("PROJECTiON_TUTORIAL").GetValueOrDefault())
			{
				SettingsManager.Write<bool>("PROJECTiON_TUTORIAL", true);
				SetupTutorial(savedInstanceState);
			}
			ListView.FastScrollEnabled = true;
		}

		/// <summary>
		/// Toggles a row between collapsed and expanded. Collapsed is 75dp and expanded is three
		/// times that, converted with the screen density and rounded by the +0.5f. At density 2.0 a
		/// row becomes 150px or 450px.
		/// </summary>
		public override void OnListItemClick(ListView l, View v, int position, long id)
		{
			base.OnListItemClick(l, v, position, id);
			float scale = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
			int heightPixels = (int)(75 * scale + 0.5f);
			// cellArray is indexed by list position, so this relies on the adapter having stored a
			// holder for every visible row.
			PlayerProjectionsCellHolder thisCell = ListAdapter.cellArray[position];
			// SectionExpanded records the state per position so the adapter can restore it when a
			// row is recycled.
			if (ListAdapter.SectionExpanded[position])
			{
				ListAdapter.SectionExpanded[position] = false;
				v.LayoutParameters.Height = heightPixels;
				thisCell.bottomSection.SetVisibility(ViewStates.Gone);
				thisCell.thirdRowSection.SetVisibility(ViewStates.Gone);
				thisCell.arrow.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.projections_closed_arrow_v4));
				v.RequestLayout();
			}
			else
			{
				ListAdapter.SectionExpanded[position] = true;
				thisCell.arrow.SetImageDrawable(ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.projections_open_arrow_v4));
				v.LayoutParameters.Height = heightPixels * 3;
				thisCell.bottomSection.SetVisibility(ViewStates.Visible);
				thisCell.thirdRowSection.SetVisibility(ViewStates.Visible);
				v.RequestLayout();
			}
			// The cell is refreshed after the layout change so that its content matches the new
			// expanded or collapsed state.
			thisCell.UpdateWithItem(ListAdapter.ModelObjects[position]);
		}

		public void HandleIntent(Intent intent)
		{

		}

		/// <summary>
		/// Inflates the team overlay, adds it beside the fragment's view in the parent layout, and
		/// hides it. Its button switches every team between hidden and shown.
		/// </summary>
		private void SetupTeamsList(Bundle savedInstanceState){
			LayoutInflater localInflater = GetLayoutInflater(savedInstanceState);
			teamsListView = localInflater.Inflate(Resource.Layout.player_projections_teams_list, (ViewGroup)View, false);
			teamsTableList = (ListView)teamsListView.FindViewById(Resource.Id.teams_table);
			Button selectButton = (Button)teamsListView.FindViewById(Resource.Id.button_select);
			selectButton.Click += (sender, e) =>
			{
				// teamAllSelected true means nothing is hidden. Pressing the button then puts
				// every team's hashtag into teamFilter and clears all selection flags; pressing it
				// again empties teamFilter.
				if (this.teamAllSelected == true)
				{
					teamFilter.Clear();
					// team_adapter is created in UpdateData, so this handler depends on the team
					// list having loaded.
					foreach (ProjectionTeam item in team_adapter.list)
                    {
						teamFilter.Add(item.hashtag);
					}
					this.teamAllSelected = false;
					team_adapter.isSelected = Enumerable.Repeat(false, team_adapter.list.Count).ToArray();
					selectButton.Text = "Select All";
				}
				else
				{
					this.teamAllSelected = true;
					selectButton.Text = "Deselect All";
					team_adapter.isSelected = Enumerable.Repeat(true, team_adapter.list.Count).ToArray();
					teamFilter.Clear();
				}
				UpdateFilter();
				team_adapter.NotifyDataSetChanged();
			};

			((ViewGroup)View.Parent).AddView(teamsListView);
			((ViewGroup)View.Parent).RequestLayout();
			teamsListView.SetVisibility(ViewStates.Gone);
		}

		/// <summary>
		/// A selected team becomes hidden by adding its hashtag to teamFilter, and an unselected
		/// one is shown again by removing it. The visible list is rebuilt and the row checkmarks
		/// are redrawn.
		/// </summary>
		private void TeamListClick(object sender, AdapterView.ItemClickEventArgs e){
			if (team_adapter.isSelected[e.Position] == true){
				var item = team_adapter.list[e.Position];
				teamFilter.Add(item.hashtag);
				UpdateFilter();
				team_adapter.isSelected[e.Position] = false;
			}else{
				var item = team_adapter.list[e.Position];
				teamFilter.Remove(item.hashtag);
				UpdateFilter();
				team_adapter.isSelected[e.Position] = true;
			}
			team_adapter.NotifyDataSetChanged();
		}

		/// <summary>
		/// Builds a search bar at the top, a 50dp footer with three buttons each a third of the
		/// screen wide, and moves the list below them. Everything is positioned with SetY instead
		/// of layout rules.
		/// </summary>
		private void SetupFooter(Bundle savedInstanceState){
			DisplayMetrics dm = Resources.DisplayMetrics;
			int screenwidth = dm.WidthPixels;
			float scale = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
			int heightPixels = (int)(50 * scale + 0.5f);
			LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
			lp.Width = screenwidth;
			lp.Height = heightPixels;
			lp.Gravity = GravityFlags.Bottom;

			LinearLayout footerLayout = new LinearLayout(global::Android.App.Application.Context);
			footerLayout.LayoutParameters = lp;
			footerLayout.SetBackgroundColor(Color.Rgb(235, 235, 235));

			// The list height is the screen height minus 178dp. At density 3.0 on a 2400px screen,
			// (int)(178*3+0.5) is 534, so the list is 1866px tall.
			float footerPosition = dm.HeightPixels - (int)(178 * scale + 0.5f);
			footerLayout.SetY(scale * 50);

			LinearLayout searchLayout = new LinearLayout(global::Android.App.Application.Context);
			searchLayout.LayoutParameters = lp;
			searchLayout.SetBackgroundColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.Red));
			searchLayout.SetY(0);

			FrameLayout.LayoutParams scrollParam = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			scrollParam.Height = (int)footerPosition;
			ListView.LayoutParameters = scrollParam;
			ListView.SetY(scale * 100);

			Button buildLineupButton = new Button(global::Android.App.Application.Context);
			ViewGroup.LayoutParams buildLineupParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			buildLineupParams.Width = dm.WidthPixels/3;
			buildLineupButton.SetBackgroundColor(Color.Transparent);
			buildLineupButton.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.Red));
			buildLineupButton.Text = "Build Lineup";
			buildLineupButton.TextAlignment = TextAlignment.TextEnd;
    		buildLineupButton.LayoutParameters = buildLineupParams;
			footerLayout.AddView(buildLineupButton);

            buildLineupButton.Click += (sender, e) =>
            {
				MainActivity thisActivity = (MainActivity)Activity;
				// Sites 2, 20 and 43 pass this check. Any other preferred site gets a warning
				// dialog.
				if(DataManager.Manager.PreferredSite.Id != 2 && DataManager.Manager.PreferredSite.Id != 20 && DataManager.Manager.PreferredSite.Id != 43){
					var message = "QuickBuild doesn't currently support the selected site";
					Activity.RunOnUiThread(() =>
                   {
					   AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
					   alert.SetTitle("Warning");
					   alert.SetMessage(message);
					   alert.SetCancelable(true);
					   alert.SetPositiveButton("OK", delegate
					   {
					   });

					   alert.Show();
				   });
				}
            };

			ViewGroup.LayoutParams searchParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            searchParams.Width = dm.WidthPixels;
            playerSearch = new EditText(global::Android.App.Application.Context);
			
            playerSearch.Hint = "Search";
			playerSearch.LayoutParameters = searchParams;
			playerSearch.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.Red));
			playerSearch.SetHintTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.Red));
			playerSearch.SetHighlightColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.Red));

			// Every text change reruns the search, and an empty text falls back to UpdateFilter.
			playerSearch.TextChanged += (sender, e) =>
            {
				UpdateSearchFilter(playerSearch.Text);
			};
			
			searchLayout.AddView(playerSearch);



			((ViewGroup)ListView.Parent).AddView(searchLayout);
			((ViewGroup)ListView.Parent).AddView(footerLayout);


			ViewGroup.LayoutParams teamsParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			teamsParams.Width = dm.WidthPixels / 3;

			Button teamsButton = new Button(global::Android.App.Application.Context);
			teamsButton.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.Red));
			teamsButton.SetBackgroundColor(Color.Transparent);
			teamsButton.Text = "Teams";
			teamsButton.TextAlignment = TextAlignment.TextEnd;
			teamsButton.LayoutParameters = teamsParams;
			footerLayout.AddView(teamsButton);

			// Opens the team overlay over the player list and retitles the menu item so that the
			// next press closes the overlay.
			teamsButton.Click += (sender, e) =>
            {
				teamFilterShown = true;
				settingsItem.SetTitle(Resource.String.show_players);
				teamsListView.SetVisibility(ViewStates.Visible);
				ListView.SetVisibility(ViewStates.Gone);
			};

			ViewGroup.LayoutParams sourceParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			sourceParams.Width = dm.WidthPixels / 3;

			Button sourceButton = new Button(global::Android.App.Application.Context);
			sourceButton.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.Red));
			sourceButton.SetBackgroundColor(Color.Transparent);
			sourceButton.Text = "Source";
			sourceButton.TextAlignment = TextAlignment.TextEnd;
			sourceButton.LayoutParameters = sourceParams;
			footerLayout.AddView(sourceButton);

			// Lists the projection sources available for the current sport: sport 1 and sport 2
			// each add two paid entries, and any other sport offers only the default.
			sourceButton.Click += (sender, e) =>
            {
				var items = new string[] { "JallaTra" };

                if(DataManager.Manager.PreferredSport.Id == 1){
                    items = new string[] { "JallaTra", "The BLITZ ($)", "TheSeige NFL ($)" };
                }else if (DataManager.Manager.PreferredSport.Id == 2){
                    items = new string[] { "JallaTra", "The BAT ($)", "TheSeige MLB ($)" };
                }
				// Starts at 0, so pressing OK without touching a choice selects the first entry,
				// the default source.
				int currentSelection = 0;
				AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
				alert.SetTitle("Make your selection");

				// -1 opens the dialog with no item checked.
				alert.SetSingleChoiceItems(items, -1, delegate (object sender3, DialogClickEventArgs e3) {
					currentSelection = e3.Which;
					string item = items[currentSelection];
				});

				alert.SetPositiveButton("OK", delegate (object sender2, DialogClickEventArgs e2) {
					string item = items[currentSelection];
					this.selectProjections(item);
				});
				alert.Show();
			};


        }

		/// <summary>
		/// Routes a chosen source name to expert projections by matching substrings. A source is
		/// loaded only when the user owns its product; otherwise the message depends on whether
		/// anyone is logged in. The default name falls through to a full reload.
		/// </summary>
		private void selectProjections(string proj){
			currentProjectionSource = proj;

			// Branch order matters. The branch for the longer NFL name is tested before the
			// shorter name it contains, or the NFL entry would be caught by the MLB branch.
			if (currentProjectionSource.Contains("The BAT")){
				if (DataManager.Manager.hasProductWithId(300))
                {
                    this.useExpertProjections(1842806);

                }
				else if(DataManager.Manager.thisUser == null){
					Activity.RunOnUiThread(() =>
                    {
						AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
						alert.SetTitle("Warning");
						alert.SetMessage("This feature requires login to access. Please login to your account and try again.");
						alert.SetCancelable(true);
						alert.SetPositiveButton("OK", delegate
						{
						});

						alert.Show();
					});
				}
				else{
					Activity.RunOnUiThread(() =>
                    {
						AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
						alert.SetTitle("Warning");
						alert.SetMessage("This feature isn't available for your account.");
						alert.SetCancelable(true);
						alert.SetPositiveButton("OK", delegate
						{
						});

						alert.Show();
					});
				}
			}else if (currentProjectionSource.Contains("The BLITZ")){
				if (DataManager.Manager.hasProductWithId(380))
				{
					this.useExpertProjections(2009661);

				}
				else if (DataManager.Manager.thisUser == null)
				{
					Activity.RunOnUiThread(() =>
					{
						AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
						alert.SetTitle("Warning");
						alert.SetMessage("This feature requires login to access. Please login to your account and try again.");
						alert.SetCancelable(true);
						alert.SetPositiveButton("OK", delegate
						{
						});

						alert.Show();
					});
				}
				else
				{
					Activity.RunOnUiThread(() =>
					{
						AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
						alert.SetTitle("Warning");
						alert.SetMessage("This feature isn't available for your account.");
						alert.SetCancelable(true);
						alert.SetPositiveButton("OK", delegate
						{
						});

						alert.Show();
					});
				}
			}
			else if (currentProjectionSource.Contains("TheSeige NFL"))
			{
				if (DataManager.Manager.hasProductWithId(378))
				{
					// The NFL source uses one post id for site 2 and another for every other site.
					if (DataManager.Manager.PreferredSite.Id == 2)
                    {
						this.useExpertProjections(2047498);
                    }else{
						this.useExpertProjections(2047472);
					}

				}
				else if (DataManager.Manager.thisUser == null)
				{
					Activity.RunOnUiThread(() =>
					{
						AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
						alert.SetTitle("Warning");
						alert.SetMessage("This feature requires login to access. Please login to your account and try again.");
						alert.SetCancelable(true);
						alert.SetPositiveButton("OK", delegate
						{
						});

						alert.Show();
					});
				}
				else
				{
					Activity.RunOnUiThread(() =>
					{
						AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
						alert.SetTitle("Warning");
						alert.SetMessage("This feature isn't available for your account.");
						alert.SetCancelable(true);
						alert.SetPositiveButton("OK", delegate
						{
						});

						alert.Show();
					});
				}
			}else if (currentProjectionSource.Contains("TheSeige")){
                if (DataManager.Manager.hasProductWithId(356))
                {
					this.useExpertProjections(1783142);
                    
                }
                else if (DataManager.Manager.thisUser == null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
                        alert.SetTitle("Warning");
                        alert.SetMessage("This feature requires login to access. Please login to your account and try again.");
                        alert.SetCancelable(true);
                        alert.SetPositiveButton("OK", delegate
                        {
                        });

                        alert.Show();
                    });
                }
                else
                {
                    Activity.RunOnUiThread(() =>
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
                        alert.SetTitle("Warning");
                        alert.SetMessage("This feature isn't available for your account.");
                        alert.SetCancelable(true);
                        alert.SetPositiveButton("OK", delegate
                        {
                        });

                        alert.Show();
                    });
                }
            }
			else{
				
				// Any name without a paid marker, including the default, reloads projections from
				// the server.
				UpdateData();
			}
        }

		/// <summary>
		/// Inflates the tutorial overlay into the parent layout; its button only hides it, and it
		/// is not removed.
		/// </summary>
		private void SetupTutorial(Bundle savedInstanceState)
		{
			LayoutInflater localInflater = GetLayoutInflater(savedInstanceState);
			tutorialView = localInflater.Inflate(Resource.Layout.player_projections_tutorial, (ViewGroup)View, false);
			((ViewGroup)View.Parent).AddView(tutorialView);
			var gotItButton = (Button)tutorialView.FindViewById(Resource.Id.got_it_button);
			gotItButton.Click += (sender, e) =>
            {
				tutorialView.SetVisibility(ViewStates.Gone);
			};
		}

		/// <summary>
		/// Finds all settings controls, marks the current sport, stat group and lineup mode, and
		/// wires their handlers. It then adds the view to the parent hidden. Sport must already be
		/// set, because the position buttons and the stat group row depend on Sport.Id.
		/// </summary>
		private void SetupSettingsView(View view, Bundle savedInstanceState)
		{
			LayoutInflater localInflater = GetLayoutInflater(savedInstanceState);
			settingsView = localInflater.Inflate(Resource.Layout.player_projections_settings_arrows, (ViewGroup)View, false);
			nbaButton = (Button)settingsView.FindViewById(Resource.Id.nbaButton);
			nflButton = (Button)settingsView.FindViewById(Resource.Id.nflButton);
			mlbButton = (Button)settingsView.FindViewById(Resource.Id.mlbButton);
			nhlButton = (Button)settingsView.FindViewById(Resource.Id.nhlButton);
			pgaButton = (Button)settingsView.FindViewById(Resource.Id.pgaButton);

			positionLayout = (LinearLayout)settingsView.FindViewById(Resource.Id.positionlayout);
			statGroupLayout = (LinearLayout)settingsView.FindViewById(Resource.Id.statgroupLayout);
			statScrollLayout = (LinearLayout)settingsView.FindViewById(Resource.Id.statScrollLayout);

			statGroupButton1 = (Button)settingsView.FindViewById(Resource.Id.statGroup1Button);
			statGroupButton2 = (Button)settingsView.FindViewById(Resource.Id.statGroup2Button);

			optimalButton = (Button)settingsView.FindViewById(Resource.Id.optimalbutton);
			multipleButton = (Button)settingsView.FindViewById(Resource.Id.multiplebutton);

			setButtonColor(nbaButton, false);
			setButtonColor(mlbButton, false);
			setButtonColor(nflButton, false);
			setButtonColor(nhlButton, false);
			setButtonColor(pgaButton, false);

			setButtonColor(statGroupButton1, true);
			setButtonColor(statGroupButton2, false);

			setButtonColor(optimalButton, true);
			setButtonColor(multipleButton, false);

			long sport_id = DataManager.Manager.PreferredSport.Id;
			long sport_id_modified = sport_id - 1;
			// Sport ids are shifted down by one. Sport 3 gives case 2 and highlights the
			// basketball button; sport 5, or any id not listed, also falls to that button.
			switch (sport_id_modified)
			{
				case 0: setButtonColor(nflButton, true); break;
				case 1: setButtonColor(mlbButton, true); break;
				case 2: setButtonColor(nbaButton, true); break;
				case 3: setButtonColor(nhlButton, true); break;
				case 5: setButtonColor(pgaButton, true); break;
				default: setButtonColor(nbaButton, true); break;
			}

			maxSlider = (SeekBar)settingsView.FindViewById(Resource.Id.maxSlider);
			minSlider = (SeekBar)settingsView.FindViewById(Resource.Id.minSlider);

			maxValue = (TextView)settingsView.FindViewById(Resource.Id.maxValue);
			minValue = (TextView)settingsView.FindViewById(Resource.Id.minValue);

			maxSalaryMinLabel = (TextView)settingsView.FindViewById(Resource.Id.maxSalaryMinLabel);
			maxSalaryMaxLabel = (TextView)settingsView.FindViewById(Resource.Id.maxSalaryMaxLabel);
			minSalaryMinLabel = (TextView)settingsView.FindViewById(Resource.Id.minSalaryMinLabel);
			minSalaryMaxLabel = (TextView)settingsView.FindViewById(Resource.Id.minSalaryMaxLabel);

			// Runs before any data is loaded, so the sliders first use the initial maxSalary of 0
			// and the field's initial minSalary until UpdateData or updateSiteId sets real bounds.
			setupSalarySliders();

			statGroupButton1.Click += (sender, e) =>
            {
				setButtonColor(statGroupButton1, true);
				setButtonColor(statGroupButton2, false);
				pitcherSelected = false;
				currentStatGroup = "mlb-hitter";
				// Switching between hitters and pitchers goes through updateSportId, which
				// rebuilds the position buttons and fetches data again for the new group.
				updateSportId(DataManager.Manager.PreferredSport.Id);
			};

			statGroupButton2.Click += (sender, e) => {
				setButtonColor(statGroupButton1, false);
				setButtonColor(statGroupButton2, true);
				pitcherSelected = true;
				currentStatGroup = "mlb-pitcher";
				updateSportId(DataManager.Manager.PreferredSport.Id);
			};

			// The lineup mode buttons only flip useOptimal; nothing is refetched.
			optimalButton.Click += (sender, e) =>
            {
				setButtonColor(optimalButton, true);
				setButtonColor(multipleButton, false);
				useOptimal = true;
			};

			multipleButton.Click += (sender, e) =>
            {
				setButtonColor(optimalButton, false);
				setButtonColor(multipleButton, true);
				useOptimal = false;
			};

			// Each sport button stores its sport as the preferred sport (ids 3, 1, 2, 4 and 6)
			// before updateSportId reloads. The preference therefore changes even if the product
			// check that follows fails.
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

			((ViewGroup)View.Parent).AddView(settingsView);
			((ViewGroup)View.Parent).RequestLayout();
			// The hitter and pitcher switch is shown only for sport id 2.
			if(Sport.Id != 2){
				statGroupLayout.SetVisibility(ViewStates.Gone);
            }else{
				statGroupLayout.SetVisibility(ViewStates.Visible);
            }

			settingsView.SetVisibility(ViewStates.Gone);
		}

		/// <summary>
		/// Replaces the stat toggle buttons with one per stat name of the first projection and
		/// clears the hidden-stat list. Each button is a fifth of the screen wide, so five fit
		/// across the scroll row.
		/// </summary>
		private void setupStatGroupFilters()
		{
			foreach (var statButton in statsButtons)
			{
				statScrollLayout.RemoveView(statButton);
			}
			statsButtons.Clear();
			statsFilter.Clear();

			List<string> headers = new List<string>();
            // With no projections no buttons are made. Stat names come from the first entry only,
            // so every projection is expected to share that order.
            if (myProjections.Count() > 0)
            {
				ILegacyProjection proj = myProjections[0];
                for (int i = 0; i < proj.allStats.Count; i++)
                {
                    IStat thisStat = proj.allStats[i];
                    headers.Add(thisStat.name);
                }
            }

			int widthPixels = (int)(Resources.DisplayMetrics.WidthPixels / 5.0f);
			float scale = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
			int heightPixels = (int)(50 * scale + 0.5f);

			for (int j = 0; j < headers.Count; j++)
			{
				Button statButton = new Button(global::Android.App.Application.Context);
				statButton.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.Red));
				statButton.SetText(headers[j]);
				statButton.SetBackgroundColor(Color.White);
				LinearLayout.LayoutParams statButtonLayout = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
				statButtonLayout.Width = widthPixels;
				statButtonLayout.Height = heightPixels;
				statButton.LayoutParameters = statButtonLayout;
				statScrollLayout.AddView(statButton, statButtonLayout);
				statsButtons.Add(statButton);
				statButton.RequestLayout();

				// Each loop pass declares its own statButton, so every handler recolors its own
				// button: gray for a hidden stat, red for a visible one.
				statButton.Click += (object sender, EventArgs e) => {
					var currentButton = (Button)sender;
					if(statsFilter.Contains(currentButton.Text)){
						statsFilter.Remove(currentButton.Text);
						statButton.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.Red));
                    }
					else{
						statsFilter.Add(currentButton.Text);
						statButton.SetTextColor(Color.LightGray);
					}
					UpdateStatsFilter();
				};
			}

			Activity.RunOnUiThread(() => {
				statScrollLayout.RequestLayout();
				settingsView.RequestLayout();
			});
		}

		/// <summary>
		/// Finds where sortingStatName falls among the visible stats of the first projection's
		/// last_two_seasons list. With stats A, B, C, B hidden and sorting on C, sortingPosition
		/// ends at 1. If the name is not found, it equals the number of visible stats.
		/// </summary>
		private void UpdateStatsFilter(){
			if (myProjections.Count() > 0)
            {
				ILegacyProjection proj = myProjections[0];
				sortingPosition = 0;
                for (int i = 0; i < proj.last_two_seasons.Count; i++)
                {
                    IStat thisStat = proj.last_two_seasons[i];
					if (!statsFilter.Contains(thisStat.name))
					{
						if (thisStat.name.Equals(sortingStatName))
						{
							break;
						}
						sortingPosition++;
					}
                }
            }
			// Both notifications are sent so that rows already on screen are rebuilt with the new
			// columns.
			ListAdapter.NotifyDataSetChanged();
			ListAdapter.NotifyDataSetInvalidated();
		}

		/// <summary>
		/// Rebuilds the position toggle buttons for the current sport and clears positionFilter, so
		/// a sport change starts with every position shown. Pitchers and unlisted sports get no
		/// buttons.
		/// </summary>
		private void setupPositionFilters(){
			foreach (var posButton in positionButtons)
			{
				positionLayout.RemoveView(posButton);
			}
			positionButtons.Clear();
			positionFilter.Clear();

			List<string> headers = new List<string>();
			if(Sport.Id == 1){
				headers = new List<string>(new string[] { "QB", "RB", "WR", "TE", "K", "D" });
			}else if(Sport.Id == 2){
				if(pitcherSelected){
					headers = new List<string>();
				}else{
					headers = new List<string>(new string[] { "C", "1B", "2B", "3B", "SS", "OF" });
				}
			}else if(Sport.Id == 3){
					headers = new List<string>(new string[] { "PG", "SG", "SF", "PF", "C" });
			}else if(Sport.Id == 4){
				headers = new List<string>(new string[] { "G", "W", "D", "C" });
			}

			// Buttons share the screen width evenly: 1080px split over six positions gives 180px
			// each.
			int widthPixels = (int)((float)Resources.DisplayMetrics.WidthPixels / (float)headers.Count);
			float scale = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
			int heightPixels = (int)(50 * scale + 0.5f);

			for (int i = 0; i < headers.Count; i++)
			{
				Button posButton = new Button(global::Android.App.Application.Context);
				posButton.SetText(headers[i]);
				posButton.SetTextColor(Color.LightGray);
				posButton.SetBackgroundColor(Color.White);
				LinearLayout.LayoutParams posButtonLayout = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
				posButtonLayout.Width = widthPixels;
				posButtonLayout.Height = heightPixels;
				posButton.LayoutParameters = posButtonLayout;
				positionLayout.AddView(posButton, posButtonLayout);
				positionButtons.Add(posButton);
				posButton.RequestLayout();

				// A red label means the position is in the filter and gray means it is not. Each
				// tap rebuilds the list through UpdateFilter.
				posButton.Click += (object sender, EventArgs e) => {
					var currentButton = (Button)sender;
					if (positionFilter.Contains(currentButton.Text))
                    {
                        positionFilter.Remove(currentButton.Text);
						posButton.SetTextColor(Color.LightGray);
                    }
                    else
                    {
                        positionFilter.Add(currentButton.Text);
						posButton.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.Red));
                    }
					UpdateFilter();
				};
			}

			Activity.RunOnUiThread(() => {
				positionLayout.RequestLayout();
				settingsView.RequestLayout();
			});
		}

		/// <summary>
		/// Searches the whole of cleanProjections, ignoring the position, team and salary filters.
		/// Matching is a lowercase substring test on the first name, the last name, the full name
		/// or the team hashtag, so "ith" matches a last name of "Smith".
		/// </summary>
		public void UpdateSearchFilter( string searchString ){
			if(searchString.Equals("")){
				UpdateFilter();
				return;
			}
			List<ILegacyProjection> thisProjList = cleanProjections.ToList();

			thisProjList = thisProjList.Where(proj => proj.player.first_name.ToLower().Contains(searchString.ToLower()) || 
            proj.player.last_name.ToLower().Contains(searchString.ToLower()) || 
            (proj.player.first_name.ToLower() + " " + proj.player.last_name.ToLower()).Contains(searchString.ToLower()) ||
            proj.getTeamHashTag().ToLower().Contains(searchString.ToLower())).ToList();


			// The matches are re-sorted with the adapter's current sort key so the column order
			// does not change while typing.
			ListAdapter.ModelObjects = thisProjList.ToList();
			this.ListAdapter.sortBy(ListAdapter.currentSort);
		}

		/// <summary>
		/// Rebuilds the visible rows from cleanProjections in three passes: keep players whose site
		/// position contains any selected position, remove players on hidden teams, then keep
		/// salaries inside the slider range. The result is re-sorted with the current sort.
		/// </summary>
		public void UpdateFilter()
		{
			List<List<ILegacyProjection>> positionFilteredProjections = new List<List<ILegacyProjection>>();
			// Each selected position gives its own list; "B" would also match "1B" and "2B",
			// because the test is a substring one.
			if (positionFilter != null && positionFilter.Count > 0)
			{
				foreach (var filterIter in positionFilter)
				{
					List<ILegacyProjection> thisProjList = cleanProjections.ToList();

					thisProjList = thisProjList.Where(proj => proj.schedule.GetPositionString(site_id).Contains(filterIter)).ToList();

					positionFilteredProjections.Add(thisProjList);
				}
			}
			List<ILegacyProjection> displayPositionFilteredProjections = new List<ILegacyProjection>();
			if (positionFilteredProjections.Count > 0)
			{
				foreach (var filteredList in positionFilteredProjections)
				{
					displayPositionFilteredProjections.AddRange(filteredList.ToList());
				}
                // A player listed at two selected positions appears in two of the lists, and
                // Distinct keeps one copy.
                displayPositionFilteredProjections = displayPositionFilteredProjections.Distinct().ToList();
			}
			else
			{
                displayPositionFilteredProjections = cleanProjections.ToList();
			}

			positionFilteredProjections.Clear();

			if (teamFilter != null && teamFilter.Count > 0)
			{
				foreach (var filterIter in teamFilter)
				{
					List<ILegacyProjection> thisProjList = displayPositionFilteredProjections.ToList();

					thisProjList = thisProjList.Where(proj => proj.getTeamHashTag().Contains(filterIter)).ToList();

					positionFilteredProjections.Add(thisProjList);
				}
			}

			// Every player matched by a hidden team hashtag is removed from the position result.
			if(positionFilteredProjections.Count > 0){
				foreach(var filteredList in positionFilteredProjections){
					foreach(var proj in filteredList){
						displayPositionFilteredProjections.Remove(proj);
					}
				}
			}

			positionFilteredProjections.Clear();

			// The bounds are slider progress plus minSalary. With minSalary 3000, a max progress
			// of 6000 and a min progress of 1000, salaries from 4000 to 9000 remain.
			displayPositionFilteredProjections = displayPositionFilteredProjections.Where(proj => proj.schedule.GetSalaryFloat(site_id) <= (maxSlider.Progress+minSalary) && proj.schedule.GetSalaryFloat(site_id) >= (minSlider.Progress + minSalary)).ToList();

			ListAdapter.ModelObjects = displayPositionFilteredProjections.ToList();
			this.ListAdapter.sortBy(ListAdapter.currentSort);
		}

		/// <summary>
		/// Asks DataManager whether the user owns access for this site_id and sport pairing.
		/// </summary>
		private bool hasProduct()
		{
			return DataManager.Manager.checkForProductIdBySiteAndSport((int)this.site_id, (int)this.Sport.Id, true);
		}

		/// <summary>
		/// With no user logged in it asks the user to log in. Otherwise it offers an Unlock button
		/// that opens the site's page in a browser, with the current site and sport names in the
		/// query.
		/// </summary>
		private void showPopup()
		{
			if(DataManager.Manager.thisUser == null){
				Activity.RunOnUiThread(() =>
                {
					AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
					alert.SetTitle("Warning");
					alert.SetMessage("This feature requires login to access. Please login to your account and try again.");
					alert.SetCancelable(true);
					alert.SetPositiveButton("OK", delegate
					{
					});

					alert.Show();
				});
				return;
			}
			Activity.RunOnUiThread(() =>
			{
				AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
				alert.SetTitle("Warning");
				alert.SetMessage("This feature isn't available for your account. Please visit Jallatra.com to unlock access.");
				alert.SetCancelable(true);
				alert.SetNeutralButton("Cancel", delegate
				{
				});
				alert.SetPositiveButton("Unlock", delegate
				{
					AnalyticsManager.Manager.SetScreen("ProjStatsIncentivesUrl");
						global::Android.Net.Uri uri = global::Android.Net.Uri.Parse("https://jallatra.com/projected-stats?site="+DataManager.Manager.GetSite(site_id).Name+"&sport="+this.Sport.Hashtag);
					Intent intent = new Intent(Intent.ActionView, uri);
					this.StartActivity(intent);
				});

				alert.Show();
			});
		}

		/// <summary>
		/// Switches to the given sport and, once the product check passes, updates the stat group
		/// and rebuilds the position buttons. It clears teamFilter, since team hashtags from the
		/// old sport no longer apply, and then refetches through UpdateData.
		/// </summary>
		private void updateSportId(long sport_id){
			ISport sport = DataManager.Manager.GetSport(sport_id);
			if(sport!= null){
				this.Sport = sport;
			}
			// Without access it stops after the popup. Sport has already changed, but the position
			// buttons and data still belong to the previous sport.
			if(!hasProduct()){
				showPopup();
				return;
			}
            MainActivity thisActivity = (MainActivity)Activity;
			if(Sport.Id == 2){
				sendStatGroup = currentStatGroup;
            }else{
				sendStatGroup = null;
            }
			if (Sport.Id != 2)
            {
				statGroupLayout.SetVisibility(ViewStates.Gone);
            }else{
				statGroupLayout.SetVisibility(ViewStates.Visible);
            }

			setupPositionFilters();

			teamFilter.Clear();
			UpdateData();
		}

		/// <summary>
		/// Recomputes the list for another site from the last fetch, without a new request. site_id
		/// is assigned before the product check, so it stays changed even when the popup stops the
		/// method.
		/// </summary>
		private void updateSiteId(long my_site_id){
			site_id = my_site_id;
			if(!hasProduct()){
				showPopup();
				return;
			}
			// Nothing has been fetched yet, so there is nothing to recompute; the next UpdateData
			// uses the new site_id.
			if(myProjections == null){
				return;
			}
			List<ILegacyProjection> thisProjList = myProjections.ToList();

			maxSalary = 0;
			minSalary = 99999999;
			List<ILegacyProjection> removeProjList = new List<ILegacyProjection>();
			foreach (ILegacyProjection proj in thisProjList)
            {
				// Players with no salary, or a salary of 0, on this site are dropped, so the
				// points-per-salary values and slider bounds are computed only for priced players.
				if(proj == null){
					removeProjList.Add(proj);
					continue;
				}
				if(proj.schedule.GetSalary(site_id) == null){
					removeProjList.Add(proj);
					continue;
				}
                if(proj.schedule.GetSalaryFloat(site_id) == 0){
                    removeProjList.Add(proj);
                    continue;
                }
				proj.ptsPerSalary = proj.getPtsPerSalary(site_id);
				proj.projection = proj.getProjection(site_id);
				proj.deviationFloat = proj.getDeviationFloat(site_id);
				// The salary text is parsed for each comparison. Salaries 3500, 9800 and 4200
				// leave maxSalary at 9800 and minSalary at 3500.
				if(float.Parse(proj.schedule.GetSalary(site_id).salary) > this.maxSalary)
				{
					this.maxSalary = float.Parse(proj.schedule.GetSalary(site_id).salary);
				}
				if(float.Parse(proj.schedule.GetSalary(site_id).salary) < this.minSalary)
				{
					this.minSalary = float.Parse(proj.schedule.GetSalary(site_id).salary);
				}
            }
			foreach (ILegacyProjection remove_proj in removeProjList)
            {
				thisProjList.Remove(remove_proj);
			}
			updateRanges(thisProjList);
			// Rows are ordered by points per salary, highest first, and the ranges are computed
			// before sorting, since they depend only on the set of values.
			thisProjList = thisProjList.OrderByDescending(o => o.ptsPerSalary).ToList();
			this.cleanProjections = thisProjList.ToArray();
			// The per-row state arrays are recreated at the new length, so all lock, exclude and
			// expand flags reset with a site change.
			ListAdapter.cellArray = new PlayerProjectionsCellHolder[thisProjList.Count];
			ListAdapter.SectionExpanded = Enumerable.Repeat(false, thisProjList.Count).ToArray();
			ListAdapter.isLocked = Enumerable.Repeat(false, thisProjList.Count).ToArray();
			ListAdapter.isExcluded = Enumerable.Repeat(false, thisProjList.Count).ToArray();

			updateSalarySlidersMinMax();
           // The list is shown without UpdateFilter, so the old position and team filters are not
           // reapplied until the next filter change.
           ListAdapter.ModelObjects = thisProjList.ToArray();
		}

		/// <summary>
		/// Stores the highest value and the spread (highest minus lowest) of each column on the
		/// adapter. Floor and ceiling use the preferred site's id, while the other columns read
		/// values already cached for site_id.
		/// </summary>
		private void updateRanges(List<ILegacyProjection> list)
		{
			// Max over nullable values returns null for an empty list, and the ?? 0 turns that
			// into 0.
			ListAdapter.highestFloor = list.Max(t => t.getFloor(DataManager.Manager.PreferredSite.Id)) ?? 0;
			ListAdapter.highestCeiling = list.Max(t => t.getCeiling(DataManager.Manager.PreferredSite.Id)) ?? 0;
			// Max and Min over non-nullable floats throw on an empty list, so these calls are
			// guarded by the count.
			if(list.Count > 0){
                ListAdapter.highestProjPoints = list.Max(t => t.projection);
            }else{
                ListAdapter.highestProjPoints = 0;
            }
			ListAdapter.highestDeviation = list.Max(t => t.deviationFloat) ?? 0;
			if(list.Count > 0){
            	ListAdapter.highestPtPerSalary = list.Max(t => t.ptsPerSalary);
			}else{
				ListAdapter.highestPtPerSalary = 0;
			}
            float lowestPtPerSalary = 0;
			if(list.Count > 0){
				lowestPtPerSalary = list.Min(t => t.ptsPerSalary);
			}
			// Points per salary of 4.2 at best and 2.7 at worst give a range of 1.5.
			ListAdapter.ptsPerSalaryRange = ListAdapter.highestPtPerSalary - lowestPtPerSalary;

			double lowestFloor = list.Min(t => t.getFloor(DataManager.Manager.PreferredSite.Id)) ?? 0;
			ListAdapter.floorRange = ListAdapter.highestFloor - lowestFloor;

			double lowestCeiling = list.Min(t => t.getCeiling(DataManager.Manager.PreferredSite.Id)) ?? 0;
			ListAdapter.ceilingRange = ListAdapter.highestCeiling - lowestCeiling;

			var lowestProjPoints = 0f;
			if(list.Count > 0){
				lowestProjPoints = list.Min(t => t.projection);
			}
			ListAdapter.projPointsRange = ListAdapter.highestProjPoints - lowestProjPoints;

			float lowestDeviation = list.Min(t => t.deviationFloat) ?? 0;
			ListAdapter.deviationRange = ListAdapter.highestDeviation - lowestDeviation;
		}

		/// <summary>
		/// Both sliders run from 0 to the salary span, and their labels add minSalary back.
		/// Salaries 3000 to 10000 give Max 7000; the max slider starts at 7000 ($10000) and the min
		/// slider at 0 ($3000), so the full range is shown.
		/// </summary>
		private void updateSalarySlidersMinMax(){
			maxSlider.Max = (int)(this.maxSalary - this.minSalary);
			minSlider.Max = (int)(this.maxSalary - this.minSalary);
			global::Android.Util.Log.Debug(Class.SimpleName, "max Salary: " + maxSlider.Max.ToString());
			global::Android.Util.Log.Debug(Class.SimpleName, "min Salary: " + minSlider.Min.ToString());
			maxSlider.Progress = (int)(maxSalary - minSalary);
			minSlider.Progress = 0;
			maxValue.Text = string.Format(_KiloFormatter, "${0:K}", maxSlider.Progress + minSalary);
			minValue.Text = string.Format(_KiloFormatter, "${0:K}", minSlider.Progress + minSalary);

			maxSalaryMaxLabel.Text = string.Format(_KiloFormatter, "${0:K}", maxSalary);
			maxSalaryMinLabel.Text = string.Format(_KiloFormatter, "${0:K}", minSalary);
			minSalaryMaxLabel.Text = string.Format(_KiloFormatter, "${0:K}", maxSalary);
			minSalaryMinLabel.Text = string.Format(_KiloFormatter, "${0:K}", minSalary);
		}

		/// <summary>
		/// Sets the initial bounds and wires the handlers. Each handler snaps its slider to a
		/// multiple of 100, keeps it from crossing the other slider, updates its label and
		/// refilters the list.
		/// </summary>
		public void setupSalarySliders()
		{
			updateSalarySlidersMinMax();
			maxSlider.ProgressChanged += (sender, e) =>
			{
				// Setting Progress inside the handler raises the event again with the rounded
				// value: 7350 becomes 7300, and 7300 stays 7300.
				maxSlider.Progress = maxSlider.Progress - (maxSlider.Progress % 100); // Modulo to set at every 100
				// The max slider cannot go below the min slider; a max of 1200 against a min of
				// 1500 is lifted to 1500.
				if((sender as SeekBar).Progress < minSlider.Progress){
					maxSlider.Progress = minSlider.Progress;
				}

				maxValue.Text = string.Format(_KiloFormatter, "${0:K}", maxSlider.Progress+minSalary);

				UpdateFilter();
			};

			minSlider.ProgressChanged += (sender, e) =>
			{
				minSlider.Progress = minSlider.Progress - (minSlider.Progress % 100); // Modulo to set at every 100
				if ((sender as SeekBar).Progress > maxSlider.Progress){
					minSlider.Progress = maxSlider.Progress;
				}

				minValue.Text = string.Format(_KiloFormatter,"${0:K}", minSlider.Progress+minSalary);

				UpdateFilter();
			};
		}

		/// <summary>
		/// Removes from the given list, and returns it, every null entry, every entry with no
		/// salary or a zero salary on site_id, and every player on a hidden team. Kept entries have
		/// their per-site values refreshed. The list passed in is changed in place.
		/// </summary>
		private List<ILegacyProjection> cleanOptimal(List<ILegacyProjection> list)
		{
			var thisProjList = new List<ILegacyProjection>();

			//remove projections with invalid or empty salary
			foreach (ILegacyProjection proj in list)
			{
				if(proj == null){
					thisProjList.Add(proj);
					continue;
				}
				if(proj.schedule.GetSalary(site_id) == null){
					thisProjList.Add(proj);
					continue;
				}
				if(proj.schedule.GetSalaryFloat(site_id) == 0){
					thisProjList.Add(proj);
					continue;
				}
				proj.ptsPerSalary = proj.getPtsPerSalary(site_id);
				proj.projection = proj.getProjection(site_id);
				proj.deviationFloat = proj.getDeviationFloat(site_id);
			}
			// The removal list collects items during the scan and removes them afterward, because
			// removing from list while enumerating it would throw.
			foreach (ILegacyProjection proj in thisProjList)
            {
				list.Remove(proj);
            }


			//filter by teams here
			var teamHashFilteredProjections = new List<List<ILegacyProjection>>();
			if (teamFilter != null && teamFilter.Count > 0)
			{
				foreach (var filterIter in teamFilter)
				{
					List<ILegacyProjection> thisProjList2 = list.ToList();

					thisProjList2 = thisProjList2.Where(proj => proj.getTeamHashTag().Contains(filterIter)).ToList();
					teamHashFilteredProjections.Add(thisProjList2);
				}
			}

			if (teamHashFilteredProjections.Count > 0)
			{
				foreach (var filteredList in teamHashFilteredProjections)
				{
					foreach (var proj in filteredList)
					{
						list.Remove(proj);
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Builds a multi-lineup request from myOptimalList, skipping excluded players and flagging
		/// locked ones. It adds five empty stacks, the site's slot layout and salary cap, and
		/// opponent position rules, then sends the JSON to getOptimalLineup.
		/// </summary>
		private void formatGenLineups()
        {
			LBGenObject parent = new LBGenObject();
			IList<LBGenPlayer> pool = new List<LBGenPlayer>();
			IList<LBSlots> slots = new List<LBSlots>();
			LBGenData data = new LBGenData();
			LBGenLineupSlots lineup = new LBGenLineupSlots();
			List<LBGenStack> stacks = new List<LBGenStack>();


			long salaryCap = 35000;

			string site = DataManager.Manager.PreferredSite.Name.ToLower();
			string sport = DataManager.Manager.PreferredSport.Hashtag.ToLower();
			long outputCount = 10;

			for (int i = 0; i < this.myOptimalList.Count; i++){
				ILegacyProjection proj = myOptimalList[i];
				LBGenPlayer player = new LBGenPlayer();
				player.fpts = proj.getProjection(site_id);
				player.id = proj.id;
				if(this.Sport.Id == 2){
					player.isMlb = true;
				}else{
					player.isMlb = false;
				}
				var lockedList = lockedPlayers.Where(proj2 => proj2.id == proj.id).ToList();
				var excludedList = excludedPlayers.Where(proj2 => proj2.id == proj.id).ToList();
				// An excluded player is skipped before the lock check, so a player in both lists
				// is left out of the pool.
				if(excludedList.Count > 0)
				{
					continue;
				}
				if(lockedList.Count > 0){
					player.locked = true;
				}else{
					player.locked = false;
				}
				player.liked = false;
				player.opp_hash = proj.getOpponentHashTag();
				player.order = "N/C";
				player.point_per_dollar = proj.getPtsPerSalary(site_id);
				player.pos = proj.schedule.GetPositionArray(site_id);
				player.salary = proj.schedule.GetSalaryFloat(site_id);
				var team = new LBTeam();
				team.id = proj.player.team_id;
				team.name = proj.getTeamHashTag();
				team.scheduleId = proj.schedule_id;
				player.team = team;
				player.team_hash = proj.getTeamHashTag();
				player.first_name = proj.player.first_name;
				player.last_name = proj.player.last_name;
				player.formatted_salary = proj.schedule.GetSalaryString(site_id);
				player.league_id = this.Sport.Id.ToString() ?? "";
				player.player_id = proj.player_id;

				pool.Add(player);
			}

			// Five stacks named "Stack 1" to "Stack 5" are sent, each with zero exposure and no
			// players.
			for (int i = 0; i < 5; i++){
				LBGenStack stack = new LBGenStack();
				stack.exposure = 0;
				stack.name = "Stack " + (i + 1).ToString();
				stack.players = new List<string>();
				stacks.Add(stack);
			}

			// TryGetValue sets its out variable even on a miss, so a sport missing from the site
			// tables sends null slots and a salary cap of 0, not the starting 35000.
			DataManager.Manager.PreferredSite.slots.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out slots);
            DataManager.Manager.PreferredSite.salary_caps.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out salaryCap);


			lineup.positions = slots;
			lineup.valid = true;

			data.lineup = lineup;
			data.salaryCap = salaryCap;
			data.site = site;
			data.sport = sport;
			data.outputCount = outputCount;
            data.maxExposure = 100;
            // The minimum total salary is 98% of the cap; a cap of 50000 gives 49000.
            data.minSalary = (long)(salaryCap*.98);
            data.correlations = new LBGenCorrelations();
            data.flex = new LBGenFlex();
            data.iterations = 50;
            data.opponentSetting = new List<string>();

            // Sport 1 and sport 2 each get a list of position codes for the opponent setting;
            // other sports send an empty list.
            if (DataManager.Manager.PreferredSport.Id == 1)
            {
                data.opponentSetting.Add("D");
                data.opponentSetting.Add("DEF");
				data.opponentSetting.Add("DST");
            }
            else if (DataManager.Manager.PreferredSport.Id == 2)
            {
                data.opponentSetting.Add("P");
				data.opponentSetting.Add("SP"); 
            }
            data.outputCount = outputCount;
            data.variability = 1;

			parent.pool = pool;
			parent.stacks = stacks;
			parent.data = data;

			// Newtonsoft serializes the whole object graph with its default settings, and
			// getOptimalLineup receives the resulting string.
			string formatString = Newtonsoft.Json.JsonConvert.SerializeObject(parent);
			getOptimalLineup(formatString);

		}

		/// <summary>
		/// Cleans a copy of the given list into myOptimalList, then either hands off to
		/// formatGenLineups or builds a single-lineup request. That request uses the same exclusion
		/// and lock rules, the site's slots and salary cap, and an output count of 1.
		/// </summary>
		private void formatOptimal(List<ILegacyProjection> optimalList){
			// ToList gives cleanOptimal its own list to remove from, so the caller's list keeps
			// its entries.
			myOptimalList = cleanOptimal(optimalList.ToList());
			if(!useOptimal){
				formatGenLineups();
				return;
			}
			LBObject parent = new LBObject();
			IList<LBPlayer> pool = new List<LBPlayer>();
			IList<LBSlots> slots = new List<LBSlots>();
			long salaryCap = 35000;
			bool isTeamless = false;

			string site = DataManager.Manager.PreferredSite.Name.ToLower();
			string sport = DataManager.Manager.PreferredSport.Hashtag.ToLower();
			long outputCount = 1; // default value of one


			for (int i = 0; i < this.myOptimalList.Count; i++)
			{
				ILegacyProjection proj = myOptimalList[i];
				LBPlayer player = new LBPlayer();
				player.fpts = proj.getProjection(site_id);
				player.id = proj.id.ToString();
				if(this.Sport.Id == 2){
					player.isMlb = true;
				}else{
					player.isMlb = false;
				}
				var lockedList = lockedPlayers.Where(proj2 => proj2.id == proj.id).ToList();
				var excludedList = excludedPlayers.Where(proj2 => proj2.id == proj.id).ToList();
				if (excludedList.Count > 0)
				{
					continue;
				}
				if (lockedList.Count > 0)
				{
					player.locked = true;
				}
				else
				{
					player.locked = false;
				}
				player.minLiked = 0;
				player.opp_hash = proj.getOpponentHashTag();
				player.order = "N/C";
				player.point_per_dollar = (double)proj.getPtsPerSalary(site_id);
				player.pos = proj.schedule.GetPositionArray(site_id);
				player.salary = proj.schedule.GetSalaryFloat(site_id);
				var team = new LBTeam();
				team.id = proj.player.team_id;
				team.name = proj.getTeamHashTag();
				team.scheduleId = proj.schedule_id;
				player.team = team;
				player.team_hash = proj.getTeamHashTag();

				pool.Add(player);
			}

			// A sport missing from these dictionaries leaves slots null and salaryCap 0, because
			// TryGetValue overwrites both on a miss.
			DataManager.Manager.PreferredSite.slots.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out slots);
			DataManager.Manager.PreferredSite.salary_caps.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out salaryCap);
			parent.pool = pool;
			parent.slots = slots;
			parent.salaryCap = salaryCap;
			parent.isTeamless = isTeamless;
			parent.site = site;
			parent.sport = sport;
			parent.outputCount = outputCount;

			string formatString = Newtonsoft.Json.JsonConvert.SerializeObject(parent);

			getOptimalLineup(formatString);
		}

		/// <summary>
		/// A selected button gets a red background with white text, and an unselected one the
		/// reverse.
		/// </summary>
		private void setButtonColor(Button b, bool selected)
		{
			if (selected)
			{
				b.SetBackgroundColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.Red));
				b.SetTextColor(Color.White);
			}
			else
			{
				b.SetBackgroundColor(Color.White);
				b.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.Red));
			}
		}
		/// <summary>
		/// Layout that the base list fragment inflates for this screen.
		/// </summary>
		public override int ContentViewResourceId
		{
			get
			{
				return Resource.Layout.player_projections;
			}
		}

		/// <summary>
		/// Layout that the adapter inflates for each projection row.
		/// </summary>
		public override int CellResourceId
		{
			get
			{
				return Resource.Layout.player_projections_cell;
			}
		}

		/// <summary>
		/// Opens WebViewActivity as a new task with the URL passed as an intent extra.
		/// </summary>
		public void StartWebViewActivity(string url)
		{
			var actIntent = new Intent(this.Activity, typeof(WebViewActivity));
			actIntent.SetFlags(ActivityFlags.NewTask);
			actIntent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);
			this.StartActivity(actIntent);
		}

		/// <summary>
		/// Overwrites per-site projected points in cleanProjections with rows from a paid source
		/// picked by post id. Each source has its own slot index into DataManager's column tables.
		/// The rows are matched to players by player id, and the list is redrawn through
		/// SetProjections.
		/// </summary>
		private void useExpertProjections(int post_id)
		{
			// ToList copies only the references, so changing fpts on an entry here changes the
			// same objects held in cleanProjections.
			List<ILegacyProjection> thisProjList = cleanProjections.ToList();
			List<string> projStrings = new List<string>();
			List<string> projStrings2 = new List<string>();
			int slotCount = 0;
			if (post_id == 1842806)
            {
				slotCount = 0;
				// These sources come as objects, so they are turned into "id,fpts" lines under a
				// header. Their points column is set to 1 for all three sites, and every site gets
				// the same value.
				projStrings = DataManager.Manager.theBatList.ConvertAll(p => p.rg_id + "," + p.fpts).Prepend("player_id,fpts").ToList();
				DataManager.Manager.fdProjSlot[slotCount] = DataManager.Manager.dkProjSlot[slotCount] = DataManager.Manager.fdraftProjSlot[slotCount] = 1;
			}else if (post_id == 1797496)
			{
				slotCount = 1;
				projStrings = DataManager.Manager.LucrorList;
			}
			else if (post_id == 1783142 || post_id == 1783144)
			{
				slotCount = 2;
				projStrings = DataManager.Manager.theSeigeListFD;
				projStrings2 = DataManager.Manager.theSeigeListDK;
			}else if (post_id == 2009661)
			{
				slotCount = 3;
				projStrings = DataManager.Manager.theBlitzList.ConvertAll(p => p.rg_id + "," + p.fpts).Prepend("player_id,fpts").ToList();
				DataManager.Manager.fdProjSlot[slotCount] = DataManager.Manager.dkProjSlot[slotCount] = DataManager.Manager.fdraftProjSlot[slotCount] = 1;
			}
			else if (post_id == 2047472 || post_id == 2047498)
			{
				slotCount = 4;
				projStrings = DataManager.Manager.theSeigeListFD_NFL;
				projStrings2 = DataManager.Manager.theSeigeListDK_NFL;
			}

			// These sources have one list per site: the first list writes the points under key "2"
			// and the second under key "20".
			if (post_id == 1783142 || post_id == 1783144 || post_id == 2047472 || post_id == 2047498)
			{
				// Row 0 is the header, so parsing starts at 1.
				for (int i = 1; i < projStrings.Count; i++)
				{
					// The lookahead splits only on commas followed by an even number of quotes,
					// which keeps quoted commas inside one field: 12,"Smith, J",8.5 gives three
					// fields.
					List<string> projData = Regex.Split(projStrings[i], @",(?=(?:[^""]*""[^""]*"")*[^""]*$)").ToList();
					// Rows too short to hold the points column are skipped, so they cannot cause
					// an index error.
					if (projData.Count > DataManager.Manager.fdProjSlot[slotCount])
					{
						var temp = projData[DataManager.Manager.playerIDSlot[slotCount]];
						var tempList = thisProjList.Where(proj2 => proj2.player_id.Equals(temp)).ToList();
						if(tempList.Count > 0)
						{
							// Remove and Add replace the value for this key. Only the first
							// projection with a matching player id is updated.
							tempList[0].fpts.Remove("2");
							tempList[0].fpts.Add("2", double.Parse(projData[DataManager.Manager.fdProjSlot[slotCount]]));
						}
					}
				}

				for (int i = 1; i < projStrings2.Count; i++)
				{
					List<string> projData = Regex.Split(projStrings2[i], @",(?=(?:[^""]*""[^""]*"")*[^""]*$)").ToList();
					if (projData.Count > DataManager.Manager.dkProjSlot[slotCount])
					{
						var temp = projData[DataManager.Manager.playerIDSlot[slotCount]];
						var tempList = thisProjList.Where(proj2 => proj2.player_id.Equals(temp)).ToList();
                        if (tempList.Count > 0)
						{
							tempList[0].fpts.Remove("20");
							tempList[0].fpts.Add("20", double.Parse(projData[DataManager.Manager.dkProjSlot[slotCount]]));
						}
					}
				}
			}
			else
			{
				for (int i = 1; i < projStrings.Count; i++)
				{

					// RemoveEmptyEntries drops empty fields, so "7,,9.5" gives two fields, and the
					// later columns move one place to the left.
					List<string> projData = projStrings[i].Split(new[] { "," },StringSplitOptions.RemoveEmptyEntries).ToList();
					if (projData.Count > DataManager.Manager.fdraftProjSlot[slotCount])
					{
						string temp = projData[DataManager.Manager.playerIDSlot[slotCount]];
						var tempList = thisProjList.Where(proj2 => proj2.player_id.Equals(temp)).ToList();
						if(tempList.Count > 0)
						{
							tempList[0].fpts.Remove("2");
							tempList[0].fpts.Add("2", double.Parse(projData[DataManager.Manager.fdProjSlot[slotCount]]));
							tempList[0].fpts.Remove("20");
							tempList[0].fpts.Add("20", double.Parse(projData[DataManager.Manager.dkProjSlot[slotCount]]));
							tempList[0].fpts.Remove("43");
							tempList[0].fpts.Add("43", double.Parse(projData[DataManager.Manager.fdraftProjSlot[slotCount]]));
						}
					}
				}
			}
			SetProjections(cleanProjections);
		}

		/// <summary>
		/// Replaces the adapter rows and re-sorts them on the UI thread; the null check on Activity
		/// skips this once the fragment is detached.
		/// </summary>
		private void SetProjections(ILegacyProjection[] projections)
		{
			Activity?.RunOnUiThread(() =>
			 {
				 ListAdapter.ModelObjects = projections.ToArray();
				 this.ListAdapter.sortBy(ListAdapter.currentSort);
				 ListAdapter.NotifyDataSetInvalidated();
				 ListAdapter.NotifyDataSetChanged();
			 });
		}

		/// <summary>
		/// Fetches all projections and rebuilds the whole screen. Without the product it shows the
		/// popup and falls back to site 2. The fetch result is cleaned on the continuation's
		/// thread, team logos are downloaded there, and all view changes are posted to the UI
		/// thread in order.
		/// </summary>
		public override Task UpdateData()
		{
			// Activity and ListAdapter are captured now, so the continuation uses the objects that
			// existed when the fetch started.
			var activity = Activity;
			var listAdapter = ListAdapter;
			if (Sport.Id == 2){
				sendStatGroup = currentStatGroup;
            }else{
				sendStatGroup = null;
            }

			List<ProjectionSlateGame> gameList = new List<ProjectionSlateGame>();
			List<ProjectionTeam> teamList = new List<ProjectionTeam>();

			// The blocking progress dialog is skipped when a pull-to-refresh is already showing
			// its own indicator.
			bool isUpdating = Refresher != null && Refresher.Refreshing;
			bool has_product = hasProduct();
			if(!has_product)
			{
				showPopup();
				site_id = 2;
				if(Sport.Id == 4){ // NHL doesn't have DRAFTKINGS projections, if not has_product then return
					// Returning null means callers that await this Task must expect no task at
					// all.
					return null;
				}
			}

			if ((object)activity != null && !isUpdating)
            {
                string message = "Retrieving Player Projections";
                progressDialog = global::Android.App.ProgressDialog.Show(activity, message, "Please wait while loading...");
			}

			// The continuation is not tied to the UI thread, so every view change below goes
			// through RunOnUiThread.
			return DataManager.Manager.GetAllProjectionsForSport(null).ContinueWith(task =>
			{
				// On failure the dialog is closed and a toast is shown; myProjections and the list
				// keep their earlier contents.
				if (task.IsFaulted)
				{
					activity?.RunOnUiThread(() =>
					{
						progressDialog?.Dismiss();
						Toast.MakeText(activity, "An error occurred. Please try again later.", ToastLength.Short).Show();
					});
					return;
				}
				List<ILegacyProjection> myProjections = task.Result;
				this.myProjections = myProjections.ToArray();
                ILegacyProjection[] projections = this.myProjections.ToArray();
				// Without an adapter the fetch result is stored in myProjections but not shown.
				if (listAdapter != null)
				{
					activity?.RunOnUiThread(() =>
					{
						listAdapter.listActivity = this;
						listAdapter.activity = this.Activity;
					});
					List<ILegacyProjection> thisProjList = projections.ToList();

					List<ILegacyProjection> removeProjList = new List<ILegacyProjection>();

					maxSalary = 0;
					minSalary = 99999999;
                    // These are the same salary checks as updateSiteId, with ECR values added only
                    // when the product check passed and one game record taken from each priced
                    // player.
                    foreach (ILegacyProjection proj in thisProjList)
                    {
                        if(proj == null){
                            removeProjList.Add(proj);
                            continue;
                        }
                        if(proj.schedule.GetSalary(site_id) == null){
                            removeProjList.Add(proj);
                            continue;
                        }
                        if(proj.schedule.GetSalaryFloat(site_id) == 0){
                            removeProjList.Add(proj);
                            continue;
                        }
						proj.ptsPerSalary = proj.getPtsPerSalary(site_id);
						proj.projection = proj.getProjection(site_id);
						proj.deviationFloat = proj.getDeviationFloat(site_id);
						if(has_product){
							proj.AddEcr(DataManager.Manager.PreferredSite.Id);
						}
						if(float.Parse(proj.schedule.GetSalary(site_id).salary) > this.maxSalary)
						{
							this.maxSalary = float.Parse(proj.schedule.GetSalary(site_id).salary);
						}
                        if(float.Parse(proj.schedule.GetSalary(site_id).salary) < this.minSalary)
                        {
                            this.minSalary = float.Parse(proj.schedule.GetSalary(site_id).salary);
                        }
						ProjectionSlateGame slateGame = new ProjectionSlateGame();
						slateGame.id = proj.schedule.id.ToString();
						slateGame.date = proj.schedule.date;
						slateGame.team_away = proj.schedule.team_away;
						slateGame.team_home = proj.schedule.team_home;
						slateGame.sport_id = proj.schedule.sport_id;
						gameList.Add(slateGame);

                    }
                    // Unpriced entries are removed after the scan. If none are left, a warning
                    // replaces the list and the old rows stay in the adapter.
                    foreach (ILegacyProjection remove_proj in removeProjList)
                    {
                        thisProjList.Remove(remove_proj);
                    }

					// show alert box if no projections
					if (thisProjList.Count <= 0)
					{
						((FragmentActivity)this.Activity).RunOnUiThread(() =>
						{
							this.progressDialog?.Dismiss();
							string message = "No projections available currently for " + Sport.Hashtag + ", please check back later or change sport and filter settings.";
							AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
							alert.SetTitle("Warning");
							alert.SetMessage(message);
							alert.SetCancelable(true);
							alert.SetPositiveButton("OK", delegate
							{
							});

							alert.Show();
						});

						return;
					}

					// cleanProjections keeps the fetch order; only the list handed to the adapter
					// is sorted by points per salary.
					this.cleanProjections = thisProjList.ToArray();
					thisProjList = thisProjList.OrderByDescending(o => o.ptsPerSalary).ToList();
                    // Sport 6 gets no team list, so team_adapter keeps its previous value or stays
                    // null.
                    if(DataManager.Manager.PreferredSport.Id != 6)
                    {
						// Many players share one game, so games are reduced to one per schedule
						// id, and each team then appears once for each game.
						gameList = gameList.GroupBy(schedule => schedule.id).Select(group => group.First()).ToList();

						foreach (ProjectionSlateGame game in gameList){
							
							ProjectionTeam team = new ProjectionTeam();
                            ProjectionTeam team2 = new ProjectionTeam();
                            // Each game gives a home entry and an away entry that name each other
                            // as opponent; the cast requires the schedule's teams to be
                            // ProjectionTeam objects.
                            team = (ProjectionTeam)game.team_home;
                            team.isHome = true;
                            team.date = game.date;
                            team2 = (ProjectionTeam)game.team_away;
                            team2.isHome = false;
                            team2.date = game.date;
                            team.opponent = team2.hashtag;
                            team2.opponent = team.hashtag;
							teamList.Add(team);
                            teamList.Add(team2);
                        }
						team_adapter = new TeamsTableListAdapter(activity,teamList);
						team_adapter.imageList.Clear();
						for (int i = 0; i < teamList.Count; i++)
						{
							ProjectionTeam team = teamList[i];
							// Logos are downloaded one after another on this background thread. A
							// failed download adds null, which keeps imageList at the same index
							// as teamList.
							string imageUrl = "https://team-logos.example/team_logos/" + Sport.Hashtag.ToLower() + "/" + team.id.ToString() + ".png";
							Bitmap thisBitmap = GetImageBitmapFromUrl(imageUrl);
							team_adapter.imageList.Add(thisBitmap);
						}

						// Teams whose game time has already passed are hidden from the start. The
						// time text is read as UTC and compared in local time, so a game at 18:00
						// UTC is already past by 19:00 UTC.
						activity?.RunOnUiThread(() =>
						{
							for (int i = 0; i < teamList.Count; i++){
								ProjectionTeam proj = teamList[i];
								DateTime projTime = DateTime.ParseExact(proj.date, "yyyy-MM-dd HH:mm:ss", null);
								projTime = DateTime.SpecifyKind(projTime, DateTimeKind.Utc);
								projTime = projTime.ToLocalTime();
								if (projTime.CompareTo(DateTime.Now) < 0)
								{
									teamFilter.Add(proj.hashtag);
									team_adapter.isSelected[i] = false;
								}
							}
						});
						// Posts run in the order they are queued, so the past-game exclusions
						// above are in teamFilter before this UpdateFilter.
						activity?.RunOnUiThread(() =>
						 {
							 teamsTableList.Adapter = team_adapter;
							 // Removing the handler before adding it keeps a single subscription
							 // across repeated loads.
							 teamsTableList.ItemClick -= TeamListClick;
							 teamsTableList.ItemClick += TeamListClick;
							 listAdapter.cellArray = new PlayerProjectionsCellHolder[cleanProjections.Length];
							 UpdateFilter();
							 team_adapter.NotifyDataSetChanged();
						 });
                    }
					// Final UI pass: ranges, slider bounds, stat buttons, fresh per-row arrays,
					// sorted rows, filters and then dismissal of the dialog. UpdateFilter runs
					// last, so position, team and salary filters apply to the new data.
					activity?.RunOnUiThread(() =>
					{
						listAdapter.listActivity = this;
						listAdapter.activity = this.Activity;
						this.updateRanges(thisProjList);
						this.updateSalarySlidersMinMax();
						this.setupStatGroupFilters();
						listAdapter.SectionExpanded = Enumerable.Repeat(false, thisProjList.Count).ToArray();
						listAdapter.isLocked = Enumerable.Repeat(false, thisProjList.Count).ToArray();
						listAdapter.isExcluded = Enumerable.Repeat(false, thisProjList.Count).ToArray();
						listAdapter.cellArray = new PlayerProjectionsCellHolder[thisProjList.Count];
						listAdapter.ModelObjects = thisProjList.ToArray();
						this.ListAdapter.sortBy(ListAdapter.currentSort);
						UpdateFilter();
						listAdapter.NotifyDataSetInvalidated();
						listAdapter.NotifyDataSetChanged();
						progressDialog?.Dismiss();
					});
				}
			});
		}

		/// <summary>
		/// Downloads and decodes an image synchronously on the calling thread. A WebException or an
		/// empty response gives null; bytes BitmapFactory cannot decode also give null, and other
		/// exceptions propagate to the caller.
		/// </summary>
		private Bitmap GetImageBitmapFromUrl(string url)
        {
			Bitmap imageBitmap = null;

			try
			{
				using (var webClient = new WebClient())
				{
					var imageBytes = webClient.DownloadData(url);
					if (imageBytes != null && imageBytes.Length > 0)
					{
	                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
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
