/*
 * A portrait-only activity, with the window panned for the soft keyboard, that hosts the survey
 * flow. On every resume it adds a LHQSportSelectFragment, built with the preferred site's id, to
 * the container, unless the container already holds a fragment.
 */
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Views;
using Android.Views.InputMethods;
using AndroidX.AppCompat.App;
using Newtonsoft.Json;
using Android.Text;
using JallaTra.Core.Models;


namespace JallaTra.Android.LHQ
{
    [Activity(Theme = "@style/Theme.AppBase", ScreenOrientation = ScreenOrientation.Portrait,
              WindowSoftInputMode = global::Android.Views.SoftInput.AdjustPan)]
    public class LHQActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.lhq_activity);
        }

        protected override void OnResume() {
            base.OnResume();
            StartSportSelectFragment();
        }
        private void StartSportSelectFragment() {
            // OnResume runs many times, and a recreated activity restores its fragments, so
            // without this check copies would stack up.
            if (SupportFragmentManager.FindFragmentById(Resource.Id.fragment_lhq_container) != null) return;
            // PreferredSite is dereferenced, so it must be set before this activity resumes.
            var fragment = new LHQSportSelectFragment(DataManager.Manager.PreferredSite.Id);
            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.Add(Resource.Id.fragment_lhq_container, fragment);
            transaction.Commit();
        }
    }
}
