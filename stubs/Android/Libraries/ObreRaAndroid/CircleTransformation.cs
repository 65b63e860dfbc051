// Stand-in for ObreRaAndroid (Picasso transformations binding): a circle crop; there are no pixels here.
namespace ObreRaAndroid.Transformations
{
    public partial class CircleTransformation : Java.Lang.Object, Square.Picasso.ITransformation
    {
        public CircleTransformation() { }
        public CircleTransformation(int borderWidth, string borderColor) { }
    }
}
