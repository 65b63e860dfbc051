/*
 * Binds games to list cells by pairing the base model adapter with the game cell holder.
 */
using Android.Content;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
	public class GamesListAdapter : BaseModelListAdapter<IGame, GamesListCellHolder>
	{
		public GamesListAdapter(Context context, int resource) : base(context, resource)
		{
		}
	}
}
