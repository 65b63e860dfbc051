// Stand-in for Xamarin.AndroidX.Navigation (Common, Runtime, Fragment, UI): NavHostFragment reads the graph in
// Resources/navigation, NavController swaps the destination fragments in the host's child fragment manager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.OS;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using NavHostFragment = AndroidX.Navigation.Fragment.NavHostFragment;

namespace AndroidX.Navigation
{
	public partial class NavDestination : Java.Lang.Object
	{
		internal NavDestination(int id, string className, string label) { Id = id; ClassName = className; Label = label; }
		public int Id { get; }
		public string ClassName { get; }
		public string Label { get; }
		internal readonly Dictionary<int, (int dest, int popUpTo, bool inclusive)> Actions = new Dictionary<int, (int, int, bool)>();
		internal bool IsActivity;
		public override string ToString() => Resx.IdName(Id);
	}

	public sealed partial class NavOptions : Java.Lang.Object
	{
		internal bool SingleTop; internal int PopUpTo; internal bool Inclusive;
		public sealed partial class Builder : Java.Lang.Object
		{
			readonly NavOptions o = new NavOptions();
			public Builder SetLaunchSingleTop(bool singleTop) { o.SingleTop = singleTop; return this; }
			public Builder SetPopUpTo(int destinationId, bool inclusive) { o.PopUpTo = destinationId; o.Inclusive = inclusive; return this; }
			/// <summary>
			/// This stub drops saveState, and SetRestoreState does nothing. In AndroidX these save
			/// the popped entries' state and restore it when navigation returns to that
			/// destination.
			/// </summary>
			public Builder SetPopUpTo(int destinationId, bool inclusive, bool saveState) => SetPopUpTo(destinationId, inclusive);
			public Builder SetRestoreState(bool restoreState) => this;
			public NavOptions Build() => o;
		}
	}

	public partial class NavController : Java.Lang.Object
	{
		readonly NavHostFragment host;
		readonly Dictionary<int, NavDestination> dests = new Dictionary<int, NavDestination>();
		readonly Dictionary<int, (int, int, bool)> global = new Dictionary<int, (int, int, bool)>();
		readonly List<(NavDestination d, AndroidX.Fragment.App.Fragment f)> stack = new List<(NavDestination, AndroidX.Fragment.App.Fragment)>();
		internal int StartId;
		internal event Action<NavDestination> Changed;
		internal NavController(NavHostFragment host) { this.host = host; }
		public NavDestination CurrentDestination => stack.Count == 0 ? null : stack[^1].d;
		public IEnumerable<NavDestination> Destinations => dests.Values;

		internal void SetGraph(int graphId)
		{
			var g = Resx.Xml("navigation", graphId);
			StartId = Resx.Ref((string)g.Attribute(Resx.App + "startDestination"));
			foreach (var e in g.DescendantsAndSelf())
			{
				var id = Resx.Ref((string)e.Attribute(Resx.A + "id"));
				if (e.Name.LocalName == "action")
				{
					// This stub reads only destination, popUpTo and popUpToInclusive from an
					// action. AndroidX also applies the action's launchSingleTop, enter and exit
					// animation, and default argument attributes.
					var a = (Resx.Ref((string)e.Attribute(Resx.App + "destination")), Resx.Ref((string)e.Attribute(Resx.App + "popUpTo")), (string)e.Attribute(Resx.App + "popUpToInclusive") == "true");
					if (e.Parent.Name.LocalName == "navigation") global[id] = a; else dests[Resx.Ref((string)e.Parent.Attribute(Resx.A + "id"))].Actions[id] = a;
				}
				else if (e.Name.LocalName is "fragment" or "dialog" or "activity")
					dests[id] = new NavDestination(id, (string)e.Attribute(Resx.A + "name"), (string)e.Attribute(Resx.A + "label")) { IsActivity = e.Name.LocalName == "activity" };
			}
			Push(StartId, null);
		}

		public void Navigate(int resId) => Navigate(resId, null, null);
		public void Navigate(int resId, Bundle args) => Navigate(resId, args, null);
		public void Navigate(int resId, Bundle args, NavOptions navOptions)
		{
			int dest = resId, popUpTo = navOptions?.PopUpTo ?? 0; bool inclusive = navOptions?.Inclusive ?? false;
			if ((CurrentDestination != null && CurrentDestination.Actions.TryGetValue(resId, out var a)) || global.TryGetValue(resId, out a))
			{
				dest = a.dest;
				if (a.popUpTo != 0 && popUpTo == 0) { popUpTo = a.popUpTo; inclusive = a.inclusive; }
			}
			if (!dests.TryGetValue(dest, out var d))
				throw new Java.Lang.IllegalArgumentException($"Navigation action/destination {Resx.IdName(resId)} cannot be found from the current destination {CurrentDestination}");
			var t = Resx.FindType(d.ClassName ?? "") ?? throw new Java.Lang.RuntimeException($"Fragment class {d.ClassName} of destination {d} not found");
			if (d.IsActivity) { host.StartActivity(new Android.Content.Intent(host.Activity, t).PutExtras(args ?? new Bundle())); return; }
			if (popUpTo != 0 && stack.Any(s => s.d.Id == popUpTo))
				while (stack.Count > 0 && (stack[^1].d.Id != popUpTo || inclusive)) { bool last = stack[^1].d.Id == popUpTo; Pop(); if (last) break; }
			if (navOptions?.SingleTop == true && CurrentDestination?.Id == dest) { Sync(); return; }
			Push(dest, args, t);
		}

