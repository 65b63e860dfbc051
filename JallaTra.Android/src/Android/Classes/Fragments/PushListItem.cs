/*
 * Base type and category header item for the flattened push settings list; GetCategory returns the
 * RecyclerView view type, 1 for headers and -1 for topic rows.
 */
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;
using Android.Widget;
using JallaTra.Core.Push;

namespace JallaTra.Android
{
    public class CategoryItem : PushListItem
    {
        public string title { get; set; }

        public List<PushTopic> topics { get; set; }

        public override int GetCategory() => CATEGORY;
    }

    public abstract class PushListItem
    {
        public static readonly int CATEGORY = 1;
        public static readonly int TOPIC = -1;

        public abstract int GetCategory();
    }
}
