/*
 * Holds the per-position state arrays and position labels that each LBCellHolder reads. Before the
 * base configuration runs, it gives every cell a reference to the adapter and the cell's own
 * index.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
	public class LBListAdapter : BaseModelListAdapter<ILegacyProjection, LBCellHolder>
	{
		public LBListFragment listActivity;
        public List<string> posList = new List<string>();
        public int lineupCount = 1;
        /// <summary>
        /// These arrays start empty and must be sized to the item count before any cell binds.
        /// </summary>
        public Boolean[] isLocked = new Boolean[0];
        public Boolean[] isExcluded = new Boolean[0];
        public LBCellHolder[] cellArray = new LBCellHolder[0];

		public LBListAdapter(Context context, int resource)
			: base(context, resource)
		{
		}

		public void PopulateFromProjections()
		{
		}

        public override void ConfigureCell(LBCellHolder cell, ILegacyProjection model, int position)
        {
            // The cell indexes with these in UpdateWithItem and its handlers, so they are assigned
            // ahead of the base call.
            cell.listAdapter = this;
            cell.listPosition = position;
            base.ConfigureCell(cell, model, position);
        }
	}
}
