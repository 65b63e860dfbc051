/*
 * Holds one offer row's views and opens the offer when the row is tapped: offers with a post id
 * open as an article web view, others navigate to one of the premium tool screens for the sport
 * given at construction.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Classes.Utils;
using JallaTra.Core.Models;
using AndroidX.Navigation;

namespace JallaTra.Android
{
    public class ToolsViewHolder : RecyclerView.ViewHolder
    {
        public ImageView icon;
        public TextView title;
        public TextView description;
        public Offer offer;
        private long mSportId;

        public ToolsViewHolder(View itemView, long sportId) : base(itemView)
        {
            this.mSportId = sportId;
            icon = itemView.FindViewById<ImageView>(Resource.Id.offer_image);
            title = itemView.FindViewById<TextView>(Resource.Id.title);
            description = itemView.FindViewById<TextView>(Resource.Id.description);
            // The handler reads the offer field at click time, so it acts on whichever offer
            // OnBindViewHolder last stored; it is attached once per holder, not per bind.
            itemView.Click += (sender, args) =>
            {
                if (offer.post_id != null)
                    Utilities.StartArticleWebViewActivity(global::Android.App.Application.Context, offer.post_id.Value);
                else
                    loadTool(offer);
            };
        }

        void loadTool(Offer offer)
        {
            Bundle args = new Bundle();
            long sportId = this.mSportId;
            // The same sport id goes under three keys so the destination can read any of them.
            args.PutLong("SPRT_KEY", sportId);
            args.PutLong("SPORT_DATA_KEY", sportId);
            args.PutLong("P_OWN_SPORT_KEY", sportId);

            // Ids match the built-in offers: 0 consensus value, 1 projected ownership, 2 player
            // projections; any other id does nothing.
            switch (offer.Id)
            {
                case 0:
                    Navigation.FindNavController(ItemView).Navigate(Resource.Id.consensus_value_fragment, args);
                    break;
                case 1:
                    Navigation.FindNavController(ItemView).Navigate(Resource.Id.projected_ownership_fragment, args);
                    break;
                case 2:
                    Navigation.FindNavController(ItemView).Navigate(Resource.Id.player_projections_fragment, args);
                    break;
                default:
                    break;
            }
        }


    }
}
