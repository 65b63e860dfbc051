/*
 * Shows upcoming live shows in a RecyclerView, one row per UpcomingShow with a title line and a
 * time line; SetShows replaces the list and redraws.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.UI.Podcasts
{
    /// <summary>The row of upcoming live shows above the episode list.</summary>
    public class UpcomingPodcastAdapter : RecyclerView.Adapter
    {
        private Context mContext;
        private List<UpcomingShow> mShows = new List<UpcomingShow>();

        public UpcomingPodcastAdapter(Context context)
        {
            mContext = context;
        }

        /// <summary>
        /// Keeps the given list itself; a null list would make ItemCount throw.
        /// </summary>
        public void SetShows(List<UpcomingShow> shows)
        {
            mShows = shows;
            NotifyDataSetChanged();
        }

        public override int ItemCount => mShows.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new UpcomingPodcastViewHolder(LayoutInflater.From(mContext).Inflate(Resource.Layout.upcoming_podcast_item, parent, false));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as UpcomingPodcastViewHolder;
            var show = mShows[position];
            // premium is a string and only "1" adds the suffix, e.g. podcast "Daily" with premium
            // "1" reads "Daily (Premium)".
            viewHolder.title.Text = show.podcast + (show.premium == "1" ? " (Premium)" : "");
            // Hosts follow a middle dot only when present, e.g. time "8 PM" with hosts "A, B"
            // reads "8 PM · A, B"; otherwise just the time.
            viewHolder.time.Text = show.time + (string.IsNullOrEmpty(show.hosts) ? "" : " · " + show.hosts);
        }

        class UpcomingPodcastViewHolder : RecyclerView.ViewHolder
        {
            public TextView title;
            public TextView time;

            public UpcomingPodcastViewHolder(View itemView) : base(itemView)
            {
                title = itemView.FindViewById<TextView>(Resource.Id.upcoming_podcast_title);
                time = itemView.FindViewById<TextView>(Resource.Id.upcoming_podcast_time);
            }
        }
    }
}
