/*
 * Feeds DataManager's sport list to a spinner and shows each sport's name in a cell. The adapter
 * keeps no list of its own: ModelObjects and Sports read DataManager.Manager.Sports on every
 * access, so any change there shows on the next read.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;
using System.Collections.Generic;

namespace JallaTra.Android
{
	public class SportListAdapter : BaseModelListAdapter<ISport, SportListCellHolder>
	{
		public SportListAdapter (Context context, int resource) :
			base (context, resource)
		{ }

		public override IList<ISport> ModelObjects { get { return Sports; } }

		public IList<ISport> Sports { get { return DataManager.Manager.Sports; } }

		public ISport CurrentSport { get; private set; }

		public ISport GetSport (int index)
		{
			// An index past the end returns null instead of throwing.
			if (index >= Sports.Count)
			{
				return null;
			}

			return Sports[index];
		}

		public int GetRowForSport (ISport sport)
		{
			// IndexOf gives -1 for a sport that is not in the list.
			return Sports.IndexOf(sport);
		}
	}

	public class SportListCellHolder : BaseModelListCellHolder<ISport>
	{
		public TextView TitleTextView { get; set; }

		public override void SetSubviewsFromParentView (View parentView)
		{
			base.SetSubviewsFromParentView (parentView);
			TitleTextView = (TextView)parentView.FindViewById (Resource.Id.sport_title);
			// The title view must be found first, because the reset in PrepareForReuse writes to
			// TitleTextView.
			this.PrepareForReuse ();
		}

		public override void UpdateWithItem (ISport model)
		{
			if (model != null)
			{
				this.TitleTextView.Text = model.Name;
			}
			else
			{
				this.PrepareForReuse();
			}
		}

		public override void PrepareForReuse ()
		{
			base.PrepareForReuse ();
			this.TitleTextView.Text = "";
		}
	}
}
