// Stand-in for Mono.Android: Android.OS (Bundle, Handler/Looper on the stand-in main looper, AsyncTask, Build).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.StandIn;

namespace Android.OS
{
	public sealed partial class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Map = new Dictionary<string, object>();
		public Bundle() { }
		public Bundle(Bundle b) { if (b != null) PutAll(b); }
		public void PutAll(Bundle b) { foreach (var kv in b.Map) Map[kv.Key] = kv.Value; }
		T Get<T>(string k, T def) => k != null && Map.TryGetValue(k, out var v) && v is T t ? t : def;
		public bool ContainsKey(string key) => Map.ContainsKey(key);
		public ICollection<string> KeySet() => new List<string>(Map.Keys);
		public object Get(string key) => Get<object>(key, null);
		public bool GetBoolean(string key) => Get(key, false);
		public bool GetBoolean(string key, bool def) => Get(key, def);
		public int GetInt(string key) => Get(key, 0);
		public int GetInt(string key, int def) => Get(key, def);
		public long GetLong(string key) => Get(key, 0L);
		public long GetLong(string key, long def) => Get(key, def);
		public string GetString(string key) => Get<string>(key, null);
		public string GetString(string key, string def) => Get(key, def);
		public Bundle GetBundle(string key) => Get<Bundle>(key, null);
		public IList<string> GetStringArrayList(string key) => Get<IList<string>>(key, null);
		public void PutBoolean(string key, bool v) => Map[key] = v;
		public void PutInt(string key, int v) => Map[key] = v;
		public void PutLong(string key, long v) => Map[key] = v;
		public void PutString(string key, string v) => Map[key] = v;
		public void PutBundle(string key, Bundle v) => Map[key] = v;
		/// <summary>
		/// This stores a copy, so later changes to the caller's list do not show in the bundle,
		/// unlike Android, which keeps the list itself.
		/// </summary>
		public void PutStringArrayList(string key, IList<string> v) => Map[key] = v == null ? null : new List<string>(v);
		public void Remove(string key) => Map.Remove(key);
		public bool IsEmpty => Map.Count == 0;
		public int Size() => Map.Count;
	}

	public partial interface IBinder { }
	public partial interface IInterface { }
	public partial class Binder : Java.Lang.Object, IBinder { }

	public sealed partial class Looper : Java.Lang.Object
	{
		public static readonly Looper Main = new Looper();
		public static Looper MainLooper => Main;
		/// <summary>
		/// Every thread gets the main looper and Prepare does nothing, unlike Android, where a
		/// thread without a prepared looper gets null.
		/// </summary>
		public static Looper MyLooper() => Main;
		public static void Prepare() { }
	}

	public partial class Handler : Java.Lang.Object
	{
		public Handler() { }
		public Handler(Looper looper) { }
		public bool Post(Action a) { StandIn.MainLooper.Post(a); return true; }
		public bool Post(Java.Lang.IRunnable r) => Post(r.Run);
		public bool PostDelayed(Action a, long delayMillis) { StandIn.MainLooper.Post(a, delayMillis); return true; }
		public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) => PostDelayed(r.Run, delayMillis);
	}

	public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33 }

	public static partial class Build
	{
		public static string Manufacturer => "StandIn";
		public static string Model => "Device";
		public static partial class VERSION
		{
			public static string Release => "11";
			public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
		}
	}

	public static partial class SystemClock
	{
		public static long ElapsedRealtime() => MainLooper.Now;
	}

	public partial class Environment : Java.Lang.Object { }

	public partial class ParcelFileDescriptor : Java.Lang.Object
	{
		public Java.IO.FileDescriptor FileDescriptor { get; set; }
	}

	public abstract partial class AsyncTask : Java.Lang.Object
	{
		protected AsyncTask() { }
		protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] native_parms);
		protected virtual void OnPreExecute() { }
		protected virtual void OnPostExecute(Java.Lang.Object result) { }
		/// <summary>
		/// Work runs on the thread pool and a second Execute is not refused, unlike Android, which
		/// runs tasks one at a time and throws IllegalStateException when a task is executed twice.
		/// </summary>
		public AsyncTask Execute(params Java.Lang.Object[] p)
		{
			OnPreExecute();
			Task.Run(() => DoInBackground(p)).ContinueWith(t => StandIn.MainLooper.Post(() => OnPostExecute(t.Result)));
			return this;
		}
	}

	public abstract partial class AsyncTask<TParams, TProgress, TResult> : AsyncTask
	{
		protected sealed override Java.Lang.Object DoInBackground(params Java.Lang.Object[] native_parms) => null;
		protected abstract TResult RunInBackground(params TParams[] @params);
		protected virtual void OnPostExecute(TResult result) { }
		public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] p)
		{
			OnPreExecute();
			Task.Run(() => RunInBackground(p)).ContinueWith(t => StandIn.MainLooper.Post(() => OnPostExecute(t.Result)));
			return this;
		}
	}
}
