/*
 * Caches the check box and title views of an inflated push-topic row, so the topics adapter can
 * bind them without repeated lookups.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android
{
    public class PushTopicViewHolder : RecyclerView.ViewHolder
    {
        public CheckBox checkBox;
        public TextView title;

        public PushTopicViewHolder(View itemView) : base(itemView) {
            checkBox = itemView.FindViewById<CheckBox>(Resource.Id.checkBox);
            title = itemView.FindViewById<TextView>(Resource.Id.title);
        }
    }
}
