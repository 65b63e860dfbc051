// Stand-in for Xamarin.AndroidX.Fragment (+ AndroidX.Activity, AndroidX.Core.App.ComponentActivity): fragments, their
// lifecycle driven by the host activity or parent fragment, transactions and the back stack.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace AndroidX.Core.App
{
	public partial class ComponentActivity : Android.App.Activity { }
}
namespace AndroidX.Activity
{
	public partial class ComponentActivity : AndroidX.Core.App.ComponentActivity, Lifecycle.ILifecycleOwner, Lifecycle.IViewModelStoreOwner { }
}

namespace AndroidX.Fragment.App
{
	public partial class FragmentActivity : AndroidX.Activity.ComponentActivity
	{
		FragmentManager fm;
		public FragmentManager SupportFragmentManager => fm ??= new FragmentManager(this, null);
		public ComponentName ComponentName => new ComponentName(this, GetType());
		internal override void DispatchState(int state) => fm?.Dispatch();
		IEnumerable<Fragment> MenuFragments(FragmentManager m) => m == null ? Enumerable.Empty<Fragment>()
			: m.Added.Where(f => f.State >= 3 && !f.Hidden && f.MenuVisible).SelectMany(f => (f.HasOptionsMenu ? new[] { f } : new Fragment[0]).Concat(MenuFragments(f.ChildFragmentManagerIfAny())));
		internal override List<object> MenuOwners() => base.MenuOwners().Concat(MenuFragments(fm)).ToList();
		internal override void CreateMenu(IMenu menu) { base.CreateMenu(menu); foreach (var f in MenuFragments(fm)) f.OnCreateOptionsMenu(menu, MenuInflater); }
		internal override bool ItemSelected(IMenuItem item) => base.ItemSelected(item) || MenuFragments(fm).Any(f => f.OnOptionsItemSelected(item));
		/// <summary>Back goes to the primary navigation host, then the fragment back stack, then finishes.</summary>
		public override void OnBackPressed()
		{
			// Here the first NavHostFragment in the activity's manager takes the back press,
			// whatever its settings. In AndroidX only a host that is the primary navigation
			// fragment, as app:defaultNavHost="true" makes it, intercepts back.
			var nav = fm?.Added.OfType<Navigation.Fragment.NavHostFragment>().FirstOrDefault();
			if (nav != null && nav.NavController.PopBackStack()) return;
			if (fm != null && fm.PopBackStackImmediate()) return;
			Finish();
		}
	}

	public partial class Fragment : Java.Lang.Object, Lifecycle.ILifecycleOwner, Lifecycle.IViewModelStoreOwner
	{
		internal int State; // 0 none, 1 created, 2 view created, 3 started, 4 resumed
		internal FragmentManager Manager;
		internal int ContainerId;
		internal ViewGroup ContainerView;
		internal bool Detached, Hidden, InLayout; // InLayout: from a <fragment> tag, so in no container a transaction replaces
		internal bool MenuVisible = true; // setMenuVisibility: a pager shows only its current page's options menu
		internal Dictionary<int, int> SavedPages; // the view state kept while the view is gone (back stack): each pager's current page
		FragmentManager child;
		public Fragment() { }
		protected Fragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

		public FragmentActivity Activity => Manager?.HostActivity;
		public Context Context => Activity;
		public Bundle Arguments { get; set; }
		public FragmentManager ChildFragmentManager => child ??= new FragmentManager(null, this);
		public FragmentManager FragmentManager => Manager;
		public Fragment ParentFragment => Manager?.Parent;
		public bool IsAdded => Manager != null && State > 0;
		public bool IsResumed => State == 4;
		public bool IsDetached => Detached;
		public View View { get; internal set; }
		public string Tag { get; internal set; }
		public int Id => ContainerId;
		public bool HasOptionsMenu { get; set; }
		public Android.Content.Res.Resources Resources => RequireActivity().Resources;
		public LayoutInflater LayoutInflater => GetLayoutInflater(null);
		public LayoutInflater GetLayoutInflater(Bundle savedInstanceState) => new LayoutInflater(RequireActivity()) { Fragments = ChildFragmentManager };
		public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException($"Fragment {this} not attached to an activity.");
		public string GetString(int resId) => Resx.GetString(resId);
		public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);

		public virtual void OnAttach(Context context) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated(Bundle savedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnDetach() { }
		public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
		internal virtual void ViewMade() { }
		internal void DispatchChild() => child?.Dispatch();
		public override string ToString() => GetType().Name + (Tag != null ? " " + Tag : "");
	}

