// Stand-in for Xamarin.AndroidX.Media (AndroidX.Media, AndroidX.Media.App, AndroidX.Media.Session).
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Support.V4.Media.Session;

namespace AndroidX.Media
{
    public abstract partial class MediaBrowserServiceCompat : Service
    {
        public MediaSessionCompat.Token SessionToken { get; set; }

        public abstract BrowserRoot OnGetRoot(string clientPackageName, int clientUid, Bundle rootHints);
        public abstract void OnLoadChildren(string parentId, Result result);

        /// <summary>The browser's bind: the running service of the component's class, created if needed.</summary>
        internal static MediaBrowserServiceCompat Bind(Context context, ComponentName component)
        {
            var t = component?.Type;
            if (t == null || !typeof(MediaBrowserServiceCompat).IsAssignableFrom(t)) return null;
            if (!Host.Services.TryGetValue(t, out var s))
            {
                s = (Service)Activator.CreateInstance(t, true);
                s.BaseContext = Host.App;
                Host.Services[t] = s;
                s.OnCreate();
            }
            return (MediaBrowserServiceCompat)s;
        }

        public sealed partial class BrowserRoot : Java.Lang.Object
        {
            public BrowserRoot(string rootId, Bundle extras) { RootId = rootId; Extras = extras; }
            public string RootId { get; }
            public Bundle Extras { get; }
        }

        public partial class Result : Java.Lang.Object
        {
            public Java.Lang.Object Value { get; private set; }
            public void SendResult(Java.Lang.Object result) => Value = result;
        }
    }
}

namespace AndroidX.Media.Session
{
    public partial class MediaButtonReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Does nothing here, while the library forwards the media button intent to the app's media
        /// service.
        /// </summary>
        public override void OnReceive(Context context, Intent intent) { }

        public static PendingIntent BuildMediaButtonPendingIntent(Context context, long action)
        {
            var intent = new Intent(Intent.ActionMediaButton);
            intent.PutExtra("media_action", action);
            return PendingIntent.GetBroadcast(context, (int)action, intent, PendingIntentFlags.UpdateCurrent);
        }
    }
}

namespace AndroidX.Media.App
{
    public partial class NotificationCompat : Java.Lang.Object
    {
        public partial class MediaStyle : AndroidX.Core.App.NotificationCompat.Style
        {
            public MediaSessionCompat.Token Session { get; private set; }
            public MediaStyle SetMediaSession(MediaSessionCompat.Token token) { Session = token; return this; }
            /// <summary>
            /// This and the two setters below ignore their arguments, which the library stores to
            /// shape the notification.
            /// </summary>
            public MediaStyle SetShowActionsInCompactView(params int[] actions) => this;
            public MediaStyle SetShowCancelButton(bool show) => this;
            public MediaStyle SetCancelButtonIntent(PendingIntent intent) => this;
        }
    }
}
