/*
 * Binds a side-menu entry's title and icon into the views of a list row.
 */
using Android.Views;
using Android.Widget;

namespace JallaTra.Android
{
	public class SideMenuListCellHolder : BaseListCellHolder<SideMenuItem>
	{
		public ImageView IconImageView { get; set; }
		public TextView TitleTextView { get; set; }

		public override void SetSubviewsFromParentView(View parentView)
		{
			base.SetSubviewsFromParentView(parentView);
			IconImageView = (ImageView)parentView.FindViewById(Resource.Id.iconImageView);
			TitleTextView = (TextView)parentView.FindViewById(Resource.Id.titleTextView);
			// Clearing the row right after the lookup leaves it blank until an item is bound.
			PrepareForReuse();
		}

		public override void UpdateWithItem(SideMenuItem item)
		{
			base.UpdateWithItem(item);

			if (item != null)
			{
				TitleTextView.Text = item.Title;
				IconImageView.SetImageResource(item.ImageResourceId);
			}
			else
			{
				PrepareForReuse();
			}
		}

		public override void PrepareForReuse()
		{
			base.PrepareForReuse();
			// The null-conditional calls let this run before the views are found, and resource id
			// 0 clears the image.
			IconImageView?.SetImageResource(0);
			TitleTextView?.SetText("");
		}
	}
}
