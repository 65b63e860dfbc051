/*
 * Shows a tile of players ranked by projected ownership, fed by the PremiumViewModel it shares
 * with its parent fragment. The views are inflated in OnCreateView and looked up in OnViewCreated.
 * OnResume then sets the shortcut label, finds the navigation controller, starts observing
 * topProjectedOwnership and turns on the shortcut click. Each ProjectedOwnership value that
 * arrives makes OnChanged build a new adapter in ownership mode. Tapping the shortcut navigates to
 * the projected ownership destination.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android.Classes.Fragments.Premium {
    public class PremiumProjectedOwnershipFragment : AndroidX.Fragment.App.Fragment, AndroidX.Lifecycle.IObserver, View.IOnClickListener {

        PremiumViewModel viewModel;
        RecyclerView recyclerView;
        TextView projectedOwnershipShortcut;
        NavController navController;

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            // Scoping the provider to ParentFragment instead of this fragment gives every tile
            // under the same parent one shared PremiumViewModel instance. This fragment must
            // therefore be hosted as a child fragment.
            viewModel = new ViewModelProvider(ParentFragment).Get(Java.Lang.Class.FromType(typeof(PremiumViewModel))) as PremiumViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            View view = inflater.Inflate(JallaTra.Android.Resource.Layout.fragment_premium_stat, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);
            recyclerView = view.FindViewById<RecyclerView>(JallaTra.Android.Resource.Id.premium_projected_ownership_recycler_view);
            projectedOwnershipShortcut = view.FindViewById<TextView>(JallaTra.Android.Resource.Id.premium_projected_ownership_shortcut);

        }

        public override void OnResume() {
            base.OnResume();
            projectedOwnershipShortcut.Text = "See All Projected Ownership";
            // The activity layout must contain nav_host_fragment, and OnClick relies on the
            // controller found here.
            navController = Navigation.FindNavController(Activity, JallaTra.Android.Resource.Id.nav_host_fragment);
            // The fragment is both lifecycle owner and observer, so LiveData delivers values only
            // while it is started and drops it when it is destroyed.
            viewModel.topProjectedOwnership.Observe(this, this);
            projectedOwnershipShortcut.SetOnClickListener(this);
        }

        public override void OnPause() {
            base.OnPause();
            // Clearing the listener stops taps from reaching OnClick while the fragment is paused.
            projectedOwnershipShortcut.SetOnClickListener(null);
        }


        private void SetupProjections(List<JallaTra.Core.Models.IProjection> projections) {
            // OWNERSHIP makes each row show a whole-number ownership percentage.
            PremiumProjectedOwnershipAdapter adapter = new PremiumProjectedOwnershipAdapter(Activity, projections, PremiumStat.OWNERSHIP);
            recyclerView.SetAdapter(adapter);
            // Each update replaces the adapter and layout manager instead of calling
            // SetProjections on the existing adapter.
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
        }

        public void OnChanged(Java.Lang.Object p0) {
            // A value of any other type is ignored, and the current list stays on screen.
            if(p0 is PremiumObjectWrappers.ProjectedOwnership projectedOwnership) {
                List<JallaTra.Core.Models.IProjection> projListCopy = projectedOwnership.projectedOwnership;
                this.SetupProjections(projListCopy);
            }
        }

        public void OnClick(View v) {
            Bundle bundle = new Bundle();
            bundle.PutLong("P_OWN_SPORT_KEY", viewModel.sport.Id);
            navController.Navigate(JallaTra.Android.Resource.Id.premium_projected_ownership_fragment);
        }
    }
}
