/*
 * Feeds a RecyclerView with rows of player projections, one row per list item. The PremiumStat
 * given at construction decides which statistic each row shows. OnCreateViewHolder inflates the
 * shared row layout and wraps it in a PremiumProjectedOwnershipViewHolder. OnBindViewHolder then
 * calls the holder's bind method that matches the stat. SetProjections swaps in a new list and
 * rebinds every row.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Text;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android;
using JallaTra.Core.Models;
using JallaTra.Core.Data;

namespace JallaTra.Android.Classes.Fragments.Premium {
    public class PremiumProjectedOwnershipAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter {

        private Activity activity = null;
        private List<IProjection> projections = null;
        /// <summary>
        /// The stat is fixed for the adapter's lifetime. A value other than the four handled in
        /// OnBindViewHolder binds nothing, so a recycled row keeps its old text.
        /// </summary>
        private PremiumStat stat;
        public PremiumProjectedOwnershipAdapter(Activity activity, List<IProjection> projections, PremiumStat stat) {
            this.activity = activity;
            this.projections = projections;
            this.stat = stat;
        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position) {

            PremiumProjectedOwnershipViewHolder viewHolder = holder as PremiumProjectedOwnershipViewHolder;
            // A holder of any other type is skipped without an error.
            if(viewHolder == null) {
                return;
            }

            // Position indexes the current list directly, so it must be below ItemCount.
            IProjection projection = projections[position];
            switch (stat) {
                case PremiumStat.PROJECTED_POINTS:
                    viewHolder.BindProjectedPoints(projection);
                    break;
                case PremiumStat.OWNERSHIP:
                    viewHolder.BindOwnership(projection);
                    break;
                case PremiumStat.SMASH:
                    viewHolder.BindSmash(projection);
                    break;
                case PremiumStat.CVR:
                    viewHolder.BindCVR(projection);
                    break;
            }
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            return new PremiumProjectedOwnershipViewHolder(LayoutInflater.From(activity)?.Inflate(JallaTra.Android.Resource.Layout.component_premium_projected_ownership, parent, false));
        }

        public override int ItemCount {
            get {
                // A null list counts as zero rows, so the adapter can be attached before any data
                // exists.
                return projections != null ? projections.Count : 0;
            }
        }

        public void SetProjections(List<IProjection> projections) {
            this.projections = projections;
            // Without this call the RecyclerView keeps drawing rows from the old list.
            this.NotifyDataSetChanged();
        }

    }
}
