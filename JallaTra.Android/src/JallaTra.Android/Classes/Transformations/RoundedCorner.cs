/*
 * A Picasso transformation set up with a corner radius and margin; both go into Key, so images
 * with different values are cached apart.
 */
using Square.Picasso;

namespace JallaTra.Android.Classes.Transformations
{
    public class RoundedCorner : Java.Lang.Object, ITransformation
    {
        private readonly int mRadius;
        private readonly int mMargin;

        public RoundedCorner(int radius, int margin)
        {
            mRadius = radius;
            mMargin = margin;
        }

        public string Key => "rounded(" + mRadius + "," + mMargin + ")";
    }
}