		void Push(int dest, Bundle args, Type t = null)
		{
			var d = dests.TryGetValue(dest, out var x) ? x : throw new Java.Lang.IllegalArgumentException($"navigation destination {Resx.IdName(dest)} is not a direct child of this NavGraph");
			t ??= Resx.FindType(d.ClassName ?? "") ?? throw new Java.Lang.RuntimeException($"Fragment class {d.ClassName} of destination {d} not found");
			var f = (AndroidX.Fragment.App.Fragment)Activator.CreateInstance(t, true);
			// The arguments are set exactly as passed. AndroidX merges in the default values that
			// the graph declares for the destination's arguments, so a null or partial bundle
			// still gets them.
			f.Arguments = args;
			stack.Add((d, f));
			Sync();
		}

		void Pop() { stack.RemoveAt(stack.Count - 1); Sync(); }

		/// <summary>Makes the host show the top entry's fragment (later, as the fragment transaction would).</summary>
		void Sync()
		{
			MainLooper.Post(() =>
			{
				var fm = host.ChildFragmentManager;
				var top = stack.Count > 0 ? stack[^1].f : null;
				foreach (var f in fm.Added.ToList()) if (f != top) fm.Remove(f, stack.Any(s => s.f == f));
				if (top != null && !fm.Added.Contains(top)) fm.Add(top, host.View?.Id ?? host.Id, null);
			});
			if (stack.Count > 0) Changed?.Invoke(stack[^1].d);
		}

		public bool PopBackStack()
		{
			if (stack.Count <= 1) return false;
			Pop();
			return true;
		}
		public bool PopBackStack(int destinationId, bool inclusive)
		{
			bool any = false;
			while (stack.Count > 1 && stack.Any(s => s.d.Id == destinationId) && (stack[^1].d.Id != destinationId || inclusive))
			{ bool last = stack[^1].d.Id == destinationId; any |= PopBackStack(); if (last) break; }
			return any;
		}
		public bool NavigateUp() => PopBackStack();
	}

	public sealed partial class Navigation : Java.Lang.Object
	{
		public static NavController FindNavController(Android.App.Activity activity, int viewId)
			=> FindNavController(activity.FindViewById(viewId) ?? throw new Java.Lang.IllegalArgumentException($"ID {Resx.IdName(viewId)} does not reference a View inside this Activity"));
		public static NavController FindNavController(View view)
		{
			for (var v = view; v != null; v = v.Parent as View) if (v.NavTag is NavController c) return c;
			throw new Java.Lang.IllegalStateException($"View {view} does not have a NavController set");
		}
	}
}

namespace AndroidX.Navigation.Fragment
{
	public partial class NavHostFragment : AndroidX.Fragment.App.Fragment
	{
		internal int GraphId;
		NavController ctl;
		public NavController NavController => ctl ??= new NavController(this);
		public static NavHostFragment Create(int graphResId) => new NavHostFragment { GraphId = graphResId };
		public static NavController FindNavController(AndroidX.Fragment.App.Fragment fragment)
		{
			for (var f = fragment; f != null; f = f.ParentFragment) if (f is NavHostFragment n) return n.NavController;
			if (fragment.View != null) return Navigation.FindNavController(fragment.View);
			throw new Java.Lang.IllegalStateException($"Fragment {fragment} does not have a NavController set");
		}
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (GraphId != 0 && NavController.CurrentDestination == null) NavController.SetGraph(GraphId);
		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
			=> new FrameLayout(inflater.Context) { Id = Id != 0 ? Id : View.GenerateViewId(), NavTag = NavController };
	}
}

namespace AndroidX.Navigation.UI
{
	public sealed partial class NavigationUI : Java.Lang.Object
	{
		/// <summary>Selecting a bottom item navigates to the destination with the item's id; the selection follows navigation.</summary>
		public static void SetupWithNavController(Google.Android.Material.BottomNavigation.BottomNavigationView view, NavController controller)
		{
			view.Selected = item =>
			{
				if (!controller.Destinations.Any(d => d.Id == item.ItemId)) return false;
				controller.Navigate(item.ItemId, null, new NavOptions.Builder().SetLaunchSingleTop(true).SetPopUpTo(controller.StartId, false).Build());
				return true;
			};
			controller.Changed += d => { if (view.Menu.FindItem(d.Id) != null) view.Check(d.Id); };
			if (controller.CurrentDestination != null) view.Check(controller.CurrentDestination.Id);
		}
	}
}
