using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
    // the home feed per sport (articles, alerts, core plays, audio, games) from the servers' stand-in; the core plays
    // stay locked without a product, and the code's upsell leads to login.
    public class HomeTests
    {
        [AppFact]
        public void HomeFeed_ShowsRowsPerSport_CorePlaysLockedBehindUpsell()
        {
            using var p = Phone.Start(dataDir: Directory.CreateTempSubdirectory("jallatra-home").FullName);

            // No action is needed: the ALL feed is already loaded at start.
            var s = p.Screen();
            Assert.Contains("[ALL]*", s);
            Assert.Contains("NBA Slate Breakdown: Breakers pace up #article_title", s);
            Assert.Contains("Okafor cleared, no limitations #cardview_title", s);
            Assert.Contains("Grinders Morning Show: NFL Sunday #title", s);
            // The ALL tab shows 2 games on the home feed.
            Assert.Contains("RecyclerView #lineupsRecyclerView (2 items)", s);

            s = p.Do("tap NFL");
            // Tapping a sport moves the asterisk to its tab.
            Assert.Contains("[NFL]*", s);
            Assert.DoesNotContain("NBA Slate Breakdown", s);          // the NFL tab reads the NFL feed only
            Assert.Contains("NFL Week Primer: Gulls stack in focus", s);

            s = p.Do("tap Unlock core plays with Premium");            // no product: the core play row is locked
            Assert.Contains("=== PremiumUpsellActivity", s);
        }
    }
}
