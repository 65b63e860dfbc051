using System.Text.RegularExpressions;
using JallaTra.Api;
using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// a premium user (the test's own grant) opens NBA projections from the Tools hub. On a site without an NBA
	// slate (Yahoo) the screen says there is nothing to show; on FanDuel it lists the players, sortable by a stat. An expert
	// source (The BLITZ, its product granted) gives each NFL player its own points: ids are not read as points, none is skipped; the default source brings back its own.
	public class ProjectionsTests
	{
		static string Points(string screen, string player) =>
			Regex.Match(screen, Regex.Escape(player) + @" #player_name(.|\n)*?Proj\. Pts\n([\d.]+) #stat_info").Groups[2].Value;

		[AppFact]
		public void NbaProjections_WarnOnASiteWithoutSalaries_ThenListAndSortOnFanDuel()
		{
			var dir = Directory.CreateTempSubdirectory("jallatra-proj").FullName;
			using var api = ApiServer.Start();
			api.GrantProduct("demo", 500);
			api.GrantProduct("demo", 380);                            // The BLITZ
			using var p = Phone.Start(apiUrl: api.BaseUrl, dataDir: dir);
			p.Do("tap moreFragment");
			p.Do("tap login_button");
			p.Do("type login_username demo");
			p.Do("type login_password demo123");
			p.Do("tap login_button");
			Assert.Equal("23.4", Points(p.Do("tap projection_stats_button"), "Cal Brennan"));
			p.Do("tap source_icon");
			p.Do("tap The BLITZ ($)");
			var s = p.Do("tap OK");
			Assert.Contains("(18 items)", s);
			Assert.Equal("24.3", Points(s, "Cal Brennan"));             // The BLITZ's own points
			Assert.DoesNotContain("125.38", s);                       // Tobin Vale's id 1003 / $8.0K
			p.Do("tap source_icon");
			p.Do("tap JallaTra");
			Assert.Equal("23.4", Points(p.Do("tap OK"), "Cal Brennan"));   // back to the default source's points
			p.Do("back");
			p.Do("tap toolsFragment");

			p.Do("tap NBA");
			p.Do("tap Yahoo");                                        // site menu: Yahoo has no NBA salaries
			s = p.Do("tap Projections");
			Assert.Contains("No projections available currently for NBA", s);
			p.Do("tap OK");
			p.Do("back");

			p.Do("tap NBA");
			p.Do("tap FanDuel");
			s = p.Do("tap Projections");
			Assert.Contains("Theo Marchetti #player_name", s);
			Assert.Contains("Proj. Pts", s);

			s = p.Do("tap Floor");                                    // sort by a stat: each player's own floor
			Assert.Contains("Floor #stat_label", s);
			Assert.True(s.IndexOf("Ike Nwosu") < s.IndexOf("Theo Marchetti"));
			s = p.Do("tap Proj. Pts");
			Assert.True(s.IndexOf("Theo Marchetti") < s.IndexOf("Ike Nwosu"));

			p.Do("tap settings_icon");
			p.Do("tap nbaButton");                                    // the filter's sport keeps the other settings: the saved login
			Assert.Contains("USERNAME", File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "shared_prefs"), "*rg_lineups_preferences*").Single()));
		}
	}
}
