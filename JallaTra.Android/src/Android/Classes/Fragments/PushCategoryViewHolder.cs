/*
 * Holds the title view of a push category header row.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android
{
	public class PushCategoryViewHolder :RecyclerView.ViewHolder
    {
        public TextView title;

        /// <summary>
        /// Runtime constructor for wrapping an existing Java instance; it leaves title unset.
        /// </summary>
        public PushCategoryViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public PushCategoryViewHolder(View itemView) : base(itemView) 
        {
            title = itemView.FindViewById<TextView> (Resource.Id.categoryTitle);
        }
    }
}
