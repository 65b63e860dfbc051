/*
 * Base list adapter that inflates the cell layout for new rows and keeps a cell holder in each
 * row's Tag. A recycled row reuses its holder after PrepareForReuse, so a holder finds its
 * subviews only once. ConfigureCell then binds the row's item, and subclasses can override it to
 * use the position.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace JallaTra.Android
{
	public abstract class BaseListAdapter<T, TCellHolder> : BaseAdapter<T> where TCellHolder : BaseListCellHolder<T>, new()
	{
		protected readonly Context _Context;
		protected readonly int _CellResourceId;

		/// <summary>
		/// -1 means no row is selected.
		/// </summary>
		public int SelectedPosition { get; private set; } = -1;

		protected BaseListAdapter(Context context, int cellResourceId)
		{
			_Context = context;
			_CellResourceId = cellResourceId;
		}

		/// <summary>
		/// Redraws every row, so cells can show the new selection.
		/// </summary>
		public void SetSelectedPosition(int position)
		{
			SelectedPosition = position;
			NotifyDataSetChanged();
		}

		public virtual void ConfigureCell(TCellHolder cellHolder, T obj, int position)
		{
			cellHolder.UpdateWithItem(obj);
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? LayoutInflater.From(_Context).Inflate(_CellResourceId, parent, false);
			// A recycled view whose Tag is not this holder type gets a new holder, as a fresh view
			// does.
			var cellHolder = view.Tag as TCellHolder;
			if (cellHolder == null)
			{
				cellHolder = new TCellHolder();
				cellHolder.SetSubviewsFromParentView(view);
				view.Tag = cellHolder;
			}
			else
			{
				// Called only for recycled rows, to clear what the previous item left behind.
				cellHolder.PrepareForReuse();
			}
			ConfigureCell(cellHolder, this[position], position);
			return view;
		}
	}
}
