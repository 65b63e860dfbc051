// Stand-in for Xamarin.AndroidX.RecyclerView, .ViewPager and .SwipeRefreshLayout: rows and pages are made through the
// app's adapters in the draw pass.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
	public partial class RecyclerView : ViewGroup
	{
		Adapter adapter;
		LayoutManager layout;
		internal bool Dirty;
		readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
		/// <summary>Bound holders by position from the last draw.</summary>
		public readonly List<ViewHolder> Holders = new List<ViewHolder>();
		/// <summary>How many rows are on screen (the device's "scroll" shows more).</summary>
		public int Shown = 20;
		public RecyclerView(Context context) : base(context) { }
		public RecyclerView(Context context, IAttributeSet attrs) : base(context) { }
		public bool NestedScrollingEnabled { get; set; }
		public int ItemDecorationCount => decorations.Count;
		public Adapter GetAdapter() => adapter;
		public void SetAdapter(Adapter a) { adapter?.Observers.Remove(this); adapter = a; a?.Observers.Add(this); Holders.Clear(); Dirty = true; }
		public LayoutManager GetLayoutManager() => layout;
		public void SetLayoutManager(LayoutManager lm) { layout = lm; if (lm != null) lm.Owner = this; Dirty = true; }
		public void AddItemDecoration(ItemDecoration d) => decorations.Add(d);
		public void Scroll() { Shown += 20; Dirty = true; }

		internal override void Layout()
		{
			if (Dirty && layout != null)
			{
				Dirty = false; RemoveAllViews();
				int n = adapter == null ? 0 : Math.Min(adapter.ItemCount, Shown);
				if (Holders.Count > n) Holders.RemoveRange(n, Holders.Count - n);
				for (int i = 0; i < n; i++)
				{
					int type = adapter.GetItemViewType(i);
					var h = i < Holders.Count && Holders[i].ItemViewType == type ? Holders[i] : null;
					if (h == null) { h = adapter.OnCreateViewHolder(this, type); h.ItemViewType = type; if (i < Holders.Count) Holders[i] = h; else Holders.Add(h); }
					h.Position = i; h.Owner = this;
					adapter.OnBindViewHolder(h, i);
					(h.ItemView.Parent as ViewGroup)?.RemoveView(h.ItemView);
					AddView(h.ItemView);
				}
			}
			base.Layout();
		}

		public abstract partial class Adapter : Java.Lang.Object
		{
			internal readonly List<RecyclerView> Observers = new List<RecyclerView>();
			protected Adapter() { }
			protected Adapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
			public abstract int ItemCount { get; }
			public virtual int GetItemViewType(int position) => 0;
			public virtual long GetItemId(int position) => -1;
			public bool HasStableIds { get; set; }
			public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
			public abstract void OnBindViewHolder(ViewHolder holder, int position);
			public void NotifyDataSetChanged() { foreach (var r in Observers) r.Dirty = true; }
			/// <summary>
			/// Marks every attached RecyclerView for a full rebuild, so all shown rows are rebound
			/// on the next draw, unlike the library, where only the row at that position is
			/// rebound.
			/// </summary>
			public void NotifyItemChanged(int position) => NotifyDataSetChanged();
		}

		public abstract partial class ViewHolder : Java.Lang.Object
		{
			internal int Position = -1;
			internal RecyclerView Owner;
			protected ViewHolder(View itemView) { ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null"); }
			protected ViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
			public View ItemView { get; }
			public int ItemViewType { get; internal set; }
			public int AdapterPosition => Position;
			public int LayoutPosition => Position;
			public int BindingAdapterPosition => Position;
		}

		public abstract partial class LayoutManager : Java.Lang.Object
		{
			internal RecyclerView Owner;
			public View FindViewByPosition(int position) => Owner != null && position >= 0 && position < Owner.Holders.Count ? Owner.Holders[position].ItemView : null;
		}
		public abstract partial class ItemDecoration : Java.Lang.Object { }
	}

	public partial class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public const int Horizontal = 0, Vertical = 1;
		public LinearLayoutManager(Context context) { }
		/// <summary>
		/// reverseLayout is ignored here, while the library lays items out from the end when it is
		/// true.
		/// </summary>
		public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; }
		public int Orientation { get; set; } = Vertical;
	}

	public partial class DividerItemDecoration : RecyclerView.ItemDecoration
	{
		public const int Horizontal = 0, Vertical = 1;
		public DividerItemDecoration(Context context, int orientation) { }
	}

	public partial class ItemTouchHelper : RecyclerView.ItemDecoration
	{
		public const int ActionStateIdle = 0, ActionStateSwipe = 1, ActionStateDrag = 2, Left = 4, Right = 8, Up = 1, Down = 2, Start = 16, End = 32;
		readonly Callback cb;
		public ItemTouchHelper(Callback callback) { cb = callback; }
		/// <summary>
		/// Only adds the helper as a decoration and hooks up no touch handling, so the callback's
		/// moves and swipes are never called here, while the library also listens for touches on
		/// the list.
		/// </summary>
		public void AttachToRecyclerView(RecyclerView rv) => rv?.AddItemDecoration(this);
		public abstract partial class Callback : Java.Lang.Object
		{
			/// <summary>
			/// Packs two bytes only: drag flags in bits 0 to 7 and swipe flags in bits 8 to 15. The
			/// library puts swipe|drag in the idle byte, swipe in the next byte and drag from bit
			/// 16. For drag Up|Down (3) and swipe Left|Right (12) this gives 3075 here but 199695
			/// there.
			/// </summary>
			public static int MakeMovementFlags(int dragFlags, int swipeFlags) => swipeFlags << 8 | dragFlags;
			public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
			public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
			public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
			public virtual bool IsItemViewSwipeEnabled => true;
			public virtual bool IsLongPressDragEnabled => true;
			public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState) { }
			public virtual void OnChildDraw(Android.Graphics.Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive) { }
		}
	}
}

