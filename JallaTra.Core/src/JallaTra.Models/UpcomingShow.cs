/*
 * Describes one scheduled show by site, sport, premium and podcast markers, time and hosts, each a
 * plain string.
 */
namespace JallaTra.Core.Models
{
    /// <summary>Data model for a JallaTra UpcomingShow Item</summary>
    public class UpcomingShow
    {
        public string site { get; set; }
        public string sport { get; set; }
        public string premium { get; set; }
        public string podcast { get; set; }
        public string time { get; set; }
        public string hosts { get; set; }
    }
}
