/*
 * Sets visibility only when the view exists; a null view is ignored.
 */
using Android.Views;

namespace JallaTra.Android
{
    public static class ViewExtensions
    {
        public static void SetVisibility(this View view, ViewStates visibility)
        {
            if (view != null) view.Visibility = visibility;
        }
    }
}
