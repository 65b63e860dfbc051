/*
 * Binds IMoreTabContainer models to MoreListCellHolder rows. The fragment that builds the list
 * sets activity and listActivity, and resizes cellArray to the item count.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;

namespace JallaTra.Android
{
	public class MoreListAdapter : BaseModelListAdapter<IMoreTabContainer, MoreListCellHolder> {

		public MoreListAdapter(Context context, int resource) : base(context, resource)
		{
		}

        public Activity activity { get; set; }
        public MoreListFragment listActivity;
        public MoreListCellHolder[] cellArray = new MoreListCellHolder[0];
        public List<Bitmap> imageList = new List<Bitmap>();

        public void PopulateFromProjections()
        {
        }

        public override void ConfigureCell(MoreListCellHolder cell, IMoreTabContainer model, int position)
        {
            // UpdateWithItem uses both values to store the cell in cellArray, so they must be set
            // for every row before the cell shows an item.
            cell.listAdapter = this;
            cell.listPosition = position;

            base.ConfigureCell(cell, model, position);
        }
    }
}
