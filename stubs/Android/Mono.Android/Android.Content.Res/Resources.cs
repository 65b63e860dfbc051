// Stand-in for Mono.Android (Android.Content.Res): strings and colours from the app's Resources/values.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    public partial class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors) { DefaultColor = colors.Length > 0 ? colors[0] : 0; }
        public int DefaultColor { get; }
    }

    public sealed partial class Configuration : Java.Lang.Object { }

    public partial class Resources : Java.Lang.Object
    {
        static Dictionary<string, string> colors;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public string GetString(int id) => Android.StandIn.Resx.GetString(id);
        /// <summary>
        /// Any id gives an empty BitmapDrawable here, while Android loads the resource and throws
        /// Resources.NotFoundException for an unknown id.
        /// </summary>
        public Drawable GetDrawable(int id) => new BitmapDrawable();

        /// <summary>values/*.xml &lt;color name=..&gt; (following @color/ references); unknown ids throw as Android.</summary>
        public Color GetColor(int id)
        {
            var (kind, name) = Android.StandIn.Resx.Name(id);
            if (name == null || kind != "Color") throw new Java.Lang.RuntimeException($"Resources$NotFoundException: Resource ID #0x{id:x}");
            return Color.ParseColor(Lookup(name));
        }

        static string Lookup(string name)
        {
            if (colors == null)
            {
                var c = new Dictionary<string, string>();
                var dir = Path.Combine(Android.StandIn.Resx.Dir, "values");
                if (Directory.Exists(dir))
                    foreach (var f in Directory.GetFiles(dir, "*.xml"))
                        foreach (var e in XElement.Load(f).Elements("color")) c[(string)e.Attribute("name")] = e.Value.Trim();
                colors = c;
            }
            for (int hops = 0; hops < 10; hops++)
            {
                if (!colors.TryGetValue(name, out var v)) break;
                if (!v.StartsWith("@color/")) return v.Length == 4 ? "#" + v[1] + v[1] + v[2] + v[2] + v[3] + v[3] : v;
                name = v.Substring(7);
            }
            throw new Java.Lang.RuntimeException($"Resources$NotFoundException: color {name}");
        }
    }
}
