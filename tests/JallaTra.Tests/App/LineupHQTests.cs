using JallaTra.Api;
using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// the bottom "LineupHQ" item offers only the purchase pages (login first) without a LineupHQ product; a user with
	// a granted product (the test's own call) logs in, picks a sport and lets the optimizer fill the lineup within the cap,
	// then builds multiple lineups: the build rules' number of distinct lineups comes back from the optimizer.
	public class LineupHQTests
	{
		[AppFact]
		public void LineupHQ_NeedsAProduct_ThenTheOptimizerBuildsALineup()
		{
			var dir = Directory.CreateTempSubdirectory("jallatra-lhq").FullName;
			using var api = ApiServer.Start();
			api.GrantProduct("demo", 599);                                // LineupHQ FanDuel
			using var p = Phone.Start(apiUrl: api.BaseUrl, dataDir: dir);

			var s = p.Do("tap lhqFragment");
			Assert.Contains("[Buy Single Lineups] #lhqx_buy_button", s);  // logged out: no product, only the purchase pages
			Assert.Contains("[Buy Multiple Lineups] #lhqx_buy_multi_button", s);
			Assert.DoesNotContain("#lhqx_build_button", s);
			p.Do("tap lhqx_buy_button");
			s = p.Do("tap lhq_purchase_login_button");
			Assert.Contains("#login_username", s);
			p.Do("type login_username demo");
			p.Do("type login_password demo123");
			p.Do("tap login_button");

			// Reopening the item after login shows the build button for the granted product.
			s = p.Do("tap lhqFragment");
			Assert.Contains("[Build a Lineup] #lhqx_build_button", s);
			s = p.Do("tap lhqx_build_button");
			Assert.Contains("=== LHQActivity", s);
			s = p.Do("tap NFL");
			Assert.Contains("#optimize_button", s);

			s = p.Do("tap clear_button");                                // nothing locked yet: the optimizer says so
			Assert.Contains("toast: No Locked Players", s);

			s = p.Do("tap optimize_button");
			Assert.Contains("#enter_button", s);                          // every slot filled: the lineup can be entered
			Assert.DoesNotContain("see all", s);
			// The manager is read directly to check what the optimizer filled, beyond what the
			// screen shows.
			var lhq = JallaTra.Android.LHQManager.Manager;
			Assert.All(lhq.current_slots, slot => Assert.NotNull(slot.proj));
			// The filled lineup must not go over the salary cap.
			Assert.True(lhq.salaryRemaining >= 0);
			// Rounded to one decimal, so the floating-point sum compares exactly.
			Assert.Equal(124.3, Math.Round(lhq.current_slots.Sum(slot => slot.proj.getProjection(2)), 1)); // the slate's best lineup under the cap

			// Two backs leave the single-lineup builder for the LineupHQ item.
			p.Do("back");
			p.Do("back");
			s = p.Do("tap lhqx_build_multi_button");
			s = p.Do("tap NFL");
			// 20 lineups until the build rules are saved.
			Assert.Contains("[BUILD 20 LINEUPS] #multiLineupBtn", s);
			p.Do("tap buildRulesBtn");
			p.Do("type num_lineups_edit 3");
			p.Do("type max_exposure_edit 50");                            // at most 2 of 3: the third lineup breaks the limits least
			s = p.Do("tap save_rules_button");
			Assert.Contains("[BUILD 3 LINEUPS] #multiLineupBtn", s);
			s = p.Do("tap multiLineupBtn");
			Assert.Contains("Lineup 3: ", s);
			Assert.DoesNotContain("Lineup 4: ", s);
			Assert.Equal(3, lhq.lineupList.Count);
			// Every lineup fills every slot.
			Assert.All(lhq.lineupList, lineup => Assert.Equal(lhq.slots.Count, lineup.Count));
			// Each lineup's player ids are sorted and joined, so player order does not matter; 3
			// distinct keys mean no lineup repeats.
			Assert.Equal(3, lhq.lineupList.Select(lineup => string.Join(",", lineup.Select(proj => proj.player.id).Order())).Distinct().Count());
		}
	}
}
