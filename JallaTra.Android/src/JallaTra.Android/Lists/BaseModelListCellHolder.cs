/*
 * Base cell holder that adds the IModelListCellHolder marker to BaseListCellHolder, with no new
 * members.
 */
namespace JallaTra.Android
{
	public abstract class BaseModelListCellHolder<T> : BaseListCellHolder<T>, IModelListCellHolder<T>
	{
	}
}
