using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// Job R: QuickBuild from More: the slates of the site (FanDuel), a slate's optimal lineup under the salary cap; the user
	// throws a player out, picks his replacement from the position's list, and the lineup is rebuilt around the locked pick.
	public class QuickBuildTests
	{
		[AppFact]
		public void QuickBuild_BuildsALineup_AndRebuildsAroundAReplacement()
		{
			var dir = Directory.CreateTempSubdirectory("j5-quickbuild").FullName;
			using var p = Phone.Start(apiUrl: null, dataDir: dir);

			p.Do("tap moreFragment");
			var s = p.Do("tap QuickBuild");
			Assert.Contains("Main (2 games) #slate_name", s);

			s = p.Do("tap Main (2 games)");
			Assert.Contains("=== LBActivity", s);
			Assert.Contains("ListView #android:list (9 items)", s);          // QB, RB, RB, WR, WR, WR, TE, FLEX, D
			Assert.Contains("$0 Remaining", s);                              // 60000 cap
			Assert.Contains("I Forge #name", s);

			s = p.Do("back");                                                 // the builder ignores back; Restart leaves
			Assert.Contains("=== LBActivity", s);

			p.Do("tap excludeButton");                                        // the last row's: the defense
			s = p.Do("tap Select a player");
			Assert.Contains("ListView #android:list (2 items)", s);          // the two defenses
			s = p.Do("tap addButton");                                        // the first: H Gulls, locked
			Assert.Contains("H Gulls #name", s);
			Assert.DoesNotContain("I Forge #name", s);
		}
	}
}
