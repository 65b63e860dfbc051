/*
 * Handles a tap that starts the lineup builder. It records the multi-builder choice in two places,
 * the static LHQManager flag and the persisted settings, logs an analytics event, and then
 * launches LHQActivity from the fragment's activity. A private helper can open the app's store
 * listing, using a browser URL when no store app handles the market link.
 */
using System;
using Android.Content;
using Android.Views;
using Android.OS;
using JallaTra.Android.LHQ;
using Android.Net;
using JallaTra.Core.Models;
using AndroidX.Navigation;
using Uri = Android.Net.Uri;

namespace JallaTra.Android.Classes.Fragments.LineupHQ
{
    public class OnClickBuildLineup : Java.Lang.Object, View.IOnClickListener
    {
        /// <summary>
        /// The fragment supplies the activity used to start LHQActivity and the settings store used
        /// to save the mode.
        /// </summary>
        private LHQXStartFragment lhqStartFragment;
        private Boolean isMulti;

        public OnClickBuildLineup(LHQXStartFragment lhqStartFragment, Boolean isMulti)
        {
            this.lhqStartFragment = lhqStartFragment;
            this.isMulti = isMulti;
        }

        #region IOnClickListener implementation

        public void OnClick(View v)
        {
            // This static flag is set before the new activity is started, so the mode is already
            // in place when the next screen runs.
            LHQManager.isMultiBuilder = isMulti;
            EventLogger.Logger.logEvent("lhqx_start_page_get_started_clicked");
            // Save if this is multi or not in case they close or rotate.
            lhqStartFragment.SettingsManager.Write<Boolean>("IS_MULTI_KEY", isMulti);

            Intent LHQIntent = new Intent(lhqStartFragment.Activity, typeof(LHQActivity));
            lhqStartFragment.Activity.StartActivity(LHQIntent);
        }

        #endregion

        private void deeplinkToPlayStore()
        {
            //get app's packagename
            String packageName = "com.jallatra.rg_lineups_fd";
            // A market: URI only resolves when a store app is installed. Otherwise StartActivity
            // throws ActivityNotFoundException, and the catch opens the same listing over http.
            try
            {
                lhqStartFragment.StartActivity(new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + packageName)).AddFlags(ActivityFlags.NewTask));
            }
            catch (ActivityNotFoundException)
            {
                // if google play is not installed, we need to open the website
                lhqStartFragment.StartActivity(new Intent(Intent.ActionView, Uri.Parse("http://play.google.com/store/apps/details?id=" + packageName)).AddFlags(ActivityFlags.NewTask));
            }
        }

    }
}
