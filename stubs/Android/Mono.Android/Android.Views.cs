// Stand-in for Mono.Android: Android.Views (the view tree, inflater, menus, input events).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.StandIn;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	[Flags] public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613, FillVertical = 112, FillHorizontal = 7 }
	public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
	[Flags] public enum SoftInput { AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, StateHidden = 2, StateAlwaysHidden = 3 }
	public enum WindowFeatures { NoTitle = 1, ActionBar = 8 }
	public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
	public enum Keycode { Unknown = 0, Back = 4, Headsethook = 79, MediaPlayPause = 85, MediaStop = 86, MediaNext = 87, MediaPrevious = 88, MediaRewind = 89, MediaFastForward = 90, MediaPlay = 126, MediaPause = 127 }

	public partial class InflateException : Java.Lang.RuntimeException { public InflateException(string message) : base(message) { } }

	public partial class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper() { }
		public ContextThemeWrapper(Context @base, int themeResId) : base(@base) { }
	}

	public partial interface IViewParent { IViewParent Parent { get; } }

	public partial class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
	}

	public sealed partial class MotionEvent : Java.Lang.Object
	{
		public MotionEvent(MotionEventActions action) { Action = action; }
		public MotionEventActions Action { get; }
	}

	public partial class View : Java.Lang.Object
	{
		static int nextId = 1;
		public View(Context context) { Context = context; }
		public View(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
		public View(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : this(context) { }
		protected View(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

		public Context Context { get; private set; }
		public int Id { get; set; } = -1;
		public IViewParent Parent { get; internal set; }
		public virtual ViewStates Visibility { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Clickable { get; set; }
		public bool Focusable { get; set; }
		public bool Activated { get; set; }
		public bool Selected { get; set; }
		public bool Pressed { get; set; }
		public float Alpha { get; set; } = 1;
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }
		public Drawable Background { get; set; }
		/// <summary>
		/// Positions and sizes are always 0 here, and Measure changes nothing. Android fills them
		/// in after measure and layout.
		/// </summary>
		public int Left => 0; public int Top => 0; public int Right => 0; public int Bottom => 0;
		public int Width => 0; public int Height => 0; public int MeasuredWidth => 0; public int MeasuredHeight => 0;
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public Android.Animation.StateListAnimator StateListAnimator { get; set; }
		public TextAlignment TextAlignment { get; set; }
		/// <summary>
		/// Gives a new Binder on each read, even when the view is detached. Android gives the
		/// window's token, or null if the view is not attached.
		/// </summary>
		public IBinder WindowToken => new Binder();
		public bool IsShown => Visibility == ViewStates.Visible && (Parent is View p ? p.IsShown : Parent != null || this is ViewGroup g && g.Id == Android.Resource.Id.Content);
		/// <summary>The navigation controller that owns this view (set by NavHostFragment).</summary>
		internal Java.Lang.Object NavTag;

		public event EventHandler Click;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		IOnClickListener clickListener;
		IOnFocusChangeListener focusListener;
		public void SetOnClickListener(IOnClickListener l) => clickListener = l;
		public void SetOnFocusChangeListener(IOnFocusChangeListener l) => focusListener = l;
		public bool HasClickHandlers => Click != null || clickListener != null || Touch != null;
		/// <summary>
		/// Here a disabled view refuses the click, and Touch gets Down then Up before Click.
		/// Android's performClick does neither: it calls only the click listener and returns
		/// whether one ran.
		/// </summary>
		public virtual bool PerformClick()
		{
			if (!Enabled) return false;
			Touch?.Invoke(this, new TouchEventArgs(true, new MotionEvent(MotionEventActions.Down)));
			Touch?.Invoke(this, new TouchEventArgs(true, new MotionEvent(MotionEventActions.Up)));
			if (Click == null && clickListener == null) return Touch != null;
			Click?.Invoke(this, EventArgs.Empty); clickListener?.OnClick(this);
			return true;
		}
		/// <summary>
		/// Returns true even for a view that is not focusable, while Android's requestFocus returns
		/// false for such a view.
		/// </summary>
		public bool RequestFocus() { if (Context is App.Activity a) a.CurrentFocus = this; FocusChange?.Invoke(this, new FocusChangeEventArgs(true, true)); focusListener?.OnFocusChange(this, true); return true; }
		public void ClearFocus() { if (Context is App.Activity a && a.CurrentFocus == this) a.CurrentFocus = null; focusListener?.OnFocusChange(this, false); }

		/// <summary>
		/// The first id is 0x00100002, because nextId is incremented from 1 before use. Android's
		/// generateViewId starts at 1.
		/// </summary>
		public static int GenerateViewId() => 0x00100000 + System.Threading.Interlocked.Increment(ref nextId);
		public static View Inflate(Context context, int resource, ViewGroup root) => new LayoutInflater(context).Inflate(resource, root);
		public virtual View FindViewById(int id) => id == Id && id != -1 ? this : null;
		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		/// <summary>
		/// Background colour, background resource, padding, minimum sizes and X/Y are dropped here,
		/// while Android applies each of them.
		/// </summary>
		public void SetBackgroundColor(Color color) { }
		public void SetBackgroundDrawable(Drawable d) => Background = d;
		public void SetBackgroundResource(int resid) { }
		public void SetMinimumHeight(int h) { }
		public void SetMinimumWidth(int w) { }
		public void SetPadding(int left, int top, int right, int bottom) { }
		public void SetX(float x) { }
		public void SetY(float y) { }
		public void Measure(int w, int h) { }
		public void RequestLayout() { }
		public void Invalidate() { }
		/// <summary>
		/// Always false here, even for a view whose content could scroll on Android.
		/// </summary>
		public bool CanScrollVertically(int direction) => false;
		public bool Post(Action a) { MainLooper.Post(a); return true; }
		public bool PostDelayed(Action a, long delay) { MainLooper.Post(a, delay); return true; }

		/// <summary>The draw pass (Host.Draw): adapter views create and bind their rows here.</summary>
		internal virtual void Layout() { }

		public partial interface IOnClickListener { void OnClick(View v); }
		public partial interface IOnFocusChangeListener { void OnFocusChange(View v, bool hasFocus); }
		public partial class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}
		public partial class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool handled, bool hasFocus) { Handled = handled; HasFocus = hasFocus; }
			public bool Handled { get; set; }
			public bool HasFocus { get; }
		}
	}

	public static class ViewTree
	{
		/// <summary>This view and everything below it, depth first.</summary>
		public static IEnumerable<View> Descendants(this View v)
		{
			yield return v;
			if (v is ViewGroup g) foreach (var c in g.Children.ToArray()) foreach (var d in c.Descendants()) yield return d;
		}
	}

	public abstract partial class ViewGroup : View, IViewParent
	{
		internal readonly List<View> Children = new List<View>();
		protected ViewGroup(Context context) : base(context) { }
		protected ViewGroup(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
		protected ViewGroup(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public int ChildCount => Children.Count;
		public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;
		public virtual void AddView(View child) => AddView(child, -1);
		public virtual void AddView(View child, LayoutParams p) { child.LayoutParameters = p; AddView(child, -1); }
		public virtual void AddView(View child, int index)
		{
			if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.Parent = this;
			child.LayoutParameters ??= DefaultLayoutParams(); // as Android's generateDefaultLayoutParams for a child added without params
			// An index past the end appends the child here, while Android throws
			// IndexOutOfBoundsException.
			if (index < 0 || index > Children.Count) Children.Add(child); else Children.Insert(index, child);
		}
		internal virtual LayoutParams DefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		public virtual void AddView(View child, int index, LayoutParams p) { child.LayoutParameters = p; AddView(child, index); }
		public virtual void RemoveView(View view) { if (Children.Remove(view)) view.Parent = null; }
		public virtual void RemoveAllViews() { foreach (var c in Children) c.Parent = null; Children.Clear(); }
		public override View FindViewById(int id)
		{
			if (id == -1) return null;
			if (id == Id) return this;
			foreach (var c in Children.ToArray()) { var v = c.FindViewById(id); if (v != null) return v; }
			return null;
		}
		internal override void Layout() { foreach (var c in Children.ToArray()) c.Layout(); }

		public partial class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
			public int Width { get; set; }
			public int Height { get; set; }
		}
		public partial class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
			public MarginLayoutParams(LayoutParams source) : base(source) { }
			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }
			public int MarginStart { get; set; }
			public int MarginEnd { get; set; }
			public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
		}
	}

	public partial class LayoutInflater : Java.Lang.Object
	{
		/// <summary>Fragment manager that &lt;fragment&gt; tags are added to (the activity's, or a fragment's child manager).</summary>
		internal AndroidX.Fragment.App.FragmentManager Fragments;
		internal LayoutInflater(Context context) { Context = context; Fragments = (context as AndroidX.Fragment.App.FragmentActivity)?.SupportFragmentManager; }
		public Context Context { get; }
		public static LayoutInflater From(Context context) => new LayoutInflater(context);
		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
		public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Inflater.Inflate(this, resource, root, attachToRoot);
	}

	public partial interface IMenu
	{
		IMenuItem Add(string title);
		IMenuItem Add(int groupId, int itemId, int order, string title);
		IMenuItem FindItem(int id);
		IMenuItem GetItem(int index);
		int Size();
		void Clear();
	}

	public partial interface IMenuItem
	{
		int ItemId { get; }
		int Order { get; }
		string TitleFormatted { get; }
		bool IsVisible { get; }
		bool IsChecked { get; }
		View ActionView { get; }
		IMenuItem SetTitle(string title);
		IMenuItem SetTitle(int title);
		IMenuItem SetVisible(bool visible);
		IMenuItem SetChecked(bool check);
		IMenuItem SetIcon(int iconRes);
	}

	/// <summary>A plain menu (options menus, popup menus, bottom navigation).</summary>
	public partial class Menu : Java.Lang.Object, IMenu
	{
		public readonly List<IMenuItem> Items = new List<IMenuItem>();
		/// <summary>
		/// Items stay in call order here and Order is only stored, while Android sorts menu items
		/// by their order. Add(title) also gets order Items.Count here, while Android uses order 0.
		/// </summary>
		public IMenuItem Add(string title) => Add(0, 0, Items.Count, title);
		public IMenuItem Add(int groupId, int itemId, int order, string title) { var i = new Item { ItemId = itemId, Order = order, Title = title }; Items.Add(i); return i; }
		public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
		public IMenuItem GetItem(int index) => Items[index];
		public int Size() => Items.Count;
		public void Clear() => Items.Clear();

		internal sealed class Item : Java.Lang.Object, IMenuItem
		{
			public int ItemId { get; set; }
			public int Order { get; set; }
			public string Title;
			public string TitleFormatted => Title;
			public bool IsVisible { get; private set; } = true;
			public bool IsChecked { get; private set; }
			public View ActionView { get; set; }
			public IMenuItem SetTitle(string title) { Title = title; return this; }
			public IMenuItem SetTitle(int title) { Title = Resx.GetString(title); return this; }
			public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
			public IMenuItem SetChecked(bool check) { IsChecked = check; return this; }
			/// <summary>
			/// The icon is not kept here, unlike Android.
			/// </summary>
			public IMenuItem SetIcon(int iconRes) => this;
			public override string ToString() => Title;
		}
	}

	public partial class MenuInflater : Java.Lang.Object
	{
		readonly Context ctx;
		public MenuInflater(Context context) { ctx = context; }
		/// <summary>Adds the &lt;item&gt;s of Resources/menu/x.xml to the menu (with an instance of app:actionViewClass).</summary>
		public void Inflate(int menuRes, IMenu menu)
		{
			foreach (var e in Resx.Xml("menu", menuRes).Descendants("item"))
			{
				var item = (Menu.Item)menu.Add(0, Resx.Ref((string)e.Attribute(Resx.A + "id")), (int?)e.Attribute(Resx.A + "orderInCategory") ?? menu.Size(), Resx.Text((string)e.Attribute(Resx.A + "title")));
				var av = (string)e.Attribute(Resx.App + "actionViewClass") ?? (string)e.Attribute(Resx.A + "actionViewClass");
				if (av != null) item.ActionView = (View)Activator.CreateInstance(Inflater.ViewType(av) ?? throw new InflateException("no action view class " + av), ctx);
				if ((string)e.Attribute(Resx.A + "visible") == "false") item.SetVisible(false);
			}
		}
	}
}

namespace Android.Views.Animations
{
	public partial interface IInterpolator { }
	public partial class LinearInterpolator : Java.Lang.Object, IInterpolator { }
}

namespace Android.Views.InputMethods
{
	[Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
	public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }
	public sealed partial class InputMethodManager : Java.Lang.Object
	{
		public static InputMethodManager FromContext(Context context) => Host.Single<InputMethodManager>();
		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;
	}
}
