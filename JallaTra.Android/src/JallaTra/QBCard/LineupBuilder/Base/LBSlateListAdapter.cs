/*
 * Backs the slate list. Each configured cell is given a reference back to this adapter and its row
 * position before the base class fills it from the Slate model.
 */
using System.Collections.Generic;
using Android.Content;
using Android.App;
using JallaTra.Core.Models;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Util;
using static Android.Widget.TextView;
using Android.Speech;
using Android.Views.InputMethods;
using Android.Locations;
using AndroidX.Fragment.App;
using Android.Graphics;

namespace JallaTra.Android
{
    public class LBSlateListAdapter : BaseModelListAdapter<Slate, LBSlateCellHolder>
    {
        public Activity activity { get; set; }
        /// <summary>
        /// Set by LBMainFragment.setupSlateTable to the fragment that owns the list.
        /// </summary>
        public LBMainFragment listActivity = null;
        public List<string> posList = new List<string>() { };


        public LBSlateCellHolder[] cellArray = new LBSlateCellHolder[0];

        public LBSlateListAdapter(Context context, int resource)
            : base(context, resource)
        {

        }

        public void PopulateFromProjections()
        {
            return;
        }

        public override void ConfigureCell(LBSlateCellHolder cell, Slate model, int position)
        {
            // Both fields are set before the base configuration runs, so they are already in place
            // while the base class fills the cell.
            cell.listAdapter = this;
            cell.listPosition = position;
            base.ConfigureCell(cell, model, position);
        }
    }
}
