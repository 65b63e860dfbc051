// Stand-in for Xamarin.AndroidX.AppCompat: AppCompatActivity, the support action bar, AlertDialog, Toolbar, SearchView.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.StandIn;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace AndroidX.AppCompat.App
{
	public partial class AppCompatActivity : FragmentActivity
	{
		ActionBar bar;
		public ActionBar SupportActionBar => bar ??= new ActionBar.Impl(this);
		public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { bar = new ActionBar.Impl(this) { Toolbar = toolbar }; }
		/// <summary>Up goes to the declared parent activity (this one finishes); without one nothing happens.</summary>
		public virtual bool OnSupportNavigateUp()
		{
			// This stub only finishes the current activity when an ActivityAttribute names a
			// parent. AppCompat's version instead builds the parent activity's intent and
			// navigates up to it, which brings that parent to the front or recreates its task.
			if ((GetType().GetCustomAttributes(typeof(Android.App.ActivityAttribute), true).FirstOrDefault() as Android.App.ActivityAttribute)?.ParentActivity == null) return false;
			Finish(); return true;
		}
	}

	public abstract partial class ActionBar : Java.Lang.Object
	{
		public const int NavigationModeStandard = 0, NavigationModeTabs = 2;
		public readonly List<Tab> Tabs = new List<Tab>();
		internal AndroidX.AppCompat.Widget.Toolbar Toolbar;
		public virtual string Title { get; set; }
		public int NavigationMode { get; set; }
		public bool IsShowing { get; private set; } = true;
		public Tab SelectedTab { get; private set; }
		public void Show() => IsShowing = true;
		public void Hide() => IsShowing = false;
		/// <summary>
		/// These four display setters do nothing in this stub. In AppCompat they show or hide the
		/// up arrow, the title, the home button and the home icon in the action bar.
		/// </summary>
		public void SetDisplayHomeAsUpEnabled(bool v) { }
		public void SetDisplayShowTitleEnabled(bool v) { }
		public void SetHomeButtonEnabled(bool v) { }
		public void SetDisplayShowHomeEnabled(bool v) { }
		public Tab NewTab() => new Tab.Impl(this);
		public void AddTab(Tab tab) { tab.Position = Tabs.Count; Tabs.Add(tab); if (SelectedTab == null) SelectTab(tab); }
		/// <summary>Selects a tab, telling its listener (the device taps tabs by text).</summary>
		public void SelectTab(Tab tab)
		{
			var a = act as FragmentActivity; var old = SelectedTab;
			FragmentTransaction Ft() => a?.SupportFragmentManager.BeginTransaction();
			if (old == tab) { var t = Ft(); tab.Listener?.OnTabReselected(tab, t); t?.Commit(); return; }
			SelectedTab = tab;
			if (old != null) { var t = Ft(); old.Listener?.OnTabUnselected(old, t); t?.Commit(); }
			var s = Ft(); tab.Listener?.OnTabSelected(tab, s); s?.Commit();
		}
		Android.App.Activity act;
		internal sealed class Impl : ActionBar { public Impl(Android.App.Activity a) { act = a; } }

		public abstract partial class Tab : Java.Lang.Object
		{
			internal ITabListener Listener;
			readonly ActionBar bar;
			protected Tab() { }
			internal Tab(ActionBar bar) { this.bar = bar; }
			public int Position { get; internal set; }
			public string Text { get; private set; }
			public Tab SetText(string text) { Text = text; return this; }
			public Tab SetTabListener(ITabListener l) { Listener = l; return this; }
			public void Select() => bar?.SelectTab(this);
			internal sealed class Impl : Tab { public Impl(ActionBar b) : base(b) { } }
		}
		public partial interface ITabListener
		{
			void OnTabReselected(Tab tab, FragmentTransaction ft);
			void OnTabSelected(Tab tab, FragmentTransaction ft);
			void OnTabUnselected(Tab tab, FragmentTransaction ft);
		}
	}

	public partial class ActionBarDrawerToggle : Java.Lang.Object, AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
	{
		/// <summary>
		/// This stub's constructor ignores its arguments, and SyncState does nothing. In AndroidX
		/// the toggle draws the drawer indicator on the action bar and opens or closes the drawer
		/// from the home button.
		/// </summary>
		public ActionBarDrawerToggle(Android.App.Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, int openRes, int closeRes) { }
		public bool DrawerIndicatorEnabled { get; set; }
		public void SyncState() { }
	}

	public partial class AppCompatDialog : Android.App.Dialog { public AppCompatDialog(Context context) : base(context) { } }

	public partial class AlertDialog : AppCompatDialog
	{
		protected internal AlertDialog(Context context) : base(context) { }
		public partial class Builder : Java.Lang.Object
		{
			readonly Android.App.AlertDialog.Builder b;
			readonly Context ctx;
			public Builder(Context context) { ctx = context; b = new Android.App.AlertDialog.Builder(context); }
			public Builder SetTitle(string t) { b.SetTitle(t); return this; }
			public Builder SetTitle(int id) { b.SetTitle(id); return this; }
			public Builder SetMessage(string m) { b.SetMessage(m); return this; }
			public Builder SetMessage(int id) { b.SetMessage(id); return this; }
			public Builder SetCancelable(bool c) { b.SetCancelable(c); return this; }
			public Builder SetView(View v) { b.SetView(v); return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> h) { b.SetPositiveButton(text, h); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> h) { b.SetNegativeButton(text, h); return this; }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> h) { b.SetNeutralButton(text, h); return this; }
			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> h) { b.SetItems(items, h); return this; }
			public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> h) { b.SetSingleChoiceItems(items, checkedItem, h); return this; }
			public AlertDialog Create() { var d = new AlertDialog(ctx); d.CopyFrom(b.Create()); return d; }
			public AlertDialog Show() { var d = Create(); d.Show(); return d; }
		}
	}
}

