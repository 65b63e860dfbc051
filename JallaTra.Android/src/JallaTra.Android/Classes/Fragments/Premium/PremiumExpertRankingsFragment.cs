/*
 * Shows consensus value rankings split into position tabs, using a PremiumViewModel shared through
 * the parent fragment. While resumed, the fragment observes both positions and topExpertRankings
 * with the same callback. When a ConsensusValueRanking value arrives, tabs are built from the keys
 * of LHQManager's my_cvr_obj.my_players. The projections for the selected tab index are then
 * loaded into the single adapter through the view model. Selecting or reselecting a tab reloads
 * the list for that index, and the shortcut opens the full CVR destination.
 */
using System.Linq;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using Android.OS;
using AndroidX.Fragment.App;
using Google.Android.Material.Tabs;
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Data;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Fragments.Premium {
    public class PremiumExpertRankingsFragment : Fragment, IObserver, View.IOnClickListener, TabLayout.IOnTabSelectedListener {
        PremiumViewModel viewModel;
        TabLayout positionButtonsHolder;
        RecyclerView recyclerView;
        PremiumProjectedOwnershipAdapter adapter;
        TextView cvrShortcut;
        NavController navController;

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            viewModel = new ViewModelProvider(ParentFragment).Get(Java.Lang.Class.FromType(typeof(PremiumViewModel))) as PremiumViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            return inflater.Inflate(Resource.Layout.fragment_premium_cvr, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);
            cvrShortcut = view.FindViewById<TextView>(Resource.Id.cvrShortcut);
            positionButtonsHolder = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            // The adapter starts with no projections in CVR mode and is filled through
            // SetProjections once rankings arrive.
            adapter = new PremiumProjectedOwnershipAdapter(Activity, null, PremiumStat.CVR);
            recyclerView?.SetAdapter(adapter);
            recyclerView?.SetLayoutManager(new LinearLayoutManager(Activity));
        }

        void SetupPositionFilters() {
            if (LHQManager.Manager.my_cvr_obj != null) {
                // Tabs follow the key order of my_players, and a tab's position is the index
                // passed to GetExpertRankingsForPosition, so that key order maps each tab to its
                // list.
                List<string> orderedPositions = LHQManager.Manager.my_cvr_obj.my_players.Keys.ToList();

                foreach (string key in orderedPositions) {
                    TabLayout.Tab tab = positionButtonsHolder.NewTab();
                    tab.SetText(key);
                    positionButtonsHolder?.AddTab(tab);
                }
            }
            // Registering this fragment means tab changes reach OnTabSelected and OnTabReselected
            // below.
            positionButtonsHolder.AddOnTabSelectedListener(this);
        }

        void SetupRankingsAdapter(List<IProjection> projections) {
            adapter.SetProjections(projections);
        }

        public override void OnResume() {
            base.OnResume();
            navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);
            viewModel.positions.Observe(this, this);
            viewModel.topExpertRankings.Observe(this, this);
            cvrShortcut.SetOnClickListener(this);
        }

        public override void OnPause() {
            base.OnPause();
            viewModel.positions.RemoveObserver(this);
            viewModel.topExpertRankings.RemoveObserver(this);
            cvrShortcut.SetOnClickListener(null);
        }

        public void OnChanged(Java.Lang.Object p0) {
            // Both observed LiveData share this callback, and any value that is not a
            // ConsensusValueRanking, from either source, is ignored.
            if (p0 is not PremiumObjectWrappers.ConsensusValueRanking) return;
            SetupPositionFilters();
            // TabLayout selects the first tab added to an empty layout, so after tabs are built
            // this index is 0; with no tabs it is -1.
            SetupRankingsAdapter(viewModel.GetExpertRankingsForPosition(positionButtonsHolder.SelectedTabPosition));
        }

        public void OnClick(View v) {
            Bundle bundle = new Bundle();
            bundle.PutLong("SPORT_DATA_KEY", viewModel.sport.Id);
            // Navigation takes no arguments here, only the CVR destination id.
            navController.Navigate(Resource.Id.destination_premium_cvr);
        }

        /// <summary>
        /// Reselecting the current tab reloads the same position's list from the view model.
        /// </summary>
        public void OnTabReselected(TabLayout.Tab tab) {
            List<IProjection> list = viewModel.GetExpertRankingsForPosition(positionButtonsHolder.SelectedTabPosition);
            SetupRankingsAdapter(list);
        }

        public void OnTabSelected(TabLayout.Tab tab) {
            List<IProjection> list = viewModel.GetExpertRankingsForPosition(positionButtonsHolder.SelectedTabPosition);
            SetupRankingsAdapter(list);
        }

        public void OnTabUnselected(TabLayout.Tab tab) {

        }
    }
}
