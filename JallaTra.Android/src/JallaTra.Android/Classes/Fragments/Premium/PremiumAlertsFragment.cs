/*
 * Shows the alerts for the current sport as a vertical list, reading them from a PremiumViewModel
 * that is shared through the parent fragment. The adapter is created with no data when the view is
 * built, and OnChanged later fills it with the alert list stored under the sport's hashtag. The
 * observer and the shortcut click listener are attached in OnResume and removed in OnPause, so
 * updates and taps are handled only while the fragment is resumed. Tapping the shortcut opens the
 * full alerts destination.
 */
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Runtime;
using JallaTra.Android.Classes.Data;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;
using System.Collections.Generic;

namespace JallaTra.Android.Classes.Fragments.Premium
{
    public class PremiumAlertsFragment : Fragment, IObserver, View.IOnClickListener
    {
        PremiumViewModel viewModel;
        private RecyclerView recyclerView;
        private AlertRecyclerViewAdapter adapter = null;
        private TextView alertsShortcut;
        private NavController navController;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The provider is scoped to ParentFragment, so every premium fragment under the same
            // parent gets the same view model instance and sees the same data; the fragment must
            // therefore be hosted inside a parent fragment.
            viewModel = new ViewModelProvider(ParentFragment).Get(Java.Lang.Class.FromType(typeof(PremiumViewModel))) as PremiumViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_premium_alerts, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            alertsShortcut = view.FindViewById<TextView>(Resource.Id.alertsShortcut);
            // The adapter starts with null data and stays empty until the first matching OnChanged
            // calls SetupRecycler.
            adapter = new AlertRecyclerViewAdapter(null, this, Activity);
            recyclerView.SetAdapter(adapter);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
        }

        public override void OnResume()
        {
            base.OnResume();
            // The controller is looked up again on each resume from the activity's nav host, so
            // OnClick relies on OnResume having run first.
            navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);
            alertsShortcut.SetOnClickListener(this);
            // The fragment is both lifecycle owner and observer; the matching RemoveObserver in
            // OnPause stops duplicate registrations when it resumes again.
            viewModel.alerts.Observe(this, this);
        }

        public override void OnPause() {
            base.OnPause();
            viewModel.alerts.RemoveObserver(this);
            alertsShortcut.SetOnClickListener(null);
        }

        void SetupRecycler(List<Result> alerts) {
            adapter.UpdateData(alerts);
        }

        /// <summary>
        /// Values of another type, or maps with no entry for the current sport's hashtag, are
        /// ignored and the list keeps its previous contents; for example, a map holding only other
        /// sports' keys changes nothing.
        /// </summary>
        public void OnChanged(Java.Lang.Object p0) {
            if (p0 is JavaDictionary<string, List<Result>> data && data.ContainsKey(viewModel.sport.Hashtag)) {
                SetupRecycler(data[viewModel.sport.Hashtag]);
            }
        }

        public void OnClick(View v)
        {
            navController.Navigate(Resource.Id.destination_premium_alerts);
        }
    }
}
