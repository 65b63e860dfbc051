// Stand-in for Xamarin.Google.Android.Material: bottom navigation (menu items become tappable views) and tabs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.StandIn;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Navigation
{
	public abstract partial class NavigationBarView : FrameLayout
	{
		protected NavigationBarView(Context context) : base(context) { }
		/// <summary>
		/// The attribute set is ignored in this stub, so a menu or other settings declared in
		/// layout XML never reach the view, unlike Material, whose NavigationBarView reads them
		/// from the attributes.
		/// </summary>
		protected NavigationBarView(Context context, IAttributeSet attrs) : base(context) { }
		public IMenu Menu { get; } = new Menu();
		public int SelectedItemId { get; private set; }
		/// <summary>What selecting an item does (NavigationUI sets it); false keeps the old selection.</summary>
		internal Func<IMenuItem, bool> Selected;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public void InflateMenu(int resId) { new MenuInflater(Context).Inflate(resId, Menu); Rebuild(); }
		public void SetSelectedItemId(int id) => Select(Menu.FindItem(id));
		internal void Check(int id) { SelectedItemId = id; foreach (var b in Children.OfType<global::Android.Widget.Button>()) b.Selected = b.Id == id; }
		void Select(IMenuItem item)
		{
			if (item == null) return;
			var e = new ItemSelectedEventArgs(true, item);
			ItemSelected?.Invoke(this, e);
			if ((Selected?.Invoke(item) ?? e.Handled)) Check(item.ItemId);
		}
		void Rebuild()
		{
			RemoveAllViews();
			foreach (var it in ((Menu)Menu).Items.Where(i => i.IsVisible))
			{
				var item = it; var b = new global::Android.Widget.Button(Context) { Id = item.ItemId, Text = item.TitleFormatted };
				b.Click += (s, e) => Select(item);
				AddView(b);
			}
			if (SelectedItemId == 0 && Menu.Size() > 0) Check(Menu.GetItem(0).ItemId);
		}
		public partial class ItemSelectedEventArgs : EventArgs { public ItemSelectedEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; } public bool Handled { get; set; } public IMenuItem Item { get; } }
	}
}

namespace Google.Android.Material.BottomNavigation
{
	public partial class BottomNavigationView : Navigation.NavigationBarView
	{
		public BottomNavigationView(Context context) : base(context) { }
		public BottomNavigationView(Context context, IAttributeSet attrs) : base(context) { }
	}
}

namespace Google.Android.Material.Internal
{
	public partial class ScrimInsetsFrameLayout : FrameLayout
	{
		public ScrimInsetsFrameLayout(Context context) : base(context) { }
		public ScrimInsetsFrameLayout(Context context, IAttributeSet attrs) : base(context) { }
	}
}

namespace Google.Android.Material.Tabs
{
	public partial class TabLayout : HorizontalScrollView
	{
		readonly List<Tab> tabs = new List<Tab>();
		readonly List<IOnTabSelectedListener> listeners = new List<IOnTabSelectedListener>();
		IOnTabSelectedListener single;
		AndroidX.ViewPager.Widget.ViewPager pager;
		Tab selected;
		public TabLayout(Context context) : base(context) { }
		/// <summary>
		/// The attribute set is ignored in this stub, so tab settings and tab items declared in
		/// layout XML are dropped, unlike Material, whose TabLayout reads them from the attributes.
		/// </summary>
		public TabLayout(Context context, IAttributeSet attrs) : base(context) { }
		public int TabCount => tabs.Count;
		public int SelectedTabPosition => selected?.Position ?? -1;
		public Tab NewTab() => new Tab(this);
		public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;
		public void AddTab(Tab tab) => AddTab(tab, tabs.Count == 0);
		public void AddTab(Tab tab, bool setSelected)
		{
			tabs.Add(tab); Renumber();
			var b = new global::Android.Widget.Button(Context) { Text = tab.Text }; tab.View = b; b.Click += (s, e) => SelectTab(tab);
			AddView(b);
			if (setSelected) SelectTab(tab);
		}
		public void RemoveAllTabs() { tabs.Clear(); RemoveAllViews(); selected = null; }
		void Renumber() { for (int i = 0; i < tabs.Count; i++) tabs[i].Position = i; }
		public void AddOnTabSelectedListener(IOnTabSelectedListener l) => listeners.Add(l);
		public void RemoveOnTabSelectedListener(IOnTabSelectedListener l) => listeners.Remove(l);
		public void SetOnTabSelectedListener(IOnTabSelectedListener l) => single = l;
		IEnumerable<IOnTabSelectedListener> All => (single == null ? listeners : listeners.Append(single)).ToList();
		public void SelectTab(Tab tab)
		{
			var old = selected;
			if (old == tab) { foreach (var l in All) l.OnTabReselected(tab); return; }
			selected = tab;
			foreach (var v in Children) v.Selected = v == tab?.View;
			if (old != null) foreach (var l in All) l.OnTabUnselected(old);
			if (tab != null) { foreach (var l in All) l.OnTabSelected(tab); if (pager != null && pager.CurrentItem != tab.Position) pager.CurrentItem = tab.Position; }
		}
		/// <summary>Tabs follow the pager's adapter titles; choosing a tab turns the page and the other way round.</summary>
		public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager)
		{
			pager = viewPager;
			if (viewPager == null) return;
			void Fill()
			{
				RemoveAllTabs();
				var a = viewPager.Adapter;
				for (int i = 0; a != null && i < a.Count; i++) AddTab(NewTab().SetText(a.GetPageTitle(i)), i == viewPager.CurrentItem);
			}
			viewPager.PagesChanged = Fill;
			viewPager.PageChanged = () => { var t = GetTabAt(viewPager.CurrentItem); if (t != selected) SelectTab(t); };
			Fill();
		}

		public partial class Tab : Java.Lang.Object
		{
			readonly TabLayout parent;
			internal Tab(TabLayout parent) { this.parent = parent; }
			public int Position { get; internal set; } = -1;
			public string Text { get; private set; }
			public Java.Lang.Object Tag { get; set; }
			internal View View;
			public bool IsSelected => parent.selected == this;
			public Tab SetText(string text) { Text = text; if (View is TextView t) t.Text = text; return this; }
			public Tab SetText(int resId) => SetText(Resx.GetString(resId));
			public Tab SetTag(Java.Lang.Object tag) { Tag = tag; return this; }
			public void Select() => parent.SelectTab(this);
		}
		public partial interface IOnTabSelectedListener { void OnTabReselected(Tab tab); void OnTabSelected(Tab tab); void OnTabUnselected(Tab tab); }
		public partial interface IOnTabSelectedListener2 : IOnTabSelectedListener { }
	}
}
