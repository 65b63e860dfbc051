/*
 * Shows one game as a header cell above a ViewPager with two team tabs, away first and home
 * second. OnCreate reads the sport, game and team ids from intent extras or from an app-link
 * query. OnResume can refetch the sport's games and pick the one matching GameId. Assigning Game
 * rebuilds or updates the tab fragments and refreshes the header, the analytics screen name and
 * the tabs. TeamId picks the starting tab once and is then cleared. A view-less child fragment
 * reports site changes, which redraw the player lists in place.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.ViewPager.Widget;
using Android.Views;
using Newtonsoft.Json;
using Rivets;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
	/// <summary>
	/// Pager index 0 is the away team and index 1 the home team; UpdateView relies on that order
	/// when it picks the tab for TeamId.
	/// </summary>
	public class GameDetailFragment : BaseModelDetailFragment<IGame>
	{
		private ViewPager GameTeamPager;
		private GamesListCellHolder GameCellHolder;
		private GameTeamFragment HomeGameTeamFragment;
		private GameTeamFragment AwayGameTeamFragment;
		public long? SportId;
		public long? GameId;
		public System.Collections.Generic.List<ILegacyProjection > Projections { get; set; }
		public bool ShouldRefreshGames { get; set; } = true;

		/// <summary>
		/// Team to show first; the first UpdateView that has both a view and a game uses it and
		/// then clears it.
		/// </summary>
		private long? TeamId;
		private IGame _Game;

		/// <summary>
		/// Setting the game before the view exists only stores it, because
		/// PopulateFragmentsFromGame and UpdateView both return when there is no view;
		/// OnViewCreated then repeats the population.
		/// </summary>
		public IGame Game
		{
			get { return _Game; }
			set
			{
				_Game = value;
				if (_Game != null)
				{
					PopulateFragmentsFromGame(_Game);
				}
				UpdateView();
			}
		}

		/// <summary>
		/// Child lists are redrawn in place rather than rebuilt; UpdateView then resets the
		/// analytics screen name, which includes the preferred site's name.
		/// </summary>
		private void OnSiteSelected(ISite site)
		{
			AwayGameTeamFragment?.LineupPlayerListFragment?.ListAdapter?.NotifyDataSetChanged();
			HomeGameTeamFragment?.LineupPlayerListFragment?.ListAdapter?.NotifyDataSetChanged();
			UpdateView();
		}

		public GameTeamPagerAdapter GameTeamPagerAdapter { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Ids are read here, before any view exists, so OnResume can already fetch by SportId
			// and pick by GameId.
			ParseIntent(Activity.Intent);
		}

		public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container,
			Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			var rootView = inflater.Inflate(Resource.Layout.CommonListPagerLayout, container, false);

			var gameListcellView = rootView.FindViewById(Resource.Id.game_cell_item_container);
			if (gameListcellView != null) {
				GameCellHolder = new GamesListCellHolder ();
				GameCellHolder.SetSubviewsFromParentView (gameListcellView);
			}
			GameTeamPager = rootView.FindViewById<ViewPager>(Resource.Id.common_list_container);
            // The adapter can still be null here when no game was set yet;
            // PopulateFragmentsFromGame attaches it later if the pager exists by then.
            GameTeamPager.Adapter = GameTeamPagerAdapter;

			var tableLayout = rootView.FindViewById<Google.Android.Material.Tabs.TabLayout>(Resource.Id.tab_layout);
			tableLayout.SetupWithViewPager(GameTeamPager);

			return rootView;
		}

		public override void OnViewCreated (global::Android.Views.View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			if (Game != null) {
				PopulateFragmentsFromGame (Game);
			}
		}

		public override void OnAttach(Context context)
		{
			base.OnAttach(context);
			AddSiteSelectionFragment();
		}

		public override void OnResume()
		{
			base.OnResume();
			UpdateDataIfNecessary();
		}

		public void UpdateDataIfNecessary()
		{
			if (ShouldRefreshGames)
			{
				UpdateGames();
			}
		}

		private void UpdateView()
		{
			// Both guards make this callable at any point in the lifecycle: with no view or no
			// game nothing is touched.
			if (View == null)
			{
				return;
			}

			if (Game == null)
			{
				return;
			}

			var screenName = $"Game Detail - {Game?.TeamAway?.Hashtag} v {Game?.TeamHome?.Hashtag} - {DataManager.Manager?.PreferredSite?.Name}";
			AnalyticsManager.Manager.SetScreen(screenName);

            if(GameCellHolder != null) {
				GameCellHolder.UpdateWithItem (Game);
			}

			if(AwayGameTeamFragment != null) {
				AwayGameTeamFragment.RefreshView ();
			}
			if(HomeGameTeamFragment != null) {
				HomeGameTeamFragment.RefreshView ();
			}

			// Example: TeamId 12 and a home team whose Id is 12 select tab 1, while a TeamId
			// matching neither team leaves the tab unchanged. Clearing it keeps later refreshes
			// from switching the tab back.
			if (TeamId.HasValue)
			{
                long givenTeamId = TeamId.Value;
				if (Game?.TeamAway?.Id == givenTeamId)
				{
					GameTeamPager.CurrentItem = 0;
				}
				else if (Game?.TeamHome?.Id == givenTeamId)
				{
					GameTeamPager.CurrentItem = 1;
				}
				TeamId = null;
			}

		}

		private void PopulateFragmentsFromGame(IGame game)
		{
			if (View == null || game == null)
			{        
				return;
			}

			var awayGameTeamViewModel = new GameTeamViewModel(game, game?.TeamAway);
			var homeGameTeamViewModel = new GameTeamViewModel(game, game.TeamHome);  

			// The first population creates both tab fragments and, only once, the adapter on
			// ChildFragmentManager, because the tabs are nested in this fragment; later games only
			// swap the view models inside the existing fragments, so the pager keeps its pages.
			if (AwayGameTeamFragment == null || HomeGameTeamFragment == null)
			{
				AwayGameTeamFragment = new GameTeamFragment()
				{
					GameTeam = awayGameTeamViewModel,
					GameTeamProjections = Projections
				};

				HomeGameTeamFragment = new GameTeamFragment()
				{
					GameTeam = homeGameTeamViewModel,
					GameTeamProjections = Projections
				};

				if (GameTeamPagerAdapter == null)
				{
					System.Collections.Generic.IList<GameTeamFragment> gameTeamFragments = new System.Collections.Generic.List<GameTeamFragment> { AwayGameTeamFragment, HomeGameTeamFragment };
					GameTeamPagerAdapter = new GameTeamPagerAdapter(ChildFragmentManager, gameTeamFragments);

					if (GameTeamPager != null)
					{
						GameTeamPager.Adapter = GameTeamPagerAdapter;
					}
				}
			}
			else
			{
				AwayGameTeamFragment.GameTeam = awayGameTeamViewModel;
				HomeGameTeamFragment.GameTeam = homeGameTeamViewModel;
			}

			GameTeamPagerAdapter?.NotifyDataSetChanged();

			UpdateView();
		}

		public void UpdateGames()
		{
			var context = Activity;
			var progressDialog = ProgressDialog.Show(Activity, "Retrieving Games", "Wait while loading...");
			// SportId must have been set by ParseIntent or ParseAppLink; when it is null, .Value
			// throws before the request starts.
			var sport = DataManager.Manager.GetSport(SportId.Value);
			// The continuation can run off the UI thread, so the dialog and the view work go
			// through RunOnUiThread on the Activity captured above; on failure or cancellation the
			// dialog is dismissed and Game keeps its old value.
			DataManager.Manager.UpdateGames(sport).ContinueWith(
				task =>
				{
					if (task.IsFaulted || task.IsCanceled)
					{
						System.Diagnostics.Debug.WriteLine(task.Exception?.GetBaseException());
						context?.RunOnUiThread(() => progressDialog?.Dismiss());
						return;
					}
					var games = task.Result;
					context?.RunOnUiThread(() =>
					{
						progressDialog?.Dismiss();
						OnGamesUpdated(games);
					});
				});
		}

		/// <summary>
		/// When no game matches GameId, Game becomes null and the screen keeps its previous
		/// content, since UpdateView returns early; when GameId is null nothing changes.
		/// </summary>
		public void OnGamesUpdated(System.Collections.Generic.IEnumerable<IGame> games)
		{
			if (GameId != null)
			{
				Game = games.FirstOrDefault(game => game.Id == GameId);
			}
		}

		/// <summary>
		/// An intent without extras is treated as an app link; otherwise each key is optional, and
		/// a missing key keeps the current value, so ShouldRefreshGames stays true unless it is
		/// sent.
		/// </summary>
		public void ParseIntent(Intent intent)
		{
			if (intent == null)
			{
				return;
			}

			var extras = intent.Extras;
			if (extras == null)
			{
				ParseAppLink(intent);
				return;
			}

			if (extras.ContainsKey(Constants.DataKeys.Intent.GameDetail.ShouldRefresh))
			{
				ShouldRefreshGames = extras.GetBoolean(Constants.DataKeys.Intent.GameDetail.ShouldRefresh);
			}
			if (extras.ContainsKey(Constants.DataKeys.Intent.GameDetail.SportId))
			{
				SportId = extras.GetLong(Constants.DataKeys.Intent.GameDetail.SportId);
			}
			if (extras.ContainsKey(Constants.DataKeys.Intent.GameDetail.GameId))
			{
				GameId = extras.GetLong(Constants.DataKeys.Intent.GameDetail.GameId);
			}
			if (extras.ContainsKey(Constants.DataKeys.Intent.GameDetail.TeamId))
			{
				TeamId = extras.GetLong(Constants.DataKeys.Intent.GameDetail.TeamId);
			}
		}

		private void ParseAppLink(Intent intent)
		{
			if (intent?.DataString == null)
			{
				return;
			}
			// Each query value that is present goes through Convert.ToInt64, which throws for text
			// that is not a whole number.
			var appLink = new AppLinkUrl(intent?.DataString, "{}");

			var dict = appLink?.InputQueryParameters;
			if (dict == null)
			{
				return;
			}
			if (dict.ContainsKey(Constants.DataKeys.AppLink.GameDetail.SportId))
			{
				SportId = Convert.ToInt64(dict[Constants.DataKeys.AppLink.GameDetail.SportId]);
			}
			if (dict.ContainsKey(Constants.DataKeys.AppLink.GameDetail.GameId))
			{
				GameId = Convert.ToInt64(dict[Constants.DataKeys.AppLink.GameDetail.GameId]);
			}
			if (dict.ContainsKey(Constants.DataKeys.AppLink.GameDetail.TeamId))
			{
				TeamId = Convert.ToInt64(dict[Constants.DataKeys.AppLink.GameDetail.TeamId]);
			}

		}

		/// <summary>
		/// The site picker is a view-less child fragment added under a tag; its SiteSelected event
		/// drives OnSiteSelected.
		/// </summary>
		private void AddSiteSelectionFragment()
		{
			var fragment = new SiteSelectionFragment();
			fragment.SiteSelected += OnSiteSelected;

			var transaction = ChildFragmentManager.BeginTransaction();
			transaction.Add(fragment, "site_selection_fragment");
			transaction.Commit();
		}
	}
}
