/*
 * Binds one projected-ownership row: SetSubviewsFromParentView looks up the four text views, and
 * UpdateWithItem fills them from an ILegacyProjection, reading ownership and salary for
 * DataManager's preferred site. The team label compares the player's team id with the scheduled
 * home team to choose between "vs" and "@". A null model resets through PrepareForReuse.
 */
using System;
using System.Linq;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Widget;
using Android.Webkit;
using Android.Content.PM;
using Android.Preferences;
using JallaTra.Core.Models;
using Android.Text.Format;

namespace JallaTra.Android
{
	public class ProjectedOwnershipCellHolder : BaseModelListCellHolder<ILegacyProjection>
	{
		public ProjectedOwnershipListAdapter listAdapter { get; set; }

		public int listPosition { get; set; }

		TextView name { get; set; }
		TextView team { get; set; }
		TextView salary { get; set; }
		TextView ownership { get; set; }

		public override void SetSubviewsFromParentView(View parentView)
		{
			base.SetSubviewsFromParentView(parentView);

			name = parentView.FindViewById<TextView>(Resource.Id.projected_ownership_name);
			team = parentView.FindViewById<TextView>(Resource.Id.projected_ownership_team);
			salary = parentView.FindViewById<TextView>(Resource.Id.projected_ownership_salary);
			ownership = parentView.FindViewById<TextView>(Resource.Id.projected_ownership_percentage);

			PrepareForReuse();
		}

		public override void UpdateWithItem(ILegacyProjection model)
		{
			base.UpdateWithItem(model);

			if (model != null)
			{
				// Initial plus last name, e.g. first_name "Sam" and last_name "Lee" give "S. Lee";
				// First() needs a non-empty first_name.
				name.Text = model.player.first_name.First() + ". " + model.player.last_name;
				// Two decimals plus a percent sign, e.g. 7.456 gives "7.46%".
				ownership.Text = model.getOwnership(DataManager.Manager.PreferredSite.Id).ToString("0.00") + "%";

				var awayTeam = model.schedule.team_away;
				var homeTeam = model.schedule.team_home;
				// Converted to long to compare with homeTeam.id; any id that does not match the
				// home team is shown as the away side.
				var player_team_id =	Convert.ToInt64(model.player.team_id);
				var versus = "";
				var teamName = "";

				// With home hashtag "AAA" and away "BBB", a home player shows "AAA vs BBB" and an
				// away player "BBB @ AAA".
				if (player_team_id == homeTeam.id)
				{
					versus = " vs " + awayTeam.hashtag;
					teamName = homeTeam.hashtag;
				}
				else
				{
					versus = " @ " + homeTeam.hashtag;
					teamName = awayTeam.hashtag;
				}
				team.Text = teamName + versus;
				salary.Text = model.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id);
			}
			else
			{
				PrepareForReuse();
			}
		}

		/// <summary>
		/// Same placement as the ranking cell: top-left from the rectangle, minimum size from its
		/// int-truncated edges.
		/// </summary>
		public void setPosition(View myView, RectF myPosition)
		{
			myView.SetX(myPosition.Left);
			myView.SetY(myPosition.Top);
			myView.SetMinimumWidth((int)(myPosition.Right) - (int)(myPosition.Left));
			myView.SetMinimumHeight((int)(myPosition.Bottom) - (int)(myPosition.Top));
		}

		public override void PrepareForReuse()
		{
			base.PrepareForReuse();
		}
	}


}
