using JallaTra.Api;
using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// home "view all alerts" -> the alert feed (ALL + a tab per sport) from the servers' stand-in: premium takes stay
	// collapsed behind the code's Login / Learn More prompt, the priority menu filters, the player search offers nobody for a
	// wrong name and opens a player's updates from its popup.
	public class AlertsTests
	{
		[AppFact]
		public void ViewAllAlerts_PremiumTakeLocked_PriorityFilter_PlayerSearch()
		{
			// A fresh temp data directory per test, so stored login or settings from another test
			// are not read here.
			using var p = Phone.Start(dataDir: Directory.CreateTempSubdirectory("jallatra-alerts").FullName);

			var s = p.Do("tap viewAllAlertsBtn");
			Assert.Contains("RecyclerView #alert_recyclerView (9 items)", s);
			Assert.Contains("Premium Take: fade the Gulls passing game #premium_title", s);
			Assert.DoesNotContain("Wind and snow push the Gulls", s);          // the take's analysis stays hidden

			s = p.Do("tap RG Premium Members");
			Assert.Contains("--- dialog: Premium", s);
			Assert.Contains("[Login] [cancel] [Learn More]", s);
			p.Do("tap cancel");

			// The Urgent priority leaves 2 of the 9 alerts.
			s = p.Do("tap Urgent");
			Assert.Contains("RecyclerView #alert_recyclerView (2 items)", s);

			// Typing alone does not search; the enter on the next line submits the query.
			p.Do("type search_src_text Zzyzx");
			s = p.Do("enter search_src_text");
			Assert.DoesNotContain("--- dialog", s);                               // a wrong name: no player to pick

			// Lower-case "okafor" still finds Jalen Okafor.
			p.Do("type search_src_text okafor");
			s = p.Do("enter search_src_text");
			Assert.Contains("[Jalen Okafor]", s);
			s = p.Do("tap Jalen Okafor");
			Assert.Contains("RecyclerView #alert_recyclerView (1 items)", s);
			Assert.Contains("Okafor cleared, no limitations #cardview_title", s);
			Assert.DoesNotContain("CRASH", s);
		}

		// The premium rule: a logged-in user with an incentives product reads the take in full.
		[AppFact]
		public void PremiumTake_OpensForAUserWithAProduct()
		{
			using var api = ApiServer.Start();
			// The product is granted in the server's state before the app starts and logs in, so
			// the login sees it.
			api.GrantProduct("demo", 500);
			using var p = Phone.Start(apiUrl: api.BaseUrl, dataDir: Directory.CreateTempSubdirectory("jallatra-alerts-paid").FullName);

			p.Do("tap viewAllAlertsBtn");
			p.Do("tap RG Premium Members");
			var s = p.Do("tap Login");
			Assert.Contains("#login_username", s);
			p.Do("type login_username demo");
			p.Do("type login_password demo123");
			p.Do("tap login_button");
			s = p.Do("swipe");                                                 // back on the alerts, which reload at the page they reached: pull to refresh
			Assert.Contains("Wind and snow push the Gulls toward a run-heavy plan", s);
			Assert.DoesNotContain("RG Premium Members", s);
		}
	}
}
