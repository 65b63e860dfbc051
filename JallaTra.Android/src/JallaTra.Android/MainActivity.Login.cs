/*
 * Network calls of the main activity. checkShowAds reads the ad flag JSON into the shared showAds
 * field. login posts the credentials and, on success, stores the returned user in
 * DataManager.Manager.thisUser. Both catch every exception instead of throwing.
 */
using System;
using System.Threading.Tasks;
using JallaTra.Core.Models;
using JallaTra.Core.Push;
using Newtonsoft.Json;

namespace JallaTra.Android
{
    public partial class MainActivity
    {
        /// <summary>
        /// Any failure, such as no network, a non-success status (GetStringAsync throws on one) or
        /// unreadable JSON, leaves showAds null; the method returns whatever it stored.
        /// </summary>
        public async Task<ShowAdsObject> checkShowAds()
        {
            try
            {
                using (var client = new System.Net.Http.HttpClient())
                {
                    var json = await client.GetStringAsync("http://json.sports-data.example/showAdsAndroid.json");
                    showAds = JsonConvert.DeserializeObject<ShowAdsObject>(json, DefaultSerializerSettings);
                }
            }
            catch (Exception)
            {
                showAds = null;
            }
            return showAds;
        }

        public async Task<bool> login(String username, String password)
        {
            String provider = BaseContext.GetString(Resource.String.provider);
            // The body carries the credentials, the provider name from the app's string resources
            // and the push device token.
            var request = new { username, password, provider, deviceToken = PushManager.Manager.getDeviceToken() };
            var c = JsonConvert.SerializeObject(request, DefaultSerializerSettings);

            using (var client = new System.Net.Http.HttpClient())
            {
                var content = new System.Net.Http.StringContent(c, System.Text.Encoding.UTF8, "application/json");
                try
                {
                    var r = await client.PostAsync("https://api.example/auth-external", content);
                    var result = await r.Content.ReadAsStringAsync();
                    // Success is judged by the body text alone: any reply containing "error"
                    // (case-sensitive) fails, whatever its status code, since PostAsync does not
                    // throw on error statuses.
                    if (result.Contains("error"))
                    {
                        return false;
                    }
                    // The user is replaced only here; failures leave the previous thisUser in
                    // place.
                    DataManager.Manager.thisUser = JsonConvert.DeserializeObject<UserObject>(result, DefaultSerializerSettings);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
