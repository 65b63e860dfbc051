using System.Text.RegularExpressions;
using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// More -> My Settings: the alerts API's topics with a check box each; checking one subscribes through the push
	// API and shows again when the screen reopens; a premium topic without a product gets the code's "isn't available".
	public class PushTopicsTests
	{
		/// <summary>
		/// Matches "[x]  #checkBox", any whitespace, then "&lt;title&gt; #title". An unchecked box
		/// or another title fails.
		/// </summary>
		static bool Checked(string screen, string title) => Regex.IsMatch(screen, @"\[x\]  #checkBox\s+" + Regex.Escape(title) + " #title");

		[AppFact]
		public void MySettings_SubscribeToATopic_PremiumTopicRefused_StateKept()
		{
			using var p = Phone.Start(dataDir: Directory.CreateTempSubdirectory("jallatra-push").FullName);

			p.Do("tap moreFragment");
			var s = p.Do("tap my_settings_button");
			Assert.Contains("[News Alerts]*", s);
			Assert.True(Checked(s, "NFL Urgent Alerts"));                    // a default topic, subscribed at start
			Assert.False(Checked(s, "NBA Urgent Alerts"));

			s = p.Do("tap NBA Urgent Alerts");
			Assert.True(Checked(s, "NBA Urgent Alerts"));

			s = p.Do("tap NFL Core Plays");
			Assert.Contains("This feature isn't available for your account.", s);
			s = p.Do("tap OK");
			// After OK, the refused premium topic stays unchecked.
			Assert.False(Checked(s, "NFL Core Plays"));

			p.Do("back");
			// Reopened, the screen still shows the topic subscribed above.
			s = p.Do("tap my_settings_button");
			Assert.True(Checked(s, "NBA Urgent Alerts"));

			s = p.Do("tap Location Alerts");
			Assert.Contains("New York #title", s);
			Assert.DoesNotContain("CRASH", s);
		}
	}
}
