// The stand-in phone: starts the app from its MainLauncher activity, runs a user's commands and prints the screen.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using JallaTra.Api;

namespace JallaTra.Device
{
	public sealed class Phone : IDisposable
	{
		ApiServer server;
		int toastsSeen, externalSeen, crashesSeen;

		public string ApiUrl { get; private set; }

		/// <summary>Starts the servers' stand-in (unless apiUrl or JALLATRA_API names one), routes the app's network to it and launches the app.</summary>
		public static Phone Start(string apiUrl = null, string dataDir = null)
		{
			// the app waits on its own requests from pool threads (sync over async), and the servers' stand-in shares this pool
			System.Threading.ThreadPool.SetMinThreads(64, 64);
			var p = new Phone { crashesSeen = MainLooper.Crashes.Count };
			apiUrl ??= Environment.GetEnvironmentVariable("JALLATRA_API");
			dataDir ??= Environment.GetEnvironmentVariable("JALLATRA_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JallaTraDevice");
			// the servers' stand-in keeps what users change (registered users, push devices, subscriptions) in the data folder
			if (string.IsNullOrEmpty(apiUrl)) { p.server = ApiServer.Start(stateFile: Path.Combine(dataDir, "api-state.json")); apiUrl = p.server.BaseUrl; }
			p.ApiUrl = apiUrl.TrimEnd('/');
			NetworkRouting.Enable(p.ApiUrl);
			Host.Start(typeof(JallaTra.Android.Resource).Assembly, dataDir);
			if (started) NewProcess();
			started = true;
			var main = Host.AppTypes.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
				?? throw new InvalidOperationException("no activity with MainLauncher = true");
			MainLooper.Invoke(() => Host.Launch(main, new Intent(Host.App, main).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher)));
			MainLooper.RunUntilIdle();
			return p;
		}

		static bool started;

