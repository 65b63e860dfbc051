/*
 * Adds typed cells to the platform list adapter: a selected position, a holder lookup for a row
 * view, and a way to fill a holder with an item and position.
 */
using Android.Views;
using Android.Widget;
namespace JallaTra.Android
{
    public interface IListAdapter<T, TCellHolder> : IListAdapter where TCellHolder : IListCellHolder<T>
    {
        int SelectedPosition { get; }
        void SetSelectedPosition(int position);
        TCellHolder GetCellHolder(View view);
        void ConfigureCell(TCellHolder cellHolder, T obj, int position);
    }
}
