// Stand-in for Mono.Android: Android.App (activities and their lifecycle, application, services, dialogs, attributes).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
	public enum Importance { Foreground = 100, Visible = 200, Service = 300, Background = 400, Gone = 1000 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class ActivityAttribute : Attribute
	{
		public string Icon { get; set; }
		public string Label { get; set; }
		public string Theme { get; set; }
		public string Name { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public bool Exported { get; set; }
		public Type ParentActivity { get; set; }
		public Android.Content.PM.LaunchMode LaunchMode { get; set; }
		public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class ApplicationAttribute : Attribute { public string Label { get; set; } public string Icon { get; set; } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class ServiceAttribute : Attribute { public bool Exported { get; set; } public string Name { get; set; } public bool Enabled { get; set; } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed partial class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; }
		public string[] Categories { get; set; }
		public string DataHost { get; set; }
		public string DataScheme { get; set; }
		public string DataPathPrefix { get; set; }
		public string Label { get; set; }
		public bool AutoVerify { get; set; }
	}

	public partial class Application : ContextWrapper
	{
		public Application() { }
		protected Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
		public static Context Context => Host.App;
		public virtual void OnCreate() { }
	}

	public partial class Activity : ContextThemeWrapper
	{
		internal FrameLayout Content;
		internal int State; // 0 new, 1 created, 2 started, 3 resumed
		public Activity() { }
		internal void Attach(Intent intent) { Intent = intent; BaseContext = Host.App; Content = new FrameLayout(this) { Id = Android.Resource.Id.Content }; }

		public Window Window => Content == null ? null : window ??= new Window(this);
		Window window;
		public Application Application => Host.App;
		public Intent Intent { get; set; }
		public bool IsFinishing { get; private set; }
		public bool IsDestroyed { get; private set; }
		public bool NoHistory => (GetType().GetCustomAttributes(typeof(ActivityAttribute), true) is ActivityAttribute[] a && a.Length > 0 && a[0].NoHistory) || Intent?.Flags.HasFlag(ActivityFlags.NoHistory) == true;
		public virtual string Title { get; set; }
		public View CurrentFocus { get; internal set; }
		public virtual LayoutInflater LayoutInflater => new LayoutInflater(this);
		public virtual MenuInflater MenuInflater => new MenuInflater(this);
		public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }
		/// <summary>
		/// This stub always returns true and never throws, unlike Android, which returns false for
		/// a feature it can't enable and throws once content has already been set.
		/// </summary>
		public bool RequestWindowFeature(WindowFeatures featureId) => true;
		public void RunOnUiThread(Action action) { if (MainLooper.IsMainThread) action(); else MainLooper.Post(action); }
		public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

		public virtual void SetContentView(int layoutResID) { Content.RemoveAllViews(); LayoutInflater.Inflate(layoutResID, Content, true); }
		public virtual void SetContentView(View view) { Content.RemoveAllViews(); Content.AddView(view); }
		public View FindViewById(int id) => Content?.FindViewById(id);
		public T FindViewById<T>(int id) where T : View => (T)Content?.FindViewById(id);

		public virtual void Finish() { if (IsFinishing) return; IsFinishing = true; MainLooper.Post(() => Host.Finished(this)); }
		public virtual void OnBackPressed() => Finish();
		public void InvalidateOptionsMenu() => menuKey = null;

		// The options menu: rebuilt in the draw pass when asked or when the fragments offering items change; the items
		// are buttons in MenuBar (or their action views), which the device prints and taps.
		public LinearLayout MenuBar { get; private set; }
		List<object> menuKey;
		internal virtual List<object> MenuOwners() => new List<object> { this };
		internal virtual void CreateMenu(IMenu menu) => OnCreateOptionsMenu(menu);
		internal virtual bool ItemSelected(IMenuItem item) => OnOptionsItemSelected(item);
		internal void UpdateMenu()
		{
			var key = MenuOwners();
			if (menuKey != null && System.Linq.Enumerable.SequenceEqual(key, menuKey)) return;
			menuKey = key;
			var menu = new Menu(); CreateMenu(menu);
			MenuBar = new LinearLayout(this);
			foreach (var it in menu.Items)
			{
				var item = it;
				var v = item.ActionView;
				if (v == null) { var b = new Button(this) { Id = item.ItemId, Text = item.TitleFormatted }; b.Click += (s, e) => ItemSelected(item); v = b; }
				if (!item.IsVisible) v.Visibility = ViewStates.Gone;
				(v.Parent as ViewGroup)?.RemoveView(v);
				MenuBar.AddView(v);
			}
		}

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnPostCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnRestart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnNewIntent(Intent intent) { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

		// Driven by Host (the activity manager); fragments follow through DispatchState.
		internal virtual void DispatchState(int state) { }
		/// <summary>
		/// OnCreate and OnPostCreate always get a null bundle in this stub, so saved state is never
		/// handed back, unlike Android, which passes the saved bundle when an activity is
		/// recreated.
		/// </summary>
		internal void PerformCreate() { State = 1; OnCreate(null); DispatchState(1); OnPostCreate(null); PerformStart(); PerformResume(); }
		internal void PerformStart() { State = 2; OnStart(); DispatchState(2); }
		internal void PerformRestart() { if (State >= 2) return; OnRestart(); PerformStart(); }
		internal void PerformResume() { if (State >= 3) return; State = 3; OnResume(); DispatchState(3); }
		internal void PerformPause() { if (State < 3) return; State = 2; DispatchState(2); OnPause(); }
		internal void PerformStop() { if (State < 2) return; PerformPause(); State = 1; DispatchState(1); OnStop(); }
		internal void PerformDestroy() { if (IsDestroyed) return; PerformStop(); IsDestroyed = true; IsFinishing = true; DispatchState(0); OnDestroy(); }
		internal void PerformNewIntent(Intent intent) { Intent = intent; OnNewIntent(intent); }
	}

	/// <summary>The activity's window: the content view the device prints.</summary>
	public sealed partial class Window : Java.Lang.Object
	{
		readonly Activity a;
		internal Window(Activity a) { this.a = a; }
		public View DecorView => a.Content;
		internal void Layout() { a.Content.Layout(); a.UpdateMenu(); a.MenuBar?.Layout(); } // the menu after the pages the content's layout adds
		/// <summary>
		/// The mode is ignored in this stub, unlike Android, which stores it in the window's
		/// attributes and applies it when the soft keyboard shows.
		/// </summary>
		public void SetSoftInputMode(SoftInput mode) { }
	}

	public abstract partial class Service : ContextWrapper
	{
		protected Service() { }
		public virtual void OnCreate() { }
		public virtual void OnDestroy() { }
		public virtual IBinder OnBind(Intent intent) => null;
		public virtual bool OnUnbind(Intent intent) => false;
		public virtual void OnRebind(Intent intent) { }
		public virtual void OnStart(Intent intent, int startId) { }
		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) { OnStart(intent, startId); return StartCommandResult.Sticky; }
		public virtual void OnTaskRemoved(Intent rootIntent) { }
		public Notification ForegroundNotification { get; private set; }
		int foregroundId;
		/// <summary>A foreground service's notification stands on the shade until the service leaves the foreground.</summary>
		public void StartForeground(int id, Notification notification) { foregroundId = id; ForegroundNotification = notification; NotificationManager.Post(id, notification); }
		public void StopForeground(bool removeNotification) { ForegroundNotification = null; if (removeNotification) NotificationManager.Cancel(foregroundId); }
		public void StopSelf() => MainLooper.Post(() => Host.Stopped(this));
	}
	public enum StartCommandResult { NotSticky = 2, Sticky = 1, RedeliverIntent = 3 }
	[Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

	public partial class ActivityManager : Java.Lang.Object
	{
		public IList<RunningAppProcessInfo> RunningAppProcesses => new List<RunningAppProcessInfo> { new RunningAppProcessInfo { Importance = Host.Top?.State == 3 ? Importance.Foreground : Importance.Background } };
		public partial class RunningAppProcessInfo : Java.Lang.Object { public Importance Importance { get; set; } public string ProcessName => Host.PackageName; }
	}

	public partial class DownloadManager : Java.Lang.Object
	{
		public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE";
		public const string ExtraDownloadId = "extra_download_id";
		public static DownloadManager FromContext(Context context) => Host.Single<DownloadManager>();
		/// <summary>
		/// This stub always returns null for any id, unlike Android, which opens the finished
		/// download's file and throws FileNotFoundException when it can't.
		/// </summary>
		public ParcelFileDescriptor OpenDownloadedFile(long id) => null;
	}

	public sealed partial class SearchableInfo : Java.Lang.Object { }
	public partial class SearchManager : Java.Lang.Object { public SearchableInfo GetSearchableInfo(ComponentName componentName) => new SearchableInfo(); }

	/// <summary>Dialogs are shown by recording them in Host.Dialogs; the device prints and taps them.</summary>
	public partial class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog(Context context) { Context = context; }
		public Context Context { get; }
		public string Title { get; protected set; }
		public string Message { get; protected set; }
		public bool Cancelable { get; set; } = true;
		public bool IsShowing { get; private set; }
		public FrameLayout ContentView { get; private set; }
		public readonly List<(string text, int which, EventHandler<DialogClickEventArgs> handler)> Buttons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();
		/// <summary>Single-choice rows: a tap checks the row and leaves the dialog open.</summary>
		public readonly List<string> Choices = new List<string>();
		public int CheckedItem { get; private set; } = -1;
		EventHandler<DialogClickEventArgs> choiceHandler;
		public event EventHandler DismissEvent;
		public virtual void SetTitle(string title) => Title = title;
		public void SetMessage(string message) => Message = message;
		public void SetCancelable(bool flag) => Cancelable = flag;
		public void SetContentView(View view) { ContentView ??= new FrameLayout(Context); ContentView.RemoveAllViews(); ContentView.AddView(view); }
		public void SetContentView(int layoutResID) { ContentView ??= new FrameLayout(Context); ContentView.RemoveAllViews(); new LayoutInflater(Context).Inflate(layoutResID, ContentView, true); }
		public T FindViewById<T>(int id) where T : View => (T)ContentView?.FindViewById(id);
		public virtual void Show() { if (IsShowing) return; IsShowing = true; lock (Host.Dialogs) Host.Dialogs.Add(this); }
		public virtual void Dismiss() { if (!IsShowing) return; IsShowing = false; lock (Host.Dialogs) Host.Dialogs.Remove(this); DismissEvent?.Invoke(this, EventArgs.Empty); }
		/// <summary>
		/// Cancel only dismisses in this stub, unlike Android, which also notifies a cancel
		/// listener before dismissing.
		/// </summary>
		public void Cancel() => Dismiss();
		internal void CopyFrom(Dialog d) { Title = d.Title; Message = d.Message; Cancelable = d.Cancelable; Buttons.AddRange(d.Buttons); ContentView = d.ContentView; SetChoices(d.Choices, d.CheckedItem, d.choiceHandler); }
		internal void SetChoices(IEnumerable<string> items, int checkedItem, EventHandler<DialogClickEventArgs> h) { Choices.AddRange(items); CheckedItem = checkedItem; choiceHandler = h; }
		/// <summary>The device taps a button (by its text) or a list item.</summary>
		public bool Tap(string text)
		{
			foreach (var b in Buttons.ToArray())
				if (string.Equals(b.text, text, StringComparison.OrdinalIgnoreCase)) { b.handler?.Invoke(this, new DialogClickEventArgs(b.which)); Dismiss(); return true; }
			int c = Choices.FindIndex(x => string.Equals(x, text, StringComparison.OrdinalIgnoreCase));
			if (c < 0) return false;
			CheckedItem = c; choiceHandler?.Invoke(this, new DialogClickEventArgs(c));
			return true;
		}
	}

	public partial class AlertDialog : Dialog
	{
		protected internal AlertDialog(Context context) : base(context) { }
		internal void Set(string title, string message, bool cancelable, List<(string, int, EventHandler<DialogClickEventArgs>)> buttons)
		{ Title = title; Message = message; Cancelable = cancelable; Buttons.AddRange(buttons); }
		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Buttons.Add((text, -1, handler));
		public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => Buttons.Add((text, -2, handler));
		public void SetButton3(string text, EventHandler<DialogClickEventArgs> handler) => Buttons.Add((text, -3, handler));

		public partial class Builder : Java.Lang.Object
		{
			readonly Context ctx; string title, message; bool cancelable = true; View view;
			string[] choices = new string[0]; int checkedItem = -1; EventHandler<DialogClickEventArgs> choiceHandler;
			readonly List<(string, int, EventHandler<DialogClickEventArgs>)> buttons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();
			public Builder(Context context) { ctx = context ?? throw new Java.Lang.NullPointerException("Attempt to invoke virtual method 'android.content.res.Resources$Theme android.content.Context.getTheme()' on a null object reference"); }
			public Builder SetTitle(string t) { title = t; return this; }
			public Builder SetTitle(int id) { title = ctx.GetString(id); return this; }
			public Builder SetMessage(string m) { message = m; return this; }
			public Builder SetMessage(int id) { message = ctx.GetString(id); return this; }
			public Builder SetCancelable(bool c) { cancelable = c; return this; }
			public Builder SetView(View v) { view = v; return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> h) { buttons.Add((text, -1, h)); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> h) { buttons.Add((text, -2, h)); return this; }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> h) { buttons.Add((text, -3, h)); return this; }
			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> h) { for (int i = 0; i < items.Length; i++) buttons.Add((items[i], i, h)); return this; }
			public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> h) { choices = items; this.checkedItem = checkedItem; choiceHandler = h; return this; }
			public AlertDialog Create() { var d = new AlertDialog(ctx); d.Set(title, message, cancelable, buttons); d.SetChoices(choices, checkedItem, choiceHandler); if (view != null) d.SetContentView(view); return d; }
			public AlertDialog Show() { var d = Create(); d.Show(); return d; }
		}
	}

	public partial class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }
		public static ProgressDialog Show(Context context, string title, string message) => Show(context, title, message, false, false);
		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate) => Show(context, title, message, indeterminate, false);
		/// <summary>
		/// The indeterminate flag is ignored in this stub and no progress value is kept, so the
		/// dialog shows only its title and message, unlike Android's ProgressDialog, which sets its
		/// progress style from that flag.
		/// </summary>
		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
		{ var d = new ProgressDialog(context) { Title = title, Message = message, Cancelable = cancelable }; d.Show(); return d; }
	}
}
