// Stand-in for the Android resource system (aapt/AssetManager): reads 002's Resources/ folder at run time and
// maps the generated JallaTra.Android.Resource numbers back to names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.StandIn
{
	public static class Resx
	{
		public static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
		public static readonly XNamespace App = "http://schemas.android.com/apk/res-auto";
		static Dictionary<int, (string kind, string name)> names;
		static Dictionary<string, int> ids, exact; // exact: ids differing only in case (viewPager, viewpager) are different resources
		static Dictionary<string, string> strings;
		static int nextId = 0x7f3f0000;

		public static string Dir => Environment.GetEnvironmentVariable("JALLATRA_RES") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

		static void Load()
		{
			if (names != null) return;
			var namesById = new Dictionary<int, (string, string)>(); var idsByName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase); var exactIds = new Dictionary<string, int>();
			var res = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("JallaTra.Android.Resource")).FirstOrDefault(t => t != null);
			if (res == null) try { res = Assembly.Load("JallaTra.Android").GetType("JallaTra.Android.Resource"); } catch { }
			foreach (var kind in res?.GetNestedTypes() ?? Type.EmptyTypes)
				foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
					if (f.FieldType == typeof(int)) { int v = (int)f.GetValue(null); namesById[v] = (kind.Name, f.Name); idsByName[kind.Name + "/" + f.Name] = v; exactIds[kind.Name + "/" + f.Name] = v; }
			foreach (var kind in typeof(Android.Resource).GetNestedTypes())
				foreach (var f in kind.GetFields()) namesById[(int)f.GetValue(null)] = (kind.Name, "android:" + f.Name.ToLowerInvariant());
			names = namesById; ids = idsByName; exact = exactIds;
		}

		/// <summary>Resource name of a number ("layout/x" style kind and name), or null.</summary>
		public static (string kind, string name) Name(int id) { Load(); lock (names) return names.TryGetValue(id, out var r) ? r : (null, null); }
		public static string IdName(int id) => id == 0 || id == -1 ? null : Name(id).name ?? ("0x" + id.ToString("x"));

		/// <summary>Number of "@+id/x", "@id/x", "@layout/x", "@string/x" ...; new ids get a fresh number.</summary>
		public static int Ref(string r)
		{
			if (string.IsNullOrEmpty(r) || r[0] != '@') return 0;
			Load();
			if (r.StartsWith("@android:id/")) return (int?)typeof(Android.Resource.Id).GetField(r.Substring(12).Replace("_", ""), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)?.GetValue(null)
				?? throw new Android.Views.InflateException("no framework id " + r);
			var parts = r.TrimStart('@', '+').Split('/');
			string kind = parts[0] switch { "id" => "Id", "layout" => "Layout", "string" => "String", "menu" => "Menu", "navigation" => "Navigation", "drawable" => "Drawable", "color" => "Color", "style" => "Style", "xml" => "Xml", "mipmap" => "Mipmap", var k => k };
			lock (names)
			{
				// Falls back to a case-insensitive match, whereas Android resource names are
				// case-sensitive.
				if (exact.TryGetValue(kind + "/" + parts[1], out int v) || ids.TryGetValue(kind + "/" + parts[1], out v)) return v;
				// An unknown name of any kind gets a fresh number instead of failing, so a
				// misspelt reference only fails when its file or string is looked up.
				v = nextId++; ids[kind + "/" + parts[1]] = v; names[v] = (kind, parts[1]); return v;
			}
		}

		public static XElement Xml(string folder, int id)
		{
			var (kind, name) = Name(id);
			// Qualified folders such as layout-land are never read, while Android picks them by
			// device configuration.
			var path = name == null ? null : Path.Combine(Dir, folder, name + ".xml");
			if (path == null || !File.Exists(path)) throw new Android.Views.InflateException($"Resources$NotFoundException: {folder} resource ID #0x{id:x} ({name ?? "unknown"}) not found");
			return XElement.Load(path);
		}

		public static string GetString(int id)
		{
			Load();
			if (strings == null)
			{
				var s = new Dictionary<string, string>();
				// Only Resources/values is read, so localized strings from values-xx folders never
				// apply.
				var dir = Path.Combine(Dir, "values");
				if (Directory.Exists(dir))
					foreach (var f in Directory.GetFiles(dir, "*.xml"))
						foreach (var e in XElement.Load(f).Elements("string")) s[(string)e.Attribute("name")] = Unescape(e.Value);
				strings = s;
			}
			var (kind, name) = Name(id);
			if (name != null && strings.TryGetValue(name, out var v)) return v;
			throw new Java.Lang.RuntimeException($"Resources$NotFoundException: String resource ID #0x{id:x} ({name})");
		}

		/// <summary>Text of an XML attribute value: a literal or @string/x.</summary>
		public static string Text(string v) => v != null && v.StartsWith("@string/") ? GetString(Ref(v)) : v == null ? null : Unescape(v);

		static string Unescape(string s) => s.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");

		public static Type FindType(string fullName)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				var t = a.GetType(fullName, false, true);
				if (t != null) return t;
			}
			return null;
		}
	}
}
namespace Android
{
	/// <summary>Stand-in for the framework's android.R.</summary>
	public sealed partial class Resource : Java.Lang.Object
	{
		public static partial class Id { public const int Content = 0x01020002, Empty = 0x01020004, List = 0x0102000a, Home = 0x0102002c, Text1 = 0x01020014; }
		public static partial class Layout { public const int SimpleListItem1 = 0x01090003, SimpleSpinnerItem = 0x01090008, SimpleSpinnerDropDownItem = 0x01090009; }
	}
	public static partial class Manifest
	{
		public static partial class Permission { public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION"; }
	}
}
