using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
    // the launcher opens MainTabActivity; its start logs the saved user in again, keeps the news topic ("marketing")
    // subscribed on the push device and subscribes the location topic of the phone's state; Premium offers that state's deal.
    public class StartTests
    {
        [AppFact]
        public void LauncherOpensMainScreen_ASecondStartLogsInAndSubscribesNewsAndLocation()
        {
            var dir = Directory.CreateTempSubdirectory("jallatra-start").FullName;
            // The first phone is disposed before the second starts, so the second sees the folder
            // as the first left it.
            using (var first = Phone.Start(dataDir: dir))
            {
                var screen = first.Screen();
                Assert.Contains("=== MainTabActivity", screen);
                Assert.Contains("#bottom_navigation", screen);
                Assert.Contains("#sport_tabs", screen);
                first.Do("tap moreFragment");
                first.Do("tap login_button");
                first.Do("type login_username demo");
                first.Do("type login_password demo123");
                first.Do("tap login_button");
                // Sets the phone's state to New Jersey, whose topic and stored STATE are checked
                // below as "nj".
                first.Do("location 40.22 -74.76 New Jersey");
            }

            using var again = Phone.Start(dataDir: dir);                   // the same data folder: the app's saved settings
            Assert.Equal("demo", JallaTra.Core.Data.DataManager.Manager.thisUser?.data.results.username);
            Assert.Contains("Logout (tappable) #login_button", again.Do("tap moreFragment"));
            var settings = File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "shared_prefs"), "*rg_lineups_preferences*").Single());
            Assert.Contains("\"com.jallatra.settingsmanager.marketing\":\"true\"", settings);   // the push API knew the saved device
            Assert.Contains("\"com.jallatra.settingsmanager.STATE\":\"\\u0022nj\\u0022\"", settings);
            Assert.Contains("alerts-rg-location-nj", File.ReadAllText(Path.Combine(dir, "api-state.json")));

            Assert.Contains("Free month of Premium", again.Do("tap premium_button"));   // the state's offer, with the user's id
            // The partner link carries the logged-in user's id, 4101 here.
            Assert.Contains("WebView #web_view https://partners.example/partners/draftkings-mobile?source=jallatra&user_id=4101", again.Do("tap element_logo_image"));
        }
    }
}