namespace AndroidX.AppCompat.Widget
{
	public partial class Toolbar : ViewGroup
	{
		public Toolbar(Context context) : base(context) { }
		public Toolbar(Context context, IAttributeSet attrs) : base(context) { }
		public string Title { get; set; }
	}
	public partial class AppCompatAutoCompleteTextView : EditText
	{
		public AppCompatAutoCompleteTextView(Context context) : base(context) { }
		public AppCompatAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context) { }
	}
	public partial class PopupMenu : Android.Widget.PopupMenu { public PopupMenu(Context context, View anchor) : base(context, anchor) { } }

	/// <summary>A search box: typing into it (device "type") reports query changes; the action key submits.</summary>
	public partial class SearchView : LinearLayout
	{
		IOnQueryTextListener listener;
		public SearchView(Context context) : base(context) { Init(context); }
		public SearchView(Context context, IAttributeSet attrs) : base(context) { Init(context); }
		void Init(Context context)
		{
			// AppCompat's own views inside the search box, with the ids the app looks them up by.
			var box = new SearchAutoComplete(context) { Id = Resx.Ref("@id/search_src_text") };
			var close = new ImageView(context) { Id = Resx.Ref("@id/search_close_btn") };
			box.TextChanged += (s, e) => listener?.OnQueryTextChange(box.Text);
			box.EditorAction += (s, e) => e.Handled = !string.IsNullOrWhiteSpace(box.Text) && (listener?.OnQueryTextSubmit(box.Text) ?? false);
			close.Click += (s, e) => box.Text = "";
			AddView(box); AddView(new ImageView(context) { Id = Resx.Ref("@id/search_mag_icon") }); AddView(close);
		}
		public string Query => ((SearchAutoComplete)GetChildAt(0)).Text;
		public void SetOnQueryTextListener(IOnQueryTextListener l) => listener = l;
		/// <summary>
		/// This stub ignores the searchable info. AppCompat's SearchView uses it to set the hint,
		/// voice search and suggestions.
		/// </summary>
		public void SetSearchableInfo(Android.App.SearchableInfo info) { }
		public partial interface IOnQueryTextListener { bool OnQueryTextChange(string newText); bool OnQueryTextSubmit(string query); }
		public partial class SearchAutoComplete : AppCompatAutoCompleteTextView
		{
			public SearchAutoComplete(Context context) : base(context) { }
			public SearchAutoComplete(Context context, IAttributeSet attrs) : base(context) { }
		}
	}
}
