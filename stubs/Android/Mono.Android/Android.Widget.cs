// Stand-in for Mono.Android: Android.Widget (widgets; adapter views ask their adapter for rows in the draw pass).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.StandIn;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0, Vertical = 1 }
	public enum ToastLength { Short = 0, Long = 1 }
	public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, StartOf = 16, EndOf = 17, AlignParentStart = 20, AlignParentEnd = 21 }

	public partial class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context) { }
		protected FrameLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public new partial class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
			public GravityFlags Gravity { get; set; }
		}
	}
	public partial class ScrollView : FrameLayout { public ScrollView(Context context) : base(context) { } public ScrollView(Context context, IAttributeSet attrs) : base(context) { } }
	public partial class HorizontalScrollView : FrameLayout { public HorizontalScrollView(Context context) : base(context) { } public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context) { } }
	public partial class AbsoluteLayout : ViewGroup { public AbsoluteLayout(Context context) : base(context) { } public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context) { } }

	public partial class LinearLayout : ViewGroup
	{
		public const int Horizontal = 0, Vertical = 1;
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context) { }
		public Orientation Orientation { get; set; }
		public float WeightSum { get; set; }
		public void SetGravity(GravityFlags gravity) { }
		public void RemoveViews(int start, int count) { foreach (var c in Children.Skip(start).Take(count).ToList()) RemoveView(c); }
		public new partial class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
			public GravityFlags Gravity { get; set; }
			public float Weight { get; set; }
		}
	}

	public partial class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context) { }
		public void SetGravity(GravityFlags gravity) { }
		internal override Android.Views.ViewGroup.LayoutParams DefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		public new partial class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			/// <summary>
			/// Neither AddRule overload stores the rule, so rules cannot be read back and do not
			/// affect placement. Android keeps them in the params and positions the child by them.
			/// </summary>
			public void AddRule(LayoutRules verb) { }
			public void AddRule(LayoutRules verb, int subject) { }
		}
	}

	public partial class TextView : View
	{
		string text = "";
		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context) { }
		public TextView(Context context, IAttributeSet attrs, int defStyle) : base(context) { }
		public virtual string Text
		{
			get => text;
			// The event is raised only when the new text differs from the old. Android's setText
			// notifies text watchers even when the same text is set again.
			set { var old = text; text = value ?? ""; if (old != text) TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(new Java.Lang.String(text), 0, old.Length, text.Length)); }
		}
		public string Hint { get; set; }
		public float TextSize { get; set; }
		public GravityFlags Gravity { get; set; }
		public Android.Text.TextUtils.TruncateAt Ellipsize { get; set; }
		public Typeface Typeface { get; set; }
		public Views.InputMethods.ImeAction ImeOptions { get; set; }
		public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;
		IOnEditorActionListener editorListener;
		public void SetText(string t) => Text = t;
		public void SetText(string t, BufferType type) => Text = t;
		public void SetText(int resid) => Text = Resx.GetString(resid);
		public void SetText(Java.Lang.ICharSequence t) => Text = t?.ToString();
		public void SetText(Java.Lang.ICharSequence t, BufferType type) => Text = t?.ToString();
		/// <summary>
		/// SetLines through SetTextColor store nothing here, so line limits, text appearance and
		/// colours cannot be read back. On Android they change how the text is laid out and drawn.
		/// </summary>
		public void SetLines(int lines) { }
		public void SetMaxLines(int maxLines) { }
		public void SetTextAppearance(Context context, int resId) { }
		public void SetTextAppearance(int resId) { }
		public void SetTextColor(Color color) { }
		public void SetTextColor(Android.Content.Res.ColorStateList colors) { }
		/// <summary>
		/// The unit is ignored and the size is kept as given. Android converts it to pixels, so its
		/// TextSize reads back in pixels.
		/// </summary>
		public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
		/// <summary>
		/// The style argument is dropped. Android applies it to the typeface, faking bold or italic
		/// where the font lacks them.
		/// </summary>
		public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
		public void SetOnEditorActionListener(IOnEditorActionListener l) => editorListener = l;
		/// <summary>The keyboard's action key (the device's "type" ends with it).</summary>
		public bool OnEditorAction(Views.InputMethods.ImeAction action)
		{
			bool handled = editorListener?.OnEditorAction(this, action, null) ?? false;
			if (EditorAction != null) { var e = new EditorActionEventArgs(false, action, null); EditorAction(this, e); handled |= e.Handled; }
			// When no handler claims the action, nothing more happens here. Android's TextView
			// then takes a default step of its own, such as moving focus for Next or closing the
			// keyboard for Done.
			return handled;
		}
		public override string ToString() => Text;
		public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
		public partial interface IOnEditorActionListener { bool OnEditorAction(TextView v, Views.InputMethods.ImeAction actionId, KeyEvent e); }
		public partial class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; }
			public Views.InputMethods.ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}
	}

	public partial class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
		public EditText(Context context, IAttributeSet attrs) : base(context) { }
		public void SetHighlightColor(Color color) { }
		public void SetHintTextColor(Color color) { }
		public void SetSelection(int index) { }
	}

	public partial class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context) { }
	}

	public abstract partial class CompoundButton : Button
	{
		bool isChecked;
		IOnCheckedChangeListener listener;
		protected CompoundButton(Context context) : base(context) { }
		protected CompoundButton(Context context, IAttributeSet attrs) : base(context) { }
		public bool Checked
		{
			get => isChecked;
			set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); listener?.OnCheckedChanged(this, value); }
		}
		public event EventHandler<CheckedChangeEventArgs> CheckedChange;
		public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => listener = l;
		public void Toggle() => Checked = !Checked;
		public override bool PerformClick() { if (!Enabled) return false; Toggle(); base.PerformClick(); return true; }
		public partial class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; } public bool IsChecked { get; } }
		public partial interface IOnCheckedChangeListener { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }
	}
	public partial class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } public CheckBox(Context context, IAttributeSet attrs) : base(context) { } }

	public partial class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context) { }
		/// <summary>What the image shows: a drawable name or an image url (Picasso/Glide set it).</summary>
		public string ImageSource { get; set; }
		/// <summary>The image url Picasso/Glide loaded into this view (null: none or a drawable resource).</summary>
		public string ImageUrl { get; set; }
		public void SetImageResource(int resId) => ImageSource = "@" + Resx.IdName(resId);
		public void SetImageBitmap(Bitmap bm) => ImageSource = "bitmap";
		public void SetImageDrawable(Drawable drawable) => ImageSource = drawable == null ? null : "drawable";
		public bool SetAdjustViewBounds(bool adjust) => adjust;
		public void SetColorFilter(Color color) { }
		public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
		public void SetMaxHeight(int maxHeight) { }
		public void SetScaleType(ScaleType scaleType) { }
		public sealed partial class ScaleType : Java.Lang.Object
		{
			public static readonly ScaleType FitXy = new ScaleType(), FitCenter = new ScaleType(), CenterCrop = new ScaleType(), CenterInside = new ScaleType(), Center = new ScaleType();
		}
	}
	public partial class ImageButton : ImageView { public ImageButton(Context context) : base(context) { } public ImageButton(Context context, IAttributeSet attrs) : base(context) { } }

	public partial class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : base(context) { }
		int max = 100, progress;
		public int Max { get => max; set { max = value; if (progress > value) progress = value; } } // as setMax: the progress stays within it
		public int Min { get; set; }
		public virtual int Progress { get => progress; set => progress = Math.Max(Min, Math.Min(max, value)); }
	}
	public abstract partial class AbsSeekBar : ProgressBar { protected AbsSeekBar(Context context) : base(context) { } protected AbsSeekBar(Context context, IAttributeSet attrs) : base(context) { } }
	public partial class SeekBar : AbsSeekBar
	{
		IOnSeekBarChangeListener listener;
		public SeekBar(Context context) : base(context) { }
		public SeekBar(Context context, IAttributeSet attrs) : base(context) { }
		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
		public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
		public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;
		public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l) => listener = l;
		/// <summary>The user drags the thumb to a value.</summary>
		public void Drag(int value)
		{
			StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this)); listener?.OnStartTrackingTouch(this);
			int old = Progress; Progress = value;
			if (Progress != old) { ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, true)); listener?.OnProgressChanged(this, Progress, true); }
			StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this)); listener?.OnStopTrackingTouch(this);
		}
		public partial interface IOnSeekBarChangeListener { void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser); void OnStartTrackingTouch(SeekBar seekBar); void OnStopTrackingTouch(SeekBar seekBar); }
		public partial class ProgressChangedEventArgs : EventArgs { public ProgressChangedEventArgs(SeekBar s, int p, bool u) { SeekBar = s; Progress = p; FromUser = u; } public SeekBar SeekBar { get; } public int Progress { get; } public bool FromUser { get; } }
		public partial class StartTrackingTouchEventArgs : EventArgs { public StartTrackingTouchEventArgs(SeekBar s) { SeekBar = s; } public SeekBar SeekBar { get; } }
		public partial class StopTrackingTouchEventArgs : EventArgs { public StopTrackingTouchEventArgs(SeekBar s) { SeekBar = s; } public SeekBar SeekBar { get; } }
	}

	public partial class Toast : Java.Lang.Object
	{
		public string Text { get; private set; }
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { Text = text };
		public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast { Text = Resx.GetString(resId) };
		/// <summary>
		/// Nothing is displayed and the length passed to MakeText is ignored; the text is only
		/// added to the shared Host.Toasts list. Android shows the message for a short or long
		/// time.
		/// </summary>
		public void Show() { lock (Host.Toasts) Host.Toasts.Add(Text); }
	}

	// ---- adapters and adapter views ----
	public partial interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}
	public partial interface IListAdapter : IAdapter { }
	public partial interface ISpinnerAdapter : IAdapter { }

	public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		internal readonly List<AdapterView> Observers = new List<AdapterView>();
		protected BaseAdapter() { }
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public void NotifyDataSetChanged() { foreach (var o in Observers.ToArray()) o.Dirty = true; }
		public void NotifyDataSetInvalidated() => NotifyDataSetChanged();
	}
	public abstract partial class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
		public override Java.Lang.Object GetItem(int position) { object o = this[position]; return o as Java.Lang.Object ?? (o == null ? null : new Holder(o)); }
		sealed class Holder : Java.Lang.Object { readonly object v; public Holder(object v) { this.v = v; } public override string ToString() => v.ToString(); }
	}

	public abstract partial class AdapterView : ViewGroup
	{
		internal bool Dirty;
		/// <summary>setEmptyView: shown instead of the list while the adapter has no items.</summary>
		internal View EmptyView;
		/// <summary>How many rows are on screen (the device's "scroll" shows more).</summary>
		public int Shown = 20;
		/// <summary>Row views by position, from the last draw.</summary>
		public readonly List<View> Rows = new List<View>();
		protected AdapterView(Context context) : base(context) { }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context) { }
		public abstract IAdapter RawAdapter { get; }
		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public IOnItemSelectedListener OnItemSelectedListener { get; set; }
		public int SelectedItemPosition { get; private set; }
		internal Action<View, int> ItemClickHook;
		internal void Watch(IAdapter old, IAdapter a) { (old as BaseAdapter)?.Observers.Remove(this); (a as BaseAdapter)?.Observers.Add(this); Dirty = true; }
		public void Scroll() { Shown += 20; Dirty = true; }
		public virtual void SetSelection(int position)
		{
			// The event and the listener fire at once, with a null view, even when the position
			// has not changed. Android reports a selection only after the next layout, and only
			// when it changed.
			SelectedItemPosition = position; Dirty = true;
			var id = RawAdapter?.GetItemId(position) ?? position;
			ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, id));
			OnItemSelectedListener?.OnItemSelected(this, null, position, id);
		}
		public bool PerformItemClick(View view, int position, long id)
		{
			ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
			ItemClickHook?.Invoke(view, position);
			return ItemClick != null || ItemClickHook != null;
		}
		internal override void Layout()
		{
			if (Dirty)
			{
				Dirty = false; Rebuild();
				if (EmptyView != null) { bool empty = (RawAdapter?.Count ?? 0) == 0; EmptyView.Visibility = empty ? ViewStates.Visible : ViewStates.Gone; Visibility = empty ? ViewStates.Gone : ViewStates.Visible; }
			}
			base.Layout();
		}
		internal virtual void Rebuild()
		{
			RemoveAllViews(); Rows.Clear();
			var a = RawAdapter;
			// GetView always gets a null convertView, and at most Shown rows are built, each
			// rebuilt from scratch. Android passes in recycled row views and builds only the rows
			// that fit on screen.
			for (int i = 0; a != null && i < Math.Min(a.Count, Shown); i++) { var v = a.GetView(i, null, this); Rows.Add(v); if (v != null && v.Parent == null) AddView(v); }
		}
		public partial interface IOnItemSelectedListener { void OnItemSelected(AdapterView parent, View view, int position, long id); void OnNothingSelected(AdapterView parent); }
		public partial class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
		}
		public partial class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
		}
	}
	public abstract partial class AdapterView<T> : AdapterView where T : IAdapter
	{
		T adapter;
		protected AdapterView(Context context) : base(context) { }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context) { }
		public virtual T Adapter { get => adapter; set { Watch(adapter, value); adapter = value; } }
		public override IAdapter RawAdapter => adapter;
	}
	public abstract partial class AbsListView : AdapterView<IListAdapter>
	{
		protected AbsListView(Context context) : base(context) { }
		protected AbsListView(Context context, IAttributeSet attrs) : base(context) { }
		public bool FastScrollEnabled { get; set; }
	}
	public partial class ListView : AbsListView
	{
		readonly List<View> headers = new List<View>(), footers = new List<View>();
		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : base(context) { }
		public Drawable Divider { get; set; }
		public int DividerHeight { get; set; }
		public void AddHeaderView(View v) { headers.Add(v); Dirty = true; }
		public void AddFooterView(View v) { footers.Add(v); Dirty = true; }
		internal override void Rebuild()
		{
			base.Rebuild();
			// Headers and footers are added as plain children around the rows, and the adapter
			// stays the one that was set. On Android the list wraps its adapter, so header rows
			// take the first positions and shift the item positions.
			foreach (var h in headers.AsEnumerable().Reverse()) { (h.Parent as ViewGroup)?.RemoveView(h); AddView(h, 0); }
			foreach (var f in footers) { (f.Parent as ViewGroup)?.RemoveView(f); AddView(f); }
		}
	}
	public abstract partial class AbsSpinner : AdapterView<ISpinnerAdapter>
	{
		protected AbsSpinner(Context context) : base(context) { }
		protected AbsSpinner(Context context, IAttributeSet attrs) : base(context) { }
	}
	public partial class Spinner : AbsSpinner
	{
		public Spinner(Context context) : base(context) { }
		public Spinner(Context context, IAttributeSet attrs) : base(context) { }
		/// <summary>Shows only the selected row.</summary>
		internal override void Rebuild()
		{
			RemoveAllViews(); Rows.Clear();
			if (Adapter != null && SelectedItemPosition < Adapter.Count) { var v = Adapter.GetView(SelectedItemPosition, null, this); Rows.Add(v); if (v.Parent == null) AddView(v); }
		}
		/// <summary>A tap opens the choices as a dialog; choosing one selects it.</summary>
		public override bool PerformClick()
		{
			if (Adapter == null) return false;
			var d = new App.Dialog(Context);
			// Each choice is labelled from the first TextView of its GetView row. Android's
			// spinner fills its popup from the adapter's drop-down views instead.
			for (int i = 0; i < Adapter.Count; i++) { int p = i; d.Buttons.Add((Adapter.GetView(i, null, this).Descendants().OfType<TextView>().FirstOrDefault()?.Text ?? Adapter.GetItem(i)?.ToString(), i, (s, e) => SetSelection(p))); }
			d.Show();
			return true;
		}
	}

	public partial class PopupMenu : Java.Lang.Object
	{
		readonly Context ctx;
		public PopupMenu(Context context, View anchor) { ctx = context; }
		public IMenu Menu { get; } = new Menu();
		public MenuInflater MenuInflater => new MenuInflater(ctx);
		public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, Menu);
		public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
		public event EventHandler<DismissEventArgs> DismissEvent;
		public void Show()
		{
			if (!((Menu)Menu).Items.Any(i => i.IsVisible)) return; // an empty menu shows nothing (Android's popup has no size)
			var d = new App.Dialog(ctx);
			foreach (var it in ((Menu)Menu).Items.Where(i => i.IsVisible)) { var item = it; d.Buttons.Add((item.TitleFormatted, item.ItemId, (s, e) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, item)))); }
			d.DismissEvent += (s, e) => DismissEvent?.Invoke(this, new DismissEventArgs(this));
			d.Show();
		}
		public partial class MenuItemClickEventArgs : EventArgs { public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; } public bool Handled { get; set; } public IMenuItem Item { get; } }
		public partial class DismissEventArgs : EventArgs { public DismissEventArgs(PopupMenu menu) { Menu = menu; } public PopupMenu Menu { get; } }
	}
}
