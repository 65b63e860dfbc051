// Stand-in for Mono.Android: Android.Content (Context, Intent, shared preferences, receivers, services).
using System;
using System.Collections.Generic;
using Android.OS;
using Android.StandIn;

namespace Android.Content
{
	[Flags] public enum ActivityFlags { ClearTop = 0x4000000, SingleTop = 0x20000000, NewTask = 0x10000000, ClearTask = 0x8000, ReorderToFront = 0x20000, NoHistory = 0x40000000 }
	[Flags] public enum Bind { AutoCreate = 1 }
	public enum FileCreationMode { Private = 0 }

	public partial class ActivityNotFoundException : Java.Lang.RuntimeException { public ActivityNotFoundException(string m) : base(m) { } }

	public partial class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}
	public partial interface IDialogInterfaceOnClickListener { }
	public partial interface IDialogInterface { void Dismiss(); }

	public abstract partial class Context : Java.Lang.Object
	{
		public const string ActivityService = "activity", ConnectivityService = "connectivity", InputMethodService = "input_method",
			NotificationService = "notification", SearchService = "search", AudioService = "audio", LocationService = "location";
		public virtual Context ApplicationContext => Host.App;
		public virtual string PackageName => Host.PackageName;
		public virtual Content.Res.Resources Resources => Host.Single<Content.Res.Resources>();
		public virtual Content.PM.PackageManager PackageManager => Host.Single<Content.PM.PackageManager>();
		public string GetString(int resId) => Resx.GetString(resId);
		public string GetString(int resId, params Java.Lang.Object[] args) => string.Format(JavaFormat(Resx.GetString(resId)), args);
		/// <summary>
		/// Only %s and %d, with or without an n$ position, become .NET placeholders, so "%2$s of
		/// %1$s" gives "{1} of {0}". Other Java format forms such as %.2f or %% stay as written,
		/// unlike Android's Formatter-based getString.
		/// </summary>
		static string JavaFormat(string f) { int i = 0; return System.Text.RegularExpressions.Regex.Replace(f, @"%(\d+\$)?[sd]", m => "{" + (m.Groups[1].Success ? int.Parse(m.Groups[1].Value.TrimEnd('$')) - 1 : i++) + "}"); }
		public virtual Java.Lang.Object GetSystemService(string name) => Host.SystemService(name);
		public virtual void StartActivity(Intent intent) => Host.StartActivity(this, intent);
		public virtual ComponentName StartService(Intent service) => Host.StartService(this, service);
		/// <summary>
		/// This works the same as StartService here, with no deadline for the service to call
		/// StartForeground, unlike Android.
		/// </summary>
		public virtual ComponentName StartForegroundService(Intent service) => Host.StartService(this, service);
		public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => Host.BindService(this, service, conn);
		public virtual void SendBroadcast(Intent intent) => Host.SendBroadcast(this, intent);
		/// <summary>
		/// This always returns null, where Android returns the current sticky broadcast that
		/// matches the filter.
		/// </summary>
		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (Host.Receivers) Host.Receivers.Add((receiver, filter)); return null; }
		/// <summary>
		/// A receiver that was never registered is ignored here, unlike Android, which throws
		/// IllegalArgumentException.
		/// </summary>
		public virtual void UnregisterReceiver(BroadcastReceiver receiver) { lock (Host.Receivers) Host.Receivers.RemoveAll(r => r.Item1 == receiver); }
		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);
	}

	public partial class ContextWrapper : Context
	{
		public ContextWrapper() { }
		public ContextWrapper(Context @base) { BaseContext = @base; }
		public Context BaseContext { get; internal set; }
	}

	public sealed partial class ComponentName : Java.Lang.Object
	{
		public ComponentName(Context context, Java.Lang.Class cls) : this(context, cls.Type) { }
		public ComponentName(Context context, Type cls) { PackageName = Host.PackageName; Type = cls; ClassName = cls.FullName; }
		public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; Type = Resx.FindType(cls); }
		public Type Type { get; }
		public string PackageName { get; }
		public string ClassName { get; }
		/// <summary>
		/// This gives the full class name, unlike Android, which drops the package prefix when the
		/// class lies in that package.
		/// </summary>
		public string ShortClassName => ClassName;
	}

	public partial interface IServiceConnection
	{
		void OnServiceConnected(ComponentName name, IBinder service);
		void OnServiceDisconnected(ComponentName name);
	}

	public partial class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN", ActionView = "android.intent.action.VIEW", ActionSend = "android.intent.action.SEND",
			ActionMediaButton = "android.intent.action.MEDIA_BUTTON", ActionChooser = "android.intent.action.CHOOSER", ActionDial = "android.intent.action.DIAL",
			CategoryDefault = "android.intent.category.DEFAULT", CategoryBrowsable = "android.intent.category.BROWSABLE", CategoryLauncher = "android.intent.category.LAUNCHER",
			ExtraText = "android.intent.extra.TEXT", ExtraSubject = "android.intent.extra.SUBJECT", ExtraEmail = "android.intent.extra.EMAIL",
			ExtraKeyEvent = "android.intent.extra.KEY_EVENT", ExtraIntent = "android.intent.extra.INTENT", ExtraTitle = "android.intent.extra.TITLE";
		Bundle extras;
		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) { Action = action; DataString = uri?.ToString(); }
		public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
		public Intent(Context packageContext, Java.Lang.Class cls) : this(packageContext, cls.Type) { }
		/// <summary>
		/// Categories and Package are not copied, unlike Android's copy constructor.
		/// </summary>
		public Intent(Intent o) { Action = o.Action; Component = o.Component; DataString = o.DataString; Flags = o.Flags; Type = o.Type; if (o.extras != null) extras = new Bundle(o.extras); }
		public string Action { get; set; }
		public ComponentName Component { get; set; }
		public string DataString { get; set; }
		public Android.Net.Uri Data => DataString == null ? null : Android.Net.Uri.Parse(DataString);
		public ActivityFlags Flags { get; set; }
		public string Type { get; set; }
		public readonly List<string> Categories = new List<string>();
		public Bundle Extras => extras;
		Bundle ExtrasOrNew => extras ??= new Bundle();
		public Intent SetAction(string action) { Action = action; return this; }
		public Intent SetData(Android.Net.Uri data) { DataString = data?.ToString(); return this; }
		public Intent SetType(string type) { Type = type; return this; }
		public string Package { get; private set; }
		public Intent SetPackage(string packageName) { Package = packageName; return this; }
		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent AddCategory(string category) { Categories.Add(category); return this; }
		public static Intent CreateChooser(Intent target, string title) { var i = new Intent(ActionChooser); i.ExtrasOrNew.Map[ExtraIntent] = target; i.ExtrasOrNew.PutString(ExtraTitle, title); return i; }
		public Intent PutExtra(string name, string value) { ExtrasOrNew.PutString(name, value); return this; }
		public Intent PutExtra(string name, int value) { ExtrasOrNew.PutInt(name, value); return this; }
		public Intent PutExtra(string name, bool value) { ExtrasOrNew.PutBoolean(name, value); return this; }
		public Intent PutExtra(string name, long value) { ExtrasOrNew.PutLong(name, value); return this; }
		public Intent PutExtra(string name, string[] value) { ExtrasOrNew.Map[name] = value; return this; }
		public Intent PutExtra(string name, Bundle value) { ExtrasOrNew.PutBundle(name, value); return this; }
		public Intent PutExtras(Bundle extras) { ExtrasOrNew.PutAll(extras); return this; }
		public Intent PutExtra(string name, Java.Lang.Object value) { ExtrasOrNew.Map[name] = value; return this; }
		public string GetStringExtra(string name) => extras?.GetString(name);
		public bool GetBooleanExtra(string name, bool def) => extras != null && extras.Map.TryGetValue(name, out var v) && v is bool b ? b : def;
		/// <summary>
		/// An int extra is widened to long here, while Android returns def for a value that is not
		/// a long.
		/// </summary>
		public long GetLongExtra(string name, long def) => extras != null && extras.Map.TryGetValue(name, out var v) ? v is long l ? l : v is int i ? i : def : def;
		public Java.Lang.Object GetParcelableExtra(string name) => extras?.Get(name) as Java.Lang.Object;
		public override string ToString() => $"Intent {{ act={Action} dat={DataString} cmp={Component?.ClassName} }}";
	}

	public partial class IntentFilter : Java.Lang.Object
	{
		public readonly List<string> Actions = new List<string>();
		public IntentFilter() { }
		public IntentFilter(string action) { Actions.Add(action); }
		public void AddAction(string action) => Actions.Add(action);
		public bool HasAction(string action) => Actions.Contains(action);
	}

	public abstract partial class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver() { }
		public abstract void OnReceive(Context context, Intent intent);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; }
		public bool Exported { get; set; }
		public string Name { get; set; }
	}

	public partial interface ISharedPreferences
	{
		ISharedPreferencesEditor Edit();
		IDictionary<string, object> All { get; }
		bool Contains(string key);
		bool GetBoolean(string key, bool defValue);
		float GetFloat(string key, float defValue);
		int GetInt(string key, int defValue);
		long GetLong(string key, long defValue);
		string GetString(string key, string defValue);
		ICollection<string> GetStringSet(string key, ICollection<string> defValues);
	}

	public partial interface ISharedPreferencesEditor
	{
		void Apply();
		bool Commit();
		ISharedPreferencesEditor Clear();
		ISharedPreferencesEditor Remove(string key);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutFloat(string key, float value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutLong(string key, long value);
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
	}
}
