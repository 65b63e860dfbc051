using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
    public class StartTests
    {
        [AppFact]
        public void LauncherOpensMainScreenWithBottomNavigationAndHome()
        {
            using var phone = Phone.Start(dataDir: Path.Combine(Path.GetTempPath(), "jallatra-start-" + Guid.NewGuid().ToString("N")));

            var screen = phone.Screen();

            Assert.Contains("=== MainTabActivity", screen);
            Assert.Contains("#bottom_navigation", screen);
            Assert.Contains("#sport_tabs", screen);
            Assert.DoesNotContain("CRASH", screen);
        }
    }
}
