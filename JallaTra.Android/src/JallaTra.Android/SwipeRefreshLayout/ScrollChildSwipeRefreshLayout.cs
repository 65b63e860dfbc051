/*
 * Lets the pull-to-refresh gesture start only when no view under the first child can still scroll
 * up. CanChildScrollUp walks that child and all its descendants depth-first through
 * GetChildrenRecursively and returns true at the first view that can scroll up, so nested
 * scrolling views keep the gesture; with no child it returns false.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using AndroidX.SwipeRefreshLayout.Widget;

namespace JallaTra.Android
{
	public class ScrollChildSwipeRefreshLayout : SwipeRefreshLayout
	{
        public ScrollChildSwipeRefreshLayout(Context context) : base(context) {
        }

        public ScrollChildSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { 
        }

        public override bool CanChildScrollUp()
        {
            return GetChildrenRecursively(this.GetChildAt(0)).Any(v => v.CanScrollVertically(-1));
        }

        public IEnumerable<View> GetChildrenRecursively(View v)
		{
			if (v == null)
			{
				yield break;
			}

			yield return v;

			var grp = v as ViewGroup;
			if (grp == null)
			{
				yield break;
			}

			for (var i = 0; i < grp.ChildCount; i++)
			{
				foreach (var child in GetChildrenRecursively(grp.GetChildAt(i)))
				{
					yield return child;
				}
			}
		}
    }
}
