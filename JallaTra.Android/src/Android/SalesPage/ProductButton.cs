/*
 * A custom View whose constructors keep a parent view group and inflate the product_button layout
 * into that group rather than into the view itself.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Graphics;

namespace JallaTra.Android.SalesPage
{
    public class ProductButton: View
    {
		ViewGroup root;

		public ProductButton(Context context, ViewGroup root) : base(context)
		{
			this.root = root;
				
			Initialize(context);
		}

		public ProductButton(Context context, IAttributeSet attrs, ViewGroup root) : base(context, attrs)
		{
			this.root = root;
				
			Initialize(context);
		}

		void Initialize(Context context)
		{
			// root is assigned in both constructors before this call because the inflated layout
			// is attached to it.
			Inflate(context, Resource.Layout.product_button, this.root);
		}
    }
}
