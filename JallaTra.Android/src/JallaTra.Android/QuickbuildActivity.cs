/*
 * Shows the LBMainFragment for one site id passed in the starting intent.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;

namespace JallaTra.Android
{
    [Activity(Label = "QuickbuildActivity")]
    public class QuickbuildActivity : AppCompatActivity
    {
        /// <summary>
        /// Extra key for the site id read in OnCreate.
        /// </summary>
        public const string SITE_ID = "SITE_ID";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.fragment_Holder);

            var transaction = SupportFragmentManager.BeginTransaction();
            // The site id defaults to 2 when the extras carry no SITE_ID.
            transaction.Replace(Resource.Id.holderLayout, new LBMainFragment(Intent.Extras.GetInt(SITE_ID, 2)));
            transaction.Commit();
        }
    }
}
