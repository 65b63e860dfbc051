/*
 * Lists the games for the chosen sport, or for the dominant sport when none is set, with a footer
 * that shows the app version. The first UpdateData starts the games request and a projections load
 * in parallel, then stores both results. Later calls reuse the stored games. Tapping a row
 * replaces the container with a GameDetailFragment on the back stack. That fragment gets the game
 * and projections directly and has its own refresh turned off.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Rivets;
using AndroidX.Fragment.App;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
	public class GamesListFragment : BaseModelListFragment<IGame, GamesListCellHolder, GamesListAdapter>
	{
		public override bool RefreshEnabled => false;
		public override int ContentViewResourceId => Resource.Layout.GameContainerLayout;
		public override int CellResourceId => Resource.Layout.GameListCell;
		private ISport _Sport;
		/// <summary>
		/// Cache of the last fetched games; once it is non-empty, UpdateData reuses it and skips
		/// fetching.
		/// </summary>
		private IGame[] mGames;
		/// <summary>
		/// Starts empty, so a tap before the first load completes passes no projections.
		/// </summary>
		private List<ILegacyProjection> projectionsList = new List<ILegacyProjection>();

		public ISport Sport {
			get { return _Sport; }
			set { _Sport = value; }
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			SetupFooter (savedInstanceState);
			SetEmptyText (view?.Context?.GetString (Resource.String.no_games_available));

			this.View.SetBackgroundColor (Color.White);
		}

		public override void OnListItemClick (ListView l, View v, int position, long id)
		{
			base.OnListItemClick (l, v, position, id);

			// Only rows whose adapter id is positive open a detail screen.
			if (id > 0) {
				var game = ListAdapter.GetModelObject(position);
				SetupGameDetailFragment (game , projectionsList);
			}
		}

		private void SetupFooter (Bundle savedInstanceState)
		{
			var footerView = this.GetLayoutInflater(savedInstanceState)?.Inflate(Resource.Layout.CommonListGameFooter, null);
			var versionTextView = footerView.FindViewById<TextView>(Resource.Id.game_footer_version);

			if (footerView != null) {
				versionTextView.Text = Xamarin.Essentials.AppInfo.VersionString;
				footerView.Clickable = false;
				footerView.Enabled = false;
				footerView.Focusable = false;
				footerView.Click += (sender, e) => {
				};
				ListView.AddFooterView (footerView);
			}
		}

		private void SetupGameDetailFragment (IGame game , List<ILegacyProjection> projections)
		{
			var manager = Activity.SupportFragmentManager;

			var fragment = new GameDetailFragment ();
			fragment.GameId = game.Id;
			fragment.Game = game;
			fragment.Projections = projections;

			// The game is handed over directly, so the detail screen skips its own fetch in
			// OnResume.
			fragment.ShouldRefreshGames = false;

			var transaction = manager.BeginTransaction ();
			if (transaction == null)
				return;
			transaction.Replace (Resource.Id.common_list_container, fragment);
			transaction.AddToBackStack ("");
			transaction.Commit ();
		}

		public override Task UpdateData ()
		{
			var listAdapter = ListAdapter;
			if (mGames != null && mGames.Length > 0) {
				listAdapter.ModelObjects = mGames;
				return null;
			}

			var context = Activity;
			var sport = Sport ?? DataManager.Manager.getDominentSport ();
			ProgressDialog progressDialog = null;
			// No dialog is shown while a pull-to-refresh spinner is already showing.
			if (context != null && Refresher?.Refreshing != true) {
				progressDialog = ProgressDialog.Show (context, "Retrieving Games", "Please wait while loading...");
			}

			// Projections load on the thread pool in parallel with the games request.
			Task<System.Collections.Generic.List<ILegacyProjection>> gameProjections = System.Threading.Tasks.Task.Run<System.Collections.Generic.List<ILegacyProjection>> (() => {
				return DataManager.Manager.GetAllProjectionsForSport (sport);
			});

			EventLogger.Logger.logEvent ("lineups_page_updated_lineups", null, null);
			return DataManager.Manager.UpdateGames(sport).ContinueWith(task =>
			{
				// Each result is read in its own try, so a failed projections load does not block
				// the games. A failure is only logged and keeps the previous value, which can
				// leave mGames null.
				try {
					projectionsList = gameProjections.Result;
				} catch (Exception e) {
					Log.Error ("GamesListFragment", e.ToString ());
				}
				try {
					mGames = task.Result;
				} catch (Exception e) {
					Log.Error ("GamesListFragment", e.ToString ());
				}
				context?.RunOnUiThread(() =>
				{
					progressDialog?.Dismiss();
					if(listAdapter != null){
						listAdapter.ModelObjects = mGames;
					}

				});
			});
		}
	}
}
