/*
 * Generic base fragment for model detail screens; it adds nothing to Fragment.
 */
namespace JallaTra.Android
{
	public abstract class BaseModelDetailFragment<T> : AndroidX.Fragment.App.Fragment
	{
	}
}
