using JallaTra.Api;
using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// More -> Podcasts is the media-browser player; an episode played there goes through PodcastMediaService, whose
	// now-playing notification opens the older MainActivity with its action-bar tabs (alerts, podcasts, projections, games,
	// premium, chat, lineup builder, push topics, QuickBuild, login), each screen on the servers' stand-in.
	public class MainActivityTests
	{
		static string OpenFromNowPlaying(Phone p)
		{
			p.Do("tap moreFragment");
			var s = p.Do("tap podcast_page_button");
			Assert.Contains("NBA Daily: pace and leverage #item_title", s);
			p.Do("tap Cancel");
			s = p.Do("tap NBA Daily: pace and leverage");
			Assert.Contains("player: playing NBA Daily: pace and leverage", s);
			s = p.Do("tap iv_play_pause");
			Assert.Contains("player: paused NBA Daily: pace and leverage", s);
			s = p.Do("tap iv_play_pause");
			Assert.Contains("player: playing NBA Daily: pace and leverage", s);
			Assert.Contains("notifications: 1", s);
			s = p.Do("open 1");
			Assert.Contains("=== MainActivity · Alerts", s);
			return s;
		}

		[AppFact]
		public void NowPlayingNotification_OpensTheTabs_PremiumAsksToLogIn()
		{
			using var p = Phone.Start(dataDir: Directory.CreateTempSubdirectory("jallatra-tabs").FullName);
			var s = OpenFromNowPlaying(p);
			Assert.Contains("Okafor cleared, no limitations #title", s);
			s = p.Do("tap premium_layout");                             // a premium take: the code's premium prompt
			Assert.Contains("--- dialog: Premium", s);
			p.Do("tap cancel");

			s = p.Do("tap Podcasts");                                   // the tab's own player
			p.Do("tap Cancel");
			s = p.Do("tap NBA Daily: pace and leverage");
			Assert.Contains("@pause (tappable)", s);
			s = p.Do("tap Premium: NBA Late Swap");
			Assert.Contains("This feature requires login to access.", s);
			p.Do("tap Ok");

			s = p.Do("tap Lineups");                                    // a game opens its detail with both lineups
			s = p.Do("tap RMC");
			Assert.Contains("[RMC Lineup]*", s);
			Assert.Contains("Dex Morrow #player_name_text_view", s);

			s = p.Do("tap Settings");                                   // the push topics
			Assert.Contains("[ ] NHL Urgent Alerts", s);
			s = p.Do("tap NHL Urgent Alerts");
			Assert.Contains("[x] NHL Urgent Alerts", s);

			s = p.Do("tap Login");
			Assert.Contains("#login_username", s);

			s = p.Do("tap Premium");                                    // no user: the code's login prompt
			Assert.Contains("#login_username", s);
		}

		// The projections tab when the servers can't be reached: the loading dialog goes and the error is said.
		[AppFact]
		public void ProjectionsTab_ServerUnreachable_EndsTheLoadingWithAnError()
		{
			var api = ApiServer.Start();
			using var p = Phone.Start(apiUrl: api.BaseUrl, dataDir: Directory.CreateTempSubdirectory("jallatra-tabs-offline").FullName);
			p.Do("tap NBA");
			OpenFromNowPlaying(p);
			api.Dispose();
			var s = p.Do("tap Projections");
			Assert.DoesNotContain("Retrieving Player Projections", s);
			Assert.Contains("An error occurred. Please try again later.", s);
		}

		// The premium rule: a user holding the sport's product gets the premium hub's tools instead of the prompt.
		[AppFact]
		public void PremiumTab_UserWithTheSportsProduct_OpensATool()
		{
			using var api = ApiServer.Start();
			api.GrantProduct("demo", 501);
			using var p = Phone.Start(apiUrl: api.BaseUrl, dataDir: Directory.CreateTempSubdirectory("jallatra-premium").FullName);
			p.Do("tap moreFragment");
			p.Do("tap login_button");
			p.Do("type login_username demo");
			p.Do("type login_password demo123");
			p.Do("tap login_button");
			OpenFromNowPlaying(p);
			var s = p.Do("tap Premium");
			Assert.DoesNotContain("#login_username", s);
			s = p.Do("tap toolsListButton");
			s = p.Do("tap Consensus Value Rankings");
			Assert.Contains("Cal Brennan #cvr_name", s);
		}
	}
}
