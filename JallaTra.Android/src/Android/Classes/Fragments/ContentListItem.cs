/*
 * Item types for the content alerts list. Each reports its RecyclerView view type through
 * GetCategory, which the adapter uses to pick a layout and a cast.
 */
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Classes.Fragments.PushSettings;

namespace JallaTra.Android
{
    public abstract class ContentListItem
    {
        /// <summary>
        /// Header view type; ALERT marks offer rows, and any value other than CATEGORY gets the
        /// alert layout.
        /// </summary>
        public static readonly int CATEGORY = 1;
        public static readonly int ALERT = -1;

        public abstract int GetCategory();
    }

    public class ContentCategoryViewHolder : RecyclerView.ViewHolder
    {
        public TextView title;

        public ContentCategoryViewHolder(View itemView) : base(itemView) {
            title = itemView.FindViewById<TextView>(Resource.Id.sectionTitle);
        }
    }

    /// <summary>
    /// An offer row; arn serves as its push topic identifier and name as its title.
    /// </summary>
    public class OfferMessage : ContentListItem
    {
        public string icon { get; set; }

        public string name { get; set; }

        public string tags { get; set; }

        public string description { get; set; }

        public string lhq { get; set; }

        public string route { get; set; }

        public string live { get; set; }

        public string live_original { get; set; }

        public string arn { get; set; }

        public override int GetCategory() => ALERT;
    }

    /// <summary>
    /// Groups offer messages with filters and a type string, and reports itself as a header row.
    /// </summary>
    public class PushOffersObject : ContentListItem
    {
        public Classes.Fragments.Premium.PremiumObjectWrappers.Filters filters { get; set; }
        public string type { get; set; }
        public List<OfferMessage> message { get; set; }

        public override int GetCategory() => CATEGORY;
    }
}
