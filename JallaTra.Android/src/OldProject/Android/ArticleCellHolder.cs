/*
 * Binds one feed item to an article row. SetSubviewsFromParentView looks up the title, description
 * and image views once, and UpdateWithItem fills them on each bind. The adapter must set
 * listAdapter and listPosition before the bind. At that position the image is taken from the
 * adapter's imageList and the holder records itself in the adapter's cellArray. Binding the last
 * model row asks the adapter's fragment to load the next page.
 */
using Square.Picasso;
using JallaTra.Core.Models;

using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content;

namespace JallaTra.Android
{
    public class ArticleCellHolder : BaseModelListCellHolder<IFeedItem>
    {
        public ArticleListAdapter listAdapter { get; set; }

        public int listPosition { get; set; }

        TextView title { get; set; }

        TextView description { get; set; }

        ImageView article_image { get; set; }

        public override void SetSubviewsFromParentView(View parentView)
        {
            base.SetSubviewsFromParentView(parentView);

            this.title = (TextView)parentView.FindViewById(Resource.Id.article_title);
            this.description = (TextView)parentView.FindViewById(Resource.Id.article_description);

            this.article_image = (ImageView)parentView.FindViewById(Resource.Id.article_image);

            this.PrepareForReuse();
        }

        public override void UpdateWithItem(IFeedItem model)
        {
            base.UpdateWithItem(model);

            if (model != null)
            {
                this.title.Text = model.Title;
                // Turns the HTML numeric entity for an apostrophe back into a plain quote; any
                // other entities stay as they are.
                this.description.Text = model.Description.Replace("&#039;", "'");

                this.article_image.SetImageBitmap(this.listAdapter.imageList[this.listPosition]);

                listAdapter.cellArray[this.listPosition] = this;


                // Reaching the final row is what triggers paging, e.g. position 19 when there are
                // 20 models; GetMoreArticles ignores repeat calls while a load is running.
                if (this.listPosition == listAdapter.ModelObjects.Count - 1)
                {
                    listAdapter.listActivity.GetMoreArticles();
                }
            }
            else
            {
                this.PrepareForReuse();
            }
        }

        /// <summary>
        /// Moves the view to the rectangle's top-left corner and sets its minimum size to the
        /// rectangle's width and height. Each edge is cut to an int before subtracting, so Left
        /// 10.7 and Right 50.2 give a minimum width of 50 - 10 = 40.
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
