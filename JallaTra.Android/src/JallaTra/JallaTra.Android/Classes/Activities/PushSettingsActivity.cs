/*
 * Shows a notification settings screen with two separate controls. One checkbox subscribes to or
 * unsubscribes from the single grinders-live topic through PushManager. The other is a mute
 * checkbox that stores a one-day mute in the default shared preferences. The subscribe checkbox
 * keeps a bool under the topic identifier in SettingsManager, written before the background
 * subscribe or unsubscribe call starts. Those calls block on their tasks, so they run inside
 * started Tasks and dismiss the progress dialog back on the UI thread. The mute state is a flag
 * plus a "yyyy-MMM-dd" date string, and OnCreate clears it once the stored day has passed.
 */
using System;
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Widget;
using Android.Content;
using Android.Preferences;
using JallaTra.Core.Push;
using static JallaTra.Core.Data.ISettingsManager;
using JallaTra.Core.Data;

namespace JallaTra.Android
{
    [Activity(Label = "Notification Settings",
    ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class PushSettingsActivity : AppCompatActivity
    {
        /// <summary>
        /// Blocks the calling thread with Wait until the subscription finishes, so it is only
        /// called here from a background Task. A faulted subscribe comes out through task.Result as
        /// an exception thrown from Wait.
        /// </summary>
        public void subscribeToTopic(PushManager pushManager, PushTopic currentTopic) {
            // get user id if logged in
            string currentUserId = null;
            if (DataManager.Manager.thisUser != null) {
                currentUserId = DataManager.Manager.thisUser.data.results.id .ToString();
            }
            
            // subscribe to topic
            pushManager.SubscribeToTopic(currentTopic.Identifier, currentUserId).ContinueWith(task => {
                var success = task.Result;
            }).Wait();

        }
        
        /// <summary>
        /// Uses the same blocking pattern as subscribeToTopic, but takes the existing subscription
        /// object rather than a topic.
        /// </summary>
        public void unsubscribeFromTopic(PushManager pushManager, PushTopicSubscription subscription) {
            pushManager.UnsubscribeFromTopic(subscription).ContinueWith(task => {
                var success = task.Result;
            }).Wait();
                    
        }


        private PushTopic grinders_live_topic = new PushTopic("grinders-live-now", "Grinders Live");
        /// <summary>
        /// Holds the per-topic subscribed flag, keyed by topic identifier. It is read for the
        /// initial checkbox state and in the change handler, and written before each background
        /// call.
        /// </summary>
        protected readonly ISettingsManager SettingsManager = new SettingsManager();
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Notification_Settings_View);
            var pushManager = PushManager.Manager;

            CheckBox checkBox = FindViewById<CheckBox>(Resource.Id.updates_check);
            CheckBox box = FindViewById<CheckBox>(Resource.Id.mute_box);
            TextView muteNote = FindViewById<TextView>(Resource.Id.mute_note);
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(this);
            bool muted = prefs.GetBoolean("shouldMuteNotifications", false);
            
            // A missing flag reads as null, and GetValueOrDefault turns that into false, so the
            // box starts unchecked until something has been stored.
            bool isSubscribed = SettingsManager.Read<bool?>(grinders_live_topic.Identifier).GetValueOrDefault();
            // Set before the handler is attached, so restoring the saved state does not trigger a
            // subscribe.
            checkBox.Checked = isSubscribed;
            checkBox.CheckedChange += (sender, e) => {

                var isSubscribedToTopic = SettingsManager.Read<bool?>(grinders_live_topic.Identifier);
                
                var loadingVerb = isSubscribed ? "Unsubscribing from" : "Subscribing to";
                var loadingMessage = $"{loadingVerb} {grinders_live_topic.Title}";
                ProgressDialog progressDialog = ProgressDialog.Show(this,
                "Please wait",
                loadingMessage);

                if (e.IsChecked)
                {   // subscribe to topic

                    var subscription = pushManager.GetSubscriptionForTopic(grinders_live_topic);
                    var result = (subscription != null);
                    // A stored flag overrides the subscription lookup. For example, if a
                    // subscription exists but the stored flag is false, result is false and the
                    // subscribe still runs; only a true result skips the call and just closes the
                    // dialog.
                    if (isSubscribedToTopic is bool) result = (bool)isSubscribedToTopic;
                    if (!result)
                    {
                        // The flag is written before the call starts, so it records the user's
                        // choice even if the subscribe later throws.
                        SettingsManager.Write<bool>(grinders_live_topic.Identifier, true);
                        new System.Threading.Tasks.Task(() => {
                            // finally dismisses the dialog even when the blocking call throws.
                            // RunOnUiThread is needed because this Task runs off the UI thread.
                            try { subscribeToTopic(pushManager,grinders_live_topic); }
                            finally { RunOnUiThread(() => progressDialog.Dismiss()); }
                        }).Start();
                    }
                    else progressDialog.Dismiss();

                }
                else
                {   // unsubscribe from topic

                    var subscription2 = pushManager.GetSubscriptionForTopic(grinders_live_topic);
                    // Without a local subscription there is nothing to unsubscribe, so the flag
                    // stays unchanged and the dialog simply closes.
                    if (subscription2 != null)
                    {
                        SettingsManager.Write<bool>(grinders_live_topic.Identifier, false);
                        new System.Threading.Tasks.Task(() => {
                            try { unsubscribeFromTopic(pushManager, subscription2); }
                            finally { RunOnUiThread(() => progressDialog.Dismiss()); }
                        }).Start();
                    }
                    else progressDialog.Dismiss();
                }
            };

            if (muted)
            {
                string dateMuted = prefs.GetString("dateMuted", "");
                DateTime current = DateTime.Now.Date;
                DateTime parsedDateMuted;
                // Parses first with the pattern the mute handler writes, falling back to the
                // culture-dependent TryParse. If both fail, parsedDateMuted stays
                // DateTime.MinValue, which then counts as expired.
                if (!DateTime.TryParseExact(dateMuted, "yyyy-MMM-dd", null, System.Globalization.DateTimeStyles.None, out parsedDateMuted))
                {
                    DateTime.TryParse(dateMuted, out parsedDateMuted);
                }
                // A mute lasts for the day it was set. Muted today gives CompareTo 0 and stays
                // muted; any later day gives a positive result and clears both preference keys.
                if (current.CompareTo(parsedDateMuted) > 0)
                {
                    var mutedNotifications = prefs.Edit();
                    mutedNotifications.PutBoolean("shouldMuteNotifications", false);
                    mutedNotifications.PutString("dateMuted", "");
                    mutedNotifications.Apply();
                    muted = false;
                }
            }

            if (muted)
            {
                // The mute box is set before its handler is attached below, so this restore does
                // not rewrite the preferences.
                box.Checked = true;
                box.SetText("Re-enable Notifications");
                muteNote.SetText("Notifications disabled until tomorrow");
            }
            else
            {
                box.Checked = false;
                box.SetText("Disable Notifications Until Tomorrow");
                muteNote.SetText("Notifications currently enabled");
            }
            box.CheckedChange += (sender, e) => {
                if (e.IsChecked)
                {
                    var mutedNotifications = prefs.Edit();
                    mutedNotifications.PutBoolean("shouldMuteNotifications", true);

                    // Only the date part is stored, in the format the expiry check above parses
                    // first.
                    mutedNotifications.PutString("dateMuted", DateTime.Now.Date.ToString("yyyy-MMM-dd"));
                 
                    mutedNotifications.Apply();

                    box.SetText("Re-enable Notifications");
                    muteNote.SetText("Notifications disabled until tomorrow");
                }
                else
                {
                    // Unchecking clears both keys, so the next OnCreate skips the expiry check.
                    var isShow = prefs.Edit();
                    isShow.PutBoolean("shouldMuteNotifications", false);
                    isShow.PutString("dateMuted", "");
                    isShow.Apply();
                    box.SetText("Disable Notifications Until Tomorrow");
                    muteNote.SetText("Notifications currently enabled");
                }

            };

        }
    }
}
