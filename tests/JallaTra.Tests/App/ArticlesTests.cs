using Android.StandIn;
using Android.Webkit;
using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// home "view all articles" -> the per-sport article lists (RSS) -> the article page. A premium post read without
	// a product shows only its teaser.
	public class ArticlesTests
	{
		/// <summary>
		/// Android views belong to the UI thread, so the WebView is read on the main looper. The
		/// article text is checked in its Html, not in the screen text.
		/// </summary>
		static string PageHtml() => MainLooper.Invoke(() => Host.Top.FindViewById<WebView>(JallaTra.Android.Resource.Id.web_view).Html);

		[AppFact]
		public void ViewAllArticles_OpensAnArticle_PremiumPostShowsOnlyItsTeaser()
		{
			var dir = Directory.CreateTempSubdirectory("jallatra-articles").FullName;
			using var p = Phone.Start(apiUrl: null, dataDir: dir);

			var s = p.Do("tap viewAllArticlesBtn");
			Assert.Contains("#sport_tabs", s);
			Assert.Contains("NFL Week Primer: Gulls stack in focus #article_title", s);

			s = p.Do("tap NBA");
			Assert.Contains("RecyclerView #article_recycler_view (2 items)", s);
			s = p.Do("tap NBA Slate Breakdown: Breakers pace up");
			Assert.Contains("=== ArticleDetailActivity", s);
			Assert.Contains("Marchetti is the top point guard option.", PageHtml());

			// Back to the list, so the premium post can be tapped there.
			p.Do("back");
			s = p.Do("tap Premium: NBA ownership leverage");             // logged out, no product: the teaser only
			Assert.Contains("=== ArticleDetailActivity", s);
			Assert.Contains("Three low-owned plays for tournaments.", PageHtml());
			Assert.DoesNotContain("Ferris and Sandoval", PageHtml());
			Assert.DoesNotContain("CRASH", s);
		}
	}
}
