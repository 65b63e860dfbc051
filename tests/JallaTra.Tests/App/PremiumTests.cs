using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// a logged-out user opens More -> Projections; the screen's premium gate offers "Learn More", which opens the
	// sales page (PremiumUpsellActivity). "GET ACCESS NOW" first asks for a login; logged in, it starts the Play purchase,
	// which the billing stand-in ends unpaid: the sales page stays and no premium opens.
	public class PremiumTests
	{
		[AppFact]
		public void LearnMore_GetAccessNow_AsksToLogIn_ThenThePurchaseEndsUnpaid()
		{
			// A fresh data folder holds no saved login from an earlier run, so the gate shows the
			// logged-out text.
			var dir = Directory.CreateTempSubdirectory("jallatra-premium").FullName;
			using var p = Phone.Start(apiUrl: null, dataDir: dir);

			p.Do("tap moreFragment");
			var s = p.Do("tap projection_stats_button");
			// Logged out, the gate shows this text rather than opening the sales page itself.
			Assert.Contains("This is a premium feature. Please login to access, or click Learn More to gain access.", s);

			s = p.Do("tap Learn More");
			Assert.Contains("=== PremiumUpsellActivity", s);
			s = p.Do("tap GET ACCESS NOW");                          // logged out: the page asks for a login first
			Assert.Contains("#login_username", s);

			p.Do("type login_username demo");
			p.Do("type login_password demo123");
			s = p.Do("tap login_button");
			Assert.Contains("[GET ACCESS NOW] #login_upsell_price", s);  // back on the sales page, logged in

			s = p.Do("tap GET ACCESS NOW");                          // the purchase flow ends unpaid
			Assert.Contains("=== PremiumUpsellActivity", s);
			Assert.Contains("[GET ACCESS NOW] #login_upsell_price", s);
			// The flow granted nothing: the product check for this site and sport stays false
			// after it.
			Assert.False(JallaTra.Core.Data.DataManager.Manager.checkForProductIdBySiteAndSport(2, 1, true));
		}
	}
}
