using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// the bottom "More" item. Its items open their screens; the old QuickBuild buttons stay hidden after their date;
	// Premium shows the upsell.
	public class MoreTests
	{
		[AppFact]
		public void MoreMenu_OpensItsScreens()
		{
			var dir = Directory.CreateTempSubdirectory("jallatra-more").FullName;
			using var p = Phone.Start(apiUrl: null, dataDir: dir);

			var s = p.Do("tap moreFragment");
			Assert.Contains("#more_page_logo", s);
			Assert.DoesNotContain("#quickview_main_button", s);          // hidden after 2019-11-28, as the code says
			Assert.Contains("Login (tappable) #login_button", s);

			// The weather item opens a WebView whose URL shows in the screen dump.
			s = p.Do("tap MLB Weather");
			Assert.Contains("WebView #web_view https://www.dfsnews.example/weather/mlb", s);
			p.Do("back");

			s = p.Do("tap Premium");
			Assert.Contains("#login_upsell_price", s);                     // no paid product: the upsell
		}
	}
}
