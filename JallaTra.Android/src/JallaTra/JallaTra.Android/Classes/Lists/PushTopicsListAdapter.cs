/*
 * Binds push topics to checkbox cells and turns checkbox changes into PushManager subscribe and
 * unsubscribe calls. Topics whose identifier contains "every" act as per-sport master switches.
 * Toggling one walks the other topics of the same sport, writes the master's flag, and refreshes
 * the list once all child tasks finish. Other topics are toggled one at a time, and "premium"
 * topics are allowed only when the user has main incentives. A bool per topic identifier in
 * SettingsManager overrides the subscription lookup when present, and results are applied back on
 * the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Data;
using JallaTra.Core.Push;

namespace JallaTra.Android
{
    public class PushTopicsListAdapter : BaseListAdapter<PushTopic, PushTopicListCellHolder>
    {
        /// <summary>
        /// Replacing the list calls NotifyDataSetChanged, so every visible cell is rebound through
        /// ConfigureCell.
        /// </summary>
        public IList<PushTopic> PushTopics
        {
            get { return _PushTopics; }
            set
            {
                _PushTopics = value;
                NotifyDataSetChanged();
            }
        }
        /// <summary>
        /// Starts empty, so Count is 0 until a list is assigned.
        /// </summary>
        private IList<PushTopic> _PushTopics = new List<PushTopic>();

        /// <summary>
        /// Only the identifiers of these master topics are used, to read the flags that enable or
        /// disable child checkboxes.
        /// </summary>
        private PushTopic nba = new PushTopic("alerts-every-nba", "NBA");
        private PushTopic nfl = new PushTopic("alerts-every-nfl", "NFL");
        private PushTopic mlb = new PushTopic("alerts-every-mlb", "MLB");
        protected readonly ISettingsManager SettingsManager = new SettingsManager();
        
        public PushTopicsListAdapter(Context context, int cellResourceId) : base(context, cellResourceId)
        {
        }

        public override int Count => PushTopics.Count;

        /// <summary>
        /// Cells get their topic through the typed indexer; this Java-object accessor returns null.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override PushTopic this[int index] => PushTopics[index];

        /// <summary>
        /// The id is just the position, so it changes when the list changes.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Blocks on Wait, so callers run it on a started Task. A topic containing "premium" is
        /// subscribed only when hasMainIncentives is true; otherwise it is skipped without an
        /// error.
        /// </summary>
        public void subscribeToTopic(PushManager pushManager, PushTopic currentTopic) {
            // get user id if logged in
            string currentUserId = null;
            if (DataManager.Manager.thisUser != null) {
                currentUserId = DataManager.Manager.thisUser.data.results.id .ToString();
            }
            // subscribe to topic
            if (currentTopic.Identifier.Contains("premium")) {
                if (DataManager.Manager.hasMainIncentives()) {
                    pushManager.SubscribeToTopic(currentTopic.Identifier, currentUserId).ContinueWith(task => {
                        var success = task.Result;
                    }).Wait();
                }
            } else {
                pushManager.SubscribeToTopic(currentTopic.Identifier, currentUserId).ContinueWith(task => {
                    var success = task.Result;
                }).Wait();
            }

        }
        
        public void unsubscribeFromTopic(PushManager pushManager, PushTopicSubscription subscription) {
                    pushManager.UnsubscribeFromTopic(subscription).ContinueWith(task => {
                        var success = task.Result;
                    }).Wait();
                    
        }
        
        
        /// <summary>
        /// Sets up a master "every" cell. Its checkbox state comes only from its stored flag, which
        /// defaults to true when nothing is stored.
        /// </summary>
        public void handleAllCell(PushTopicListCellHolder cellHolder, PushManager pushManager, PushTopic pushTopic) {
            {
                var activity = _Context as Activity;

                // ConfigureCell runs on every rebind, so old handlers are removed first to stop a
                // reused holder from firing a handler bound to an earlier topic.
                cellHolder.RemoveAllEventHandlers();
                
                var isSubscribed = SettingsManager.Read<bool?>(pushTopic.Identifier);
                if (!(isSubscribed is bool)) isSubscribed = true;
                cellHolder.UpdateWithPushTopic(pushTopic, (bool)isSubscribed, true);
                
                cellHolder.CheckedChange += async (sender, e) =>
                {
                    // Takes a snapshot of the list, so the loop is unaffected if PushTopics is
                    // replaced while the handler awaits.
                    var pushTopics = PushTopics.ToArray();

                    // If the master identifier names none of the three sports, typeString stays
                    // empty. Because Contains("") is true for every identifier, every non-"every"
                    // topic is then treated as a child.
                    var typeString = "";

                    if (pushTopic.Identifier.Contains("nba")){
                        typeString = "nba";
                    }
                    else if (pushTopic.Identifier.Contains("nfl")){
                        typeString = "nfl";
                    }
                    else if (pushTopic.Identifier.Contains("mlb")){
                        typeString = "mlb";
                    }

                    // update loading bar
                    isSubscribed = SettingsManager.Read<bool?>(pushTopic.Identifier);
                    if (!(isSubscribed is bool)) isSubscribed = true;

                    // The verb reflects the flag before this change, with a missing flag counting
                    // as subscribed.
                    var loadingVerb = (bool)isSubscribed ? "Unsubscribing from" : "Subscribing to";
                    var loadingMessage = $"{loadingVerb} {pushTopic.Title}";
                    ProgressDialog progressDialog = ProgressDialog.Show(_Context,
                        "Please wait",
                        loadingMessage);

                    var tasks = new List<System.Threading.Tasks.Task>();

                    for (int i = 0; i < pushTopics.Length; i++) {
                        var currentTopic = pushTopics[i];

                        // Children share the sport substring but not "every". For master
                        // "alerts-every-nba", typeString is "nba", and every topic containing
                        // "nba" except the masters is visited.
                        if (currentTopic.Identifier.Contains(typeString) && !currentTopic.Identifier.Contains("every")) {
                            if (e.IsChecked)
                            {   // subscribe to topic

                                var subscription = pushManager.GetSubscriptionForTopic(currentTopic);
                                var result = (subscription != null);
                                isSubscribed = SettingsManager.Read<bool?>(currentTopic.Identifier);
                                if (isSubscribed is bool) result = (bool)isSubscribed;
                                if (result)
                                {
                                    // Each child call gets its own started Task because
                                    // subscribeToTopic blocks until its request finishes.
                                    var task = new System.Threading.Tasks.Task(() => subscribeToTopic(pushManager, currentTopic));
                                    task.Start();
                                    tasks.Add(task);
                                }

                            }
                            else
                            {   // unsubscribe from topic

                                // Only children with a local subscription get an unsubscribe task.
                                var subscription2 = pushManager.GetSubscriptionForTopic(currentTopic);
                                if (subscription2 != null)
                                {
                                    SettingsManager.Write<bool>(currentTopic.Identifier, true);
                                    var task = new System.Threading.Tasks.Task(() => unsubscribeFromTopic(pushManager, subscription2));
                                    task.Start();
                                    tasks.Add(task);
                                }
                            }
                        }
                    }
                    
                    // The master flag follows the checkbox. Setting Checked to the value it
                    // already has does not raise CheckedChange again.
                    if (e.IsChecked){
                        SettingsManager.Write<bool>(pushTopic.Identifier, true);
                        activity?.RunOnUiThread(() => { cellHolder.CheckBoxView.Checked = true; });
                    }
                    else {
                        SettingsManager.Write<bool>(pushTopic.Identifier, false);
                        activity?.RunOnUiThread(() => { cellHolder.CheckBoxView.Checked = false; });
                    }
                    // Child calls run in parallel. The list refreshes only after all of them
                    // finish, and ConfigureCell then re-reads the master flag to enable or disable
                    // the child checkboxes.
                    await System.Threading.Tasks.Task.WhenAll(tasks.ToArray());
                    activity?.RunOnUiThread(() => {
                    NotifyDataSetChanged();
                    progressDialog?.Dismiss();
                    });
                };
            }
        }

        /// <summary>
        /// Sends master cells to handleAllCell. For other topics it shows the stored or
        /// subscription-based state and attaches a handler that subscribes or unsubscribes just
        /// that topic.
        /// </summary>
        public override void ConfigureCell(PushTopicListCellHolder cellHolder, PushTopic pushTopic, int position)
        {
            if (cellHolder == null) return;

            var context = _Context;
            var activity = _Context as Activity;

            var pushManager = PushManager.Manager;

            if (cellHolder != null) {

                if (pushTopic.Identifier.Contains("every")) {
                    handleAllCell(cellHolder, pushManager, pushTopic);
                }
                else{
                    // update checkbox for subscription
                    var isSubscribed = pushManager.GetSubscriptionForTopic(pushTopic) != null;
                    var read = SettingsManager.Read<bool?>(pushTopic.Identifier);
                    if (read is bool) isSubscribed = (bool)read;

                    // Children are disabled while their sport's master flag is false; a missing
                    // master flag counts as enabled.
                    if (pushTopic.Identifier.Contains("nba")){
                        var nbaEnabled = SettingsManager.Read<bool?>(nba.Identifier); ;
                        if (!(nbaEnabled is bool)) nbaEnabled = true;
                        cellHolder.CheckBoxView.Enabled = (bool)nbaEnabled;
                    }
                    else if (pushTopic.Identifier.Contains("nfl")){
                        var nflEnabled = SettingsManager.Read<bool?>(nfl.Identifier); ;
                        if (!(nflEnabled is bool)) nflEnabled = true;
                        cellHolder.CheckBoxView.Enabled = (bool)nflEnabled;
                    }
                    else if (pushTopic.Identifier.Contains("mlb")){
                        var mlbEnabled = SettingsManager.Read<bool?>(mlb.Identifier); ;
                        if (!(mlbEnabled is bool)) mlbEnabled = true;
                        cellHolder.CheckBoxView.Enabled = (bool)mlbEnabled;
                    }

                    cellHolder.RemoveAllEventHandlers();
                    cellHolder.UpdateWithPushTopic(pushTopic, (bool)isSubscribed, false);
                    // Captured per binding and raised around the programmatic Checked changes
                    // below, so correcting the box after a call does not re-enter this handler and
                    // start another request.
                    var ignoreCheckedChange = false;
                    
                    cellHolder.CheckedChange += (sender, e) => {
                        if (ignoreCheckedChange) return;
                        // update loading bar
                        var subscription = pushManager.GetSubscriptionForTopic(pushTopic);
                        // The verb comes from the current subscription, not from the box state.
                        var loadingVerb = (subscription != null) ? "Unsubscribing from" : "Subscribing to";
                        var loadingMessage = $"{loadingVerb} {pushTopic.Title}";
                        ProgressDialog progressDialog = ProgressDialog.Show(context,
                            "Please wait",
                            loadingMessage);
                        
                        if (e.IsChecked) {
                            // get user id if logged in
                            string currentUserId = null;
                            if (DataManager.Manager.thisUser != null) {
                                currentUserId = DataManager.Manager.thisUser.data.results.id .ToString();
                            }
                            // subscribe to topic
                            if (pushTopic.Identifier.Contains("premium")) {
                                // Without main incentives no request is made. The box is reverted
                                // to unchecked, a warning explains premium access, and the stored
                                // flag is left as it was.
                                if (DataManager.Manager.hasMainIncentives()) {
                                    pushManager.SubscribeToTopic(pushTopic.Identifier, currentUserId).ContinueWith(task => {
                                        var success = task.Result;
                                        activity?.RunOnUiThread(() => {
                                            ignoreCheckedChange = true;
                                            // The box and the stored flag take the call's result,
                                            // so a failed subscribe unchecks the box again.
                                            cellHolder.CheckBoxView.Checked = success;
                                            ignoreCheckedChange = false;
                                            SettingsManager.Write<bool>(pushTopic.Identifier, success);
                                            progressDialog?.Dismiss();
                                        });
                                    });
                                } else {
                                    activity?.RunOnUiThread(() => {
                                        ignoreCheckedChange = true;
                                        cellHolder.CheckBoxView.Checked = false;
                                        ignoreCheckedChange = false;
                                        progressDialog?.Dismiss();
                                        string alertMessage = $"This feature isn't available for your account. Please login or subscribe on the premium page for access.";
                                        var builder = new AlertDialog.Builder(activity);
                                        builder.SetTitle("Warning");
                                        builder.SetMessage(alertMessage);
                                        builder.SetCancelable(true);
                                        builder.SetPositiveButton("OK", (s, t) => {});
                                        builder.Show();
                            
                                    });
                                }
                            } else {
                                pushManager.SubscribeToTopic(pushTopic.Identifier, currentUserId).ContinueWith(task => {
                                    var success = task.Result;
                                    activity?.RunOnUiThread(() => {
                                        ignoreCheckedChange = true;
                                        cellHolder.CheckBoxView.Checked = success;
                                        ignoreCheckedChange = false;
                                        SettingsManager.Write<bool>(pushTopic.Identifier, success);
                                        progressDialog?.Dismiss();
                                    });
                                });
                            }
                            
                        }
                        else {
                            pushManager.UnsubscribeFromTopic(subscription).ContinueWith(task => {
                                var success = task.Result;
                                activity?.RunOnUiThread(() => {
                                    ignoreCheckedChange = true;
                                    // A successful unsubscribe leaves the box unchecked; a failed
                                    // one checks it again and stores true.
                                    cellHolder.CheckBoxView.Checked = !success;
                                    ignoreCheckedChange = false;
                                    SettingsManager.Write<bool>(pushTopic.Identifier, !success);
                                    progressDialog?.Dismiss();
                                });
                            });
                        }
                    };
                }
            }
        }
    }
}
