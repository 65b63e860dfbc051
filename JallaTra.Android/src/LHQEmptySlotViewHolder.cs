/*
 * Shows a list row for a position slot that has no entry, with the slot's name as its title and a
 * "see all" link. Tapping the link sends the activity's nav host to the players screen, passing
 * the position name and a false lineup flag.
 */
using System;

using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Android.OS;
using JallaTra.Core.Models;
using AndroidX.Navigation;

namespace JallaTra.Android
{
    public class LHQEmptySlotViewHolder : RecyclerView.ViewHolder
    {
        private TextView slotTitle;
        private TextView seeAll;

        private global::Android.App.Activity activity;

        /// <summary>
        /// Kept so that the handler from the previous bind can be detached when the holder is
        /// reused.
        /// </summary>
        private EventHandler seeAllClick;

        public LHQEmptySlotViewHolder(global::Android.App.Activity activity, View itemView) : base(itemView)
        {
            this.activity = activity;

            slotTitle = itemView.FindViewById<TextView>(Resource.Id.textview_slot_title);
            seeAll = itemView.FindViewById<TextView>(Resource.Id.textview_seeall);
        }

        public void BindView(LHQSlots slot)
        {
            slotTitle.Text = slot.posName;
            seeAll.Text = "see all " + slot.posName;

            // Holders are recycled for other slots. Without removing the old delegate, each bind
            // would add another, and one tap would navigate once per past bind, partly with stale
            // positions.
            if (seeAllClick != null)
            {
                seeAll.Click -= seeAllClick;
            }

            seeAllClick = delegate
            {
                Bundle bundle = new Bundle();
                bundle.PutString("SELECTED_POSITION", slot.posName);
                bundle.PutBoolean("COMING_FROM_LINEUP", false);
                var navController = Navigation.FindNavController(activity, Resource.Id.nav_host_fragment);
                navController.Navigate(Resource.Id.fragment_players, bundle);
            };
            seeAll.Click += seeAllClick;
        }
    }
}