		// A phone starts the app in a new process: the app's and the core's statics (DataManager.Manager, LHQManager.Manager …)
		// start anew, as they would after Android killed the old process. Their type initializers run again, DataManager's first.
		static void NewProcess()
		{
			var dm = typeof(JallaTra.Android.DataManager);
			var types = new[] { dm.Assembly, typeof(JallaTra.Core.Data.DataManager).Assembly, typeof(JallaTra.Core.Push.PushManager).Assembly }
				.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters && t.TypeInitializer != null && t != dm);
			// A real new process starts every static afresh; here only types of these three
			// assemblies that have a type initializer rerun it, so statics with no initializer and
			// statics of other assemblies keep their old values, and a failing initializer is only
			// logged.
			foreach (var t in types.Prepend(dm))
				try { MainLooper.Invoke(() => t.TypeInitializer.Invoke(null, null)); }
				catch (Exception e) { Console.Error.WriteLine("restart " + t + ": " + e.InnerException?.Message); }
		}

		public void Dispose()
		{
			Host.Reset();
			lock (NotificationManager.Shade) NotificationManager.Shade.Clear();
			lock (global::Android.Support.V4.Media.Session.MediaSessionCompat.Sessions) global::Android.Support.V4.Media.Session.MediaSessionCompat.Sessions.Clear();
			server?.Dispose();
		}

		/// <summary>Runs one command, waits until the app is idle and returns the screen.</summary>
		public string Do(string command)
		{
			string msg = null;
			var parts = command.Trim().Split(' ', 2);
			string verb = parts[0].ToLowerInvariant(), arg = parts.Length > 1 ? parts[1].Trim() : "";
			try
			{
				msg = verb switch
				{
					"tap" => MainLooper.Invoke(() => Tap(arg)),
					"type" => MainLooper.Invoke(() => Type(arg)),
					"seek" => MainLooper.Invoke(() => { var a = arg.Split(' '); Find<SeekBar>(a[0]).Drag(int.Parse(a[1])); return (string)null; }),
					"enter" => MainLooper.Invoke(() => Find<TextView>(arg).OnEditorAction(global::Android.Views.InputMethods.ImeAction.Done) ? null : "the key did nothing"),
					"back" => MainLooper.Invoke(Back),
					"swipe" => MainLooper.Invoke(() => Swipe(arg)),
					"scroll" => MainLooper.Invoke(() => Scroll(arg)),
					"notifications" => Notifications(),
					"open" => Open(arg),
					"push" => Firebase.Messaging.FirebaseMessagingService.Deliver(arg) ? null : "the app has no messaging service",
					"link" => Link(arg),
					"unplug" => Broadcast("android.media.AUDIO_BECOMING_NOISY"),
					"media" => MainLooper.Invoke(() => { Host.SendBroadcast(Host.App, new Intent(Intent.ActionMediaButton).PutExtra(Intent.ExtraKeyEvent, new global::Android.Views.KeyEvent(global::Android.Views.KeyEventActions.Down, Enum.Parse<global::Android.Views.Keycode>(arg, true)))); return (string)null; }),
					"location" => MainLooper.Invoke(() => { var a = arg.Split(' ', 3); global::Android.Locations.Location.SetDevice(double.Parse(a[0], System.Globalization.CultureInfo.InvariantCulture), double.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture), a.Length > 2 ? a[2] : null); return (string)null; }),
					"wait" => Wait(arg),
					"screen" => null,
					_ => "commands: tap <id|text>, type <id|hint> <text>, seek <id> <value>, enter <id>, back, swipe <id>, scroll <id>, notifications, open <n>, push <json>, link <uri>, unplug, media <key>, location <lat> <lon> <state>, wait [ms], screen, quit",
				};
			}
			catch (Exception e) { msg = "error: " + (e is TargetInvocationException t ? t.InnerException : e).Message; }
			MainLooper.RunUntilIdle();
			return (msg == null ? "" : msg + "\n") + Screen();
		}

		// ---- finding views ----
		static View Root => Host.Dialogs.LastOrDefault(d => d.ContentView != null)?.ContentView ?? Host.Top?.Window?.DecorView;

		static string Name(View v) => Resx.IdName(v.Id);

		static View FindView(string key)
		{
			var root = Host.Dialogs.LastOrDefault()?.ContentView ?? Root;
			var bar = Host.Dialogs.Count == 0 ? Host.Top?.MenuBar : null;
			var shown = new[] { root, bar }.Where(r => r != null).SelectMany(r => r.Descendants()).Where(IsShown).ToList();
			// A real finger hits one point and reaches the top-most view there; here the view is
			// picked by id name, then exact text, then hint, then text containing the key, the
			// last match in tree order winning.
			return shown.LastOrDefault(v => string.Equals(Name(v), key, StringComparison.OrdinalIgnoreCase))
				?? shown.LastOrDefault(v => v is TextView t && string.Equals(t.Text?.Trim(), key, StringComparison.OrdinalIgnoreCase))
				?? shown.LastOrDefault(v => v is EditText e && string.Equals(e.Hint, key, StringComparison.OrdinalIgnoreCase))
				?? shown.LastOrDefault(v => v is TextView t && t.Text != null && t.Text.Contains(key, StringComparison.OrdinalIgnoreCase));
		}

		static T Find<T>(string key) where T : View
		{
			var v = FindView(key) ?? throw new ArgumentException($"no view '{key}' on the screen");
			for (var x = v; x != null; x = x.Parent as View) if (x is T t) return t;
			foreach (var d in v.Descendants()) if (d is T t) return t;
			throw new ArgumentException($"'{key}' is a {v.GetType().Name}, not a {typeof(T).Name}");
		}

		static bool IsShown(View v)
		{
			// A real screen also hides views that are clipped, scrolled away, covered by another
			// view, of zero size or fully transparent; this checks only Visibility up the parents
			// and ViewPager pages off screen.
			for (var x = v; x != null; x = x.Parent as View) if (x.Visibility != ViewStates.Visible || x.Parent is AndroidX.ViewPager.Widget.ViewPager p && p.Offscreen(x)) return false;
			return true;
		}

		// ---- commands ----
		static string Tap(string key)
		{
			var dialog = Host.Dialogs.LastOrDefault();
			if (dialog != null && dialog.Tap(key)) return null;
			var bar = (Host.Top as AndroidX.AppCompat.App.AppCompatActivity)?.SupportActionBar;
			var at = bar?.Tabs.FirstOrDefault(t => string.Equals(t.Text, key, StringComparison.OrdinalIgnoreCase));
			if (at != null) { bar.SelectTab(at); return null; }
			var v = FindView(key) ?? throw new ArgumentException($"no view '{key}' on the screen");
			for (var x = v; x != null; x = x.Parent as View)
			{
				if (!x.Enabled) return $"'{key}' is disabled";
				if (x.HasClickHandlers || x is CompoundButton || x is Spinner) { Press(x); return null; }
				if (x.Parent is AdapterView list) { int pos = list.Rows.IndexOf(x); if (pos >= 0 && list.PerformItemClick(x, pos, list.RawAdapter?.GetItemId(pos) ?? pos)) return null; }
			}
			// a label in a list row whose only control is a check box: the finger lands on that row's check box
			for (var x = v; x?.Parent is View p; x = p)
				if (p is AndroidX.RecyclerView.Widget.RecyclerView && x.Descendants().OfType<CompoundButton>().Where(IsShown).ToList() is { Count: 1 } boxes) { Press(boxes[0]); return null; }
			return $"tapping '{key}' does nothing";
		}

		// a finger on the screen: the view is pressed while its click runs (apps read View.Pressed to tell taps from code)
		static void Press(View v) { v.Pressed = true; try { v.PerformClick(); } finally { v.Pressed = false; } }

		static string Type(string arg)
		{
			var p = arg.Split(' ', 2);
			var t = Find<EditText>(p[0]);
			t.RequestFocus();
			// A real keyboard edits at the cursor and keeps what the field held; this replaces the
			// whole text at once, so `type id` with no text empties the field.
			t.Text = p.Length > 1 ? p[1] : "";
			return null;
		}

		static string Back()
		{
			var d = Host.Dialogs.LastOrDefault();
			if (d != null) { if (d.Cancelable) d.Cancel(); return null; }
			if (Host.Top == null) return "no app on the screen";
			Host.Top.OnBackPressed();
			return null;
		}

		static string Swipe(string key) => (key == "" ? Root.Descendants().OfType<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>().First(IsShown) : Find<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(key)).Swipe() ? null : "nothing to refresh";

		static string Scroll(string key)
		{
			var v = key == "" ? Root.Descendants().FirstOrDefault(x => (x is AdapterView || x is AndroidX.RecyclerView.Widget.RecyclerView) && IsShown(x)) : FindView(key);
			for (var x = v; x != null; x = x.Parent as View)
			{
				if (x is AdapterView a) { a.Scroll(); return null; }
				if (x is AndroidX.RecyclerView.Widget.RecyclerView r) { r.Scroll(); return null; }
			}
			return $"'{key}' does not scroll";
		}

		static string Notifications()
		{
			var sb = new StringBuilder("notifications:");
			lock (NotificationManager.Shade) for (int i = 0; i < NotificationManager.Shade.Count; i++) sb.Append($"\n  {i + 1}. {NotificationManager.Shade[i].Notification}");
			return sb.ToString();
		}

		static string Open(string n) { NotificationManager.Open(int.Parse(n)); return null; }

		static string Link(string uri)
		{
			var i = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri)).AddFlags(ActivityFlags.NewTask);
			Host.StartActivity(Host.App, i);
			return null;
		}

		static string Broadcast(string action) { Host.SendBroadcast(Host.App, new Intent(action)); return null; }

		/// <summary>Lets time pass: the given ms, or up to the next delayed post (or a second of real time when none is due).</summary>
		static string Wait(string ms)
		{
			MainLooper.RunUntilIdle();
			long d = ms != "" ? long.Parse(ms) : MainLooper.NextDelay();
			// No real time passes for Advance: the looper's clock jumps by d ms; only when
			// NextDelay gives a negative value, with nothing due, does the thread sleep a real
			// second.
			if (d < 0) System.Threading.Thread.Sleep(1000); else MainLooper.Advance(d);
			return null;
		}

		// ---- the screen ----
		/// <summary>The visible screen: the top activity's view tree, an open dialog, toasts, the player, crashes.</summary>
		public string Screen() => MainLooper.Invoke(() =>
		{
			var sb = new StringBuilder();
			var top = Host.Top;
			sb.Append("=== ").Append(top == null ? "(home screen: the app is closed)" : top.GetType().Name);
			if (top is AndroidX.AppCompat.App.AppCompatActivity ac && ac.SupportActionBar.Title != null) sb.Append(" · ").Append(ac.SupportActionBar.Title);
			sb.AppendLine();
			if (top is AndroidX.AppCompat.App.AppCompatActivity ab && ab.SupportActionBar.Tabs.Any())
				sb.AppendLine("tabs: " + string.Join(" ", ab.SupportActionBar.Tabs.Select(t => t == ab.SupportActionBar.SelectedTab ? $"[{t.Text}]*" : $"[{t.Text}]")));
			if (top?.MenuBar?.ChildCount > 0) { sb.AppendLine("menu:"); Print(sb, top.MenuBar, 1); }
			if (top?.Window != null) Print(sb, top.Window.DecorView, 0);
			foreach (var d in Host.Dialogs.ToArray())
			{
				sb.AppendLine("--- dialog" + (d.Title != null ? ": " + d.Title : ""));
				if (d.Message != null) sb.AppendLine("  " + d.Message);
				if (d.ContentView != null) Print(sb, d.ContentView, 1);
				for (int i = 0; i < d.Choices.Count; i++) sb.AppendLine($"  ({(i == d.CheckedItem ? "x" : " ")}) {d.Choices[i]}");
				if (d.Buttons.Count > 0) sb.AppendLine("  " + string.Join(" ", d.Buttons.Select(b => $"[{b.text}]")));
			}
			lock (Host.Toasts) { foreach (var t in Host.Toasts.Skip(toastsSeen)) sb.AppendLine("toast: " + t); toastsSeen = Host.Toasts.Count; }
			lock (Host.External) { foreach (var i in Host.External.Skip(externalSeen)) sb.AppendLine("opened outside the app: " + i); externalSeen = Host.External.Count; }
			lock (global::Android.Support.V4.Media.Session.MediaSessionCompat.Sessions)
				foreach (var s in global::Android.Support.V4.Media.Session.MediaSessionCompat.Sessions.Where(s => s.Active))
				{
					var st = s.Controller.PlaybackState; var md = s.Controller.Metadata?.Description;
					// PlaybackState's 3 and 2 are the library's playing and paused states; every
					// other state, buffering or connecting too, prints as stopped.
					sb.AppendLine($"player: {(st?.State == 3 ? "playing" : st?.State == 2 ? "paused" : "stopped")} {md?.Title} {(st == null ? "" : TimeSpan.FromMilliseconds(st.Position).ToString(@"m\:ss"))}");
				}
			lock (NotificationManager.Shade) if (NotificationManager.Shade.Count > 0) sb.AppendLine($"notifications: {NotificationManager.Shade.Count}");
			lock (MainLooper.Crashes) { foreach (var c in MainLooper.Crashes.Skip(crashesSeen)) sb.AppendLine($"CRASH: {c.GetType().Name}: {c.Message}"); crashesSeen = MainLooper.Crashes.Count; }
			return sb.ToString().TrimEnd();
		});

		static void Print(StringBuilder sb, View v, int depth)
		{
			if (v.Visibility != ViewStates.Visible || v.Parent is AndroidX.ViewPager.Widget.ViewPager p && p.Offscreen(v)) return;
			string line = v.Id == global::Android.Resource.Id.Content ? null : Describe(v);
			if (line != null) { sb.Append(' ', depth * 2).AppendLine(line); depth++; }
			if (v is ViewGroup g)
			{
				var list = v is AdapterView a ? a.Rows : v is AndroidX.RecyclerView.Widget.RecyclerView r ? r.Holders.Select(h => h.ItemView).ToList() : null;
				for (int i = 0; i < g.ChildCount; i++)
				{
					var c = g.GetChildAt(i);
					int row = list?.IndexOf(c) ?? -1;
					if (row >= 0) sb.Append(' ', depth * 2).AppendLine($"[{row}]");
					Print(sb, c, depth + (row >= 0 ? 1 : 0));
				}
			}
		}

		static string Describe(View v)
		{
			var id = Name(v);
			string tag = id == null ? "" : " #" + id;
			switch (v)
			{
				case CompoundButton c: return $"[{(c.Checked ? "x" : " ")}] {c.Text}{tag}";
				case EditText e: return $"EditText{tag} \"{e.Text}\"" + (string.IsNullOrEmpty(e.Text) && e.Hint != null ? $" ({e.Hint})" : "");
				case Button b: return $"[{b.Text}]{(b.Selected ? "*" : "")}{tag}" + (b.Enabled ? "" : " (disabled)");
				case TextView t: return string.IsNullOrEmpty(t.Text) && id == null ? null : $"{t.Text}{(t.HasClickHandlers ? " (tappable)" : "")}{tag}";
				case ImageView i: return id == null && i.ImageUrl == null && !i.HasClickHandlers ? null : $"Image{tag} {i.ImageUrl ?? i.ImageSource}{(i.HasClickHandlers ? " (tappable)" : "")}";
				case global::Android.Webkit.WebView w: return $"WebView{tag} {w.Url}" + (w.Html != null ? $" ({w.Html.Length} chars of html)" : "");
				case SeekBar s: return $"SeekBar{tag} {s.Progress}/{s.Max}";
				case ProgressBar p: return $"ProgressBar{tag}";
				case AdapterView a: return $"{v.GetType().Name}{tag} ({a.RawAdapter?.Count ?? 0} items)";
				case AndroidX.RecyclerView.Widget.RecyclerView r: return $"RecyclerView{tag} ({r.GetAdapter()?.ItemCount ?? 0} items)";
				case AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout s: return $"SwipeRefresh{tag}{(s.Refreshing ? " (refreshing)" : "")}";
				default: return id == null && !v.HasClickHandlers ? null : $"{v.GetType().Name}{tag}{(v.HasClickHandlers ? " (tappable)" : "")}";
			}
		}
	}
}
