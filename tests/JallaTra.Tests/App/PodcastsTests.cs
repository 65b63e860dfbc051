using JallaTra.Api;
using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// the Podcasts tab lists the episodes (podcasts.rss + the premium feed) and the upcoming live shows, asks once about
	// Grinders Live pushes, downloads and plays an episode (forward, pause), and a premium episode asks to log in.
	public class PodcastsTests
	{
		[AppFact]
		public void PodcastsTab_PlaysAnEpisode_PremiumEpisodeAsksToLogIn()
		{
			var dir = Directory.CreateTempSubdirectory("jallatra-podcasts").FullName;
			using var p = Phone.Start(apiUrl: null, dataDir: dir);

			var s = p.Do("tap podcastFragment");
			Assert.Contains("NBA Daily: pace and leverage #title", s);
			Assert.Contains("Premium: NBA Late Swap #title", s);
			Assert.Contains("Grinders Live #upcoming_podcast_title", s);
			// The first visit asks about Grinders Live pushes. "Sure" answers it, so the loop
			// below starts with no dialog.
			Assert.Contains("Would you like push notifications when Grinders Live Starts?", s);
			s = p.Do("tap Sure");
			Assert.DoesNotContain("--- dialog", s);
			for (int i = 0; i < 10; i++)                                 // another screen, then back: the episodes once, each time
			{
				// Tapping the premium episode's description, then Learn More, leaves the tab.
				p.Do("tap Subscribers-only late news show.");
				p.Do("tap Learn More");
				// 5 rows every time: a list appended to on each return would grow here.
				Assert.Contains("RecyclerView #recycler_view (5 items)", p.Do("back"));
			}

			s = p.Do("tap NBA Daily: pace and leverage");               // downloaded, then played
			Assert.Contains("player: playing NBA Daily: pace and leverage", s);
			// The episode is downloaded into rg_podcasts under the app data directory before it
			// plays.
			Assert.True(File.Exists(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "rg_podcasts", "6102.mp3")));
			p.Do("wait 5000");
			s = p.Do("tap header_live_podcast_btnForward");
			// After the wait and one forward skip, the position reads 0:15.
			Assert.Contains("0:15 #header_live_podcast_current_position", s);
			s = p.Do("tap header_live_podcast_btnPause");
			Assert.Contains("player: paused NBA Daily: pace and leverage", s);

			s = p.Do("tap Premium: NBA Late Swap");                    // no product: the code's premium prompt
			Assert.Contains("--- dialog: Premium", s);
			s = p.Do("tap Login");
			Assert.Contains("#login_username", s);
			Assert.DoesNotContain("CRASH", s);
		}

		// The premium rule: after logging in, a user who holds the episode's product plays it.
		[AppFact]
		public void PremiumEpisode_PlaysForAUserWithItsProduct()
		{
			using var api = ApiServer.Start();
			// 503 is the product of the premium episode.
			api.GrantProduct("demo", 503);
			using var p = Phone.Start(apiUrl: api.BaseUrl, dataDir: Directory.CreateTempSubdirectory("jallatra-podcasts-paid").FullName);

			p.Do("tap moreFragment");
			p.Do("tap login_button");
			p.Do("type login_username demo");
			p.Do("type login_password demo123");
			p.Do("tap login_button");
			p.Do("tap podcastFragment");
			// This data directory is new, so the push question appears again and is dismissed
			// here.
			p.Do("tap Cancel");
			var s = p.Do("tap Subscribers-only late news show.");          // its row: the player's title also names the episode tapped last
			Assert.DoesNotContain("--- dialog: Premium", s);
			Assert.Contains("player: playing Premium: NBA Late Swap", s);
		}
	}
}
