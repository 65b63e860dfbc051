/*
 * Shows a tile inflated from fragment_premium_top_offense. OnCreate looks up the PremiumViewModel
 * scoped to the parent fragment, so this tile shares that instance with the other premium tiles.
 * It registers no observers or click handling of its own.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android.Classes.Fragments.Premium {
    public class PremiumTopOffenseFragment : AndroidX.Fragment.App.Fragment {

        PremiumViewModel viewModel;

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            viewModel = new ViewModelProvider(ParentFragment).Get(Java.Lang.Class.FromType(typeof(PremiumViewModel))) as PremiumViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            View view = inflater.Inflate(JallaTra.Android.Resource.Layout.fragment_premium_top_offense, container, false);
            return view;
        }
    }
}
