/*
 * Marker interface that extends IListCellHolder and adds no members.
 */
namespace JallaTra.Android
{
	public interface IModelListCellHolder<T> : IListCellHolder<T>
	{
	}
}
