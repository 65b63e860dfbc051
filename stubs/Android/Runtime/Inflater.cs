// Stand-in for Android's LayoutInflater: builds the view tree from Resources/layout/*.xml at run time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
	public static class Inflater
	{
		/// <summary>
		/// CardView, ConstraintLayout and a few others become plain framework layouts and lose
		/// their own behaviour.
		/// </summary>
		static readonly Dictionary<string, string> java = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			["androidx.recyclerview.widget.RecyclerView"] = "AndroidX.RecyclerView.Widget.RecyclerView",
			["com.google.android.material.bottomnavigation.BottomNavigationView"] = "Google.Android.Material.BottomNavigation.BottomNavigationView",
			["com.google.android.material.tabs.TabLayout"] = "Google.Android.Material.Tabs.TabLayout",
			["androidx.appcompat.widget.Toolbar"] = "AndroidX.AppCompat.Widget.Toolbar",
			["androidx.appcompat.widget.SearchView"] = "AndroidX.AppCompat.Widget.SearchView",
			["androidx.viewpager.widget.ViewPager"] = "AndroidX.ViewPager.Widget.ViewPager",
			["androidx.swiperefreshlayout.widget.SwipeRefreshLayout"] = "AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout",
			["androidx.drawerlayout.widget.DrawerLayout"] = "AndroidX.DrawerLayout.Widget.DrawerLayout",
			["androidx.cardview.widget.CardView"] = "Android.Widget.FrameLayout",
			["androidx.constraintlayout.widget.ConstraintLayout"] = "Android.Widget.RelativeLayout",
			["androidx.coordinatorlayout.widget.CoordinatorLayout"] = "Android.Widget.FrameLayout",
			["androidx.core.widget.NestedScrollView"] = "Android.Widget.ScrollView",
			["androidx.fragment.app.FragmentContainerView"] = "Android.Widget.FrameLayout",
			["com.google.android.material.appbar.AppBarLayout"] = "Android.Widget.LinearLayout",
			["com.google.android.material.internal.ScrimInsetsFrameLayout"] = "Google.Android.Material.Internal.ScrimInsetsFrameLayout",
			["androidx.navigation.fragment.NavHostFragment"] = "AndroidX.Navigation.Fragment.NavHostFragment",
		};
		static readonly string[] shortNs = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

		public static Type ViewType(string tag)
		{
			if (java.TryGetValue(tag, out var full)) tag = full;
			if (tag.Contains('.')) return Resx.FindType(tag);
			// Short tags are matched ignoring case and only in these three namespaces, while
			// Android's inflater is case-sensitive.
			foreach (var ns in shortNs) { var t = typeof(View).Assembly.GetType(ns + tag, false, true); if (t != null) return t; }
			return null;
		}

		public static View Inflate(LayoutInflater li, int resource, ViewGroup root, bool attach)
		{
			var xml = Resx.Xml("layout", resource);
			if (xml.Name.LocalName == "merge")
			{
				if (root == null || !attach) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				Children(li, xml, root);
				return root;
			}
			var v = Create(li, xml, root);
			if (v == null) return root;
			if (root != null && attach) { root.AddView(v); return root; }
			return v;
		}

		static void Children(LayoutInflater li, XElement e, ViewGroup parent)
		{
			foreach (var c in e.Elements())
			{
				var v = Create(li, c, parent);
				if (v != null && v.Parent == null) parent.AddView(v);
			}
		}

		static string A(XElement e, string name) => (string)e.Attribute(Resx.A + name);

		/// <summary>Creates one element (and its children); null for tags that add themselves (merge in include, requestFocus).</summary>
		static View Create(LayoutInflater li, XElement e, ViewGroup parent)
		{
			string tag = e.Name.LocalName;
			// Both tags are dropped. On Android, requestFocus focuses the parent and tag sets a
			// keyed tag on it.
			if (tag == "requestFocus" || tag == "tag") return null;
			if (tag == "include")
			{
				var layout = (string)e.Attribute("layout");
				var inc = Resx.Xml("layout", Resx.Ref(layout));
				if (inc.Name.LocalName == "merge") { Children(li, inc, parent); return null; }
				var iv = Create(li, inc, parent);
				// Only id and visibility carry over from the include, while Android also applies
				// its layout_ attributes.
				if (A(e, "id") != null) iv.Id = Resx.Ref(A(e, "id"));
				if (A(e, "visibility") != null) iv.Visibility = Visibility(A(e, "visibility"));
				return iv;
			}
			if (tag == "fragment" || (tag == "androidx.fragment.app.FragmentContainerView" && A(e, "name") != null))
			{
				var name = A(e, "name") ?? (string)e.Attribute("class");
				var ft = ViewType(name) ?? Resx.FindType(name);
				if (ft == null) throw new InflateException($"Error inflating class fragment: {name} not found");
				var f = (AndroidX.Fragment.App.Fragment)Activator.CreateInstance(ft, true);
				if (f is AndroidX.Navigation.Fragment.NavHostFragment nh) nh.GraphId = Resx.Ref((string)e.Attribute(Resx.App + "navGraph"));
				if (li.Fragments == null) throw new InflateException("<fragment> needs a FragmentActivity or a parent fragment");
				return li.Fragments.AddFromLayout(f, Resx.Ref(A(e, "id")), (string)e.Attribute(Resx.A + "tag"), parent);
			}
			var type = tag == "view" ? ViewType((string)e.Attribute("class")) : ViewType(tag);
			if (type == null || !typeof(View).IsAssignableFrom(type)) throw new InflateException($"Binary XML file: Error inflating class {tag}");
			View v;
			// The attribute set is null, so a view gets only what Apply sets below. Sizes,
			// margins, styles, colors and all other attributes that Android would apply are
			// ignored.
			try { v = (View)Activator.CreateInstance(type, li.Context, null); }
			catch (MissingMethodException) { v = (View)Activator.CreateInstance(type, li.Context); }
			Apply(v, e);
			if (v is ViewGroup g) Children(li, e, g);
			return v;
		}

		static ViewStates Visibility(string s) => s == "gone" ? ViewStates.Gone : s == "invisible" ? ViewStates.Invisible : ViewStates.Visible;

		static void Apply(View v, XElement e)
		{
			if (A(e, "id") != null) v.Id = Resx.Ref(A(e, "id"));
			if (A(e, "visibility") != null) v.Visibility = Visibility(A(e, "visibility"));
			if (A(e, "enabled") == "false") v.Enabled = false;
			if (A(e, "clickable") == "true") v.Clickable = true;
			if (A(e, "tag") != null) v.Tag = A(e, "tag");
			if (v is TextView t)
			{
				if (A(e, "text") != null) t.Text = Resx.Text(A(e, "text"));
				if (A(e, "hint") != null) t.Hint = Resx.Text(A(e, "hint"));
			}
			if (v is CompoundButton cb && A(e, "checked") == "true") cb.Checked = true;
			var menu = (string)e.Attribute(Resx.App + "menu");
			if (menu != null && v is Google.Android.Material.Navigation.NavigationBarView nb) nb.InflateMenu(Resx.Ref(menu));
		}
	}
}
