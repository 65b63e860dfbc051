using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// Job L: More -> Login/Logout: a wrong password and an invalid registration get the code's error dialogs; the stored
	// user logs in (kept in DataManager and in settings) and reopening the screen logs out.
	public class LoginTests
	{
		static string User() => JallaTra.Core.Data.DataManager.Manager.thisUser?.data.results.username;

		[AppFact]
		public void MoreLogin_WrongPassword_InvalidRegistration_ThenLogsInAndOut()
		{
			using var p = Phone.Start(dataDir: Directory.CreateTempSubdirectory("j1-login").FullName);

			p.Do("tap moreFragment");
			var s = p.Do("tap login_button");
			Assert.Contains("#login_username", s);

			p.Do("type login_username demo");
			p.Do("type login_password wrong");
			s = p.Do("tap login_button");
			Assert.Contains("The username or password you entered is incorrect.", s);
			p.Do("tap Ok");

			p.Do("tap login_register_button");
			p.Do("type register_username bad name!");
			p.Do("type register_email bad@example.com");
			s = p.Do("tap register_button");
			Assert.Contains("Username can only include letters, numbers, and underscores", s);
			p.Do("tap Ok");
			p.Do("tap register_return_to_login");

			p.Do("type login_password demo123");
			s = p.Do("tap login_button");
			Assert.DoesNotContain("#login_username", s);                       // back where the user came from
			Assert.Equal("demo", User());

			p.Do("tap login_button");                                          // More's Login/Logout again
			Assert.Null(User());
			Assert.DoesNotContain("CRASH", p.Screen());
		}
	}
}
