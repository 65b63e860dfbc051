/*
 * Binds one ranking row: SetSubviewsFromParentView looks up the header, name, position, team,
 * salary and average views once, and UpdateWithItem fills them from a Rankings model on each bind.
 * The header with the position label shows only on rows whose model has isFirst set. A null model
 * falls back to PrepareForReuse, which leaves the reset to the base holder.
 */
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
    /// <summary>
    /// CVRListAdapter sets listAdapter and listPosition before each bind.
    /// </summary>
    public class CVRCellHolder : BaseModelListCellHolder<Rankings>
    {
		public CVRListAdapter listAdapter { get; set; }

		public int listPosition { get; set; }

		TextView name { get; set; }
		TextView team { get; set; }
		TextView salary { get; set; }
		TextView average { get; set; }

		TextView header_position { get; set; }
		LinearLayout header { get; set; }

		public override void SetSubviewsFromParentView(View parentView)
		{
			base.SetSubviewsFromParentView(parentView);

			header = parentView.FindViewById<LinearLayout>(Resource.Id.cvr_header);
			name = parentView.FindViewById<TextView>(Resource.Id.cvr_name);
			header_position = parentView.FindViewById<TextView>(Resource.Id.cvr_header_position);
			team = parentView.FindViewById<TextView>(Resource.Id.cvr_team);
			salary = parentView.FindViewById<TextView>(Resource.Id.cvr_salary);
			average = parentView.FindViewById<TextView>(Resource.Id.cvr_average);

			PrepareForReuse();
		}

		public override void UpdateWithItem(Rankings model)
		{
			base.UpdateWithItem(model);

			if (model != null)
			{
				// Visibility is set on every bind, both ways, so a recycled cell never keeps the
				// previous row's header state.
				if (!model.isFirst)
				{
					header.Visibility = ViewStates.Gone;
				}
				else
				{
					header.Visibility = ViewStates.Visible;
				}
				name.Text = model.player;
				header_position.Text = model.position;
				salary.Text = model.salary;
				// Two decimals, e.g. 12.5 shows as 12.50.
				average.Text = model.average.ToString("0.00");
				// Joined with no separator, e.g. team "AB" and opp "CD" give "ABCD".
				team.Text = model.team + model.opp;
			}
			else
			{
				PrepareForReuse();
			}
		}

		/// <summary>
		/// Moves the view to the rectangle's top-left and sets its minimum size; each edge is
		/// truncated to int before subtracting, e.g. Left 1.7 and Right 10.2 give width 9.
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
