/*
 * Fetches the show-ads settings from the hosting activity and the home page banner JSON, storing
 * each in this fragment's fields.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace JallaTra.Android.Classes.Fragments.HomePage
{
    public partial class HomeFragment
    {
        public async Task<ShowAdsObject> checkShowAds()
        {
            // Needs the fragment to be hosted by MainTabActivity; the cast throws otherwise.
            showAds = await ((MainTabActivity)this.Activity).checkShowAds();
            return showAds;
        }

        public async Task checkHomePageBanner()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var json = await client.GetStringAsync("http://json.sports-data.example/homePageBannerAndroid.json");
                    homePageBanner = JsonConvert.DeserializeObject<AdRoot>(json, DefaultSerializerSettings);
                }
            }
            catch (Exception)
            {
                homePageBanner = null;
            }
            // Runs after success or failure alike, so it must cope with homePageBanner being null.
            getHomePageBanner();
        }
    }
}
