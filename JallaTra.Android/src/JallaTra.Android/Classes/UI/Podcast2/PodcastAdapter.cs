/*
 * Feeds podcast episodes to a RecyclerView: each row is a PodcastViewHolder built with the
 * activity and listener, and UpdateVideos swaps in a new list and redraws every row.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.UI.Podcast2
{
    /// <summary>The episode list of the podcast player; a tapped row goes to the listener.</summary>
    public class PodcastAdapter : RecyclerView.Adapter
    {
        Activity activity;
        IPodcastAdapterListener listener;
        List<IFeedItem> podcasts = new List<IFeedItem>();

        public PodcastAdapter(Activity activity, IPodcastAdapterListener listener)
        {
            this.activity = activity;
            this.listener = listener;
        }

        /// <summary>
        /// Keeps the caller's list itself; a null list would make ItemCount throw.
        /// </summary>
        public void UpdateVideos(List<IFeedItem> podcasts)
        {
            this.podcasts = podcasts;
            NotifyDataSetChanged();
        }

        public override int ItemCount => podcasts.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(activity).Inflate(Resource.Layout.podcast_homepage_recyclerview_item, parent, false);
            // The listener goes to every holder; the adapter itself never calls it.
            return new PodcastViewHolder(activity, view, listener);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            (holder as PodcastViewHolder).BindView(podcasts[position]);
        }
    }
}
