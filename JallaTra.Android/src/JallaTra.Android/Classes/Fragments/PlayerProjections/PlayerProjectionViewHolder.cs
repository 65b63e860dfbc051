/*
 * Holds the views of one projection row, found once when the row is created so the adapter can
 * fill them on every bind without searching the layout again. The row also gets an animator from
 * the item_lift resource, and it carries an expanded flag and the nested horizontal list of stat
 * cells.
 */
using Android.Animation;
using Android.App;
using Android.Util;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class PlayerProjectionViewHolder : RecyclerView.ViewHolder
    {
        public TextView playerName;
        public TextView position;
        public TextView salary;
        public TextView opponent;
        public TextView stat_label;
        public TextView stat_value;
        /// <summary>
        /// Mirrors whether the details panel is showing. The adapter sets it on each bind from its
        /// list of expanded positions, and the click listener flips it before asking for a rebind.
        /// </summary>
        public bool expanded;

        public LinearLayout details;
        public LinearLayout statHolder;
        public ImageView detailButton;
        public RecyclerView statRecyclerView;
        public IStat focusStat;

        public PlayerProjectionViewHolder(global::Android.Views.View itemView)
            : base(itemView)
        {
            // Assigning a state list animator lets the row run the item_lift animations as its
            // view state changes.
            StateListAnimator animator = AnimatorInflater.LoadStateListAnimator(Application.Context, Resource.Animator.item_lift);
            itemView.StateListAnimator = animator;

            playerName = itemView.FindViewById<TextView>(Resource.Id.player_name);
            position = itemView.FindViewById<TextView>(Resource.Id.position);
            salary = itemView.FindViewById<TextView>(Resource.Id.salary);
            opponent = itemView.FindViewById<TextView>(Resource.Id.opponent);
            stat_label = itemView.FindViewById<TextView>(Resource.Id.stat_label);
            details = itemView.FindViewById<LinearLayout>(Resource.Id.details);
            statHolder = itemView.FindViewById<LinearLayout>(Resource.Id.statHolder);
            detailButton = itemView.FindViewById<ImageView>(Resource.Id.details_button);
            statRecyclerView = itemView.FindViewById<RecyclerView>(Resource.Id.stat_recyclerview);
            stat_value = itemView.FindViewById<TextView>(Resource.Id.stat_value);
        }

    }
}
