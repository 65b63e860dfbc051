using JallaTra.Api;
using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// Job H: the bottom "Tools" item is gated; a user with a granted product (the test's own call) logs in at the gate
	// and gets the Premium Tools hub (a tab per sport, the tool rows), whose first row opens the consensus value rankings.
	public class ToolsTests
	{
		[AppFact]
		public void ToolsTab_GatesUntilLogin_ThenShowsTheToolsHubForAPremiumUser()
		{
			var dir = Directory.CreateTempSubdirectory("j3-tools").FullName;
			using var api = ApiServer.Start();
			api.GrantProduct("demo", 500);
			using var p = Phone.Start(apiUrl: api.BaseUrl, dataDir: dir);

			var s = p.Do("tap toolsFragment");
			Assert.Contains("#login_username", s);                     // logged out: the gate sends the user to login

			p.Do("type login_username demo");
			p.Do("type login_password wrong");
			s = p.Do("tap login_button");
			Assert.Contains("The username or password you entered is incorrect.", s);
			p.Do("tap Ok");

			p.Do("type login_password demo123");
			s = p.Do("tap login_button");
			Assert.Contains("#premium_tabs", s);                       // back on Tools, now with access
			Assert.Contains("Projected Ownership", s);

			s = p.Do("tap Consensus Value Rankings");                  // a tool row opens the consensus value rankings
			Assert.Contains("QB #cvr_header_position", s);
			Assert.Contains("Cal Brennan #cvr_name", s);
		}
	}
}
