// Stand-in for Square.Picasso (Xamarin binding): no download; the image's url (or drawable) is recorded on the ImageView.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Square.Picasso
{
    public partial interface ITransformation { }

    public partial class Picasso : Java.Lang.Object
    {
        public static Picasso With(Context context) => new Picasso();

        public RequestCreator Load(string path)
        {
            if (path != null && path.Trim().Length == 0) throw new Java.Lang.IllegalArgumentException("Path must not be empty.");
            return new RequestCreator { url = path };
        }
        public RequestCreator Load(Android.Net.Uri uri) => new RequestCreator { url = uri?.ToString() };
        public RequestCreator Load(Java.IO.File file) => new RequestCreator { url = file == null ? null : "file://" + file.AbsolutePath };
        public RequestCreator Load(int resourceId)
        {
            if (resourceId == 0) throw new Java.Lang.IllegalArgumentException("Resource ID must not be zero.");
            return new RequestCreator { resource = resourceId };
        }
    }

    public partial class RequestCreator : Java.Lang.Object
    {
        internal string url;
        internal int resource, placeholder;
        Drawable placeholderDrawable;

        public RequestCreator Placeholder(int resId) { placeholder = resId; return this; }
        public RequestCreator Placeholder(Drawable d) { placeholderDrawable = d; return this; }
        public RequestCreator Transform(ITransformation t) => this;

        /// <summary>Shows the image: a url is recorded as the view's ImageUrl; a drawable as its image resource;
        /// no url shows the placeholder.</summary>
        public void Into(ImageView target)
        {
            if (resource != 0) { target.ImageUrl = null; target.SetImageResource(resource); return; }
            target.ImageUrl = url;
            if (url == null && placeholder != 0) target.SetImageResource(placeholder);
            else if (url == null && placeholderDrawable != null) target.SetImageDrawable(placeholderDrawable);
        }
    }
}
