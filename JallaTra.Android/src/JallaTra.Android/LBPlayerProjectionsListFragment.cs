/*
 * Lists the legacy projections handed to it for the lineup builder, in the general list layout
 * with one projection cell per player. UpdateData does no loading: it gives the adapter
 * back-references to this fragment and its activity, a fresh cell array and a copy of the
 * projections, then applies the adapter's current sort. The public fields hold state for code
 * outside this file.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JallaTra.Android.Classes.Utils;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
	public class LBPlayerProjectionsListFragment : BaseModelListFragment<ILegacyProjection, LBPlayerProjectionsCellHolder, LBPlayerProjectionsListAdapter>
	{
		public LBListFragment lblist;
		public List<positionPlayer> headshotList = new List<positionPlayer>();
		public List<string> statsFilter = new List<string>();
		public bool isExpanded = false;
		public int salaryLeft;
		public int sortingPosition;
		public string sortingStatName;
		private readonly List<ILegacyProjection> projections;

		public LBPlayerProjectionsListFragment(string position, int salaryLeft, List<ILegacyProjection> projections)
		{
			this.salaryLeft = salaryLeft;
			// A null list becomes empty so UpdateData can always count and copy it.
			this.projections = projections ?? new List<ILegacyProjection>();
		}

		public override int ContentViewResourceId => Resource.Layout.list_general;

		public override int CellResourceId => Resource.Layout.list_cell_lb_player_projection;

		public override Task UpdateData()
		{
			// One blank positionPlayer per projection, so headshotList lines up with the
			// projections index by index.
			headshotList = projections.Select(p => new positionPlayer()).ToList();
			ListAdapter.listActivity = this;
			ListAdapter.activity = Activity;
			// Sized to the projection count, so every row has a slot for its cell holder.
			ListAdapter.cellArray = new LBPlayerProjectionsCellHolder[projections.Count];
			ListAdapter.ModelObjects = projections.ToList();
			// Sorts again by the adapter's current sort, so a refresh keeps the order the user
			// chose.
			ListAdapter.sortBy(ListAdapter.currentSort);
			ListAdapter.NotifyDataSetChanged();
			// All the work is synchronous, so an already finished task is returned.
			return Task.CompletedTask;
		}

		public void StartWebViewActivity(string url)
		{
			Utilities.StartWebViewActivity(Activity, url);
		}
	}
}
