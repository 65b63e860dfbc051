/*
 * Loads the URL passed under the WebView intent key into a full-screen web view with JavaScript
 * enabled. A plain WebViewClient makes links open inside this view, not in a browser.
 */
using Android.App;
using Android.OS;
using Android.Webkit;
using AndroidX.AppCompat.App;

namespace JallaTra.Android
{
    [Activity(Label = "WebViewActivity")]
    public class WebViewActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.web_view_layout);
            var webView = FindViewById<WebView>(Resource.Id.web_view);
            webView.Settings.JavaScriptEnabled = true;
            webView.SetWebViewClient(new WebViewClient());
            webView.LoadUrl(Intent.GetStringExtra(Constants.DataKeys.Intent.WebView.Url));
        }
    }
}
