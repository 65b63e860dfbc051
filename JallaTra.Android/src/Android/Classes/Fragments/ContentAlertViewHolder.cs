/*
 * Caches the check box, description and title views of one content-alert row, found once by
 * resource ID, so the content alerts adapter can rebind them when recycled.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android
{
    public class ContentAlertViewHolder : RecyclerView.ViewHolder
    {
        public CheckBox checkBox;
        public TextView description;
        public TextView title;


        public ContentAlertViewHolder(View itemView) : base(itemView) {
            checkBox = itemView.FindViewById<CheckBox>(Resource.Id.checkBox);
            description = itemView.FindViewById<TextView>(Resource.Id.description);
            title = itemView.FindViewById<TextView>(Resource.Id.title);
        }
    }
}