	public partial class ListFragment : Fragment
	{
		IListAdapter adapter;
		public ListView ListView => View?.FindViewById(Android.Resource.Id.List) as ListView ?? throw new Java.Lang.IllegalStateException("Content view not yet created");
		public IListAdapter ListAdapter { get => adapter; set { adapter = value; if (View?.FindViewById(Android.Resource.Id.List) is ListView l) l.Adapter = value; } }
		public void SetEmptyText(string text) { if (View?.FindViewById(Android.Resource.Id.Empty) is TextView t) t.Text = text; }
		public virtual void OnListItemClick(ListView l, View v, int position, long id) { }
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var root = new FrameLayout(inflater.Context);
			root.AddView(new ListView(inflater.Context) { Id = Android.Resource.Id.List });
			root.AddView(new TextView(inflater.Context) { Id = Android.Resource.Id.Empty, Visibility = ViewStates.Gone });
			return root;
		}
		internal override void ViewMade()
		{
			if (View?.FindViewById(Android.Resource.Id.List) is not ListView l) throw new Java.Lang.RuntimeException("Your content must have a ListView whose id attribute is 'android.R.id.list'");
			if (adapter != null) l.Adapter = adapter;
			l.EmptyView = View.FindViewById(Android.Resource.Id.Empty); l.Dirty = true;
			l.ItemClickHook = (v, p) => OnListItemClick(l, v, p, l.RawAdapter?.GetItemId(p) ?? p);
		}
	}

	public partial class FragmentManager : Java.Lang.Object
	{
		internal readonly FragmentActivity HostActivityOwn;
		internal readonly Fragment Parent;
		internal readonly List<Fragment> Added = new List<Fragment>();
		readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
		internal FragmentManager(FragmentActivity activity, Fragment parent) { HostActivityOwn = activity; Parent = parent; }
		internal FragmentActivity HostActivity => HostActivityOwn ?? Parent?.Activity;

		public event EventHandler BackStackChanged;
		public int BackStackEntryCount => backStack.Count;
		public IList<Fragment> Fragments => Added.ToList();
		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
		public Fragment FindFragmentById(int id) => Added.LastOrDefault(f => f.ContainerId == id) ?? Added.Select(f => f.ChildFragmentManagerIfAny()).Where(m => m != null).Select(m => m.FindFragmentById(id)).FirstOrDefault(f => f != null);
		public void PopBackStack() => MainLooper.Post(() => PopBackStackImmediate());
		public bool PopBackStackImmediate()
		{
			if (backStack.Count == 0) return false;
			var t = backStack[backStack.Count - 1]; backStack.RemoveAt(backStack.Count - 1);
			t.Undo();
			BackStackChanged?.Invoke(this, EventArgs.Empty);
			return true;
		}
		internal void Pushed(FragmentTransaction t) { backStack.Add(t); BackStackChanged?.Invoke(this, EventArgs.Empty); }

		/// <summary>The state fragments of this manager follow (the host's).</summary>
		int HostTarget => Parent != null ? Parent.State : HostActivityOwn.IsDestroyed ? 0 : HostActivityOwn.State + 1;
		int Target(Fragment f) => Math.Min(HostTarget, f.Detached ? 1 : 4);

		internal void Dispatch() { foreach (var f in Added.ToArray()) MoveTo(f, Target(f)); }

		internal void Add(Fragment f, int containerId, string tag)
		{
			if (Added.Contains(f)) throw new Java.Lang.IllegalStateException("Fragment already added: " + f);
			f.ContainerId = containerId; if (tag != null) f.Tag = tag; f.Detached = false;
			Added.Add(f); f.Manager = this;
			MoveTo(f, Target(f));
		}
		internal void Remove(Fragment f, bool keep) { Added.Remove(f); MoveTo(f, keep ? 1 : 0); if (!keep) f.Manager = null; }
		/// <summary>Pager adapters: show a page's fragment in the pager (adding it if new) or take its view away.</summary>
		internal void Attach(Fragment f, ViewGroup container, string tag)
		{
			f.ContainerView = container; f.Detached = false;
			if (f.View != null && f.View.Parent != container) { (f.View.Parent as ViewGroup)?.RemoveView(f.View); container.AddView(f.View); } // a new pager view of a re-created parent view
			if (!Added.Contains(f)) Add(f, container.Id, tag); else MoveTo(f, Target(f));
		}
		internal void Detach(Fragment f) { f.Detached = true; MoveTo(f, Target(f)); }

		/// <summary>A &lt;fragment&gt; tag: the fragment is created at once and its view takes the tag's id.</summary>
		internal View AddFromLayout(Fragment f, int id, string tag, ViewGroup parent)
		{
			f.ContainerView = parent; f.ContainerId = id; f.Tag = tag; f.Manager = this; f.InLayout = true; Added.Add(f);
			MoveTo(f, Math.Max(2, Target(f)), layoutId: id);
			return f.View;
		}

		ViewGroup Container(Fragment f)
		{
			if (f.ContainerView != null || f.ContainerId == 0) return f.ContainerView;
			var root = Parent != null ? Parent.View : HostActivityOwn.Window?.DecorView;
			return root?.FindViewById(f.ContainerId) as ViewGroup
				?? throw new Java.Lang.IllegalArgumentException($"No view found for id 0x{f.ContainerId:x} ({Resx.IdName(f.ContainerId)}) for fragment {f}");
		}

		internal void MoveTo(Fragment f, int target, int layoutId = 0)
		{
			while (f.State < target)
				switch (f.State)
				{
					// savedInstanceState is always null in this stub, both here and in the later
					// view and activity callbacks. AndroidX passes the saved bundle when a
					// fragment is re-created after its state was saved.
					case 0: f.Manager = this; f.OnAttach(HostActivity); f.OnCreate(null); f.State = 1; break;
					case 1:
						var container = Container(f);
						var v = f.OnCreateView(f.GetLayoutInflater(null), container, null);
						f.View = v;
						if (v != null)
						{
							if (layoutId != 0) v.Id = layoutId;
							else if (container != null && v.Parent == null) container.AddView(v);
							if (f.Hidden) v.Visibility = ViewStates.Gone;
							f.ViewMade();
							f.OnViewCreated(v, null);
						}
						f.OnActivityCreated(null);
						foreach (var p in f.SavedPages == null || v == null ? Enumerable.Empty<ViewPager.Widget.ViewPager>() : v.Descendants().OfType<ViewPager.Widget.ViewPager>())
							if (f.SavedPages.TryGetValue(p.Id, out var page)) { if (p.Adapter != null) p.SetCurrentItem(page, false); else p.Restored = page; }
						f.SavedPages = null; f.State = 2; f.DispatchChild(); break;
					case 2: f.OnStart(); f.State = 3; f.DispatchChild(); break;
					case 3: f.OnResume(); f.State = 4; f.DispatchChild(); break;
				}
			while (f.State > target)
				switch (f.State)
				{
					case 4: f.State = 3; f.DispatchChild(); f.OnPause(); break;
					case 3: f.State = 2; f.DispatchChild(); f.OnStop(); break;
					case 2: f.State = 1; f.SavedPages = f.View?.Descendants().OfType<ViewPager.Widget.ViewPager>().Where(p => p.Id != 0).DistinctBy(p => p.Id).ToDictionary(p => p.Id, p => p.CurrentItem); f.DispatchChild(); f.OnDestroyView(); (f.View?.Parent as ViewGroup)?.RemoveView(f.View); f.View = null; break;
					case 1: f.State = 0; f.DispatchChild(); f.OnDestroy(); f.OnDetach(); break;
				}
		}
	}

	static class FragmentExt
	{
		internal static FragmentManager ChildFragmentManagerIfAny(this Fragment f) => f.State > 0 ? f.ChildFragmentManager : null;
	}

	public partial class FragmentTransaction : Java.Lang.Object
	{
		public const int TransitNone = 0, TransitFragmentOpen = 4097, TransitFragmentClose = 8194, TransitFragmentFade = 4099;
		readonly FragmentManager fm;
		readonly List<(string op, int c, Fragment f, string tag, List<Fragment> removed)> ops = new List<(string, int, Fragment, string, List<Fragment>)>();
		bool back, done;
		internal FragmentTransaction(FragmentManager fm) { this.fm = fm; }
		FragmentTransaction Op(string op, int c, Fragment f, string tag) { ops.Add((op, c, f, tag, new List<Fragment>())); return this; }
		public FragmentTransaction Add(int containerViewId, Fragment fragment) => Op("add", containerViewId, fragment, null);
		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op("add", containerViewId, fragment, tag);
		public FragmentTransaction Add(Fragment fragment, string tag) => Op("add", 0, fragment, tag);
		public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Op("replace", containerViewId, fragment, null);
		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op("replace", containerViewId, fragment, tag);
		public FragmentTransaction Remove(Fragment fragment) => Op("remove", 0, fragment, null);
		public FragmentTransaction Show(Fragment fragment) => Op("show", 0, fragment, null);
		public FragmentTransaction Hide(Fragment fragment) => Op("hide", 0, fragment, null);
		public FragmentTransaction Detach(Fragment fragment) => Op("detach", 0, fragment, null);
		public FragmentTransaction Attach(Fragment fragment) => Op("attach", 0, fragment, null);
		/// <summary>
		/// The name is ignored in this stub, so entries cannot be found by name. AndroidX records
		/// it on the back stack entry for PopBackStack(name, flags) and for GetBackStackEntryAt.
		/// </summary>
		public FragmentTransaction AddToBackStack(string name) { back = true; return this; }
		/// <summary>
		/// The transition is dropped here and nothing animates. AndroidX stores it on the
		/// transaction and plays the matching animation when the transaction runs.
		/// </summary>
		public FragmentTransaction SetTransition(int transit) => this;
		/// <summary>
		/// This stub always returns 0. AndroidX returns the back stack entry's identifier when
		/// AddToBackStack was called, and a negative number otherwise.
		/// </summary>
		public int Commit() { if (done) throw new Java.Lang.IllegalStateException("commit already called"); done = true; MainLooper.Post(Run); return 0; }
		public int CommitAllowingStateLoss() => Commit();

		void Run()
		{
			foreach (var o in ops)
				switch (o.op)
				{
					case "add": fm.Add(o.f, o.c, o.tag); break;
					case "replace":
						foreach (var old in fm.Added.Where(x => x.ContainerId == o.c && x != o.f && !x.InLayout).ToList()) { o.removed.Add(old); fm.Remove(old, back); }
						if (!fm.Added.Contains(o.f)) fm.Add(o.f, o.c, o.tag);
						break;
					case "remove": fm.Remove(o.f, back); break;
					case "show": case "hide": Hide(o.f, o.op == "hide"); break;
					case "detach": fm.Detach(o.f); break;
					case "attach": o.f.Detached = false; fm.Dispatch(); break;
				}
			if (back) fm.Pushed(this);
		}
		static void Hide(Fragment f, bool hide)
		{
			if (f.Hidden == hide) return;
			f.Hidden = hide; if (f.View != null) f.View.Visibility = hide ? ViewStates.Gone : ViewStates.Visible;
		}
		internal void Undo()
		{
			foreach (var o in Enumerable.Reverse(ops))
				switch (o.op)
				{
					case "add": fm.Remove(o.f, false); break;
					case "replace": fm.Remove(o.f, false); foreach (var old in o.removed) fm.Add(old, o.c, null); break;
					case "remove": fm.Add(o.f, o.f.ContainerId, null); break;
					case "show": case "hide": Hide(o.f, o.op == "show"); break;
					case "detach": o.f.Detached = false; fm.Dispatch(); break;
					case "attach": fm.Detach(o.f); break;
				}
		}
	}

	/// <summary>Pages are fragments added to the pager's fragment manager under the tag android:switcher:&lt;pager id&gt;:&lt;item id&gt;, and found
	/// again by it; only the primary (current) page's options menu shows.</summary>
	public abstract partial class FragmentPagerAdapter : ViewPager.Widget.PagerAdapter
	{
		protected readonly FragmentManager Fm;
		Fragment primary;
		protected FragmentPagerAdapter(FragmentManager fm) { Fm = fm; }
		public abstract Fragment GetItem(int position);
		public virtual long GetItemId(int position) => position;
		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			var tag = $"android:switcher:{container.Id}:{GetItemId(position)}";
			var f = Fm.Added.FirstOrDefault(x => x.Tag == tag) ?? GetItem(position);
			if (f != primary) f.MenuVisible = false;
			Fm.Attach(f, container, tag);
			return f;
		}
		public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object obj)
		{
			if (obj == primary) return;
			if (primary != null) primary.MenuVisible = false;
			primary = obj as Fragment;
			if (primary != null) primary.MenuVisible = true;
		}
		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj)
		{
			if (obj is Fragment f) Fm.Detach(f);
		}
		public override bool IsViewFromObject(View view, Java.Lang.Object obj) => (obj as Fragment)?.View == view;
	}
}
