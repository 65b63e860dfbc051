/*
 * A WebViewFragment that opens the URL it is given, adding nothing.
 */
namespace JallaTra.Android
{
    public class ChatWebView : WebViewFragment
    {
        public ChatWebView(string url) : base(url)
        {
        }
    }
}
