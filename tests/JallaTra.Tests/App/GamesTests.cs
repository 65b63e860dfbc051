using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// More -> Today's Lineups opens a game's detail on any sport's tab; home "View all games" lists today's games with their Vegas totals (LineupsActivity); the game deep link opens
	// the game detail: the away/home lineups with each player's salary on the chosen site;
	// projected ownership stays locked for a user without the product (the code's Login / Learn More prompt).
	public class GamesTests
	{
		[AppFact]
		public void GameDeepLink_ShowsLineupsAndSalariesPerSite_OwnershipStaysLocked()
		{
			var dir = Directory.CreateTempSubdirectory("jallatra-games").FullName;
			using var p = Phone.Start(apiUrl: null, dataDir: dir);

			p.Do("tap moreFragment");                                    // More -> Today's Lineups: a game on a later tab opens its detail
			p.Do("tap todays_lineups_button");
			p.Do("tap NBA");
			// BAY is a game on the NBA tab, not on the first tab.
			var s = p.Do("tap BAY");
			// The asterisk marks the selected tab, as "[ALL]*" does on the home feed.
			Assert.Contains("[SUM Lineup]*", s);
			Assert.Contains("Ike Nwosu #player_name_text_view", s);
			p.Do("back");
			// Back on home before picking NFL, so the home sport tabs are the ones tapped.
			p.Do("tap home");

			p.Do("tap NFL");                                             // home: the sport's games, "View all games"
			s = p.Do("tap viewAllLineupsBtn");
			Assert.Contains("=== LineupsActivity", s);
			Assert.Contains("RecyclerView #gamesRecycler (2 items)", s);
			Assert.Contains("44.50 #lineup_summary_over_under_value", s); // Vegas total of HCG v RMC
			p.Do("back");

			// The deep link goes straight to GameDetailActivity without passing through the lists.
			s = p.Do("link rglineups://games?sport_id=1&schedule_id=9001");
			Assert.Contains("=== GameDetailActivity", s);
			Assert.Contains("[RMC Lineup]*", s);                         // away team first
			Assert.Contains("Dex Morrow #player_name_text_view", s);
			Assert.Contains("$7.7K #salary_text_view", s);               // FanDuel salary

			s = p.Do("tap DraftKings");                                  // the site menu switches the salaries
			// The same player row now shows the DraftKings salary.
			Assert.Contains("$6.5K #salary_text_view", s);

			s = p.Do("tap premium_icon");                                // no product: ownership is locked
			Assert.Contains("Projected Ownership is a premium feature.", s);
			Assert.Contains("[Login] [cancel] [Learn More]", s);
			s = p.Do("tap cancel");
			Assert.DoesNotContain("--- dialog", s);
			// Cancel leaves the ownership column hidden as well as closing the prompt.
			Assert.DoesNotContain("#p_own_text_view", s);

			s = p.Do("tap FanDuel");                                     // back to the first site (the app keeps it)
			Assert.Contains("$7.7K #salary_text_view", s);
		}
	}
}
