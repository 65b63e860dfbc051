/*
 * Hosts the side menu: a child list fragment declared in the layout, plus a text button and an
 * image button that both open PushSettingsActivity. Menu clicks are not raised here; subscribers
 * are forwarded straight to the child list's MenuItemClicked event, so they can be added only
 * after OnCreateView has found that child. Touch handlers are attached in OnCreateView and removed
 * in OnDestroyView.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace JallaTra.Android
{
    public class SideMenuFragment : AndroidX.Fragment.App.Fragment
    {
        private SideMenuListFragment MenuListFragment { get; set; }
        private Button PushSettingsButton { get; set; }
        private ImageButton PushSettingsImageButton { get; set; }

        /// <summary>
        /// These accessors forward to the child list, so adding a handler before OnCreateView has
        /// set MenuListFragment throws a NullReferenceException.
        /// </summary>
        public event MenuItemClicked MenuItemClicked
        {
            add { MenuListFragment.MenuItemClicked += value; }
            remove { MenuListFragment.MenuItemClicked -= value; }
        }

        #region View Lifecycle
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.SideMenu_Frame, container, false);

            // The cast yields null if the fragment found under this id is not a
            // SideMenuListFragment.
            MenuListFragment = ChildFragmentManager.FindFragmentById(Resource.Id.sideMenu_listFragment) as SideMenuListFragment;
            PushSettingsButton = view.FindViewById<Button>(Resource.Id.sideMenu_pushSettings_button);
            PushSettingsImageButton = view.FindViewById<ImageButton>(Resource.Id.sideMenu_pushSettings_imagebutton);
            // add touch listeners for push settings button
            PushSettingsButton.Touch += OnPushSettingsButtonTouched;
            PushSettingsImageButton.Touch += OnPushSettingsButtonTouched;

            return view;
        }

        public override void OnDestroyView()
        {
            // remove touch listeners for all buttons
            PushSettingsButton.Touch -= OnPushSettingsButtonTouched;
            PushSettingsImageButton.Touch -= OnPushSettingsButtonTouched;

            base.OnDestroyView();
        }
        #endregion

        public SideMenuItem GetDefaultMenuItem()
        {
            // Returns null until the child list fragment has been found.
            return MenuListFragment?.GetDefaultMenuItem();
        }

        // MARK: Event Handlers
        public void OnPushSettingsButtonTouched(object sender, View.TouchEventArgs e)
        {
            // Only the finger-up action starts the activity, so one tap opens it once rather than
            // once for each down or move event.
            if (e.Event.Action == MotionEventActions.Up)
            {
                var intent = new Intent(Activity, typeof(PushSettingsActivity));
                StartActivity(intent);
            }
        }
    }
}
