using Android.StandIn;
using Android.Views;
using Android.Widget;
using JallaTra.Api;
using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// QuickBuild from More: the slates of the site (FanDuel), a slate's optimal lineup under the salary cap; the user
	// throws a player out, picks his replacement from the position's list, and the lineup is rebuilt around the locked pick.
	public class QuickBuildTests
	{
		[AppFact]
		public void QuickBuild_BuildsALineup_AndRebuildsAroundAReplacement()
		{
			var dir = Directory.CreateTempSubdirectory("jallatra-quickbuild").FullName;
			using var p = Phone.Start(apiUrl: null, dataDir: dir);

			p.Do("tap moreFragment");
			var s = p.Do("tap QuickBuild");
			Assert.Contains("Main (2 games) #slate_name", s);

			s = p.Do("tap Main (2 games)");
			Assert.Contains("=== LBActivity", s);
			Assert.Contains("ListView #android:list (9 items)", s);          // QB, RB, RB, WR, WR, WR, TE, FLEX, D
			// The optimal lineup spends the whole cap: 60000 minus the nine salaries is 0.
			Assert.Contains("$0 Remaining", s);                              // 60000 cap
			Assert.Contains("I Forge #name", s);

			s = p.Do("back");                                                 // the builder ignores back; Restart leaves
			Assert.Contains("=== LBActivity", s);

			p.Do("tap excludeButton");                                        // the last row's: the defense, I Forge, out
			s = p.Do("tap Select a player");
			Assert.Contains("ListView #android:list (2 items)", s);          // the two defenses
			// The add button is found through the view tree and clicked on the main looper, where
			// Android views are touched. The code takes the last ViewGroup holding both "H Gulls"
			// and an addButton, then clicks that group's first addButton.
			MainLooper.Invoke(() => Host.Top.Window.DecorView.Descendants().OfType<ViewGroup>()  // H Gulls' add button: locked
				.Last(row => row.Descendants().Any(v => v is TextView t && t.Text == "H Gulls") && row.Descendants().Any(v => v.Id == JallaTra.Android.Resource.Id.addButton))
				.Descendants().First(v => v.Id == JallaTra.Android.Resource.Id.addButton).PerformClick());
			s = p.Do("screen");                                               // the best lineup around the locked pick
			Assert.Contains("H Gulls #name", s);
			Assert.DoesNotContain("I Forge #name", s);
			Assert.Contains("123.5 FP", s);
		}

		// QuickBuild Lineup Pro (More) with NFL and NBA granted: the pool by points per $1000, its filters and search,
		// DraftKings and NBA pools, an unpaid sport's prompt, a player's page.
		[AppFact]
		public void QuickBuildLineupPro_ListsThePool_FiltersIt_AndOpensAPlayer()
		{
			var dir = Directory.CreateTempSubdirectory("jallatra-builder").FullName;
			using var api = ApiServer.Start();
			api.GrantProduct("demo", 501);
			api.GrantProduct("demo", 503);
			using var p = Phone.Start(apiUrl: api.BaseUrl, dataDir: dir);
			p.Do("tap moreFragment");
			p.Do("tap login_button");
			p.Do("type login_username demo");
			p.Do("type login_password demo123");
			p.Do("tap login_button");
			p.Do("tap moreFragment");
			var s = p.Do("tap quickbuild_lineup_pro");
			Assert.Contains("[NFL] #nflButton", s);
			Assert.DoesNotContain("#statGroupButton1", s);                   // MLB only
			// action_settings toggles between the pool list and the filter panel. Each filter
			// change below is made in the panel and read back after the next tap.
			s = p.Do("tap action_settings");
			Assert.Contains("ListView #android:list (18 items)", s);
			Assert.Matches("Cal Brennan(.|\n)*2.72 #Position1Value(.|\n)*Tobin Vale(.|\n)*Wes Kowalski", s);

			p.Do("tap action_settings");
			p.Do("tap Teams");
			p.Do("tap QB");
			// Positions toggle: QB alone lists 3. With QB off, RB and WR on and the RMC team off,
			// the list shows 8.
			Assert.Contains("(3 items)", p.Do("tap action_settings"));
			p.Do("tap action_settings");
			p.Do("tap QB");
			p.Do("tap RB");
			p.Do("tap WR");
			p.Do("tap RMC");                                                  // the RMC row: that team out
			s = p.Do("tap action_settings");
			Assert.Contains("(8 items)", s);
			Assert.DoesNotContain("Marco Reyes", s);
			p.Do("tap action_settings");
			// This is the seek bar's progress, not dollars; the cap it sets is seen only through
			// the list that follows.
			p.Do("seek maxSalarySeekBar 2000");
			s = p.Do("tap action_settings");
			Assert.Contains("(3 items)", s);                                 // RB/WR up to $6.2K
			Assert.Contains("Andre Pike", s);
			Assert.Contains("(1 items)", p.Do("type Search okafor"));
			// Typing nothing clears the search before the site changes.
			p.Do("type Search");

			s = p.Do("tap DraftKings");
			Assert.Contains("$7.8K #Salary", s);
			p.Do("tap action_settings");
			p.Do("tap NBA");
			s = p.Do("tap action_settings");
			Assert.Contains("ListView #android:list (4 items)", s);
			Assert.Contains("Ike Nwosu", s);
			p.Do("tap action_settings");
			// MLB is not among the granted products, so its tap only prompts.
			s = p.Do("tap MLB");
			Assert.Contains("This feature isn't available for your account.", s);
			p.Do("tap Cancel");
			p.Do("tap action_settings");
			s = p.Do("tap Ike Nwosu");
			// Only the URL's start is checked; what follows the dash is left open.
			Assert.Contains("WebView #web_view https://jallatra.example/players/ike-nwosu-", s);
		}
	}
}
