/*
 * List adapter for article rows. Before the base class binds the model, it hands each cell holder
 * a reference to itself and the row position, so the holder can reach imageList, cellArray and
 * listActivity.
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

namespace JallaTra.Android
{
    public class ArticleListAdapter : BaseModelListAdapter<IFeedItem, ArticleCellHolder>{
        
        public Activity activity { get; set; }

        public ArticleListFragment listActivity;

        public ArticleCellHolder[] cellArray = new ArticleCellHolder[0];

        public List<Bitmap> imageList = new List<Bitmap>();

        public ArticleListAdapter(Context context, int resource) : base(context, resource)
		{

		}

		public override void ConfigureCell(ArticleCellHolder cell, IFeedItem model, int position)
		{
            // Set first because base.ConfigureCell goes on to bind the model, and UpdateWithItem
            // reads both values.
            cell.listAdapter = this;
			cell.listPosition = position;

			base.ConfigureCell(cell, model, position);
		}


    }
}