namespace AndroidX.ViewPager.Widget
{
	public abstract partial class PagerAdapter : Java.Lang.Object
	{
		internal readonly List<ViewPager> Observers = new List<ViewPager>();
		public abstract int Count { get; }
		public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
		public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();
		public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => null;
		public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj) { }
		public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object obj) { }
		public virtual bool IsViewFromObject(View view, Java.Lang.Object obj) => view == obj;
		public void NotifyDataSetChanged() { foreach (var p in Observers.ToArray()) p.Changed(); }
	}

	/// <summary>Holds the current page and OffscreenPageLimit (at least 1) pages each side of it, instantiated by the adapter when the
	/// screen is drawn; the device shows the current one.</summary>
	public partial class ViewPager : ViewGroup
	{
		PagerAdapter adapter; int current; bool dirty;
		internal int Restored = -1; // the page its saved view state names, taken by the first adapter set (as mRestoredCurItem)
		readonly Dictionary<int, Java.Lang.Object> items = new Dictionary<int, Java.Lang.Object>();
		internal Action PagesChanged, PageChanged;
		public ViewPager(Context context) : base(context) { }
		public ViewPager(Context context, IAttributeSet attrs) : base(context) { }
		public PagerAdapter Adapter
		{
			get => adapter;
			set { if (adapter != null) foreach (var i in items) adapter.DestroyItem(this, i.Key, i.Value); items.Clear(); adapter?.Observers.Remove(this); adapter = value; value?.Observers.Add(this); current = value != null && Restored >= 0 ? Restored : 0; if (value != null) Restored = -1; Changed(); }
		}
		/// <summary>
		/// Starts at 0 here, unlike the library's default of 1; Layout still keeps at least one
		/// page on each side.
		/// </summary>
		public int OffscreenPageLimit { get; set; }
		public int CurrentItem { get => current; set => SetCurrentItem(value, true); }
		public void SetCurrentItem(int item, bool smoothScroll)
		{
			if (adapter != null) item = Math.Max(0, Math.Min(item, adapter.Count - 1));
			if (item == current && items.ContainsKey(current)) return;
			current = item; dirty = true;
			PageChanged?.Invoke();
		}
		internal void Changed() { dirty = true; if (adapter != null && current >= adapter.Count) current = Math.Max(0, adapter.Count - 1); PagesChanged?.Invoke(); }
		internal override void Layout()
		{
			while (dirty && adapter != null)
			{
				dirty = false;
				int limit = Math.Max(1, OffscreenPageLimit), at = current;
				foreach (var i in items.Where(i => Math.Abs(i.Key - at) > limit || i.Key >= adapter.Count).ToList()) { adapter.DestroyItem(this, i.Key, i.Value); items.Remove(i.Key); }
				// as populate(): the current page first, then those before it, then those after it
				var want = new[] { at }.Concat(Enumerable.Range(1, limit).Select(d => at - d)).Concat(Enumerable.Range(1, limit).Select(d => at + d));
				foreach (var pos in want.Where(p => p >= 0 && p < adapter.Count && !items.ContainsKey(p)))
				{
					var o = items[pos] = adapter.InstantiateItem(this, pos);
					if (o is View v && v.Parent == null) AddView(v);
				}
				if (items.TryGetValue(at, out var cur)) adapter.SetPrimaryItem(this, at, cur);
			}
			base.Layout();
		}
		/// <summary>Whether the child is a page other than the current one (off the screen's edge).</summary>
		public bool Offscreen(View child) => adapter != null && items.Any(i => i.Key != current && adapter.IsViewFromObject(child, i.Value));
	}
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
	public partial class SwipeRefreshLayout : ViewGroup
	{
		IOnRefreshListener listener;
		public SwipeRefreshLayout(Context context) : base(context) { }
		public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context) { }
		public bool Refreshing { get; set; }
		public event EventHandler Refresh;
		public void SetOnRefreshListener(IOnRefreshListener l) => listener = l;
		public void SetColorSchemeResources(params int[] colorResIds) { }
		public virtual bool CanChildScrollUp() => false;
		/// <summary>The user pulls down (the device's "swipe").</summary>
		public bool Swipe()
		{
			if (!Enabled || Refreshing || CanChildScrollUp()) return false;
			Refreshing = true; Refresh?.Invoke(this, EventArgs.Empty); listener?.OnRefresh();
			return true;
		}
		public partial interface IOnRefreshListener { void OnRefresh(); }
	}
}
