/*
 * Keeps one push device record in the settings store and keeps it in step with the push service
 * through PushApiClient. UpdateRemotePushDeviceRegistration registers the token. Once the server
 * returns an identifier, it persists the device and runs the one-time lineup switch and
 * default-topic subscription, each guarded by a settings flag. SubscribeToTopic and
 * UnsubscribeFromTopic call the service, then change the device's subscription list under a lock,
 * persist it and raise PushDevicePersisted. They also post or delete the subscription at a second
 * HTTP endpoint. Per-topic booleans are stored under the topic identifier itself.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using JallaTra.Core.Data;
using Newtonsoft.Json;
using JallaTra.Core.Networking;
using Newtonsoft.Json.Serialization;

namespace JallaTra.Core.Push
{
    public delegate void PushDevicePersisted(PushDevice pushDevice);

    public abstract class PushManager
    {
        /// <summary>
        /// Keys for the stored device and the two one-time flags; per-topic flags use the raw topic
        /// identifier as their key instead.
        /// </summary>
        private const string PushDeviceSettingsKey = "pushmanager.pushdevice";
        private const string HasAutosubscribedInitialTopicsSettingsKey = "pushmanager.hasautosubscribedinitialtopics";
        private const string HasSwitchedMLBLineupsTopicSettingsKey = "pushmanager.hasswitchedmlblineupstopic";

        protected readonly PushApiClient ApiClient;
        protected readonly ISettingsManager SettingsManager;
        /// <summary>
        /// Subscribe and unsubscribe continuations can run at the same time on pool threads,
        /// because AutosubscribeDefaultTopics starts many subscribes together; this lock serializes
        /// list changes and the persist that follows them.
        /// </summary>
        private readonly object subscriptionsLock = new object();
        protected PushDevice PushDevice { get; private set; }
        /// <summary>
        /// Returns an empty string instead of null when there is no device or no token.
        /// </summary>
        public string getDeviceToken()
        {
            if (this.PushDevice != null && this.PushDevice.DeviceToken != null)
            {
                return this.PushDevice.DeviceToken;
            }

            return "";
        }

        public PushDevice getPushDevice()
        {
            return this.PushDevice;
        }

        public bool HasAutosubscribedInitialTopics
        {
            // A missing key reads as null, which is not equal to true, so the flag defaults to
            // false.
            get { return SettingsManager.Read<bool?>(HasAutosubscribedInitialTopicsSettingsKey) == true; }
            set { SettingsManager.Write(HasAutosubscribedInitialTopicsSettingsKey, value); }
        }

        public bool HasSwitchedMLBLineupsTopic
        {
            get { return SettingsManager.Read<bool?>(HasSwitchedMLBLineupsTopicSettingsKey) == true; }
            set { SettingsManager.Write(HasSwitchedMLBLineupsTopicSettingsKey, value); }
        }

        public event PushDevicePersisted PushDevicePersisted;

        protected PushManager(PushApiClient apiClient, ISettingsManager settingsManager)
        {
            ApiClient = apiClient;
            SettingsManager = settingsManager;

            // May be null when nothing is stored yet; UpdateRemotePushDeviceRegistration creates
            // the device in that case.
            this.PushDevice = SettingsManager.Read<PushDevice>(PushDeviceSettingsKey);
        }

        /// <summary>
        /// Writes the whole device under one key, then passes the same instance to listeners; the
        /// subscribe and unsubscribe paths call this inside subscriptionsLock.
        /// </summary>
        private void PersistPushDevice()
        {
            this.SettingsManager?.Write(PushDeviceSettingsKey, PushDevice);

            var handler = this.PushDevicePersisted;
            handler?.Invoke(this.PushDevice);
        }

        public virtual Task UpdateRemotePushDeviceRegistration(string applicationIdentifier, string deviceToken)
        {

            // The local record is updated before the server call, so the new token is kept in
            // memory even if registration fails; it is written to settings only after a successful
            // response.
            if (PushDevice == null)
            {
                PushDevice = new PushDevice(applicationIdentifier, deviceToken);
            }
            else
            {
                this.PushDevice?.UpdateDevice(applicationIdentifier, deviceToken);
            }

            return ApiClient.RegisterPushDevice(applicationIdentifier, deviceToken).ContinueWith(task =>
            {

                var deviceIdentifier = task.Result;

                // A null identifier means registration did not succeed; the device is then neither
                // persisted nor used for the follow-up steps, and the task still completes
                // normally.
                if (deviceIdentifier != null)
                {
                    this.PushDevice.Identifier = deviceIdentifier;
                    PersistPushDevice();

                    // The lineup switch is started without waiting. Only the autosubscribe task is
                    // returned, so the caller's task finishes when that one completes.
                    if (!HasSwitchedMLBLineupsTopic)
                    {
                        SwitchDefaultMLBLineups();
                    }
                    if (!HasAutosubscribedInitialTopics)
                    {
                        return AutosubscribeDefaultTopics();
                    }
                }

                // A completed task for the cases where nothing more runs; Unwrap lets the caller
                // await whichever inner task was chosen.
                return Task.FromResult<object>(null);
            }).Unwrap();
        }

        public Task<PushTopic[]> GetTopics()
        {
            return ApiClient.GetTopics();
        }
       public Task<PushTopic[]> GetPremiumTopics()
        {
            return ApiClient.GetPremiumTopics();
        }

        private static readonly JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings()
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        
        /// <summary>
        /// Posts the subscription token, the current device token and the optional user fields to a
        /// separate subscriptions endpoint. As an async void method it cannot be awaited. Any
        /// exception from the post or the read is caught and discarded, and the response body is
        /// not used.
        /// </summary>
        public async void  SaveSubscription(string subscription_token, string user_id = null, string user_product_id = null)
        {
            string url = "https://api-p.alerts.example/subscriptions?key=YOUR_API_KEY";

            var payload = new PushSubPayload();
            payload.user_id = user_id;
            payload.subscription_token = subscription_token;
            payload.device_token = this.getDeviceToken();
            payload.user_product_id = user_product_id;
           
            // The payload is wrapped under a payload property; names such as user_id are already
            // lower case, so the camel-case resolver leaves them unchanged.
            string jsonData = JsonConvert.SerializeObject( new BigPushSubPayload() { payload = payload }, DefaultSerializerSettings);

          
            using (var httpClient = new HttpClient())
            {
                var content = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
                try
                {
                    var response = await httpClient.PostAsync(url, content);
                    string contents = await response.Content.ReadAsStringAsync();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns whether the service gave back a subscription identifier. On success the
        /// subscription is recorded and persisted locally, and SaveSubscription is started. A null
        /// PushDevice or Identifier sends a null device identifier to the service.
        /// </summary>
        public Task<bool> SubscribeToTopic(string topicIdentifier, string user_id = null, string user_product_id = null)
        {
            var device = this.PushDevice;
            var deviceIdentifier = this.PushDevice?.Identifier;

            return ApiClient.SubscribePushDevice(deviceIdentifier, topicIdentifier).ContinueWith(task =>
            {
                var subscriptionIdentifier = task.Result;
                var result = subscriptionIdentifier != null;

                if (subscriptionIdentifier != null)
                {
                    var subscription = new PushTopicSubscription(subscriptionIdentifier, topicIdentifier);

                    lock (subscriptionsLock)
                    {
                        this.PushDevice.AddSubscription(subscription);
                        PersistPushDevice();
                    }

                     // Started without waiting; the returned bool does not depend on this call.
                     this.SaveSubscription(subscriptionIdentifier, user_id, user_product_id);
                }

                return result;
            });
        }

        /// <summary>
        /// Places the token in the path of a delete at the separate endpoint; like SaveSubscription
        /// it cannot be awaited and discards any exception.
        /// </summary>
        public async void DeleteSubscription(string subscription_token)
        {
            string url = "https://api-p.alerts.example/subscriptions/"+ subscription_token + "?key=YOUR_API_KEY";

         
            using (var httpClient = new HttpClient())
            {
           
                try
                {
                    var response = await httpClient.DeleteAsync(url);
                    string contents = await response.Content.ReadAsStringAsync();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Only when the service reports success is the subscription deleted at the second endpoint
        /// and removed locally; a false result leaves local state unchanged.
        /// </summary>
        public Task<bool> UnsubscribeFromTopic(PushTopicSubscription subscription)
        {

            return ApiClient.UnsubscribePushDevice(subscription?.Identifier).ContinueWith(task =>
            {
                var result = task.Result;

                if (result)
                {
                    DeleteSubscription(subscription.Identifier);
                    lock (subscriptionsLock)
                    {
                        // Removal is by reference, so pass the instance taken from
                        // PushDevice.Subscriptions, for example one returned by
                        // GetSubscriptionForTopic.
                        this.PushDevice.RemoveSubscription(subscription);
                        PersistPushDevice();
                    }
                }

                return result;
            });
        }

        /// <summary>
        /// Calls only the service; the local list, the persisted device and the second endpoint are
        /// left as they are.
        /// </summary>
        public Task<bool> UnsubscribeFromTopicWithoutRemovingSetting(PushTopicSubscription subscription)
        {

            return ApiClient.UnsubscribePushDevice(subscription.Identifier).ContinueWith(task =>
            {
                var result = task.Result;

                return result;
            });
        }

        /// <summary>
        /// Moves a lineup subscription from the old topic identifier to the new one. Example: a
        /// stored subscription for lineups-mlb with no setting under that key gives previousValue
        /// true, so both calls start. The same subscription with a stored false gives false, and
        /// nothing changes.
        /// </summary>
        public void SwitchDefaultMLBLineups()
        {

            var oldMlbTopic = new PushTopic("lineups-mlb", "MLB Lineups");
            var newMlbTopic = new PushTopic("alerts-lineup-mlb", "MLB Lineups");

            var subscription = this.GetSubscriptionForTopic(oldMlbTopic);

            var previousValue = (subscription != null);
            // A stored per-topic bool overrides whether a subscription exists; null means no
            // choice was stored.
            if (SettingsManager.Read<bool?>(oldMlbTopic.Identifier) != null)
            {
                previousValue = (SettingsManager.Read<bool?>(oldMlbTopic.Identifier) == true);
            }

            if (previousValue)
            {
                // Unsubscribe and subscribe start concurrently and are not awaited. The old key
                // stores !didUnsubscribe, so it reads true only while the old subscription is
                // still active.
                this.UnsubscribeFromTopic(subscription).ContinueWith(task2 =>
                {
                    var didUnsubscribe = task2.Result;

                    SettingsManager.Write(oldMlbTopic.Identifier, !didUnsubscribe);
                });

                this.SubscribeToTopic(newMlbTopic.Identifier).ContinueWith(task =>
                {
                    var didSubscribe = task.Result;

                    SettingsManager.Read<bool?>(newMlbTopic.Identifier);
                    SettingsManager.Write(newMlbTopic.Identifier, didSubscribe);
                    SettingsManager.Read<bool?>(newMlbTopic.Identifier);
                });
            }

            // Set at once, before either request finishes, so the switch is attempted only once
            // even if the requests fail.
            this.HasSwitchedMLBLineupsTopic = true;
        }
        /// <summary>
        /// Marks the four urgent topics and the news topic as enabled in settings, subscribes to
        /// news without waiting, then subscribes to every identifier the server lists as default.
        /// The urgent topics get a subscription only if the server's default list contains them.
        /// </summary>
        public Task AutosubscribeDefaultTopics()
        {
            var urgentNbaAlertTopic = new PushTopic("alerts-urgent-nba", "NBA Urgent");
            var urgentNflAlertTopic = new PushTopic("alerts-urgent-nfl", "NFL Urgent");
            var urgentMlbAlertTopic = new PushTopic("alerts-urgent-mlb", "MLB Urgent");
            var urgentPgaAlertTopic = new PushTopic("alerts-urgent-pga", "PGA Urgent");

            var newsTopic = new PushTopic("marketing", "JallaTra News");

            SettingsManager.Write(urgentNbaAlertTopic.Identifier, true);
            SettingsManager.Write(urgentNflAlertTopic.Identifier, true);
            SettingsManager.Write(urgentMlbAlertTopic.Identifier, true);
            SettingsManager.Write(urgentPgaAlertTopic.Identifier, true);

            SettingsManager.Write(newsTopic.Identifier, true);

            this.SubscribeToTopic(newsTopic.Identifier).ContinueWith(task =>
            {
                var didSubscribe = task.Result;

                SettingsManager.Read<bool?>(newsTopic.Identifier);
                SettingsManager.Write(newsTopic.Identifier, didSubscribe);
                SettingsManager.Read<bool?>(newsTopic.Identifier);
            });

            // The default subscribes run together through WhenAll. The last continuation does not
            // inspect the previous task, so the flag is set and the returned task succeeds even if
            // fetching or subscribing faulted.
            return this.ApiClient.GetDefaultTopicIdentifiers().ContinueWith(task => Task.WhenAll(task.Result.Select(identifier => this.SubscribeToTopic(identifier)))).Unwrap().ContinueWith(task =>
            {
                HasAutosubscribedInitialTopics = true;
            });
        }

        public PushTopicSubscription GetSubscriptionForTopic(PushTopic pushTopic)
        {
            try
            {

                // A null topic or identifier returns null instead of attempting a match.
                if ((pushTopic == null) || (pushTopic.Identifier == null))
                {
                    return null;
                }

                // Returns the first ordinal match; a null device or list gives null. An exception,
                // such as one from a stored subscription with a null TopicIdentifier, is caught
                // below and also yields null.
                return this.PushDevice?.Subscriptions?.FirstOrDefault(s => s.TopicIdentifier.Equals(pushTopic.Identifier));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
