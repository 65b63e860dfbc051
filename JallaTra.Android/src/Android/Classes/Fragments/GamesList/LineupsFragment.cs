/*
 * Hosts the lineups screen for a sport named in its arguments. On view creation it installs the
 * layout's toolbar as the activity's action bar with home, up and title hidden. While resumed it
 * removes the sports cards sport from DataManager and records the screen name, and OnPause adds
 * that sport back, so the sport is absent from DataManager only while this screen is resumed.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using AndroidX.Navigation.UI;
using Google.Android.Material.BottomNavigation;
using JallaTra.Core.Data;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android.Classes.Fragments.GamesList
{
    public class LineupsFragment : Fragment
    {
        public const string SPORT_NAME = "SPORT_NAME";

        string sport;
        NavController navController;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Arguments != null)
            {
                // SPORT_NAME is the argument key callers use to pass the sport name; sport stays
                // null without arguments.
                sport = Arguments.GetString(SPORT_NAME);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_lineups, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Only runs when the host is an AppCompatActivity, since only that type can take a
            // support action bar.
            if (Activity is AndroidX.AppCompat.App.AppCompatActivity appCompactAct)
            {
                appCompactAct.SetSupportActionBar(view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar));

                appCompactAct.SupportActionBar.SetHomeButtonEnabled(false);
                appCompactAct.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
                appCompactAct.SupportActionBar.SetDisplayShowTitleEnabled(false);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            navController = Navigation.FindNavController(Activity, Resource.Id.content);

            DataManager.Manager.removeSport(DataManager.Manager.SPORTS_CARDS_SPORT);

            EventLogger.Logger.setCurrentScreen(Activity, "LineupsPage");
        }

        public override void OnPause()
        {
            base.OnPause();

            DataManager.Manager.addSport(DataManager.Manager.SPORTS_CARDS_SPORT);
        }
    }
}
