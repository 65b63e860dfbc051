// Stand-in for Xamarin.AndroidX.Lifecycle (LiveData, ViewModel) and small AndroidX.Core/Transition/DrawerLayout pieces.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.StandIn;
using Android.Views;

namespace AndroidX.Lifecycle
{
	public partial interface ILifecycleOwner { }
	public partial interface IViewModelStoreOwner { }
	public partial interface IObserver { void OnChanged(Java.Lang.Object t); }

	public abstract partial class LiveData : Java.Lang.Object
	{
		readonly List<IObserver> observers = new List<IObserver>();
		Java.Lang.Object value; bool set;
		protected LiveData() { }
		protected LiveData(Java.Lang.Object value) { this.value = value; set = true; }
		public virtual Java.Lang.Object Value { get => value; set => SetValue(value); }
		protected void SetValue(Java.Lang.Object v) { value = v; set = true; foreach (var o in observers.ToArray()) o.OnChanged(v); }
		protected void PostValue(Java.Lang.Object v) => MainLooper.Post(() => SetValue(v));
		/// <summary>
		/// The owner is ignored in this stub, so an observer stays active until it is removed. In
		/// AndroidX an observer gets values only while its owner is at least started, and it is
		/// removed when the owner is destroyed.
		/// </summary>
		public void Observe(ILifecycleOwner owner, IObserver observer) { observers.Add(observer); if (set) MainLooper.Post(() => { if (observers.Contains(observer)) observer.OnChanged(value); }); }
		public void RemoveObserver(IObserver observer) => observers.Remove(observer);
	}
	public partial class MutableLiveData : LiveData
	{
		public MutableLiveData() { }
		public MutableLiveData(Java.Lang.Object value) : base(value) { }
		public new void PostValue(Java.Lang.Object v) => base.PostValue(v);
		public new void SetValue(Java.Lang.Object v) => base.SetValue(v);
	}

	public abstract partial class ViewModel : Java.Lang.Object
	{
		protected ViewModel() { }
		/// <summary>
		/// This stub never calls OnCleared. AndroidX calls it when the owner's ViewModelStore is
		/// cleared, for example when an activity finishes for good.
		/// </summary>
		protected virtual void OnCleared() { }
	}
	public partial class ViewModelProvider : Java.Lang.Object
	{
		static readonly ConditionalWeakTable<IViewModelStoreOwner, Dictionary<Type, ViewModel>> stores = new ConditionalWeakTable<IViewModelStoreOwner, Dictionary<Type, ViewModel>>();
		readonly Dictionary<Type, ViewModel> store;
		public ViewModelProvider(IViewModelStoreOwner owner) { store = stores.GetOrCreateValue(owner); }
		public ViewModel Get(Java.Lang.Class modelClass)
		{
			if (!store.TryGetValue(modelClass.Type, out var m)) store[modelClass.Type] = m = (ViewModel)Activator.CreateInstance(modelClass.Type, true);
			return m;
		}
	}
}

namespace AndroidX.Core.Content
{
	public partial class ContextCompat : Java.Lang.Object
	{
		public static int CheckSelfPermission(Context context, string permission) => 0; // granted
		public static Android.Graphics.Color GetColor(Context context, int id) => context.Resources.GetColor(id);
		public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
		public static void StartForegroundService(Context context, Intent intent) => context.StartForegroundService(intent);
	}
}
namespace AndroidX.Core.App
{
	public partial class ActivityCompat : Content.ContextCompat
	{
		/// <summary>The stand-in phone grants every permission asked for.</summary>
		public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
			=> MainLooper.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, Array.ConvertAll(permissions, p => Android.Content.PM.Permission.Granted)));
		public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
	}
}
namespace AndroidX.Core.View
{
	public sealed partial class MenuItemCompat : Java.Lang.Object
	{
		public static Android.Views.View GetActionView(IMenuItem item) => item.ActionView;
	}
}
namespace AndroidX.Transitions
{
	public partial class TransitionManager : Java.Lang.Object { public static void BeginDelayedTransition(ViewGroup sceneRoot) { } }
}
namespace AndroidX.DrawerLayout.Widget
{
	public partial class DrawerLayout : ViewGroup
	{
		public DrawerLayout(Context context) : base(context) { }
		public DrawerLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
		IDrawerListener listener;
		public bool Open { get; private set; }
		public void SetDrawerListener(IDrawerListener l) => listener = l;
		public void CloseDrawer(Android.Views.View drawer) => Open = false;
		/// <summary>The first child is the content; a drawer (any later child) is off screen while closed.</summary>
		public override void AddView(Android.Views.View child, int index) { base.AddView(child, index); if (ChildCount > 1 && !Open) child.Visibility = Android.Views.ViewStates.Gone; }
		public partial interface IDrawerListener { }
	}
}
