using JallaTra.Api;
using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// the bottom "Tools" item is gated by the premium sales page; a user with a granted product (the test's own call)
	// logs in and gets the Premium Tools hub (a tab per sport, the tool rows), staying logged in; its first row
	// opens the consensus value rankings, the slate's players once each.
	public class ToolsTests
	{
		[AppFact]
		public void ToolsTab_GatesUntilLogin_ThenShowsTheToolsHubForAPremiumUser()
		{
			var dir = Directory.CreateTempSubdirectory("jallatra-tools").FullName;
			using var api = ApiServer.Start();
			// The product is granted before the phone starts, so the login answer carries it.
			api.GrantProduct("demo", 500);
			using var p = Phone.Start(apiUrl: api.BaseUrl, dataDir: dir);

			var s = p.Do("tap toolsFragment");
			Assert.Contains("#login_upsell_price", s);                 // logged out: the gate shows the sales page
			// Back leaves the sales page before logging in from More.
			p.Do("back");
			p.Do("tap moreFragment");
			p.Do("tap login_button");
			p.Do("type login_username demo");
			p.Do("type login_password demo123");
			p.Do("tap login_button");
			s = p.Do("tap toolsFragment");
			Assert.Contains("#premium_tabs", s);                       // Tools, now with access
			Assert.Contains("Projected Ownership", s);
			Assert.Contains("Logout", p.Do("tap moreFragment"));       // the hub kept the user logged in
			p.Do("tap toolsFragment");

			s = p.Do("tap Consensus Value Rankings");                  // a tool row opens the consensus value rankings
			Assert.Contains("QB #cvr_header_position", s);
			Assert.Contains("Cal Brennan #cvr_name", s);
			Assert.Contains("(18 items)", s);                          // the slate's 18 players, each once
			// Split gives one more part than there are markers: 18 markers make 19 parts. With 18
			// rows, this means no player shows twice.
			Assert.Equal(18, s.Split("#cvr_name").Length - 1);
		}
	}
}
