/*
 * Shows a premium teaser image that opens the upsell fragment when tapped and shows the bottom
 * navigation bar again on resume. The tap handler hides the bar as it navigates away, and OnResume
 * restores it, so the bar is visible whenever this fragment is in front.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using Google.Android.Material.BottomNavigation;

namespace JallaTra.Android.Classes.Fragments.Premium
{
    public class PremiumTeaserFragment : Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_premium_teaser, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var teaserImage = view.FindViewById<ImageView>(Resource.Id.premium_teaser_image);
            teaserImage.Click += (sender, args) =>
            {
                var extras = new Bundle();
                // The flag is read at tap time, so the upsell screen receives its current value.
                extras.PutBoolean("IS_MULTI_KEY", LHQManager.isMultiBuilder);
                var navController = Navigation.FindNavController(View);
                navController.Navigate(Resource.Id.fragment_premium_upsell, extras);
                Activity.FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation).Visibility = ViewStates.Gone;
            };
        }

        public override void OnResume() {
            base.OnResume();

            Activity.FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation).Visibility = ViewStates.Visible;
        }
    }
}
