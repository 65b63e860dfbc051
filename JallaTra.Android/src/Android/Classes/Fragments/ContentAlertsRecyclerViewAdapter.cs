/*
 * Binds a mixed list of header rows and content offers to a RecyclerView, each offer with a check
 * box that subscribes or unsubscribes its push topic. OnCreateViewHolder picks the layout from
 * GetItemViewType, and OnBindViewHolder fills the row. Toggling a box runs updateSubscription,
 * which calls the push manager asynchronously and then, on the UI thread, stores the outcome in
 * settings and sets the box to match. _ignoreCheckedChange and the per-holder handler map keep
 * such programmatic changes from starting another request.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using JallaTra.Android.Classes.Fragments.PushSettings;
using JallaTra.Core.Data;
using JallaTra.Core.Push;

namespace JallaTra.Android
{
    public class ContentAlertsRecyclerViewAdapter : RecyclerView.Adapter
    {
        Activity activity;
        List<ContentListItem> mOffersList = new List<ContentListItem>();
        private SettingsManager _settingsManager = new SettingsManager();
        /// <summary>
        /// True only while a callback sets a box itself, so the CheckedChange handler skips
        /// updateSubscription during that assignment.
        /// </summary>
        private bool _ignoreCheckedChange;
        /// <summary>
        /// The handler attached to each recycled holder, kept so a rebind can detach it before
        /// wiring one for the new row.
        /// </summary>
        private Dictionary<ContentAlertViewHolder, EventHandler<CompoundButton.CheckedChangeEventArgs>> _checkedHandlers = new Dictionary<ContentAlertViewHolder, EventHandler<CompoundButton.CheckedChangeEventArgs>>();

        public ContentAlertsRecyclerViewAdapter(List<ContentListItem> offerList, Activity activity) {
            this.mOffersList = offerList;
            this.activity = activity;
        }

        /// <summary>
        /// Header rows must hold a PushDayList and offer rows an OfferMessage; anything else only
        /// logs and leaves the row showing its previous content.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {
            var type = GetItemViewType(position);
            Log.Info(Class.SimpleName, "type: " + type);

            if (type.Equals(ContentListItem.CATEGORY)) {
                var offersObject = mOffersList[position] as PushDayList;

                if (offersObject != null) {
                    Log.Debug(Class.SimpleName, "offersObject is not null");
                    var vh = holder as ContentCategoryViewHolder;

                    vh.title.Text = offersObject.name;
                    Color bc = Color.Rgb(242, 242, 242);
                    vh.ItemView.SetBackgroundColor(bc);
                } else {
                    Log.Debug(Class.SimpleName, "offersObject is null");
                }
            } else {
                var offerMessage = mOffersList[position] as OfferMessage;

                if (offerMessage != null) {
                    var pushManager = PushManager.Manager;

                    Log.Debug(Class.SimpleName, "offerMessage is not null");
                    var vh = holder as ContentAlertViewHolder;

                    vh.description.Text = offerMessage.description;
                    vh.title.Text = offerMessage.name;

                    // The offer's arn is the topic identifier and its name the title; the same
                    // topic is used for the settings key and for updateSubscription.
                    var thisTopic = new PushTopic(offerMessage.arn, offerMessage.name);

                    var isSubscribed = pushManager.GetSubscriptionForTopic(thisTopic) != null;

                    // A stored setting wins over the push manager. For example, stored false with
                    // an existing subscription shows the box unchecked; with no setting, the
                    // subscription decides.
                    isSubscribed = _settingsManager.Read<bool?>(thisTopic.Identifier) ?? isSubscribed;
                    // Detached before Checked is set; otherwise the assignment would fire the
                    // previous row's handler and request a change for the wrong topic.
                    if (_checkedHandlers.TryGetValue(vh, out var oldHandler)) {
                        vh.checkBox.CheckedChange -= oldHandler;
                    }
                    vh.checkBox.Checked = isSubscribed;

                    // Attached only after the state is set, so binding never triggers a request.
                    EventHandler<CompoundButton.CheckedChangeEventArgs> handler = (sender, args) => { if (!_ignoreCheckedChange) updateSubscription(thisTopic, vh); };
                    _checkedHandlers[vh] = handler;
                    vh.checkBox.CheckedChange += handler;
                } else {
                    Log.Debug(Class.SimpleName, "offerMessage is null");
                }
            }
        }

        /// <summary>
        /// Anything other than CATEGORY gets the alert layout; inflation errors are logged and
        /// rethrown.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            try {
                if (viewType.Equals(ContentListItem.CATEGORY)) {
                    Log.Info(Class.SimpleName, "ContentListItem: " + ContentListItem.CATEGORY);
                    return new ContentCategoryViewHolder(LayoutInflater.From(activity)
                                                                       .Inflate(Resource.Layout.listItem_content_category, parent, false));
                } 
                Log.Info(Class.SimpleName, "ContentListItem: " + ContentListItem.ALERT);
                return new ContentAlertViewHolder(LayoutInflater.From(activity)
                                                                .Inflate(Resource.Layout.listItem_content_alert, parent, false));
                
            } catch (System.Exception e) {
                Log.Debug(Class.SimpleName, e.Message);
                System.Console.WriteLine(e);
                throw;
            }
        }

        public override int ItemCount => mOffersList.Count;

        public override int GetItemViewType(int position) => (mOffersList[position]).GetCategory();

        /// <summary>
        /// Replaces the list reference, not its contents, and redraws every row.
        /// </summary>
        public void updateData(List<ContentListItem> offerList) {
            this.mOffersList = offerList;
            this.NotifyDataSetChanged();
        }

        /// <summary>
        /// The box's new checked state decides between subscribing and unsubscribing; the topic
        /// identifier is logged as the event parameter.
        /// </summary>
        private void updateSubscription(PushTopic thisTopic, ContentAlertViewHolder vh) {
            List<string> stringKey = new List<string>();
            List<string> stringValue = new List<string>();

            stringKey.Add("topic");
            stringValue.Add(thisTopic?.Identifier);

            PushManager pushManager = PushManager.Manager;

            var subscription = pushManager.GetSubscriptionForTopic(thisTopic);
            var isSubscribed = subscription != null;
            // For the debug log only; the action taken follows the check box, not this state.
            var action = $"{(isSubscribed ? "Unsubscribing from" : "Subscribing to")} {thisTopic.Title}";

            Log.Debug(Class.SimpleName, action);

            if (vh.checkBox.Checked) {
                EventLogger.Logger.logEvent("push_settings_subscribe_to_content", stringKey, stringValue);

                // The loaded user's ID, or null when no user is loaded.
                string tempID = null;
                if (DataManager.Manager.thisUser != null) {
                    tempID = DataManager.Manager.thisUser.data.results.id.ToString();
                }

                pushManager.SubscribeToTopic(thisTopic.Identifier, tempID)
                           .ContinueWith(task => {
                               var success = task.Result;

                               activity.RunOnUiThread(() => {
                                   _settingsManager.Read<bool?>(thisTopic.Identifier);
                                   // The outcome becomes both the setting and the box state, so a
                                   // failed subscribe unchecks the box and later binds read false.
                                   _settingsManager.Write(thisTopic.Identifier, success);
                                   _settingsManager.Read<bool?>(thisTopic.Identifier);

                                   _ignoreCheckedChange = true;
                                   vh.checkBox.Checked = success;
                                   _ignoreCheckedChange = false;
                               });
                           });
            } else {
                EventLogger.Logger.logEvent("push_settings_unsubscribe_from_content", stringKey, stringValue);

                // subscription was looked up at the start of this call and is null if none existed
                // then.
                pushManager.UnsubscribeFromTopic(subscription)
                           .ContinueWith(task => {
                               var success = task.Result;

                               activity.RunOnUiThread(() => {
                                   // Inverted because the setting means subscribed: success stores
                                   // false and unchecks the box, while failure stores true and
                                   // keeps it checked.
                                   _settingsManager.Write(thisTopic.Identifier, !success);

                                   _ignoreCheckedChange = true;
                                   vh.checkBox.Checked = !success;
                                   _ignoreCheckedChange = false;
                               });
                           });
            }
        }
    }
}
