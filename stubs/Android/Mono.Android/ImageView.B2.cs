// Stand-in for Mono.Android (Android.Widget.ImageView): the url an image library (Picasso, Glide) put into the view.
namespace Android.Widget
{
    public partial class ImageView
    {
        /// <summary>The image url Picasso/Glide loaded into this view (null: none or a drawable resource).</summary>
        public string ImageUrl { get; set; }
    }
}
