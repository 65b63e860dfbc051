/*
 * Web view fragment with JavaScript enabled, whose plain WebViewClient keeps link navigation
 * inside the view.
 */
using Android.OS;
using Android.Views;
using Android.Webkit;
using AndroidX.Fragment.App;

namespace JallaTra.Android
{
    public class WebViewFragment : Fragment
    {
        private readonly string Url;

        /// <summary>
        /// The system recreates fragments through this constructor; Url is then null and only the
        /// arguments remain.
        /// </summary>
        public WebViewFragment()
        {
        }

        public WebViewFragment(string url)
        {
            Url = url;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.web_view_layout, container, false);
            var webView = view.FindViewById<WebView>(Resource.Id.web_view);
            webView.Settings.JavaScriptEnabled = true;
            webView.SetWebViewClient(new WebViewClient());
            // A URL given to the constructor wins; otherwise the "URL_KEY" argument is used.
            webView.LoadUrl(Url ?? Arguments?.GetString("URL_KEY"));
            return view;
        }
    }
}
