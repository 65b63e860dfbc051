/*
 * Holds one advertisement entry from the ad JSON: its image, where a tap leads, whether it is an
 * interstitial, and the date windows and premium or account-creation flags attached to it.
 */
namespace JallaTra.Android
{
    public class AdBanner
    {
        public string ad_image_url { get; set; }
        public string destination { get; set; }
        public string url { get; set; }
        public string post_id { get; set; }
        public bool is_interstitial { get; set; }
        public long interstitial_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public bool has_premium { get; set; }
        public bool does_not_have_premium { get; set; }
        public bool account_creation { get; set; }
        public string account_creation_start { get; set; }
        public string account_creation_end { get; set; }
    }
}
