/*
 * Same ad-flag fetch as MainActivity's checkShowAds: the JSON goes into showAds, which becomes
 * null on any exception, and that value is returned.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace JallaTra.Android
{
    public partial class MainTabActivity
    {
        public async Task<ShowAdsObject> checkShowAds()
        {
            try
            {
                using (var client = new HttpClient())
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
    }
}
