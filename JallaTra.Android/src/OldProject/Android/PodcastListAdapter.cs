/*
 * List adapter for podcast rows. Before base binding, it gives each cell holder a reference to the
 * adapter and the row position, so the holder can reach cellArray, ModelObjects and the fragment
 * in listActivity.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JallaTra.Core.Models;

using System.Net.Http;
using Android.OS;

namespace JallaTra.Android
{
    public class PodcastListAdapter : BaseModelListAdapter<IFeedItem, PodcastCellHolder>{
        
        public Activity activity { get; set; }

        public PodcastListFragment listActivity;

        public PodcastCellHolder[] cellArray = new PodcastCellHolder[0];

        public List<Bitmap> imageList = new List<Bitmap>();

        public PodcastListAdapter(Context context, int resource) : base(context, resource)
		{
		}

		/// <summary>
		/// Has an empty body, so calling it changes nothing.
		/// </summary>
		public void PopulateFromProjections()
		{

		}

		public override void ConfigureCell(PodcastCellHolder cell, IFeedItem model, int position)
		{
            // Assigned before base.ConfigureCell because the bind that call leads to reads both
            // values.
            cell.listAdapter = this;
			cell.listPosition = position;

			base.ConfigureCell(cell, model, position);
		}


    }
}
