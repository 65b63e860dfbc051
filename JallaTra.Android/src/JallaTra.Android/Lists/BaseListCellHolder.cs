/*
 * Base for cell holders: it keeps the cell's root view and gives empty hooks to bind an item and
 * to reset before reuse. It derives from Java.Lang.Object so it can be stored in a View's Tag.
 */
using Android.Views;

namespace JallaTra.Android
{
	public abstract class BaseListCellHolder<T> : Java.Lang.Object
	{
		protected View cellView;

		public View DividerView { get; set; }

		public virtual void SetSubviewsFromParentView(View parentView)
		{
			cellView = parentView;
		}

		public virtual void UpdateWithItem(T item)
		{
		}

		public virtual void PrepareForReuse()
		{
		}
	}
}
