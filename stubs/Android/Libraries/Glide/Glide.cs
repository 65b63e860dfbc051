// Stand-in for Xamarin.Android.Glide (Bumptech.Glide): no download; the image's url (or drawable) is recorded on the ImageView.
using Android.App;
using Android.Content;
using Android.Widget;
using Bumptech.Glide.Load;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;

namespace Bumptech.Glide
{
    public partial class Glide : Java.Lang.Object
    {
        public static RequestManager With(Context context) => new RequestManager();
        public static RequestManager With(Activity activity) => new RequestManager();
    }

    public partial class RequestManager : Java.Lang.Object
    {
        public RequestBuilder Load(string url) => new RequestBuilder { url = url };
        public RequestBuilder Load(int resourceId) => new RequestBuilder { resource = resourceId };
    }

    public partial class RequestBuilder : BaseRequestOptions
    {
        internal string url;
        internal int resource;

        /// <summary>
        /// The options are ignored in this stub, and Transform below returns its receiver
        /// unchanged, so a transformation such as RoundedCorners never alters what Into records,
        /// unlike Glide, which applies both to the request.
        /// </summary>
        public RequestBuilder Apply(BaseRequestOptions options) => this;

        /// <summary>Shows the image: a url is recorded as the view's ImageUrl, a drawable as its image resource.</summary>
        public ViewTarget Into(ImageView view)
        {
            view.ImageUrl = resource != 0 ? null : url;
            if (resource != 0) view.SetImageResource(resource);
            return new ImageViewTarget(view);
        }

        sealed class ImageViewTarget : ViewTarget { public ImageViewTarget(ImageView v) : base(v) { } }
    }
}

namespace Bumptech.Glide.Load
{
    public partial interface ITransformation { }
}

namespace Bumptech.Glide.Load.Resource.Bitmap
{
    public abstract partial class BitmapTransformation : Java.Lang.Object, ITransformation { }

    public sealed partial class RoundedCorners : BitmapTransformation
    {
        public RoundedCorners(int roundingRadius) { RoundingRadius = roundingRadius; }
        public int RoundingRadius { get; }
    }
}

namespace Bumptech.Glide.Request
{
    public abstract partial class BaseRequestOptions : Java.Lang.Object
    {
        public BaseRequestOptions Transform(ITransformation transformation) => this;
    }

    public partial class RequestOptions : BaseRequestOptions { }
}

namespace Bumptech.Glide.Request.Target
{
    public abstract partial class ViewTarget : Java.Lang.Object
    {
        protected ViewTarget(Android.Views.View view) { View = view; }
        public Android.Views.View View { get; }
    }
}

namespace Com.Bumptech.Glide { internal partial class NamespacePlaceholder { } }
namespace Com.Bumptech.Glide.Request { internal partial class NamespacePlaceholder { } }
namespace Com.Bumptech.Glide.Load.Resource.Bitmap { internal partial class NamespacePlaceholder { } }
