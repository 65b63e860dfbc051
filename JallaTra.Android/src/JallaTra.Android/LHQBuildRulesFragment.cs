/*
 * Shows a form holding LHQManager's lineup count and maximum exposure. On save it keeps each new
 * value only if it is a positive whole number, runs setMaxExposure, starts saving the slate data
 * on a background thread and goes back. Going back does not wait for the save to end.
 */
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android
{
    // The multiple-lineups build rules LHQManager keeps with the slate: how many lineups, and each player's max exposure.
    public class LHQBuildRulesFragment : Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_lhq_build_rules, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var lhq = LHQManager.Manager;
            var numLineups = view.FindViewById<EditText>(Resource.Id.num_lineups_edit);
            var maxExposure = view.FindViewById<EditText>(Resource.Id.max_exposure_edit);
            // The fields open with the values LHQManager holds now.
            numLineups.Text = lhq.num_lineups.ToString();
            maxExposure.Text = lhq.max_exposure.ToString();
            view.FindViewById<Button>(Resource.Id.save_rules_button).Click += (sender, args) =>
            {
                // Text that is not a number, or is zero or negative, leaves num_lineups unchanged:
                // "0" or "abc" keep the old value.
                if (int.TryParse(numLineups.Text, out int num) && num > 0)
                {
                    lhq.num_lineups = num;
                }
                // The same rule holds for max_exposure: only a positive whole number replaces it.
                if (int.TryParse(maxExposure.Text, out int max) && max > 0)
                {
                    lhq.max_exposure = max;
                }
                // Runs on every save, even when neither value changed.
                lhq.setMaxExposure();
                // Not awaited, so the save runs off the UI thread while the screen closes.
                Task.Run(() => lhq.saveSlateData());
                Activity.OnBackPressed();
            };
        }

        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "LHQBuildRulesPage");
        }
    }
}
