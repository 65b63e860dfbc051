// Stand-in for Xamarin.Firebase (Firebase, Firebase.Analytics, Firebase.Iid, Firebase.Messaging): a device token
// kept in the data folder, analytics events recorded, and data messages the device delivers to the app's
// FirebaseMessagingService subclass.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.OS;
using Android.StandIn;

namespace Firebase
{
    public sealed partial class FirebaseApp : Java.Lang.Object
    {
        static FirebaseApp app;
        static string appDir; // one app per phone: a new data folder (a new phone in the same process) starts Firebase again

        /// <summary>Starts Firebase; on the first start in a data folder the new token reaches the app's services.</summary>
        public static FirebaseApp InitializeApp(Context context)
        {
            if (app != null && appDir == Host.DataDir) return app;
            app = new FirebaseApp(); appDir = Host.DataDir;
            if (Firebase.Iid.FirebaseInstanceId.Instance.CreateToken())
            {
                var token = Firebase.Iid.FirebaseInstanceId.Instance.Token;
                MainLooper.Post(() =>
                {
                    RunService<Firebase.Iid.FirebaseInstanceIdService>(s => s.OnTokenRefresh());
                    RunService<Firebase.Messaging.FirebaseMessagingService>(s => s.OnNewToken(token));
                });
            }
            return app;
        }

        /// <summary>Creates the app's (first) subclass of T as the system would, runs call, and ends it. False if there is none.</summary>
        internal static bool RunService<T>(Action<T> call) where T : Service
        {
            var t = Host.AppTypes.FirstOrDefault(x => x.IsSubclassOf(typeof(T)) && !x.IsAbstract);
            if (t == null) return false;
            var s = (T)Activator.CreateInstance(t, true);
            s.BaseContext = Host.App;
            s.OnCreate();
            try { call(s); } finally { s.OnDestroy(); }
            return true;
        }
    }
}

namespace Firebase.Iid
{
    public partial class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        static string File => Path.Combine(Host.DataDir, "firebase-token");

        /// <summary>The device token: made once per data folder and kept there.</summary>
        public string Token { get { CreateToken(); return System.IO.File.ReadAllText(File).Trim(); } }

        internal bool CreateToken()
        {
            lock (this)
            {
                if (System.IO.File.Exists(File)) return false;
                Directory.CreateDirectory(Host.DataDir);
                System.IO.File.WriteAllText(File, "fcm-" + Guid.NewGuid().ToString("N"));
                return true;
            }
        }
    }

    public partial class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Firebase.Messaging
{
    public sealed partial class RemoteMessage : Java.Lang.Object
    {
        internal RemoteMessage(string from, IDictionary<string, string> data) { From = from; Data = data; }
        public string From { get; }
        public IDictionary<string, string> Data { get; }
    }

    public partial class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();
        public System.Threading.Tasks.Task<string> GetToken() => System.Threading.Tasks.Task.FromResult(Firebase.Iid.FirebaseInstanceId.Instance.Token);
    }

    public partial class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnDeletedMessages() { }
        public virtual void OnNewToken(string token) { }

        /// <summary>For the device: delivers a data message (JSON object; its "data" object if it has one) to the
        /// app's FirebaseMessagingService subclass on the main thread. Values that are not strings come as JSON text.
        /// False if the app has no such service.</summary>
        public static bool Deliver(string json, string from = "/topics/device")
        {
            var root = JsonDocument.Parse(json).RootElement;
            if (root.TryGetProperty("data", out var d) && d.ValueKind == JsonValueKind.Object) root = d;
            var data = new Dictionary<string, string>();
            foreach (var p in root.EnumerateObject())
                data[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
            return MainLooper.Invoke(() => Firebase.FirebaseApp.RunService<FirebaseMessagingService>(s => s.OnMessageReceived(new RemoteMessage(from, data))));
        }
    }
}

namespace Firebase.Analytics
{
    public sealed partial class FirebaseAnalytics : Java.Lang.Object
    {
        /// <summary>Events logged (name, parameters) and the current screen.</summary>
        public static readonly List<(string name, Bundle parameters)> Events = new List<(string, Bundle)>();
        public static string CurrentScreen { get; private set; }

        public static FirebaseAnalytics GetInstance(Context context) => new FirebaseAnalytics();
        public void LogEvent(string name, Bundle parameters) { lock (Events) Events.Add((name, parameters)); }
        public void SetCurrentScreen(Activity activity, string screenName, string screenClassOverride) => CurrentScreen = screenName;
    }
}
