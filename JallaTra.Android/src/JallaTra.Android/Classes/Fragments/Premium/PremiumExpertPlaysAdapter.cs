/*
 * Shows one row per projection for the expert plays screen. Each row is inflated from the strip
 * layout and bound by PremiumExpertPlaysViewHolder, which receives the activity for its own use.
 * The adapter keeps the list it is given, and a null list counts as empty.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Fragments.Premium {
    public class PremiumExpertPlaysAdapter : RecyclerView.Adapter {
        Activity activity;
        List<IProjection> projections;

        public PremiumExpertPlaysAdapter(Activity activity, List<IProjection> projections) {
            this.activity = activity;
            this.projections = projections;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {
            IProjection projection = projections[position];
            // OnCreateViewHolder builds only this holder type, so the check passes for holders
            // this adapter created.
            if (holder is PremiumExpertPlaysViewHolder vh) {
                vh.BindView(projection);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            LayoutInflater inflater = LayoutInflater.From(activity);
            View view = inflater?.Inflate(Resource.Layout.item_lhqx_top_strip, parent, false);
            return new PremiumExpertPlaysViewHolder(view, activity);
        }

        /// <summary>
        /// A null list yields zero rows, so callers can pass null without a crash.
        /// </summary>
        public override int ItemCount => projections?.Count ?? 0;
    }
}
