/*
 * Shows the list of games for one sport. The fragment takes its view model from the activity, so
 * game and projection data cached in GamesViewModel outlive the fragment. It fetches fresh data
 * only when the cache for this sport is empty, then builds a GameRecyclerAdapter on the UI thread
 * from the sport's games and the current projection list. A progress bar in the activity layout is
 * shown while data loads, and the bottom navigation is hidden while the screen is resumed.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomNavigation;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using System.Linq;

namespace JallaTra.Android.Classes.Fragments.GamesList
{
    public class GamesFragment : Fragment
    {
        IGame[] mGames;
        ProgressBar progressBar;
        RecyclerView gamesRecycler;
        GameRecyclerAdapter adapter;
        AndroidX.Navigation.NavController navController;
        ISport sport;
        GamesViewModel viewModel;

        /// <summary>
        /// The sport is kept only in a field, not in Arguments; when it is null by the time the
        /// view is created, the dominant sport from DataManager is used instead.
        /// </summary>
        public static GamesFragment NewInstance(ISport sport)
        {
            GamesFragment gamesFragment = new GamesFragment();
            gamesFragment.sport = sport;
            return gamesFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            viewModel = new ViewModelProvider(RequireActivity()).Get(Java.Lang.Class.FromType(typeof(GamesViewModel))) as GamesViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_games_list, container, false);
        }

        public override async void OnViewCreated(
                View view,
                Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            progressBar = Activity?.FindViewById<ProgressBar>(Resource.Id.progressBar);
            gamesRecycler = view.FindViewById<RecyclerView>(Resource.Id.gamesRecycler);

            if (sport is null)
            {
                sport = DataManager.Manager.getDominentSport();
            }

            if (viewModel is not null)
            {
                // A fetch happens only when both caches exist and either both are empty or neither
                // the projection list nor the games array for this sport has any entries. If
                // either already has data, the cached values are shown as they are.
                if (viewModel.projectionsBySport is not null && viewModel.gamesBySport is not null && ((viewModel.gamesBySport?.Count <= 0 && viewModel.projectionsBySport?.Count <= 0)
                    || ((viewModel?.GetProjectionsForSport(sport)?.ToList().Count ?? 0) <= 0 && (viewModel?.GetGamesForSport(sport)?.ToList().Count ?? 0) <= 0)))
                {
                    Activity?.RunOnUiThread(() => { if (progressBar is not null) progressBar.Visibility = ViewStates.Visible; });
                    // Because the method is async void, the framework's call returns here and the
                    // rest runs once the update task completes.
                    await (viewModel?.UpdateData(sport));
                }

                Activity?.RunOnUiThread(GetProjectionData);
            }
        }

        List<IProjection> projectionsList = new List<IProjection>();
        private void GetProjectionData()
        {
            if (progressBar is not null) progressBar.Visibility = ViewStates.Visible;

            if (viewModel?.GetProjectionsForSport(sport) is not null)
            {
                adapter = new GameRecyclerAdapter(Activity, viewModel?.GetGamesForSport(sport)?.ToList())
                {
                    projections = viewModel?.GetProjectionsForSport(sport),
                };

                if (gamesRecycler is not null)
                {
                    gamesRecycler.SetAdapter(adapter);
                    gamesRecycler.SetLayoutManager(new LinearLayoutManager(Activity));

                    gamesRecycler.AddItemDecoration(new DividerItemDecoration(Activity, (int)DividerItemDecoration.Vertical));
                }

                adapter?.NotifyDataSetChanged();
            }

            // The progress bar is hidden whether or not projections were available.
            if (progressBar is not null) progressBar.Visibility = ViewStates.Gone;
        }

        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "GamesPage");
            navController = AndroidX.Navigation.Navigation.FindNavController(Activity, Resource.Id.content);
            var bottomNavigationView = Activity?.FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation);

            if (bottomNavigationView is not null)
            {
                bottomNavigationView.Visibility = ViewStates.Gone;
            }
        }
    }
}
