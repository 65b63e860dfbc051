using Android.Content;
using Android.Util;
using AndroidX.ViewPager.Widget;

namespace JallaTra.Android
{
    // The player pool pages change by their tabs only.
    public class NonSwipingViewPager : ViewPager
    {
        public NonSwipingViewPager(Context context) : base(context)
        {
        }

        /// <summary>
        /// The constructor taking IAttributeSet is the one used when the view is inflated from XML.
        /// </summary>
        public NonSwipingViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
