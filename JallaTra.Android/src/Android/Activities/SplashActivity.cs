/*
 * Launcher screen that uses the splash theme, is locked to portrait and is kept out of the back
 * stack. Each time it resumes, it starts MainTabActivity from a background task.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using System.Threading.Tasks;

namespace JallaTra.Android
{
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true, ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class SplashActivity : AppCompatActivity
    {
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;

        protected override void OnResume()
        {
            base.OnResume();
            new Task(() => { SimulateStartup(); }).Start();
        }

        /// <summary>
        /// Empty override, so Back does nothing while the splash is showing.
        /// </summary>
        public override void OnBackPressed() { }

        void SimulateStartup()
        {
            Intent startActivityIntent = new Intent(this, typeof(MainTabActivity));
            StartActivity(startActivityIntent);
        }
    }
}
