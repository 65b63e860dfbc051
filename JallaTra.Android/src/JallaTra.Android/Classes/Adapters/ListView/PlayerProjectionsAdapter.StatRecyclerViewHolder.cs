/*
 * Row holder for one stat cell: keeps the cell's text view and the stat OnClickStat reads when the
 * cell is tapped.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class StatRecyclerViewHolder : RecyclerView.ViewHolder
    {
        public TextView statInfo;
        public IStat StatVhFocusStat;
        public StatRecyclerViewHolder(View itemView) : base(itemView)
        {
            statInfo = itemView.FindViewById<TextView>(Resource.Id.stat_info);
        }

    }
}
