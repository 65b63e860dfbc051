// Stand-in for Android's SharedPreferences: a key-value store kept as JSON in the app's data folder (Host.DataDir).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.Content;

namespace Android.StandIn
{
	public sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
		readonly string path;
		readonly Dictionary<string, string> map;

		SharedPreferences(string name)
		{
			path = Path.Combine(Host.DataDir, "shared_prefs", name + ".json");
			map = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
		}

		public static ISharedPreferences Get(string name)
		{
			lock (open) { var key = Host.DataDir + "|" + name; if (!open.TryGetValue(key, out var p)) open[key] = p = new SharedPreferences(name); return p; }
		}
		internal static void Forget() { lock (open) open.Clear(); }

		string Raw(string key) { lock (map) return key != null && map.TryGetValue(key, out var v) ? v : null; }
		static string Inv(IFormattable f) => f.ToString(null, CultureInfo.InvariantCulture);

		public IDictionary<string, object> All { get { lock (map) return map.ToDictionary(k => k.Key, k => (object)k.Value); } }
		public bool Contains(string key) => Raw(key) != null;
		public ISharedPreferencesEditor Edit() => new Editor(this);
		/// <summary>
		/// Every value is stored as text, so reading a key with the wrong getter gives the default
		/// or the text, unlike Android, whose getters throw ClassCastException on a type mismatch.
		/// </summary>
		public bool GetBoolean(string key, bool defValue) => bool.TryParse(Raw(key), out var b) ? b : defValue;
		public float GetFloat(string key, float defValue) => float.TryParse(Raw(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defValue;
		public int GetInt(string key, int defValue) => int.TryParse(Raw(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defValue;
		public long GetLong(string key, long defValue) => long.TryParse(Raw(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l : defValue;
		public string GetString(string key, string defValue) => Raw(key) ?? defValue;
		public ICollection<string> GetStringSet(string key, ICollection<string> defValues) { var r = Raw(key); return r == null ? defValues : JsonSerializer.Deserialize<List<string>>(r); }

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences p;
			readonly Dictionary<string, string> changes = new Dictionary<string, string>();
			bool clear;
			public Editor(SharedPreferences p) { this.p = p; }
			ISharedPreferencesEditor Put(string k, string v) { changes[k] = v; return this; }
			public ISharedPreferencesEditor Clear() { clear = true; return this; }
			public ISharedPreferencesEditor Remove(string key) => Put(key, null);
			public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value ? "True" : "False");
			public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, Inv(value));
			public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, Inv(value));
			public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, Inv(value));
			public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
			public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values == null ? null : JsonSerializer.Serialize(values));
			/// <summary>
			/// Apply writes to disk at once by calling Commit, unlike Android, where apply updates
			/// memory immediately and writes to disk in the background.
			/// </summary>
			public void Apply() => Commit();
			/// <summary>
			/// Always returns true and lets any I/O exception escape, whereas Android's commit
			/// returns false when the write fails.
			/// </summary>
			public bool Commit()
			{
				lock (p.map)
				{
					if (clear) p.map.Clear();
					foreach (var kv in changes) if (kv.Value == null) p.map.Remove(kv.Key); else p.map[kv.Key] = kv.Value;
					Directory.CreateDirectory(Path.GetDirectoryName(p.path));
					File.WriteAllText(p.path, JsonSerializer.Serialize(p.map));
				}
				return true;
			}
		}
	}
}

namespace Android.Preferences
{
	public partial class PreferenceManager : Java.Lang.Object
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context context) => StandIn.SharedPreferences.Get(StandIn.Host.PackageName + "_preferences");
	}
}

namespace Xamarin.Essentials
{
	// Stand-in for Xamarin.Essentials Preferences/FileSystem (same store as Android's shared preferences).
	public static partial class Preferences
	{
		static ISharedPreferences P => Android.StandIn.SharedPreferences.Get(Android.StandIn.Host.PackageName + ".xamarinessentials");
		public static bool ContainsKey(string key) => P.Contains(key);
		public static void Remove(string key) => P.Edit().Remove(key).Apply();
		public static void Clear() => P.Edit().Clear().Apply();
		public static string Get(string key, string defaultValue) => P.GetString(key, defaultValue);
		public static bool Get(string key, bool defaultValue) => P.GetBoolean(key, defaultValue);
		public static int Get(string key, int defaultValue) => P.GetInt(key, defaultValue);
		public static long Get(string key, long defaultValue) => P.GetLong(key, defaultValue);
		public static float Get(string key, float defaultValue) => P.GetFloat(key, defaultValue);
		public static double Get(string key, double defaultValue) => double.TryParse(P.GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : defaultValue;
		public static DateTime Get(string key, DateTime defaultValue) => DateTime.FromBinary(P.GetLong(key, defaultValue.ToBinary()));
		public static void Set(string key, string value) => P.Edit().PutString(key, value).Apply();
		public static void Set(string key, bool value) => P.Edit().PutBoolean(key, value).Apply();
		public static void Set(string key, int value) => P.Edit().PutInt(key, value).Apply();
		public static void Set(string key, long value) => P.Edit().PutLong(key, value).Apply();
		public static void Set(string key, float value) => P.Edit().PutFloat(key, value).Apply();
		public static void Set(string key, double value) => P.Edit().PutString(key, value.ToString("R", CultureInfo.InvariantCulture)).Apply();
		public static void Set(string key, DateTime value) => P.Edit().PutLong(key, value.ToBinary()).Apply();
	}

	public static partial class FileSystem
	{
		public static string AppDataDirectory { get { var d = Path.Combine(Android.StandIn.Host.DataDir, "files"); Directory.CreateDirectory(d); return d; } }
		public static string CacheDirectory { get { var d = Path.Combine(Android.StandIn.Host.DataDir, "cache"); Directory.CreateDirectory(d); return d; } }
	}
}
