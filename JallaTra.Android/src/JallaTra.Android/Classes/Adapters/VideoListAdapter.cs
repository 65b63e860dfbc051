/*
 * Supplies feed items to video rows and owns the shared state that VideoCellHolder reads and
 * writes: the fragment used for paging, one bitmap per position, and the cell array.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using JallaTra.Core.Models;
using Android.App;

namespace JallaTra.Android
{
    public class VideoListAdapter : BaseModelListAdapter<IFeedItem, VideoCellHolder>
    {
        public VideoListFragment listActivity;

        public Activity activity { get; set; }

        /// <summary>
        /// Starts empty; cells store themselves here by position, so it must be sized to the item
        /// count before rows are bound.
        /// </summary>
        public VideoCellHolder[] cellArray = new VideoCellHolder[] { };
        public List<Bitmap> imageList = new List<Bitmap>();
        public VideoListAdapter(Context context, int resource) : base(context, resource)
        {

        }

        /// <summary>
        /// Each cell gets this adapter and its position before the base configuration runs.
        /// </summary>
        public override void ConfigureCell(VideoCellHolder cell, IFeedItem model, int position)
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
