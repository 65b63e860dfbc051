// Stand-in for Mono.Android: Android.Webkit (a WebView that records what it was asked to load).
using System;
using Android.Content;
using Android.Util;

namespace Android.Webkit
{
	public partial interface IWebResourceRequest { }
	public abstract partial class WebResourceError : Java.Lang.Object { }
	public abstract partial class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
		public bool DomStorageEnabled { get; set; }
		internal sealed class Impl : WebSettings { }
	}
	public partial class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
		public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
	}
	public partial class WebView : Android.Widget.AbsoluteLayout
	{
		WebViewClient client;
		public WebView(Context context) : base(context) { }
		public WebView(Context context, IAttributeSet attrs) : base(context) { }
		public WebSettings Settings { get; } = new WebSettings.Impl();
		public string Url { get; private set; }
		public string Html { get; private set; }
		public void SetWebViewClient(WebViewClient c) => client = c;
		public void LoadUrl(string url)
		{
			if (client?.ShouldOverrideUrlLoading(this, url) == true) return;
			// Nothing is fetched, and both client callbacks run at once inside this call. Android
			// loads the page asynchronously and calls the client back later.
			Url = url; Html = null; client?.OnPageStarted(this, url, null); client?.OnPageFinished(this, url);
		}
		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Url = baseUrl; Html = data; client?.OnPageFinished(this, baseUrl); }
	}
}
