/*
 * Static helpers used by the Android screens: a connectivity check, a one-button alert, and
 * dp-to-pixel and color-resource conversion. A login call posts JSON credentials and, on success,
 * stores the returned user in the shared manager and the credentials in preferences. Another
 * helper navigates to a web view screen. The login serializes with the camel-case settings defined
 * here, so property names go out as lowercase-first JSON keys.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Navigation;
using Newtonsoft.Json;
using JallaTra.Android;
using static JallaTra.Android.DataManager;
using JallaTra.Core.Models;
using Xamarin.Essentials;
using static Android.OS.Build;
using Console = System.Console;
using Exception = System.Exception;

namespace SharedQB
{
    public static class Utils
    {
        public static bool IsNetworkOnline(Context context)
        {
            var connectivityManager = context.GetSystemService(Android.Content.Context.ConnectivityService) as Android.Net.ConnectivityManager;
            if (connectivityManager == null)
            {
                return false;
            }
            // From API 23 the active network's capabilities are checked, and only cellular or
            // Wi-Fi transport counts as online. Any other transport, or no active network, falls
            // through to false. Older versions rely on ActiveNetworkInfo instead.
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M)
            {
                var network = connectivityManager.ActiveNetwork;
                var capabilities = connectivityManager.GetNetworkCapabilities(network);

                if (capabilities != null && (capabilities.HasTransport(Android.Net.TransportType.Cellular) ||
                                             capabilities.HasTransport(Android.Net.TransportType.Wifi)))
                {
                    return true;
                }
            }
            else
            {
                return connectivityManager.ActiveNetworkInfo != null && connectivityManager.ActiveNetworkInfo.IsConnected;
            }

            return false;
        }

        public static void MakeAlert(Context context, string title, string message)
        {
            AlertDialog alertDialog = null;
            var alert = new AlertDialog.Builder(context);

            alert.SetTitle(title);
            alert.SetMessage(message);
            // The lambda reads alertDialog only when the button is tapped, and by then Show has
            // assigned it.
            alert.SetNeutralButton("Ok", (senderAlert, args) => { alertDialog.Dismiss(); });

            alertDialog = alert.Show();
        }
        
        public static async Task<bool> Login(string username, string password)
        {
            var apiUrl = "https://api-p.fantasyservice.example/auth-external?key=YOUR_API_KEY";

            var postBody = new
            {
                username = username,
                password = password,
            };

            var j = JsonConvert.SerializeObject(postBody, DefaultSerializerSettings);
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                try
                { 
                    var stringContent = new StringContent(j, Encoding.UTF8, "application/json");

                    var r = await httpClient.PostAsync(apiUrl, stringContent);

                    var result = await r.Content.ReadAsStringAsync();
                    Console.WriteLine("result length = " + result.Length);
                    // Any response body containing the substring "error" is treated as a failed
                    // login.
                    if (result.Contains("error")) return false;
                
                    // On success the body is read as a UserObject with camel-case names and
                    // becomes the current user before the credentials are saved. Any exception
                    // from the request or the parsing makes the method return false.
                    var newUser = JsonConvert.DeserializeObject<UserObject>(result, DefaultSerializerSettings);
                   
                    Manager.thisUser = newUser;
                    Preferences.Set("USERNAME", username);
                    Preferences.Set("PASSWORD", password);

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings()
        { ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver() };
        
        public static float ConvertDpToPx(Android.Content.Context context, float dp)
        {
            // If Resources or DisplayMetrics is null, the product is null and 0 is returned.
            // Otherwise 8 dp at density 2.0 gives 16 px.
            return dp * context.Resources?.DisplayMetrics?.Density ?? 0;
        }

        public static Color GetColor(int id)
        {
            var color = ContextCompat.GetColor(Android.App.Application.Context, id);
            // The packed ARGB int from the resource is split into its components and rebuilt as a
            // Color struct.
            return new Color(Color.GetRedComponent(color), Color.GetGreenComponent(color), Color.GetBlueComponent(color), Color.GetAlphaComponent(color));
        }

        public static void StartWebViewFragment(Android.App.Activity activity, string url)
        {
            // The lookup goes through the activity's nav host, so the activity must contain the
            // nav_host_fragment view.
            var navController = Navigation.FindNavController(activity, Resource.Id.nav_host_fragment);
            Bundle bundle = new Bundle();
            bundle.PutString("URL_KEY", url);
            navController.Navigate(Resource.Id.fragment_web_view, bundle);
        }
    }
}
