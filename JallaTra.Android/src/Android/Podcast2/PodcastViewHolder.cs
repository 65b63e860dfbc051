/*
 * Binds one podcast feed item into a list row: an HTML-decoded title and description, a thumbnail
 * loaded with Glide, and premium styling. The view references are found once in the constructor.
 * BindView runs again each time the row is recycled for another item, so it resets every field it
 * touches and no styling from a previous item remains. Row taps are forwarded to the adapter
 * listener with the item that was bound last.
 */
using System.Net;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Resource.Bitmap;
using Bumptech.Glide.Request;
//using JallaTra.Android.Classes.Fragments.Podcasts;
//using JallaTra.Android.Classes.MVVM;
//using JallaTra.Android.Services;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.UI.Podcast2
{
    public class PodcastViewHolder : RecyclerView.ViewHolder
    {
        Activity activity;
        public TextView title { get; set; }
        public TextView description { get; set; }
        public ImageView thumbnail { get; set; }
        public ImageView premium_gear { get; set; }

        IPodcastAdapterListener podcastAdapterListener;
        /// <summary>
        /// Kept so the previous item's handler can be detached when the row is rebound.
        /// </summary>
        System.EventHandler clickHandler;

        public PodcastViewHolder(Activity activity, View itemView, IPodcastAdapterListener podcastAdapterListener) : base(itemView)
        {
            this.activity = activity;

            title = (TextView)itemView.FindViewById(Resource.Id.item_title);
            description = (TextView)itemView.FindViewById(Resource.Id.item_description);
            thumbnail = (ImageView)itemView.FindViewById(Resource.Id.item_thumbnail);
            premium_gear = (ImageView)itemView.FindViewById(Resource.Id.premium_gear);

            this.podcastAdapterListener = podcastAdapterListener;
        }

        public void BindView(IFeedItem podcast)
        {
            // HtmlDecode turns entities such as &#039; into the characters they encode, for both
            // title and description.
            title.Text = WebUtility.HtmlDecode(podcast.Title);
            var decoded = WebUtility.HtmlDecode(podcast.Description);

            description.Text = decoded;

            // A missing image or a missing URL both fall back to the bundled logo; a remote image
            // gets corners rounded with a 10-pixel radius.
            if (podcast.Image != null)
            {
                if (podcast.Image.url == null)
                {
                    Glide.With(activity)
                        .Load(Resource.Drawable.rg_gradient_logo)
                        .Into(thumbnail);
                }
                else
                {
                    Glide.With(activity)
                        .Load(podcast.Image.url)
                        .Apply(new RequestOptions().Transform(new RoundedCorners(10)))
                        .Into(thumbnail);
                }
            }
            else
            {
                Glide.With(activity)
                       .Load(Resource.Drawable.rg_gradient_logo)
                       .Into(thumbnail);
            }

            // Both branches set color and visibility, so a recycled row that showed a premium item
            // does not keep its gold title or gear icon.
            if (podcast.isPremium)
            {
                title.SetTextColor(Color.Rgb(169, 143, 79));
                premium_gear.Visibility = ViewStates.Visible;
            }
            else
            {
                title.SetTextColor(Color.Black);
                premium_gear.Visibility = ViewStates.Gone;
            }


            // Without this removal, a row bound three times would fire three handlers per tap and
            // open the two earlier podcasts as well.
            if (clickHandler != null)
                ItemView.Click -= clickHandler;
            clickHandler = (sender, args) =>
            {
                podcastAdapterListener.OnSelectedPodcast(podcast);
            };
            ItemView.Click += clickHandler;
        }
    }
}
