/*
 * Feeds side-menu entries to a list and highlights the selected row. SetMenuItems replaces the
 * whole item list and refreshes the list. GetDefaultMenuItem marks the second row as selected
 * before returning it.
 */
using System.Collections.Generic;
using AndroidX.Fragment.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace JallaTra.Android
{
	public class SideMenuListAdapter : BaseListAdapter<SideMenuItem, SideMenuListCellHolder>
	{
		private IList<SideMenuItem> MenuItems { get; set; } = new List<SideMenuItem>();

		public SideMenuListAdapter(Context context, int cellResourceId) : base(context, cellResourceId)
		{
		}

		public void SetMenuItems(IList<SideMenuItem> items)
		{
			MenuItems = items;

			NotifyDataSetChanged();
		}

		public SideMenuItem GetDefaultMenuItem()
		{
			if (Count == 0)
				return null;

			// Position 1 is the default, so with items A, B and C the adapter highlights B and
			// returns it.
			SetSelectedPosition(1);
			return MenuItems?[1];
		}

		#region Base Overrides

		public override int Count => MenuItems.Count;

		/// <summary>
		/// Items are reached through the indexer instead, and this Java-side lookup always yields
		/// null.
		/// </summary>
		public override Java.Lang.Object GetItem(int position) => null;

		public override SideMenuItem this[int index] => MenuItems[index];

		public override long GetItemId(int position) => this[position].Id;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = base.GetView(position, convertView, parent);

			if (view != null)
			{
				var context = view.Context;
				// The selected row gets the light primary color and every other row gets the
				// border color.
				var colorResId = position == SelectedPosition ? Resource.Color.primaryLight : Resource.Color.navigationBorder;

				Color color = ColorHelper.GetColor(context, colorResId);

				view.SetBackgroundColor(color);
			}

			return view;
		}

		#endregion
	}
}
