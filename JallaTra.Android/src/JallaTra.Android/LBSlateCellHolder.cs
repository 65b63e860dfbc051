/*
 * Binds a Slate to a list cell that shows its sport, its name with a game count, and its date.
 */
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
	public class LBSlateCellHolder : BaseModelListCellHolder<Slate>
	{
		public LBSlateListAdapter listAdapter { get; set; }
		public int listPosition { get; set; }
		private TextView sport { get; set; }
		private TextView name { get; set; }
		private TextView date { get; set; }

		public override void SetSubviewsFromParentView(View parentView)
		{
			base.SetSubviewsFromParentView(parentView);
			sport = parentView.FindViewById<TextView>(Resource.Id.slate_sport);
			name = parentView.FindViewById<TextView>(Resource.Id.slate_name);
			date = parentView.FindViewById<TextView>(Resource.Id.slate_date);
		}

		public override void UpdateWithItem(Slate item)
		{
			base.UpdateWithItem(item);
			// The sport label is filled only for a slate marked isFirst; other cells show it
			// blank.
			sport.Text = item.isFirst ? item.sport : "";
			// A slate named "Main" with 5 games reads "Main (5 games)"; a null games list counts
			// as 0.
			name.Text = item.name + " (" + (item.games?.Count ?? 0) + " games)";
			date.Text = item.date;
		}
	}
}
