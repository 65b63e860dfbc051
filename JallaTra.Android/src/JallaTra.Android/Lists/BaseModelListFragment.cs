/*
 * Base list fragment that limits its cell holders and adapters to the model-list types and adds no
 * members.
 */
namespace JallaTra.Android
{
	public abstract class BaseModelListFragment<TModel, TCellHolder, TAdapter> : BaseListFragment<TModel, TCellHolder, TAdapter>
		where TCellHolder : BaseModelListCellHolder<TModel>, new()
		where TAdapter : BaseModelListAdapter<TModel, TCellHolder>
	{
	}
}
