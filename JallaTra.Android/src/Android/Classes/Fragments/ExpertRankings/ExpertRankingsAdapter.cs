/*
 * Feeds a RecyclerView with one row per IProjection: SetData swaps the list and rebinds every row,
 * OnCreateViewHolder inflates a rankings row wrapped in an ExpertRankingsViewHolder, and
 * OnBindViewHolder hands the projection at each position to that holder.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;


namespace JallaTra.Android.Classes.Fragments.ExpertRankings
{
    public class ExpertRankingsAdapter : RecyclerView.Adapter
    {
        Activity activity;
        /// <summary>
        /// Null until SetData is first called; ItemCount reports zero in that state, so no bind
        /// reads it.
        /// </summary>
        List<IProjection> players;

        public ExpertRankingsAdapter(Activity activity)
        {
            this.activity = activity;
        }

        public void SetData(List<IProjection> players)
        {
            this.players = players;
            NotifyDataSetChanged();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as ExpertRankingsViewHolder;
            if (viewHolder is null) return;

            var projection = players[position];
            viewHolder.BindView(projection);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Passing parent with attachToRoot false gives the row the parent's layout params and
            // leaves attaching it to the RecyclerView.
            View itemView = LayoutInflater.From(activity)?.Inflate(
                    Resource.Layout.rankings_list_view_item, parent, false);

            return new ExpertRankingsViewHolder(itemView);
        }

        public override int ItemCount => players is not null ? players.Count : 0;
    }
}
