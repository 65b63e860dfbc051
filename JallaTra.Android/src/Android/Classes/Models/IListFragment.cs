/*
 * Contract for list fragments that give their cell layout id and refresh their data
 * asynchronously. The type parameters tie the item, holder and adapter types together.
 */
using System.Threading.Tasks;
using Android.Widget;

namespace JallaTra.Android
{
    public interface IListFragment<T, TCellHolder, TListAdapter>
        where TCellHolder : class, IListCellHolder<T>
        where TListAdapter : IListAdapter<T, TCellHolder>
    {
        int CellResourceId { get; }
        Task UpdateData();
    }
}
