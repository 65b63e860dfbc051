/*
 * A Picasso transformation set up with a border width and colour; both go into Key, so images with
 * different borders are cached apart.
 */
using Square.Picasso;

namespace JallaTra.Android.Classes.Transformations
{
    public class CircleTransformation : Java.Lang.Object, ITransformation
    {
        private readonly int mBorderWidth;
        private readonly string mBorderColor;

        public CircleTransformation(int borderWidth, string borderColor)
        {
            mBorderWidth = borderWidth;
            mBorderColor = borderColor;
        }

        public string Key => "circle(" + mBorderWidth + "," + mBorderColor + ")";
    }
}
