/*
 * Binds one feed item to a podcast row: the image is loaded by Picasso from the item's URL, and
 * premium items are styled differently. SetSubviewsFromParentView looks up the four views once;
 * UpdateWithItem fills them on each bind. UpdateWithItem relies on
 * PodcastListAdapter.ConfigureCell having set listAdapter and listPosition first. Binding the last
 * model row asks the adapter's fragment for more podcasts unless the fragment's moreFailed flag is
 * set.
 */
using Square.Picasso;
using JallaTra.Core.Models;
using System.Linq;

using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content;

namespace JallaTra.Android
{
    public class PodcastCellHolder : BaseModelListCellHolder<IFeedItem>
    {
        public PodcastListAdapter listAdapter { get; set; }

        public int listPosition { get; set; }

        TextView title { get; set; }

        TextView description { get; set; }

        ImageView podcast_image { get; set; }

        ImageView premium_gear { get; set; }

        public override void SetSubviewsFromParentView(View parentView)
        {
            base.SetSubviewsFromParentView(parentView);

            this.title = (TextView)parentView.FindViewById(Resource.Id.article_title);
            this.description = (TextView)parentView.FindViewById(Resource.Id.article_description);
            this.podcast_image = (ImageView)parentView.FindViewById(Resource.Id.product_image);
            this.premium_gear = (ImageView)parentView.FindViewById(Resource.Id.premium_gear_image);

            this.PrepareForReuse();
        }

        public override void UpdateWithItem(IFeedItem model)
        {
            base.UpdateWithItem(model);

            if (model != null)
            {
                // Both branches set colour and visibility because a recycled holder keeps what the
                // previous item left. Premium items get an orange title and a visible gear; others
                // get blue and a gone gear.
                if (model.isPremium)
                {
                    this.title.SetTextColor(global::Android.Graphics.Color.Orange);
                    this.premium_gear.Visibility = global::Android.Views.ViewStates.Visible;
                }
                else
                {
                    this.title.SetTextColor(global::Android.Graphics.Color.Blue);
                    this.premium_gear.Visibility = global::Android.Views.ViewStates.Gone;
                }

                this.title.Text = model.Title;
                this.description.Text = model.Description.Replace("&#039;", "'");

                if (model.Image != null)
                {
                    // Picasso fetches the URL in the background and sets the bitmap into the view
                    // when it arrives.
                    Square.Picasso.Picasso.With(this.podcast_image.Context)
                        .Load(model.Image.url)
                        .Into(this.podcast_image);
                }

                // The holder records itself only when its position fits inside cellArray, which
                // starts with length 0.
                if (this.listPosition < this.listAdapter.cellArray.Count())
                {
                    this.listAdapter.cellArray[this.listPosition] = this;
                }

                // The last model row, e.g. position 9 when there are 10 models, calls
                // GetMorePodcasts, unless the fragment's moreFailed flag is set.
                if (this.listPosition == listAdapter.ModelObjects.Count - 1 && !listAdapter.listActivity.moreFailed)
                {
                    listAdapter.listActivity.GetMorePodcasts();
                }
            }
            else
            {
                this.PrepareForReuse();
            }
        }

        /// <summary>
        /// Places the view at the rectangle's top-left corner and sets its minimum size from the
        /// rectangle's edges, each cut to an int before subtracting; Top 5.9 and Bottom 30.1 give a
        /// minimum height of 30 - 5 = 25.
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
