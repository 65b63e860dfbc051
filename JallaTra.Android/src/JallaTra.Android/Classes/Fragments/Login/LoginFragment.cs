/*
 * Drives both the sign-in and the account-creation screens from one fragment. The login layout is
 * the root, and a registration layout is inflated into that same root and hidden; buttons on each
 * swap which one is visible. Login posts the credentials and the device push token as JSON. On
 * success it stores the returned user in DataManager, writes the credentials to settings and
 * leaves the screen with a back press. Register checks the username and email locally, posts the
 * new account, and on success calls login with the same credentials. Every failure ends in an
 * alert dialog built on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using JallaTra.Android.Classes;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using JallaTra.Core.Networking.Generic;
using JallaTra.Core.Networking.Interfaces;
using JallaTra.Core.Push;

namespace JallaTra.Android.Classes.Fragments.Login
{
	/// <summary>
	/// Shape of an error response: a map of field names to messages, of which login and register
	/// show only the first value.
	/// </summary>
	public class ErrorObject
	{
		public Dictionary<string, string> errors { get; set; }
	}

	public class LoginFragment : AndroidX.Fragment.App.Fragment
	{
		#region Properties
		private MainTabActivity mActivity;
		private LinearLayout loginLayout { get; set; }
		private View registerView { get; set; }

		protected readonly ISettingsManager SettingsManager = new SettingsManager();

		/// <summary>
		/// Shared by every request and response in this class; property names are written in
		/// camelCase, so the lowercase anonymous and Payload members keep their form.
		/// </summary>
		private static Newtonsoft.Json.JsonSerializerSettings DefaultSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings()
		{
			ContractResolver = new CamelCasePropertyNamesContractResolver()
		};
		#endregion

		#region Fragment Lifecycle
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			return inflater.Inflate(Resource.Layout.fragment_login, container, false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			SetupRegisterView(view, savedInstanceState);

			// Toolbar setup is skipped when the host activity is not a MainTabActivity.
			mActivity = Activity as MainTabActivity;

			if (mActivity != null)
			{
				mActivity.SetSupportActionBar(view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar));
				mActivity.SupportActionBar.SetHomeButtonEnabled(false);
				mActivity.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
				mActivity.SupportActionBar.SetDisplayShowTitleEnabled(false);
			}

			// Opening this screen clears the in-memory user; PremiumParentFragment treats a null
			// user as signed out and routes to its login page.
			JallaTra.Core.Data.DataManager.Manager.thisUser = null;

			loginLayout = (LinearLayout)view.FindViewById(Resource.Id.login_layout);

			EditText username = (EditText)view.FindViewById(Resource.Id.login_username);
			EditText password = (EditText)view.FindViewById(Resource.Id.login_password);

			Button button = (Button)view.FindViewById(Resource.Id.login_button);
			// Field text is read at click time; the returned task is not awaited, so the outcome
			// reaches the user only through dialogs and the back press.
			button.Click += (sender, e) =>
			{
				EventLogger.Logger.logEvent("login_page_login_clicked");
				login(username.Text, password.Text);
			};

			Button registerButton = (Button)view.FindViewById(Resource.Id.login_register_button);
			// Shows the hidden registration layout in place of the login layout; the register
			// view's return button does the reverse.
			registerButton.Click += (sender, e) =>
				  {
					  EventLogger.Logger.logEvent("login_page_create_account_clicked");
					  registerView.SetVisibility(ViewStates.Visible);
					  loginLayout.SetVisibility(ViewStates.Gone);
			     };
		}

		public override void OnResume()
		{
			base.OnResume();
			EventLogger.Logger.setCurrentScreen(Activity, "LoginPage");
		}

		public void showTerms()
		{
			String url = "https://jallatra.example/static/terms";

			StartWebViewActivity(url);
		}

      public void StartWebViewActivity(string url)
      {
		   Intent intent = new Intent(Activity, typeof(WebViewActivity));
		   // The url rides along under the WebView Url extra key for WebViewActivity to load.
		   intent.SetFlags(ActivityFlags.NewTask);
		   intent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);
		   StartActivity(intent);
      }

		/// <summary>
		/// Hides the soft keyboard from whichever view holds focus; with no focused view there is
		/// no window token and nothing happens.
		/// </summary>
		private void hideKeyboard()
		{
			InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(global::Android.Content.Context.InputMethodService);
			View view = Activity.CurrentFocus;

			if (view != null)
			{
				imm.HideSoftInputFromWindow(view.WindowToken, 0);
			}
		}

		/// <summary>
		/// Returns true only when the body lacks the text "error" and parses as a user; every other
		/// path shows a dialog and returns false. Example: a body of
		/// {"errors":{"password":"Wrong"}} shows a dialog reading Wrong.
		/// </summary>
		public async Task<bool> login(string username, string password)
		{

			var url = "https://api-p.jallatra.example/auth-external?key=YOUR_API_KEY";

			// An anonymous object keeps the JSON to exactly username, password and pushToken.
			var dict = new { username = username, password = password, pushToken = PushManager.Manager.getDeviceToken() };
			var json = JsonConvert.SerializeObject(dict, DefaultSerializerSettings);

			using (var client = new HttpClient())
			{
				var httpContent = new StringContent(json, Encoding.UTF8, "application/json");

				try
				{
					var response = await client.PostAsync(url, httpContent);
					var result = await response.Content.ReadAsStringAsync();

					Console.WriteLine("result = " + result);

					// When the errors map is empty, the whole raw body becomes the dialog message.
					if (result.Contains("error"))
					{
						var errorObj = JsonConvert.DeserializeObject<ErrorObject>(result, DefaultSerializerSettings);
						var message = result;

						if (errorObj.errors.Values.Count > 0)
						{
							message = errorObj.errors.Values.ToList()[0];
						}

						this.ShowLoginErrorDialog(message);
						return false;

					}

					var userObj = JsonConvert.DeserializeObject<UserObject>(result, DefaultSerializerSettings);
					DataManager.Manager.thisUser = userObj;

					// Save the username and password in the data client
					this.SettingsManager.Write("USERNAME", username);
					this.SettingsManager.Write("PASSWORD", password);

					EventLogger.Logger.logEvent("login_page_login_success");
					// The crash reporter gets the id from the user object just stored, so its
					// reports are tied to this account.
					Crashlytics.Crashlytics.SetUserIdentifier(DataManager.Manager.thisUser.data.results.id.ToString());
					// Leaves the login screen by simulating back; skipped when the fragment no
					// longer has an activity.
					Activity?.OnBackPressed();

					return true;
				}
				catch (Exception e)
				{
					// Only a WebException that carries a response has a body to read for a server
					// message; any other exception shows its own text.
					var webException = e as System.Net.WebException;
					if (webException?.Response == null)
					{
						this.ShowLoginErrorDialog(e.Message);
						return false;
					}

					using (var reader = new System.IO.StreamReader(webException.Response.GetResponseStream()))
					{
						String responseText = reader.ReadToEnd();

						var errorObj = JsonConvert.DeserializeObject<ErrorObject>(responseText, DefaultSerializerSettings);
						var message = e.Message;

						if (errorObj.errors.Values.Count > 0)
						{
							message = errorObj.errors.Values.ToList()[0];
						}

						this.ShowLoginErrorDialog(message);
					}

					return false;
				}
			}
		}

		/// <summary>
		/// Builds the dialog on the UI thread through the host activity, and shows nothing once the
		/// fragment is detached. It also logs the login error event, which the register dialog does
		/// not.
		/// </summary>
		private void ShowLoginErrorDialog(string message)
		{

			EventLogger.Logger.logEvent("login_page_login_error");

			Activity?.RunOnUiThread(() =>
			{
				var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
				builder.SetTitle("Error")
				.SetMessage(message)
				.SetCancelable(true)
				.SetPositiveButton("Ok", delegate { });

				builder.Show();
			});
		}
		private void ShowRegisterErrorDialog(string message)
		{
			Activity?.RunOnUiThread(() =>
			{
				var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
				builder.SetTitle("Error")
				.SetMessage(message)
				.SetCancelable(true)
				.SetPositiveButton("Ok", delegate { });

				builder.Show();
			});
		}

		/// <summary>
		/// Requires the whole string to be ASCII letters, digits or underscores: "jo_1" passes,
		/// "jo-1" fails, and an empty string passes because the pattern uses *.
		/// </summary>
		private bool validateUsername(String login)
		{
			var hasSpecialChar = new Regex(@"^[a-zA-Z0-9_]*$");
			if (hasSpecialChar.IsMatch(login))
			{
				return true;
			}
			return false;
		}

		public bool IsValidEmail(string source)
		{
			return new System.ComponentModel.DataAnnotations.EmailAddressAttribute().IsValid(source);
		}

		/// <summary>
		/// Runs both local checks first, each stopping with its own dialog before any network call.
		/// It then posts the account wrapped with the app key, and on success chains into login.
		/// True means the account request succeeded; the login result is not passed on.
		/// </summary>
		public async Task<bool> register(String username_text, String email_text, String password_text, String password_repeat)
		{
			hideKeyboard();

			if (!validateUsername(username_text))
			{
				Activity.RunOnUiThread(() =>
				{
					var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
					builder.SetTitle("Error")
					.SetMessage("Username can only include letters, numbers, and underscores")
					.SetCancelable(true)
					.SetPositiveButton("Ok", delegate { });

					builder.Show();
				});
				return false;
			}

			if (!IsValidEmail(email_text))
			{
				Activity.RunOnUiThread(() =>
				{
					var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
					builder.SetTitle("Error")
					.SetMessage("Invalid email format. Please check it and try again.")
					.SetCancelable(true)
					.SetPositiveButton("Ok", delegate { });

					builder.Show();
				});
				return false;
			}

			var url = "https://api-p.jallatra.example/users";

			// The key comes from a string resource and travels in the body beside the payload.
			string final = global::Android.App.Application.Context.GetString (Resource.String.api_key);

			// The nested initializer on groups sets add on the object Payload already holds
			// instead of assigning a new one.
			Payload pay = new Payload()
			{
				username = username_text,
				email = email_text,
				password = password_text,
				password_repeat = password_repeat,
				groups = { add = "1" }
			};

         BigPayload bigP = new BigPayload(){ 
				payload = pay,
				key = final
			};

			var json = JsonConvert.SerializeObject(bigP, DefaultSerializerSettings);

			using (var client = new HttpClient())
			{
				var httpContent = new StringContent(json, Encoding.UTF8, "application/json");

				try
				{
					var response = await client.PostAsync(url, httpContent);
					var result = await response.Content.ReadAsStringAsync();

					Console.WriteLine("result = " + result);

					if (result.Contains("error"))
					{
						EventLogger.Logger.logEvent("login_page_register_error");
						var errorObj = JsonConvert.DeserializeObject<ErrorObject>(result, DefaultSerializerSettings);
						var message = result;

						if (errorObj.errors.Values.Count > 0)
						{
							message = errorObj.errors.Values.ToList()[0];
						}

						this.ShowRegisterErrorDialog(message);
						return false;
					}

					var userObj = JsonConvert.DeserializeObject<UserObject>(result, DefaultSerializerSettings);
					DataManager.Manager.thisUser = userObj;

					// Save the username and password in the data client
					this.SettingsManager.Write("USERNAME", username_text);
					this.SettingsManager.Write("PASSWORD", password_text);

					EventLogger.Logger.logEvent("login_page_register_success");
					// Login replaces thisUser with its own response and, on success, closes the
					// screen.
					await login(username_text, password_text);

					return true;
				}
				catch (Exception e)
				{
					var webException = e as System.Net.WebException;
					if (webException?.Response == null)
					{
						this.ShowRegisterErrorDialog(e.Message);
						return false;
					}

					using (var reader = new System.IO.StreamReader(webException.Response.GetResponseStream()))
					{
						var responseText = reader.ReadToEnd();

						var errorObj = JsonConvert.DeserializeObject<ErrorObject>(responseText, DefaultSerializerSettings);
						var message = e.Message;

						if (errorObj.errors.Values.Count > 0)
						{
							message = errorObj.errors.Values.ToList()[0];
						}

						this.ShowRegisterErrorDialog(message);
					}

					return false;
				}
			}
		}

		/// <summary>
		/// Runs from OnViewCreated, when the fragment's View is already the inflated login root.
		/// The register layout is appended to that root and starts hidden.
		/// </summary>
		private void SetupRegisterView(View view, Bundle savedInstanceState)
		{
			LayoutInflater inflater = this.GetLayoutInflater(savedInstanceState);
			registerView = inflater.Inflate(Resource.Layout.fragment_register, (ViewGroup)View, false);
			((ViewGroup)View).AddView(registerView);
			((ViewGroup)View.Parent).RequestLayout();

			Button button = (Button)registerView.FindViewById(Resource.Id.register_return_to_login);
			// loginLayout is assigned after this method returns, which works because it is read
			// only when the button is clicked.
			button.Click += (sender, e) =>
				   {
					   registerView.SetVisibility(ViewStates.Gone);
					   loginLayout.SetVisibility(ViewStates.Visible);
			     };

			Button registerButton = (Button)registerView.FindViewById(Resource.Id.register_button);

			EditText username = (EditText)registerView.FindViewById(Resource.Id.register_username);
			EditText password = (EditText)registerView.FindViewById(Resource.Id.register_password);
			EditText email = (EditText)registerView.FindViewById(Resource.Id.register_email);
			EditText repeat = (EditText)registerView.FindViewById(Resource.Id.register_repeat);

			registerButton.Click += (sender, e) =>
			{
				EventLogger.Logger.logEvent("login_page_register_clicked");
				// Arguments follow register's order (username, email, password, repeat), not the
				// order in which the fields were found.
				register(username.Text, email.Text, password.Text, repeat.Text);
			};

			Button moreinfo = (Button)registerView.FindViewById(Resource.Id.register_moreinfo);
			moreinfo.Click += (sender, e) =>
			{
				showTerms();
			};

			registerView.SetVisibility(ViewStates.Gone);
		}
		#endregion
	}
}
