using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// a Firebase data message becomes a notification whose tap goes where the payload says (podcast -> the Podcasts tab,
	// article -> the article page); a repeated message (same _timestamp) is not shown twice; unplugging the headphones pauses
	// the podcast player.
	public class PushTests
	{
		/// <summary>The number the shade gives the notification with this text ("  2. RG Lineups: ...").</summary>
		static string Numbered(string shade, string text) => shade.Split('\n').First(l => l.Contains(text)).Trim().Split('.')[0];

		[AppFact]
		public void PushRoutes_RepeatIsDropped_UnplugPausesThePlayer()
		{
			var dir = Directory.CreateTempSubdirectory("jallatra-push").FullName;
			using var p = Phone.Start(apiUrl: null, dataDir: dir);

			// Each message needs its own _timestamp. They need not rise: 1003 comes before 1002
			// below.
			p.Do("push {\"message\":\"Read the NFL primer\",\"type\":\"article\",\"post_id\":\"5101\",\"_timestamp\":\"1001\"}");
			// This is the shade's number for the line with this text, e.g. "  2. RG Lineups: …"
			// gives "2". First throws if no line has the text.
			var s = p.Do("open " + Numbered(p.Do("notifications"), "RG Lineups: Read the NFL primer"));
			Assert.Contains("=== ArticleDetailActivity", s);
			p.Do("back");

			p.Do("push {\"message\":\"Lineups are in\",\"sport_id\":\"1\",\"schedule_id\":\"9001\",\"_timestamp\":\"1003\"}");   // a game, no team
			s = p.Do("open " + Numbered(p.Do("notifications"), "RG Lineups: Lineups are in"));
			Assert.Contains("=== GameDetailActivity", s);
			p.Do("back");

			p.Do("push {\"message\":\"New episode is up\",\"app_id\":\"podcast\",\"_timestamp\":\"1002\"}");
			s = p.Do("open " + Numbered(p.Do("notifications"), "RG Lineups: New episode is up"));
			Assert.Contains("[Podcasts]* #podcastFragment", s);
			p.Do("push {\"message\":\"New episode is up\",\"app_id\":\"podcast\",\"_timestamp\":\"1002\"}");   // delivered again
			// The opened notification is already out of the shade, so any line with this text
			// would be the repeat.
			Assert.DoesNotContain("New episode is up", p.Do("notifications"));

			p.Do("tap Cancel");
			s = p.Do("tap NBA Daily: pace and leverage");
			Assert.Contains("player: playing NBA Daily: pace and leverage", s);
			s = p.Do("unplug");
			Assert.Contains("player: paused NBA Daily: pace and leverage", s);
			s = p.Do("media MediaPlayPause");                              // the headset's play/pause button
			Assert.Contains("player: playing NBA Daily: pace and leverage", s);
			Assert.Contains("player: stopped NBA Daily: pace and leverage", p.Do("media MediaStop"));
			s = p.Do("media MediaPlay");                                   // Play after Stop plays
			Assert.Contains("player: playing NBA Daily: pace and leverage", s);
			// The screen after the whole media sequence must carry no CRASH marker.
			Assert.DoesNotContain("CRASH", s);
		}
	}
}
