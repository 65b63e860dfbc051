/*
 * Shows a flattened list of push category headers and topic rows, each topic with a check box that
 * subscribes or unsubscribes through the push manager. Binding a header copies its topics into a
 * static list, which later title lookups search to find the PushTopic for a row. Binding a topic
 * row sets the box from the push manager's current subscription and attaches a
 * CheckChangeListener. The listener reacts only to presses, shows a progress dialog, runs the
 * request, and updates the box and the stored setting on the UI thread.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using JallaTra.Core.Data;
using JallaTra.Core.Push;

namespace JallaTra.Android
{
    public class PushTopicRecyclerViewAdapter : RecyclerView.Adapter
    {
        Dictionary<PushCategory, List<PushTopic>> mPushDictionary;
        Activity activity;
        List<PushListItem> mItems = new List<PushListItem>();
        protected readonly ISettingsManager _settingsManager = new SettingsManager();

        /// <summary>
        /// Static, so it is shared by every adapter instance and keeps its entries across
        /// refreshes; it grows on each header bind, and lookups return the first title match.
        /// </summary>
        private static List<PushTopic> mTopics = new List<PushTopic>();

        private PushManager pushManager = PushManager.Manager;

        public PushTopicRecyclerViewAdapter(List<PushListItem> items, Activity activity) {
            this.activity = activity;
            mItems = items;
            Log.Info(Class.SimpleName, "mItems count: " + mItems.Count);
        }

        /// <summary>
        /// One listener per bound topic row, capturing that row's item and holder.
        /// </summary>
        private class CheckChangeListener : Java.Lang.Object, CompoundButton.IOnCheckedChangeListener
        {
            TopicItem item;
            PushTopicViewHolder vh;
            Activity activity;
            protected readonly ISettingsManager _settingsManager = new SettingsManager();
            private PushManager pushManager = PushManager.Manager;

            public CheckChangeListener(Activity activity, TopicItem item, PushTopicViewHolder vh) {
                this.activity = activity;
                this.item = item;
                this.vh = vh;
            }

            public void OnCheckedChanged(CompoundButton buttonView, bool isChecked) {
                // Only changes made while the button is pressed go on, which filters out the
                // Checked assignments made when binding.
                if (!buttonView.Pressed) {
                    return;
                }

                List<string> stringKey = new List<string>();
                List<string> stringValue = new List<string>();

                stringKey.Add("topic");
                stringValue.Add(item.Identifier);

                // The topic is resolved by title from the static list, so it is found only after
                // its header row has been bound; otherwise null is passed.
                var existingSubscription = pushManager.GetSubscriptionForTopic(GetTopicByTitle(item.Title));
                var isSubscribed = existingSubscription != null;
                var actionVerb = isSubscribed ? "Unsubscribing from" : "Subscribing to";
                var progressMessage = $"{actionVerb} {item.Title}";
                var progressDialog = ProgressDialog.Show(activity, "Please wait", progressMessage);

                // Subscribes only when the box is now checked and no subscription exists.
                if (vh.checkBox.Checked && !isSubscribed) {
                    EventLogger.Logger.logEvent("push_settings_subscribe_to_alert", stringKey, stringValue);
                    // Subscribe user to the topic

                    string tempID = null;
                    if (DataManager.Manager.thisUser != null) {
                        tempID = DataManager.Manager.thisUser.data.results.id.ToString();
                    }

                    // Identifiers containing premium need DataManager.hasMainIncentives; without
                    // it the box is reset and a warning shown instead of a request.
                    if (item.Identifier.Contains("premium")) {
                        if (DataManager.Manager.hasMainIncentives()) {
                            pushManager.SubscribeToTopic(item.Identifier, tempID)
                                       .ContinueWith(task => {
                                           var success = task.Result;
                                           activity?.RunOnUiThread(() => {
                                               vh.checkBox.Checked = success;
                                               _settingsManager.Write(item.Identifier, success);
                                               progressDialog?.Dismiss();
                                           });
                                       });
                        } else {
                            activity?.RunOnUiThread(() => {
                                // Pressed is cleared first, so the unchecking that follows returns
                                // early in OnCheckedChanged instead of starting another request.
                                buttonView.Pressed = false; vh.checkBox.Checked = false;
                                progressDialog?.Dismiss();
                                var message = "This feature isn't available for your account. Please login or subscribe on the premium page for access.";

                                AlertDialog.Builder alert = new AlertDialog.Builder(activity);
                                alert.SetTitle("Warning");
                                alert.SetMessage(message);
                                alert.SetCancelable(true);

                                alert.SetPositiveButton("OK", (a, b) => { });

                                alert.Show();
                            });
                        }
                        // Ends the premium path so the general subscribe below does not also run.
                        return;
                    }

                    pushManager.SubscribeToTopic(item.Identifier, tempID)
                               .ContinueWith(task => {
                                   var success = task.Result;
                                   activity?.RunOnUiThread(() => {
                                       // The outcome sets both the box and the stored setting, so
                                       // a failed request unchecks the box.
                                       vh.checkBox.Checked = success;
                                       _settingsManager.Write(item.Identifier, success);
                                       progressDialog?.Dismiss();
                                   });
                               });
                } else if (isSubscribed) {
                    EventLogger.Logger.logEvent("push_settings_unsubscribe_from_alert", stringKey, stringValue);

                    pushManager.UnsubscribeFromTopic(existingSubscription)
                               .ContinueWith(task => {
                                   var success = task.Result;
                                   activity?.RunOnUiThread(() => {
                                       // Inverted: success unchecks the box and stores false,
                                       // while failure keeps it checked and stores true.
                                       vh.checkBox.Checked = !success;
                                       _settingsManager.Write(item.Identifier, !success);
                                       progressDialog?.Dismiss();
                                   });

                                   // After a successful unsubscribe from a location topic,
                                   // LOCATIONUNSUB is set to true; this write runs in the
                                   // continuation, outside the UI-thread block.
                                   if (success && (item.Identifier.Contains("alerts-rg-location"))) {
                                       _settingsManager.Write("LOCATIONUNSUB", true);
                                   }
                               });
                }
            }

            /// <summary>
            /// Linear search of the static list by exact title; returns null when none matches.
            /// </summary>
            public PushTopic GetTopicByTitle(string title) {
                foreach (PushTopic topic in PushTopicRecyclerViewAdapter.mTopics) {
                    if (topic.Title.Equals(title)) {
                        return topic;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Header rows need a CategoryItem and a PushCategoryViewHolder, and topic rows a
        /// TopicItem; a topic row whose holder is not a PushTopicViewHolder returns unbound.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var type = GetItemViewType(position);
            Log.Info(Class.SimpleName, "type: " + type);

            if (type.Equals(PushListItem.CATEGORY)) {
                var itemName = mItems[position] as CategoryItem;
                Log.Info(Class.SimpleName, "itemName: " + itemName?.title);

                var vh = holder as PushCategoryViewHolder;

                if (vh != null) {
                    vh.title.Text = itemName?.title;

                    Color bc = Color.Rgb(242, 242, 242);
                    vh.ItemView.SetBackgroundColor(bc);
                }


                // Each bind appends the header's topics again, so scrolling a header back into
                // view adds duplicates; a null item skips the loop.
                for (var i = 0; i < itemName?.topics.Count; i++) {
                    mTopics.Add(itemName.topics[i]);
                }
            } else {
                var itemName = mItems[position] as TopicItem;
                Log.Info(Class.SimpleName, "itemName: " + itemName.Title);

                var vh = holder as PushTopicViewHolder;

                if (vh == null) {
                    return;
                }

                vh.title.Text = itemName.Title;

                Log.Info(Class.SimpleName, "vh.checkBox.Text: " + vh.checkBox.Text);

                // The checked state comes only from the push manager, not from stored settings.
                var isSubscribed = pushManager.GetSubscriptionForTopic(GetTopicByTitle(itemName.Title)) != null;
                vh.checkBox.Checked = isSubscribed;

                // A recycled holder's old listener is still attached when Checked is set above,
                // but it returns early because nothing is pressed; this replaces it with a
                // listener for the current item.
                vh.checkBox.SetOnCheckedChangeListener(new CheckChangeListener(activity, itemName, vh));
           }
        }

        /// <summary>
        /// The same title lookup as the listener's, written with FirstOrDefault.
        /// </summary>
        private static PushTopic GetTopicByTitle(string title) => mTopics.FirstOrDefault(pushTopic => pushTopic.Title.Equals(title));

        /// <summary>
        /// Anything other than CATEGORY gets the topic layout; inflation errors are logged and
        /// rethrown.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            try {
                if (viewType.Equals(PushListItem.CATEGORY)) {
                    Log.Info(Class.SimpleName, "PushListItem: " + PushListItem.CATEGORY);
                    return new PushCategoryViewHolder(LayoutInflater.From(activity)
                                                                    .Inflate(Resource.Layout.listItem_push_category, parent, false));
                } 
                Log.Info(Class.SimpleName, "PushListItem: " + PushListItem.TOPIC);
                return new PushTopicViewHolder(LayoutInflater.From(activity)
                                                             .Inflate(Resource.Layout.listItem_push_topic, parent, false));
                
            } catch (System.Exception e) {
                Log.Debug(Class.SimpleName, e.Message);
                System.Console.WriteLine(e);
                throw;
            }
        }

        public override int ItemCount => mItems.Count;

        /// <summary>
        /// Delegates to the item, giving 1 for headers and -1 for topics; exceptions such as an
        /// out-of-range position are logged and rethrown.
        /// </summary>
        public override int GetItemViewType(int position) {
            try {
                return (mItems[position]).GetCategory();
            } catch (System.Exception e) {
                Log.Debug(Class.SimpleName, e.Message);
                System.Console.WriteLine(e);
                throw;
            }
        }
    }
}
