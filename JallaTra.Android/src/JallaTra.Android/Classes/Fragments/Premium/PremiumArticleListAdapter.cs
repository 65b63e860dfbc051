/*
 * Binds Offer items to list rows that show a title, a description and an icon chosen by name from
 * the app's drawable resources. The adapter gives each holder a reference to itself and the row
 * position before the base binding runs. With those, the holder can record itself in the adapter's
 * cellArray slot for its row when it is filled with an offer. The owning fragment sizes cellArray
 * to the number of offers, which keeps each row index inside the array.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using Android.Graphics;
using System.Linq;
using Android.OS;
using System.Net.Http;
using Java.Net;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class PremiumArticleListAdapter : BaseModelListAdapter<Offer, PremiumArticleCellHolder>
    {
        public PremiumFragment listActivity;

        public Activity activity { get; set; }

        /// <summary>
        /// Starts empty. The fragment replaces it with an array as long as the offer list, one slot
        /// per row, which holders fill as their rows bind.
        /// </summary>
        public PremiumArticleCellHolder[] cellArray = new PremiumArticleCellHolder[0];

        public List<Bitmap> imageList = new List<Bitmap>();

        public PremiumArticleListAdapter(Context context, int resource)
            : base(context, resource)
        { }

        public void PopulateFromProjections()
        {
        }

        public override void ConfigureCell(PremiumArticleCellHolder cell, Offer model, int position)
        {
            // Set before base.ConfigureCell so both values are already in place if the base
            // binding reaches UpdateWithItem, which reads them.
            cell.listAdapter = this;
            cell.listPosition = position;
            base.ConfigureCell(cell, model, position);
        }
    }

    public class PremiumArticleCellHolder : BaseModelListCellHolder<Offer>
    {
        public PremiumArticleListAdapter listAdapter { get; set; }
        public int listPosition { get; set; }

        TextView title { get; set; }
        TextView description{ get; set; }        
        ImageView article_image { get; set; }

        public override void SetSubviewsFromParentView(View parentView)
        {
            base.SetSubviewsFromParentView(parentView);

            title = (TextView)parentView.FindViewById(Resource.Id.title);
            description = (TextView)parentView.FindViewById(Resource.Id.description);
            article_image = (ImageView)parentView.FindViewById(Resource.Id.imageView1);            
            this.PrepareForReuse();
        }

        public override void UpdateWithItem(Offer model)
        {
            base.UpdateWithItem(model);
            if (model != null)
            {
                title.Text = model.name;

                // Turns the HTML entity for an apostrophe back into a plain apostrophe and leaves
                // all other entities as they are.
                description.Text = model.description.Replace("&#039;", "'");

                // Resource field names use underscores, so "icn-trophy" becomes "icn_trophy". That
                // name is looked up by reflection as a field of Resource.Drawable, and unknown
                // names fall back to icn_gear.
                string icon_drawable_id = model.icon.Replace('-', '_');
                if (typeof(Resource.Drawable).GetField(icon_drawable_id) != null)
                {
                    int icon_drawable = (int)typeof(Resource.Drawable).GetField(icon_drawable_id).GetValue(null);
                    article_image.SetImageResource(icon_drawable);
                }
                else
                {
                    int default_drawable = (int)typeof(Resource.Drawable).GetField("icn_gear").GetValue(null);
                    article_image.SetImageResource(default_drawable);
                }
                

                // A position past the end of cellArray is not recorded. This covers any row bound
                // while the array is still the initial empty one.
                if (listPosition < listAdapter.cellArray.Count())
                {
                    listAdapter.cellArray[listPosition] = this; 
                }

            }
            else
            {
                this.PrepareForReuse();
            }
        }

        /// <summary>
        /// Places the view at the rectangle's left/top corner and makes its size at least the
        /// rectangle's. Each edge is truncated to int before subtracting, so RectF(10.7, 20, 110.2,
        /// 70) gives a minimum width of 110 - 10 = 100 and a minimum height of 50.
        /// </summary>
        public void setPosition(View myView, RectF myPosition)
        {
            myView.SetX(myPosition.Left);
            myView.SetY(myPosition.Top);

            myView.SetMinimumWidth((int)myPosition.Right - (int)myPosition.Left);
            myView.SetMinimumHeight((int)myPosition.Bottom - (int)myPosition.Top);
        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }


      }
}
