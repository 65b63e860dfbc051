/*
 * Static helpers that start the web view and article detail activities with their intent extras,
 * convert dp to pixels and look up a sport by hashtag.
 */
using Android.Content;

namespace JallaTra.Android.Classes.Utils
{
    public static class Utilities
    {
        public static void StartWebViewActivity(Context context, string url)
        {
            Intent intent = new Intent(context, typeof(WebViewActivity));
            intent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);
            context.StartActivity(intent);
        }

        public static void StartArticleWebViewActivity(Context context, long post_id)
        {
            Intent intent = new Intent(context, typeof(ArticleDetailActivity));
            intent.PutExtra(ArticleDetailActivity.article_id, post_id);
            context.StartActivity(intent);
        }

        public static float ConvertDpToPx(Context context, float dp) => SharedQB.Utils.ConvertDpToPx(context, dp);

        public static JallaTra.Core.Models.ISport getSportID(string hashtag)
        {
            // Case-insensitive match on Hashtag, e.g. "abc" finds a sport tagged "ABC"; returns
            // null when no sport matches.
            return System.Linq.Enumerable.FirstOrDefault(DataManager.Manager.Sports, sport => sport.Hashtag.Equals(hashtag, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
