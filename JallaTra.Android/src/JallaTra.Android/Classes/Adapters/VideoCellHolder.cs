/*
 * Fills a video feed row with a title, a description and a thumbnail taken from the adapter's
 * bitmap list at the same position. It registers itself in the adapter's cellArray and asks the
 * list fragment for more articles when the last row is bound. It relies on
 * VideoListAdapter.ConfigureCell having set listAdapter and listPosition first.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Graphics;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class VideoCellHolder : BaseModelListCellHolder<IFeedItem>
    {
        public VideoListAdapter listAdapter { get; set; }
        public int listPosition { get; set; }
        private TextView title { get; set; }
        private TextView description { get; set; }
        private ImageView article_image { get; set; }


        public override void SetSubviewsFromParentView(View parentView)
        {
            base.SetSubviewsFromParentView(parentView);
            title = (TextView)parentView.FindViewById(Resource.Id.Title);
            description = (TextView)parentView.FindViewById(Resource.Id.description);
            article_image = (ImageView)parentView.FindViewById(Resource.Id.videothumbnail);
            PrepareForReuse();
        }

        public override void UpdateWithItem(IFeedItem model)
        {
            base.UpdateWithItem(model);
            if (model != null)
            {
                title.Text = model.Title;
                // Only the apostrophe entity is decoded; other entities stay as they are. A null
                // Description would throw here.
                description.Text = model.Description.Replace("&#039;", "'");
                // imageList and cellArray both need an entry at listPosition, or the indexing
                // throws.
                article_image.SetImageBitmap(listAdapter.imageList[listPosition]);
                listAdapter.cellArray[listPosition] = this;
                // Paging starts when the last index is bound; binding that row again requests more
                // again.
                if (listPosition == listAdapter.ModelObjects.Count - 1)
                {
                    listAdapter.listActivity.GetMoreArticles();
                }
            }
            else
            {
                PrepareForReuse();
            }
        }

        /// <summary>
        /// Places the view at the rect's top-left and sets its minimum size from edges truncated
        /// one by one; Left 10.7 and Right 50.2 give a width of 50 - 10 = 40.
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
