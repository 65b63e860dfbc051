// Stand-in for the Android system around the app (ActivityManager/ActivityThread, service and broadcast dispatch,
// the toast/dialog/notification surfaces): what the device drives and prints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.StandIn
{
	public static class Host
	{
		public static string DataDir = Path.Combine(Path.GetTempPath(), "jallatra-device");
		static string package;
		public static string PackageName => package ??= ReadPackage();
		public static Assembly AppAssembly;
		public static Application App;
		public static readonly List<Activity> Activities = new List<Activity>();
		public static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
		public static readonly List<(BroadcastReceiver, IntentFilter)> Receivers = new List<(BroadcastReceiver, IntentFilter)>();
		public static readonly List<string> Toasts = new List<string>();
		public static readonly List<Dialog> Dialogs = new List<Dialog>();
		/// <summary>Intents no activity of the app handles (browser, share, mail ...): another app would open them.</summary>
		public static readonly List<Intent> External = new List<Intent>();
		static readonly Dictionary<Type, object> singles = new Dictionary<Type, object>();

		public static Activity Top { get { lock (Activities) return Activities.LastOrDefault(); } }

		static string ReadPackage()
		{
			var f = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
			return (File.Exists(f) ? (string)XElement.Load(f).Attribute("package") : null) ?? "com.jallatra.android";
		}

		public static IEnumerable<Type> AppTypes => (AppAssembly ?? Assembly.GetEntryAssembly()).GetTypes();

		/// <summary>Starts the application object (once) for the given app assembly.</summary>
		public static void Start(Assembly app, string dataDir)
		{
			AppAssembly = app;
			if (dataDir != null) DataDir = dataDir;
			Directory.CreateDirectory(DataDir);
			MainLooper.Start();
			MainLooper.OnIdle = Draw;
			MainLooper.Invoke(() =>
			{
				var t = AppTypes.FirstOrDefault(x => x.IsSubclassOf(typeof(Application)) && x.GetCustomAttribute<ApplicationAttribute>() != null) ?? typeof(Application);
				App = (Application)Activator.CreateInstance(t, true);
				App.OnCreate();
			});
		}

		/// <summary>Finishes every activity and service and forgets what was recorded (between phones in one process).</summary>
		public static void Reset()
		{
			MainLooper.Invoke(() =>
			{
				foreach (var a in Activities.ToArray().Reverse()) { a.PerformPause(); a.PerformStop(); a.PerformDestroy(); }
				foreach (var s in Services.Values.ToArray()) s.OnDestroy();
				Activities.Clear(); Services.Clear(); Receivers.Clear(); Toasts.Clear(); Dialogs.Clear(); External.Clear(); singles.Clear();
				SharedPreferences.Forget();
			});
			MainLooper.RunUntilIdle(2000);
		}

		public static T Single<T>() => (T)Single(typeof(T));
		public static object Single(Type t)
		{
			lock (singles) { if (!singles.TryGetValue(t, out var o)) singles[t] = o = Activator.CreateInstance(t, true); return o; }
		}

		public static Java.Lang.Object SystemService(string name)
		{
			var tn = name switch
			{
				"activity" => "Android.App.ActivityManager", "connectivity" => "Android.Net.ConnectivityManager", "input_method" => "Android.Views.InputMethods.InputMethodManager",
				"notification" => "Android.App.NotificationManager", "search" => "Android.App.SearchManager", "audio" => "Android.Media.AudioManager",
				"location" => "Android.Locations.LocationManager", "download" => "Android.App.DownloadManager", _ => null
			};
			var t = tn == null ? null : typeof(Host).Assembly.GetType(tn);
			return t == null ? null : (Java.Lang.Object)Single(t);
		}

		static IEnumerable<string> Filters(Type t) => t.GetCustomAttributes<IntentFilterAttribute>().SelectMany(f => f.Actions ?? new string[0]);
		/// <summary>Whether one of t's [IntentFilter]s takes the intent (action, and data scheme/host when the filter names them).</summary>
		static bool Takes(Type t, Intent i) => i.Action != null && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions?.Contains(i.Action) == true
			&& (f.DataScheme == null || Uri.TryCreate(i.DataString ?? "", UriKind.Absolute, out var u) && u.Scheme == f.DataScheme && (f.DataHost == null || u.Host == f.DataHost)));

		public static void StartActivity(Context from, Intent intent)
		{
			var type = intent.Component?.Type ?? AppTypes.FirstOrDefault(t => t.IsSubclassOf(typeof(Activity)) && Takes(t, intent));
			// An intent that no app activity takes is recorded and dropped, where Android would
			// throw ActivityNotFoundException if no installed app handled it.
			if (type == null) { lock (External) External.Add(intent); return; }
			MainLooper.Post(() => Launch(type, intent));
		}

		public static Activity Launch(Type type, Intent intent)
		{
			var top = Top;
			var attr = type.GetCustomAttribute<ActivityAttribute>();
			var same = Activities.LastOrDefault(a => a.GetType() == type);
			// ClearTop on a standard activity without SingleTop reuses the existing instance
			// through OnNewIntent, where Android finishes and recreates it. The SingleTask and
			// SingleInstance launch modes are not checked.
			if (same != null && !intent.Flags.HasFlag(ActivityFlags.ClearTask) && (same == top && (attr?.LaunchMode == Android.Content.PM.LaunchMode.SingleTop || intent.Flags.HasFlag(ActivityFlags.SingleTop))
				|| intent.Flags.HasFlag(ActivityFlags.ReorderToFront) || intent.Flags.HasFlag(ActivityFlags.ClearTop)))
			{
				top.PerformPause();
				if (same != top)
				{
					if (intent.Flags.HasFlag(ActivityFlags.ClearTop)) foreach (var a in Activities.SkipWhile(a => a != same).Skip(1).ToArray()) Destroy(a);
					else { Activities.Remove(same); Activities.Add(same); top.PerformStop(); }
					same.PerformRestart();
				}
				same.PerformNewIntent(intent);
				same.PerformResume();
				return same;
			}
			var act = (Activity)Activator.CreateInstance(type, true);
			act.Attach(intent);
			top?.PerformPause();
			if (intent.Flags.HasFlag(ActivityFlags.ClearTask)) foreach (var a in Activities.ToArray()) Destroy(a);
			lock (Activities) Activities.Add(act);
			act.PerformCreate();
			if (top != null && Activities.Contains(top)) { top.PerformStop(); if (top.NoHistory) Destroy(top); }
			return act;
		}

		static void Destroy(Activity a) { lock (Activities) Activities.Remove(a); a.PerformStop(); a.PerformDestroy(); }

		/// <summary>Removes a finished activity and resumes the one below it.</summary>
		public static void Finished(Activity a)
		{
			bool wasTop = a == Top;
			if (!Activities.Contains(a)) return;
			if (wasTop) a.PerformPause();
			lock (Activities) Activities.Remove(a);
			if (wasTop && Top != null) { Top.PerformRestart(); Top.PerformResume(); }
			a.PerformStop(); a.PerformDestroy();
		}

		static Type ServiceType(Intent i) => i.Component?.Type ?? AppTypes.FirstOrDefault(t => t.IsSubclassOf(typeof(Service)) && i.Action != null && Filters(t).Contains(i.Action));

		static Service EnsureService(Type t)
		{
			if (!Services.TryGetValue(t, out var s)) { s = (Service)Activator.CreateInstance(t, true); s.BaseContext = App; Services[t] = s; s.OnCreate(); }
			return s;
		}

		public static ComponentName StartService(Context from, Intent intent)
		{
			var t = ServiceType(intent);
			if (t == null) return null;
			// startId is always 1 and flags are always 0, while Android passes a new, increasing
			// startId for each start request.
			MainLooper.Post(() => EnsureService(t).OnStartCommand(intent, 0, 1));
			return new ComponentName(from, t);
		}

		internal static void Stopped(Service s) { if (Services.Remove(s.GetType())) s.OnDestroy(); }

		public static bool BindService(Context from, Intent intent, IServiceConnection conn)
		{
			var t = ServiceType(intent);
			if (t == null) return false;
			MainLooper.Post(() =>
			{
				var s = EnsureService(t);
				// OnBind runs on every bind, while Android calls it once and hands the cached
				// binder to later binds.
				conn.OnServiceConnected(new ComponentName(from, t), s.OnBind(intent));
			});
			return true;
		}

		public static void SendBroadcast(Context from, Intent intent)
		{
			MainLooper.Post(() =>
			{
				List<BroadcastReceiver> rs;
				lock (Receivers) rs = Receivers.Where(r => r.Item2 == null || r.Item2.HasAction(intent.Action)).Select(r => r.Item1).ToList();
				foreach (var t in AppTypes.Where(t => t.IsSubclassOf(typeof(BroadcastReceiver)) && !t.IsAbstract && t.GetCustomAttribute<BroadcastReceiverAttribute>() != null
					&& (intent.Component?.Type == t || Filters(t).Contains(intent.Action))))
					rs.Add((BroadcastReceiver)Activator.CreateInstance(t, true));
				foreach (var r in rs) r.OnReceive(App, intent);
			});
		}

		/// <summary>The draw pass: lays out what changed on the top activity and open dialogs (adapters bind their rows).</summary>
		public static void Draw()
		{
			var top = Top;
			top?.Window?.Layout();
			foreach (var d in Dialogs.ToArray()) d.ContentView?.Layout();
		}
	}
}
