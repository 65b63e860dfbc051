/*
 * Holds the four views of one homepage podcast row, found by id once from the inflated layout so
 * the adapter can fill them on every bind without searching again. An id that is missing from the
 * layout leaves that property null.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android.Classes.UI.Podcasts
{
    public class HomepagePodcastViewHolder : RecyclerView.ViewHolder
    {
        public TextView title { get; set; }
        public TextView description { get; set; }
        public ImageView podcast_image { get; set; }
        public ImageView premium_gear { get; set; }
        public int listPosition { get; set; }

        public HomepagePodcastViewHolder(View itemView) : base(itemView)
        {
            title = (TextView)itemView.FindViewById(Resource.Id.item_title);
            description = (TextView)itemView.FindViewById(Resource.Id.item_description);
            podcast_image = (ImageView)itemView.FindViewById(Resource.Id.item_thumbnail);
            premium_gear = (ImageView)itemView.FindViewById(Resource.Id.premium_gear);
        }
    }
}
