/*
 * ListView adapter over ProjectionTeam rows. Each row shows the team hashtag, a home or away
 * marker, the opponent, the date, an optional bitmap and a dot for the selection state. Selection
 * lives in isSelected and bitmaps in imageList, both indexed by row position beside list.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
	public class TeamsTableListAdapter : BaseAdapter<ProjectionTeam>
	{
		private readonly Activity context;
		public List<ProjectionTeam> list;
		public bool[] isSelected;
		public List<Bitmap> imageList = new List<Bitmap>();

		public TeamsTableListAdapter(Activity context, List<ProjectionTeam> list)
		{
			this.context = context;
			this.list = list;
			// Sized once here with every team selected; GetView indexes it by position, so it must
			// keep list's length.
			isSelected = Enumerable.Repeat(true, list.Count).ToArray();
		}

		public override ProjectionTeam this[int position] => list[position];

		public override int Count => list.Count;

		public override long GetItemId(int position) => position;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A recycled row view is reused; only when there is none is a new row inflated.
			var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.team_list_item, parent, false);
			var team = list[position];
			view.FindViewById<TextView>(Resource.Id.tv_team_name).Text = team.hashtag;
			// isHome true shows "vs"; otherwise "@" marks an away game.
			view.FindViewById<TextView>(Resource.Id.tv_vs).Text = team.isHome ? "vs" : "@";
			view.FindViewById<TextView>(Resource.Id.tv_opp_team).Text = team.opponent;
			view.FindViewById<TextView>(Resource.Id.tv_date).Text = team.date;
			// imageList may be shorter than list; rows without a bitmap leave the image view
			// untouched.
			if (position < imageList.Count)
				view.FindViewById<ImageView>(Resource.Id.iv_team_image).SetImageBitmap(imageList[position]);
			// Invisible rather than Gone keeps the dot's space, so rows line up whether selected
			// or not.
			view.FindViewById<ImageView>(Resource.Id.iv_priority_dot).Visibility = isSelected[position] ? ViewStates.Visible : ViewStates.Invisible;
			return view;
		}
	}
}
