/*
 * Hosts the player pool screen: it sets the LHQ layout and adds an LHQPlayerPoolParentFragment to
 * its container. The fragment is told the selected position and whether the screen was opened from
 * the lineup, both read from the intent extras under the two keys below.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;

namespace JallaTra.Android
{
    [Activity(Theme = "@style/Theme.AppBase", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LHQPlayerPoolActivity : AppCompatActivity
    {
        public const string selectedPosKey = "SELECTED_POSITION";
        public const string comingFromLineupKey = "COMING_FROM_LINEUP";

        /// <summary>
        /// Read by the player list pages to refresh the lineup after a player is added; nothing in
        /// this class sets it.
        /// </summary>
        public LHQUserLineupFragment mUserLineupFragment;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.lhq_activity);

            // Missing extras give a null position and false.
            var fragment = new LHQPlayerPoolParentFragment(Intent.GetStringExtra(selectedPosKey), Intent.GetBooleanExtra(comingFromLineupKey, false));
            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.Add(Resource.Id.fragment_lhq_container, fragment);
            transaction.Commit();
        }
    }
}
