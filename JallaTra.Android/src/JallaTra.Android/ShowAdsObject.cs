/*
 * JSON shape of the ad-flag file that checkShowAds reads: a single boolean.
 */
namespace JallaTra.Android
{
    public class ShowAdsObject
    {
        public bool showAds { get; set; }
    }
}
