/*
 * Topic row for the push settings list, carrying the identifier used for subscribing and the
 * display title.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android
{
    public class TopicItem : PushListItem
    {
        public string Identifier { get; set; }
        public string Title { get; set; }

        public override int GetCategory() => TOPIC;
    }
}
