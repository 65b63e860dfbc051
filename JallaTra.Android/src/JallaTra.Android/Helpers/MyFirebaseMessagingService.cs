/*
 * Turns each incoming Firebase Cloud Messaging data payload into a system notification whose tap
 * opens a screen chosen from the payload. SendNotification records an analytics event and skips
 * payloads whose content hash this service instance has already shown. It picks a click intent
 * first from the optional JSON "offer" field and then from top-level keys that can override that
 * choice. It drops payloads whose _timestamp is already flagged in SettingsManager, then posts the
 * notification along with a group summary. The Create*Intent helpers build the Intents for each
 * destination, and every exception in the flow is logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Firebase.Messaging;
using Android.Util;
using JallaTra.Core.Data;
using Application = Android.App.Application;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;

namespace JallaTra.Android
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        private const string TAG = "MyFirebaseMsgService";

        // Holds one boolean flag per seen _timestamp plus the last timestamp received.
        protected readonly ISettingsManager SettingsManager = new SettingsManager();
        internal static readonly string CHANNEL_ID = "my_notification_channel";
        // Hashes of payloads shown by this service object. The list lives in memory, so it starts
        // empty whenever the service is created again.
        IList<int> _DisplayedNotificationHashes = new List<int>();

        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);
            // Only the data map is used, not any notification block of the message.
            this.SendNotification(message.Data);
        }

        // A plain resolver with no custom converters, used to parse the "offer" JSON.
        static Newtonsoft.Json.JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver()
        };

        public void SendNotification(IDictionary<string, string> data)
        {
            try
            {
                var analytics = AnalyticsManager.Manager;
                analytics.SendEvent(category: "Network",
                                        action: "AndroidAlert",
                                        label: "AndroidAlert");

                var context = Application.Context;
                var clickIntent = CreateDefaultIntent();

                var extrasHash = GetBundleHash(data);
                // Identical payloads, with the same keys and values, give the same hash and are
                // shown only once. A hash is recorded only after a successful post, so a payload
                // that failed or had an empty message can be shown later.
                if (_DisplayedNotificationHashes.Any(h => h == extrasHash))
                {
                    Log.Info(TAG, "Already processed notification with hash: {0}", extrasHash);
                    return;
                }

                Log.Info(TAG, "Hash: {0}", extrasHash);

                string urlString;
                string appID, teamID, gameId, offerString, leagueID, audio, marketing, type, timestamp, post_id;
                // TryGetValue leaves the variable null when the key is absent, and the routing
                // below relies on those nulls.
                data.TryGetValue("url", out urlString);
                data.TryGetValue("sport_id", out leagueID);
                data.TryGetValue("schedule_id", out gameId);
                data.TryGetValue("team_id", out teamID);
                data.TryGetValue("audio", out audio);
                data.TryGetValue("marketing", out marketing);
                data.TryGetValue("type", out type);
                data.TryGetValue("_timestamp", out timestamp);
                data.TryGetValue("app_id", out appID);
                data.TryGetValue("post_id", out post_id);
                data.TryGetValue("offer", out offerString);

                PushOffer offer = null;

                // Routing from the offer object: app_id is checked first, then type, then sport
                // plus game, then top-level audio and marketing, and finally offer.url. The first
                // match wins within this block.
                if (offerString != null)
                {
                    Log.Debug(Class.SimpleName, "offer: " + offerString);
                    try
                    {
                        // A malformed offer is logged and leaves offer null, so only the audio and
                        // marketing branches can still match here.
                        offer = JsonConvert.DeserializeObject<PushOffer>(offerString,
                            DefaultSerializerSettings);
                    }
                    catch (JsonSerializationException ex)
                    {
                        Console.WriteLine(ex);
                        Log.Debug(Class.SimpleName, "err: " + ex);
                    }
                    // An app_id that matches none of the names, or "wr-cb-matchup-chart", keeps
                    // the default MainTabActivity intent.
                    if (offer != null && offer.app_id != null)
                    {
                        if (offer.app_id.Equals("podcast"))
                        {
                            //show audio
                            clickIntent = CreateAudioIntent();
                        }
                        else if (offer.app_id.Equals("lineuphq"))
                        {
                            // The top-level app_id is passed here, not offer.app_id.
                            clickIntent = CreatLHQIntent(appID);
                        }
                        else if (offer.app_id.Equals("projected-ownership"))
                        {
                            clickIntent = CreatePremiumIntent();
                        }
                        else if (offer.app_id.Equals("projections"))
                        {
                            // The sport comes from the top-level sport_id key, which must parse as
                            // a number.
                            clickIntent = CreateProjectionIntent(leagueID);
                        }
                        else if (offer.app_id.Equals("lineups"))
                        {
                            clickIntent = CreateLineupsIntent();
                        }
                        else if (offer.app_id.Equals("cvr"))
                        {
                            clickIntent = CreatePremiumIntent();
                        }
                        else if (offer.app_id.Equals("vegas"))
                        {
                            clickIntent = CreateDefaultIntent();
                        }
                        else if (offer.app_id.Equals("wr-cb-matchup-chart"))
                        {
                        }
                    }
                    else if (offer != null && offer.type != null)
                    {
                        if (offer.type.Equals("lineup"))
                        {
                            clickIntent = CreateLineupsIntent();
                        }
                        else if (offer.type.Equals("article"))
                        {
                            // Prefers the offer's post_id over the top-level one. A null or
                            // non-numeric value throws, and the outer catch then drops the whole
                            // notification.
                            var intIDL = Java.Lang.Long.ValueOf(offer.post_id ?? post_id);
                            clickIntent = CreateArticleIntent((long)intIDL);
                        }
                        else if (offer.type.Equals("tool"))
                        {
                        }
                        else if (offer.type.Equals("podcast"))
                        {   //show audio
                            clickIntent = CreateAudioIntent();
                        }
                        else if (offer.type.Equals("video"))
                        {
                            if (offer.post_id != null)
                                clickIntent = CreateArticleIntent(Convert.ToInt64(offer.post_id));
                            else
                                clickIntent = CreateWebViewIntent(offer.url);

                        }
                    }
                    else if (offer != null && offer.sport_id != null && gameId != null)
                    {
                        // Uses the top-level sport_id when present, otherwise offer.sport_id. The
                        // game id must parse as a number, and the team id is optional.
                        clickIntent = CreateGameDetailIntent(Convert.ToInt64(leagueID ?? offer.sport_id), long.Parse(gameId), teamID != null ? long.Parse(teamID) : (long?)null);
                    }
                    else if (audio != null)
                    {    //show audio
                        clickIntent = CreateAudioIntent();
                    }
                    else if (marketing != null && !marketing.Equals(""))
                    {
                        clickIntent = CreateMarketingIntent(marketing);
                    }
                    else if (offer != null && offer.url != null) { clickIntent = CreateWebViewIntent(offer.url); }
                }

                // The top-level keys are evaluated after the offer and can replace its choice. For
                // example, an offer of type "article" together with top-level app_id "lineups"
                // ends with the lineups intent. When no top-level branch matches, the offer's
                // choice stands.
                if (!string.IsNullOrEmpty(appID))
                {
                    if (appID.Equals("podcast"))
                    {
                        //show audio
                        clickIntent = CreateAudioIntent();
                    }
                    else if (appID.Equals("lineuphq"))
                    {
                        clickIntent = CreatLHQIntent(appID);
                    }
                    else if (appID.Equals("projected-ownership"))
                    {
                        clickIntent = CreatePremiumIntent();
                    }
                    else if (appID.Equals("projections"))
                    {
                        clickIntent = CreateProjectionIntent(leagueID);
                    }
                    else if (appID.Equals("lineups"))
                    {
                        clickIntent = CreateLineupsIntent();
                    }
                    else if (appID.Equals("cvr"))
                    {
                        clickIntent = CreatePremiumIntent();
                    }
                    else if (appID.Equals("vegas"))
                    {
                        clickIntent = CreateDefaultIntent();
                    }
                    else if (appID.Equals("wr-cb-matchup-chart"))
                    {
                    }
                }
                else if (!string.IsNullOrEmpty(type))
                {
                    if (type.Equals("lineup"))
                    {
                        clickIntent = CreateLineupsIntent();
                    }
                    else if (type.Equals("article"))
                    {
                        // post_id must be present and numeric; otherwise the exception ends
                        // processing in the outer catch.
                        var intIDL = Java.Lang.Long.ValueOf(post_id);
                        clickIntent = CreateArticleIntent((long)intIDL);
                    }
                    else if (type.Equals("tool"))
                    {
                    }
                    else if (type.Equals("podcast"))
                    {   //show audio
                        clickIntent = CreateAudioIntent();
                    }
                    else if (type.Equals("video"))
                    {
                        if (post_id != null)
                            clickIntent = CreateArticleIntent(Convert.ToInt64(post_id));
                        else
                            clickIntent = CreateWebViewIntent(urlString);

                    }
                }
                else if (!string.IsNullOrEmpty(leagueID) && !string.IsNullOrEmpty(gameId))
                {
                    // Both ids must parse as long values. teamID is optional, but when it is
                    // present it must be numeric too.
                    clickIntent = CreateGameDetailIntent(long.Parse(leagueID), long.Parse(gameId), teamID != null ? long.Parse(teamID) : (long?)null);
                }
                else if (audio != null)
                {    //show audio
                    clickIntent = CreateAudioIntent();
                }
                else if (marketing != null && !marketing.Equals(""))
                {
                    clickIntent = CreateMarketingIntent(marketing);
                }
                else if (offer != null && offer.url != null) { clickIntent = CreateWebViewIntent(offer.url); }

                // The flag for this timestamp is read before it is set to true, so the first
                // arrival is shown and any later one with the same timestamp returns here. The
                // latest timestamp is also stored under "_timestamp" and must parse as a long.
                if (timestamp != null)
                {
                    var displayed = SettingsManager.Read<bool?>(timestamp.ToString()).GetValueOrDefault();
                    SettingsManager.Write(timestamp.ToString(), value: true);

                    SettingsManager.Write<long>("_timestamp",
                                value: Convert.ToInt64(timestamp));
                    if (displayed) return;
                }

                var title = "";
                // The "message" value becomes the notification body, while the title is a fixed
                // string.
                data.TryGetValue("message", out title);

                Log.Debug(TAG, "message: " + title);

                int color = ContextCompat.GetColor(context, Resource.Color.pushDarkBlue);
                // Group summary posted next to the message so the posts are bundled under
                // MainTabActivity.GROUP_ID.
                var notifications = new NotificationCompat.Builder(context, channelId: MainTabActivity.CHANNEL_ID).SetSmallIcon(Resource.Drawable.sidebar_logo)
                   .SetColor(color)
                    .SetGroupSummary(true)

                                    .SetGroup(MainTabActivity.GROUP_ID);

                // The payload hash doubles as the PendingIntent request code, so different
                // payloads keep separate tap targets.
                var mNotification = CreateNotification("RG Lineups", title, clickIntent, extrasHash);

                if (mNotification != null)
                {
                    try
                    {
                        // A blank message suppresses the notification and leaves the hash
                        // unrecorded.
                        if (string.IsNullOrWhiteSpace(title))
                            return;
                        // The id is the current second, 0 to 59, so a later post landing on the
                        // same second value replaces an earlier one that is still shown. The
                        // summary always uses id 2 and is replaced on each post.
                        NotificationManagerCompat.From(context).Notify(DateTime.Now.Second, mNotification);

                        NotificationManagerCompat.From(context).Notify(2, notifications.Build());
                        _DisplayedNotificationHashes?.Add(extrasHash);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(TAG, "Exception: " + ex);
                    }
                }
            }
            catch (Exception ex)
            {

                Log.Debug(Class.SimpleName, ex.ToString());
                Console.WriteLine(ex);
            }
        }

        // Hashes the payload as "key:value\n" lines in the dictionary's enumeration order. For
        // example, {"type":"lineup"} hashes the text "type:lineup\n". A null map gives -1.
        int GetBundleHash(IDictionary<string, string> data){
            
            if(data == null)
            {
                return -1;
            }
            var sb = new StringBuilder();
            foreach (var key in data.Keys)
            {
                var value = "";
                data.TryGetValue(key, out value);
                sb.AppendFormat("{0}:{1}\n", key, value);
            }
            
            
            return sb.ToString().GetHashCode();
        }

        // NewTask and ClearTask start MainTabActivity in a fresh task and clear whatever that task
        // held before.
        Intent CreateDefaultIntent()
        {
            var intent = new Intent(Application.Context, typeof(MainTabActivity));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

            return intent;
        }

        Intent CreatePremiumIntent()
        {
            var intent = new Intent(Application.Context, typeof(MainTabActivity));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            // MainTabActivity receives the marker "cvr" under CVR_KEY.
            intent.PutExtra(MainTabActivity.CVR_KEY, "cvr");

            return intent;
        }

        Intent CreateProjectionIntent(string sportId)
        {
            var intent = new Intent(Application.Context, typeof(MainTabActivity));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

            // A null or non-numeric sportId throws here.
            Java.Lang.Long intID = Java.Lang.Long.ValueOf(sportId);
            intent.PutExtra(MainTabActivity.PROJECTIONS_KEY, (long)intID);
            return intent;
        }

        Intent CreatLHQIntent(string appId)
        {
            var intent = new Intent(Application.Context, typeof(MainTabActivity));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            intent.PutExtra(MainTabActivity.LHQ_KEY, appId);

            return intent;
        }

        // Sets only NewTask, so an existing task is not cleared before the article opens.
        Intent CreateArticleIntent(long postId)
        {
            var intent = new Intent(Application.Context, typeof(ArticleDetailActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            intent.PutExtra(ArticleDetailActivity.article_id, postId);

            return intent;
        }

        Intent CreateMarketingIntent(string url)
        {
            var intent = new Intent(Application.Context, typeof(MainTabActivity));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            // Marker 1 and the url tell MainTabActivity to handle a marketing link.
            intent.PutExtra("isMarketing", 1);
            intent.PutExtra("url", url);
            return intent;
        }

        Intent CreateAudioIntent()
        {
            var intent = new Intent(Application.Context, typeof(MainTabActivity));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            intent.PutExtra("isAudio", 1);
            return intent;
        }

        // Carries no task flags. The game and team extras are added only when they have values.
        Intent CreateGameDetailIntent(long sportId, long? gameId, long? teamId)
        {
            var intent = new Intent(Application.Context, typeof(GameDetailActivity));
            intent.PutExtra(Constants.DataKeys.Intent.GameDetail.SportId, sportId);

            if (gameId.HasValue)
                intent.PutExtra(Constants.DataKeys.Intent.GameDetail.GameId, gameId.Value);

            if (teamId.HasValue)
                intent.PutExtra(Constants.DataKeys.Intent.GameDetail.TeamId, teamId.Value);

            return intent;
        }

        Intent CreateLineupsIntent()
        {
            var intent = new Intent(Application.Context, typeof(LineupsActivity));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

            return intent;
        }

        // Carries no task flags and passes the url unchanged, including null.
        Intent CreateWebViewIntent(string url)
        {
            var intent = new Intent(Application.Context, typeof(WebViewActivity));
            intent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);

            return intent;
        }
        // Builds the tappable notification. The PendingIntent is keyed by uniqueId, and
        // UpdateCurrent replaces the extras of an existing one with the same key.
        global::Android.App.Notification CreateNotification(string title, string desc, Intent intent, int uniqueId)
        {
            var context = Application.Context;
            var pendingIntent = global::Android.App.PendingIntent.GetActivity(context,
                                                                      uniqueId,
                                                                      intent,
                                                                      global::Android.App.PendingIntentFlags.UpdateCurrent);
            int color = ContextCompat.GetColor(context, Resource.Color.pushDarkBlue);



            // The later SetChannelId call replaces the channel passed to the Builder, so the post
            // goes to MainTabActivity.CHANNEL_ID.
            var notification = new NotificationCompat
                                .Builder(context, channelId: CHANNEL_ID)
                                .SetContentIntent(pendingIntent)
                                .SetSmallIcon(Resource.Drawable.sidebar_logo)
                                .SetAutoCancel(true)
                                .SetContentTitle(title)
                                .SetContentText(desc)
                                .SetPriority((int)NotificationPriority.Max)
                                .SetStyle(new NotificationCompat.BigTextStyle().BigText(desc))

                                .SetColor(color).SetChannelId(MainTabActivity.CHANNEL_ID)
                                 .SetGroup(MainTabActivity.GROUP_ID)

                                .Build();

            // Set after Build, this adds the default sound to the notification.
            notification.Defaults = global::Android.App.NotificationDefaults.Sound;
            Log.Debug(Class.SimpleName, "Notification created");

            return notification;
        }

        // Calls to this method take effect only in builds that define DEBUG. Each payload entry is
        // written to the log as "key: value".
        [Conditional("DEBUG")]
        public static void DumpIntent(IDictionary<string, string> data)
        {

            var logOutput = new StringBuilder();
            logOutput.AppendLine("");
            logOutput.AppendLine("BEGIN Push Intent");
            logOutput.AppendLine("=================");
            logOutput.AppendLine("");

            if (data != null)
            {
                foreach (var key in data.Keys)
                {
                    var value = "";
                    data.TryGetValue(key, out value);
                    logOutput.AppendFormat("{0}: {1}\n", key, value);
                }
            }

            logOutput.AppendLine("");
            logOutput.AppendLine("=================");
            logOutput.AppendLine("END Push Intent");
            logOutput.AppendLine("");

            Log.Info(TAG, logOutput.ToString());
        }

        // This and the lifecycle overrides below call the base implementation and log the event,
        // and add nothing else.
        public override void OnDeletedMessages()
        {
            base.OnDeletedMessages();

            Log.Debug(Class.SimpleName, "FCM deleted a pending notification");
        }

        public override void OnCreate()
        {
            base.OnCreate();
            Log.Debug(Class.SimpleName, "OnCreate called");
        }

        public override void OnStart(Intent intent, int startId)
        {
            base.OnStart(intent, startId);

            Log.Debug(Class.SimpleName, "OnStart called");
        }

        public override void OnRebind(Intent intent)
        {
            base.OnRebind(intent);

            Log.Debug(Class.SimpleName, "OnRebind called");
        }

        public override bool OnUnbind(Intent intent)
        {
            Log.Debug(Class.SimpleName, "OnUnbind called");

            return base.OnUnbind(intent);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            Log.Debug(Class.SimpleName, "OnDestroy called");
        }
        // Shape of the "offer" JSON. app_id and sport_id are typed object so they accept either a
        // string or a number.
        public class PushOffer
        {
            public object app_id { get; set; }
            public string post_id { get; set; }
            public string name { get; set; }
            public object sport_id { get; set; }
            public string type { get; set; }
            public string url { get; set; }
        }
    }
}
