/*
 * Start page for LineupHQ with four buttons: two build a single or multiple lineup and two buy the
 * matching product. Each time the page resumes it logs the screen and shows either the build pair
 * or the buy pair, depending on whether the user owns the product for the preferred site.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Data;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android.Classes.Fragments.LineupHQ
{
    public class LHQXStartFragment : Fragment
    {
        public readonly ISettingsManager SettingsManager = new SettingsManager();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_lhqx_start, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The flag is false for the single-lineup buttons and true for the multi buttons,
            // matching the build and buy pairs.
            view.FindViewById<Button>(Resource.Id.lhqx_build_button).SetOnClickListener(new OnClickBuildLineup(this, false));
            view.FindViewById<Button>(Resource.Id.lhqx_build_multi_button).SetOnClickListener(new OnClickBuildLineup(this, true));
            view.FindViewById<Button>(Resource.Id.lhqx_buy_button).SetOnClickListener(new OnClickBuyProduct(this, false));
            view.FindViewById<Button>(Resource.Id.lhqx_buy_multi_button).SetOnClickListener(new OnClickBuyProduct(this, true));
        }

        public override void OnResume()
        {
            base.OnResume();
            // Logged on every resume, so each return to the page counts as a screen view.
            EventLogger.Logger.setCurrentScreen(Activity, "LHQXStartPage");

            // Building (one lineup or multiple) needs a LineupHQ product for the chosen site; without one only the purchase page is offered.
            bool hasLHQ = DataManager.Manager.hasLHQproductBySite((int)DataManager.Manager.PreferredSite.Id);
            // Checked on every resume, so ownership gained while the page was away shows the build
            // buttons when it comes back.
            View.FindViewById<Button>(Resource.Id.lhqx_build_button).Visibility = hasLHQ ? ViewStates.Visible : ViewStates.Gone;
            View.FindViewById<Button>(Resource.Id.lhqx_build_multi_button).Visibility = hasLHQ ? ViewStates.Visible : ViewStates.Gone;
            View.FindViewById<Button>(Resource.Id.lhqx_buy_button).Visibility = hasLHQ ? ViewStates.Gone : ViewStates.Visible;
            View.FindViewById<Button>(Resource.Id.lhqx_buy_multi_button).Visibility = hasLHQ ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
