using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;

namespace JallaTra.Android
{
    // Today's games and lineups: LineupsFragment (toolbar) over the games, which GamesFragment shows in the nav host "content".
    [Activity(Label = "Lineups", Theme = "@style/Theme.AppBase", ParentActivity = typeof(MainTabActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    public class LineupsActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The layout brings in the fragments. This activity adds no state of its own.
            SetContentView(Resource.Layout.activity_lineups);
        }
    }
}
