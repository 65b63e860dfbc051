/*
 * Shows a tile headed "Top Smash %" that lists players by smash percentage, using the
 * PremiumViewModel it shares with its parent fragment. OnViewCreated sets the header and shortcut
 * labels. OnResume finds the navigation controller, observes topSmash and turns on the shortcut.
 * OnPause removes both the observer and the click listener, so rows are rebuilt and taps handled
 * only while the tile is resumed. Each TopSmash value builds a new adapter in smash mode, and the
 * shortcut opens lineup_hq_flow.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android.Classes.Fragments.Premium {
    public class PremiumSmashFragment : AndroidX.Fragment.App.Fragment, AndroidX.Lifecycle.IObserver, View.IOnClickListener {

        PremiumViewModel viewModel;
        RecyclerView recyclerView;
        /// <summary>
        /// This is the premium_projected_ownership_shortcut view from the shared
        /// fragment_premium_stat layout, which this tile labels as a lineup shortcut.
        /// </summary>
        TextView projectedOwnershipShortcut;
        TextView premiumTileHeader;
        NavController navController;

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            // Sibling tiles under the same parent get this same instance, and a parent fragment is
            // required.
            viewModel = new ViewModelProvider(ParentFragment).Get(Java.Lang.Class.FromType(typeof(PremiumViewModel))) as PremiumViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            View view = inflater.Inflate(JallaTra.Android.Resource.Layout.fragment_premium_stat, container, false);
            return view;
        }



        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);
            premiumTileHeader = view.FindViewById<TextView>(JallaTra.Android.Resource.Id.premium_tile_header);
            premiumTileHeader.Text = "Top Smash %";
            recyclerView = view.FindViewById<RecyclerView>(JallaTra.Android.Resource.Id.premium_projected_ownership_recycler_view);
            projectedOwnershipShortcut = view.FindViewById<TextView>(JallaTra.Android.Resource.Id.premium_projected_ownership_shortcut);
            projectedOwnershipShortcut.Text = "Go to LineupHQ";
        }

        public override void OnResume() {
            base.OnResume();
            // OnClick uses this controller, so the activity layout must contain nav_host_fragment.
            navController = Navigation.FindNavController(Activity, JallaTra.Android.Resource.Id.nav_host_fragment);
            viewModel.topSmash.Observe(this, this);
            projectedOwnershipShortcut.SetOnClickListener(this);
        }

        public override void OnPause() {
            base.OnPause();
            // This pairs with the Observe call in OnResume, so each resume adds one subscription
            // and no rows are rebuilt while the tile is paused.
            viewModel.topSmash.RemoveObserver(this);
            projectedOwnershipShortcut.SetOnClickListener(null);
        }

        private void SetupProjections(List<JallaTra.Core.Models.IProjection> projections) {
            // SMASH makes each row show a whole-number smash percentage.
            PremiumProjectedOwnershipAdapter adapter = new PremiumProjectedOwnershipAdapter(Activity, projections, PremiumStat.SMASH);
            recyclerView.SetAdapter(adapter);
            // A fresh adapter and layout manager are attached on every update.
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
        }

        public void OnChanged(Java.Lang.Object p0) {
            // Values of any other type are ignored, and the current rows stay.
            if (p0 is PremiumObjectWrappers.TopSmash topSmash) {
                List<JallaTra.Core.Models.IProjection> projListCopy = topSmash.topSmash;
                this.SetupProjections(projListCopy);
            }
        }

        public void OnClick(View v) {
            navController.Navigate(JallaTra.Android.Resource.Id.lineup_hq_flow);
        }
    }
}
