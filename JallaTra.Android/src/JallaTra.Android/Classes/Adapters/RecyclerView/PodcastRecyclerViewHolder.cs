/*
 * Keeps direct references to the title, description, artwork and premium icon views of one podcast
 * row, found once when the row is inflated so PodcastRecyclerViewAdapter can fill them on each
 * bind.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android
{
    public class PodcastViewHolder : RecyclerView.ViewHolder
	{
        public PodcastListAdapter listAdapter
		{
			get;
			set;
		}

		public int listPosition
		{
			get;
			set;
		}

        public TextView title
        {
            get;
            set;
        }
        public TextView description
        {
            get;
            set;
        }

        public ImageView podcast_image
        {
            get;
            set;
        }

        public ImageView premium_gear
        {
            get;
            set;
        }

		public PodcastViewHolder(View itemView) : base(itemView)
		{
            // The casts assume these ids point to TextView and ImageView views in the inflated
            // layout; a mismatched view type throws InvalidCastException.
            this.title = (TextView)itemView.FindViewById(Resource.Id.title);
            this.description = (TextView)itemView.FindViewById(Resource.Id.description);
            this.podcast_image = (ImageView)itemView.FindViewById(Resource.Id.podcast_image);
            this.premium_gear = (ImageView)itemView.FindViewById(Resource.Id.premium_gear);
		}
	}
}
