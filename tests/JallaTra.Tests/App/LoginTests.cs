using JallaTra.Device;
using Xunit;

namespace JallaTra.Tests.App
{
	// More -> Login/Logout: a wrong password gets the code's error dialog; the stored user logs in (kept in DataManager
	// and in settings) and reopening the screen logs out; an invalid registration gets its error, a valid one logs the new user in.
	public class LoginTests
	{
		/// <summary>
		/// Null when nobody is logged in.
		/// </summary>
		static string User() => JallaTra.Core.Data.DataManager.Manager.thisUser?.data.results.username;

		[AppFact]
		public void MoreLogin_WrongPassword_ThenLogsInAndOut_AndRegisters()
		{
			using var p = Phone.Start(dataDir: Directory.CreateTempSubdirectory("jallatra-login").FullName);

			p.Do("tap moreFragment");
			var s = p.Do("tap login_button");
			Assert.Contains("#login_username", s);

			p.Do("type login_username demo");
			p.Do("type login_password wrong");
			s = p.Do("tap login_button");
			Assert.Contains("The username or password you entered is incorrect.", s);
			// Only the password is retyped: the username stays in its field after the dialog.
			p.Do("tap Ok");

			p.Do("type login_password demo123");
			s = p.Do("tap login_button");
			Assert.DoesNotContain("#login_username", s);                       // back where the user came from
			Assert.Equal("demo", User());

			p.Do("tap login_button");                                          // More's Login/Logout again
			Assert.Null(User());

			p.Do("tap login_register_button");
			// The space and the "!" break the letters, numbers and underscores rule.
			p.Do("type register_username bad name!");
			p.Do("type register_email bad@example.com");
			s = p.Do("tap register_button");
			Assert.Contains("Username can only include letters, numbers, and underscores", s);
			p.Do("tap Ok");
			// "demo" is the stored user, so the server refuses the name.
			p.Do("type register_username demo");
			p.Do("type register_email demo2@example.com");
			p.Do("type register_password pass12");
			p.Do("type register_repeat pass12");
			s = p.Do("tap register_button");                                   // a name the server has: its message
			Assert.Contains("already been taken", s);
			p.Do("tap Ok");
			p.Do("type register_username new_grinder");
			p.Do("type register_email new@example.com");
			p.Do("type register_password pass12");
			p.Do("type register_repeat pass12");
			s = p.Do("tap register_button");                                   // the server accepts it: the new user is logged in
			Assert.Equal("new_grinder", User());
			Assert.DoesNotContain("#login_username", s);
			// The screen is read again to check that the login that follows registration did not
			// crash.
			Assert.DoesNotContain("CRASH", p.Screen());
		}
	}
}
