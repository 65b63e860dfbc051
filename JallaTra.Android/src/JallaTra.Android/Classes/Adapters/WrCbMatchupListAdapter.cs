/*
 * Supplies projections to the matchup rows and keeps references to the fragment, the activity and
 * a bitmap list. WrCbMatchupCellHolder does not read the bitmap list.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using JallaTra.Android.Classes.Fragments.WrCbMatchup;
using JallaTra.Core.Models;
using Android.App;

namespace JallaTra.Android
{
    public class WrCbMatchupListAdapter : BaseModelListAdapter<ILegacyProjection, WrCbMatchupCellHolder>
    {

        public WrCbMatchupListFragment listActivity;


        public Activity activity { get; set; }
        public List<Bitmap> imageList = new List<Bitmap>();
        public WrCbMatchupListAdapter(Context context, int resource) : base(context, resource)
        {

        }

        /// <summary>
        /// Each cell gets a reference back to this adapter and its row position before the base
        /// configuration.
        /// </summary>
        public override void ConfigureCell(WrCbMatchupCellHolder cell, ILegacyProjection model, int position)
        {
            cell.listAdapter = this;
            cell.listPosition = position;
            base.ConfigureCell(cell, model, position);
        }

        public void PopulateFromProjections()
        {

        }
    }
}
