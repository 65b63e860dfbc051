/*
 * Lets the user manage push notifications. Two checkboxes subscribe to or unsubscribe from fixed
 * topics through PushManager, and a third mutes notifications until the next day using shared
 * preferences. Each topic's subscribed state is stored in SettingsManager under the topic
 * identifier. The toggles start from that stored value, and the async results write it back on the
 * UI thread and dismiss the shared progress dialog. OnViewCreated also ends a mute set on an
 * earlier day before drawing the mute toggle, then calls UpdateData to load the topic list into
 * the adapter.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using JallaTra.Core.Data;
using JallaTra.Core.Push;

namespace JallaTra.Android
{
    public class PushTopicsListFragment : BaseListFragment<PushTopic, PushTopicListCellHolder, PushTopicsListAdapter>
    {
        /// <summary>
        /// Shared by both topic toggles: each change replaces it, and whichever subscribe or
        /// unsubscribe finishes dismisses the current one.
        /// </summary>
        private ProgressDialog progressDialog;

        PushTopic grinders_live_topic = new PushTopic("grinders-live-now", "Grinders Live");
        PushTopic news_topic = new PushTopic("marketing", "JallaTra News");
        protected readonly ISettingsManager SettingsManager = new SettingsManager();

        public override int ContentViewResourceId => Resource.Layout.fragment_push_topic_list_with_header;

        public override int CellResourceId => Resource.Layout.cell_push_topic_checkbox;

        public void subscribeToTopic(PushManager pushManager, PushTopic currentTopic) {
            // With no signed-in user, a null user id is passed.
            string userId = null;

            if (DataManager.Manager.thisUser != null) {
                userId = DataManager.Manager.thisUser.data.results.id.ToString();
            }
            pushManager.SubscribeToTopic(currentTopic.Identifier, userId).ContinueWith(task =>
            {
                // A faulted or cancelled task counts as failure, as does a false result.
                var success = task.Status == TaskStatus.RanToCompletion && task.Result;

                this.Activity?.RunOnUiThread(() =>
                {
                    // The stored flag records whether the subscription succeeded.
                    this.SettingsManager.Write(currentTopic.Identifier, success);
                    this.progressDialog?.Dismiss();
                });
            });
        }

        public void unsubscribeFromTopic(PushManager pushManager, PushTopicSubscription subscription, PushTopic currentTopic) {
            pushManager.UnsubscribeFromTopic(subscription).ContinueWith(task =>
            {
                var success = task.Status == TaskStatus.RanToCompletion && task.Result;

                this.Activity?.RunOnUiThread(() =>
                {
                    // Stored as the inverse of success: a successful unsubscribe records false,
                    // and a failed one keeps the topic marked subscribed (true).
                    this.SettingsManager.Write(currentTopic.Identifier, !success);
                    this.progressDialog?.Dismiss();
                });
            });
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            this.SetupHeader(savedInstanceState);
            this.SetupFooter(savedInstanceState);

            var pushManager = PushManager.Manager;

            var grinders_live_toggle_cell = view.FindViewById<CheckBox>(Resource.Id.push_topic_list_grinders_live_toggle);
            var news_toggle_cell = view.FindViewById<CheckBox>(Resource.Id.push_topic_checkbox_press_releases);
            var mute_toggle_cell = view.FindViewById<CheckBox>(Resource.Id.mute_toggle);
            var mute_note = view.FindViewById<TextView>(Resource.Id.mute_note);
            var prefs = PreferenceManager.GetDefaultSharedPreferences(this.Activity);
            var shouldMuteNotifications = prefs.GetBoolean("shouldMuteNotifications", false);

            // Topics with no stored value start unchecked.
            var isSubscribedToGrindersLive = this.SettingsManager.Read<bool?>(grinders_live_topic.Identifier) ?? false; ;

            // Checked is set before the handler is attached, so this initial value does not
            // trigger a subscribe.
            grinders_live_toggle_cell.Checked = isSubscribedToGrindersLive;
            grinders_live_toggle_cell.CheckedChange += (sender, e) =>
            {
                // The wording comes from the stored state, not from the new check state; with no
                // stored value it reads "Unsubscribing from".
                var op = (this.SettingsManager.Read<bool?>(grinders_live_topic.Identifier) ?? true) ? "Unsubscribing from" : "Subscribing to";
                var message = $"{op} {grinders_live_topic.Title}";
                this.progressDialog = ProgressDialog.Show(Activity, "Please wait", message);

                if (e.IsChecked)
                {
                    this.subscribeToTopic(pushManager, grinders_live_topic);
                }
                else
                {
                    // Looks up the existing subscription for this topic, which is what
                    // UnsubscribeFromTopic takes.
                    var currGrindersLiveSubscription = pushManager.GetSubscriptionForTopic(grinders_live_topic);
                    this.unsubscribeFromTopic(pushManager, currGrindersLiveSubscription, grinders_live_topic);
                }
            };

            var isSubscribedToNewsPressReleases = this.SettingsManager.Read<bool?>(news_topic.Identifier) ?? false;

            news_toggle_cell.Checked = isSubscribedToNewsPressReleases;
            news_toggle_cell.CheckedChange += (sender, e) =>
            {
                var op = (this.SettingsManager.Read<bool?>(news_topic.Identifier) ?? true) ? "Unsubscribing from" : "Subscribing to";
                var message = $"{op} {news_topic.Title}";
                this.progressDialog = ProgressDialog.Show(Activity, "Please wait", message);

                if (e.IsChecked)
                {
                    this.subscribeToTopic(pushManager, news_topic);
                }
                else
                {
                    var currNewsSubscription = pushManager.GetSubscriptionForTopic(news_topic);
                    this.unsubscribeFromTopic(pushManager, currNewsSubscription, news_topic);
                }
            };

            if (shouldMuteNotifications)
            {
                // Dates are written below as yyyy-MMM-dd, and the general parse is a fallback for
                // other stored forms. If both parses fail, muteDate is DateTime.MinValue, so any
                // current date compares greater and the mute is cleared.
                var muteDateString = prefs.GetString("dateMuted", "");
                var currentDate = DateTime.Now.Date;
                DateTime muteDate;
                if (!DateTime.TryParseExact(muteDateString, "yyyy-MMM-dd", null, System.Globalization.DateTimeStyles.None, out muteDate))
                {
                    DateTime.TryParse(muteDateString, out muteDate);
                }
                // after one day you should stop muting the notifications
                // so check if the current date it one day later

                if (currentDate.CompareTo(muteDate) > 0)
                {
                    // Clearing both keys, and the local flag below, makes the toggle draw as
                    // enabled on this same pass.
                    var prefsEditor = prefs.Edit();
                    prefsEditor.PutBoolean("shouldMuteNotifications", false);
                    prefsEditor.PutString("dateMuted", "");
                    prefsEditor.Apply();
                    shouldMuteNotifications = false;
                }
            }

            if (shouldMuteNotifications)
            {
                // Checked is set before the handler is attached, so this does not rewrite the
                // preferences.
                mute_toggle_cell.Checked = true;
                mute_toggle_cell.SetText("Re-enable Notifications");
                mute_note.SetText("Notifications disabled until tomorrow");
            }
            else
            {
                mute_toggle_cell.Checked = false;
                mute_toggle_cell.SetText("Disable Notifications Until Tomorrow");
                mute_note.SetText("Notifications currently enabled");
            }

            // Each change writes the flag and date together, using Apply so they are saved in the
            // background.
            mute_toggle_cell.CheckedChange += (sender, e) =>
            {
                if (e.IsChecked)
                {
                    var prefsEditor = prefs.Edit();
                    prefsEditor.PutBoolean("shouldMuteNotifications", true);
                    // Only the date is stored, in the same format the exact parse above expects.
                    prefsEditor.PutString("dateMuted", DateTime.Now.Date.ToString("yyyy-MMM-dd"));
                    prefsEditor.Apply();

                    mute_toggle_cell.SetText("Re-enable Notifications");
                    mute_note.SetText("Notifications disabled until tomorrow");
                }
                else
                {
                    var prefsEditor = prefs.Edit();
                    prefsEditor.PutBoolean("shouldMuteNotifications", false);
                    prefsEditor.PutString("dateMuted", "");
                    prefsEditor.Apply();

                    mute_toggle_cell.SetText("Disable Notifications Until Tomorrow");
                    mute_note.SetText("Notifications currently enabled");
                }
            };

            // The returned task is not awaited; loading finishes after the view is set up.
            UpdateData();
        }

        /// <summary>
        /// Header and footer are added to the ListView itself, so they scroll with the topics.
        /// </summary>
        private void SetupHeader(Bundle savedInstanceState)
        {
            var header = this.GetLayoutInflater(savedInstanceState)?.Inflate(Resource.Layout.fragment_push_topic_list_header, null);
            if (header != null)
            {
                this.ListView.AddHeaderView(header);
            }
        }

        private void SetupFooter(Bundle savedInstanceState)
        {
            var header = this.GetLayoutInflater(savedInstanceState)?.Inflate(Resource.Layout.fragment_push_topic_list_footer, null);
            if (header != null)
            {
                this.ListView.AddFooterView(header);
            }
        }

        public override Task UpdateData()
        {
            // Activity and adapter are captured now, so the continuation, which may run off the UI
            // thread, uses the ones present when the load started.
            var activity = this.Activity;
            var pullToRefreshActivity = this.Activity;
            var pushTopicsListAdapter = this.ListAdapter;
            ProgressDialog progressDialog = null;
            // When a pull-to-refresh is already in progress, no progress dialog is shown.
            var isRefreshing = (this.Refresher != null && this.Refresher.Refreshing);
            if (pullToRefreshActivity != null && !isRefreshing)
            {
                var title = string.Format("Retrieving Push Topics");
                progressDialog = ProgressDialog.Show(pullToRefreshActivity, title, $"Please wait while loading...");
            }

            return PushManager.Manager?.GetTopics().ContinueWith((task) =>
            {
                System.Diagnostics.Debug.WriteLine("return from get topics ");

                var pushTopics = task.Result;

                System.Diagnostics.Debug.WriteLine("pushTopics = " + pushTopics?.ToString());

                // Dialog dismissal and the adapter update run on the UI thread, because the
                // continuation may not.
                activity?.RunOnUiThread(() =>
                {
                    System.Diagnostics.Debug.WriteLine("why aren't we here");


                    progressDialog?.Dismiss();
                    if (pushTopicsListAdapter != null)
                    {
                        // Assigning PushTopics hands the loaded topics to the adapter.
                        pushTopicsListAdapter.PushTopics = pushTopics;
                    }
                });
            });
        }
    }
}
