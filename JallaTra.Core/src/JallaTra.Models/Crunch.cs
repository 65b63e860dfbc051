using JallaTra.Core.Models;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    /// <summary>This block contains more detailed information</summary>
    public class CrunchTime
    {
        /// <summary>Link to Feed item with more details</summary>
        public string url { get; set; }

        /// <summary>Title of this feed item</summary>
        public string title { get; set; }

        /// <summary>Small description of this live show</summary>
        public string description { get; set; }

        /// <summary>If we should show the live tag to the user or not</summary>
        public string live { get; set; }

        /// <summary>This is the product id for the listen button</summary>
        public long? product_id { get; set; }
    }

    /// <summary>
    /// Only the url is read; any other keys in this block are dropped when deserializing.
    /// </summary>
    public class CourtReport
    {
        public string url { get; set; }
    }

    /// <summary>
    /// live is a string here too, so a test for "live" must compare text rather than read a bool.
    /// </summary>
    public class GrindersLive
    {
        public string live { get; set; }
        public string url { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string video_type { get; set; }
        public string produced { get; set; }
    }

    /// <summary>
    /// Each of the three blocks is null when its key is missing from the JSON.
    /// </summary>
    public class GrindersLiveFeed
    {
        public CrunchTime crunchTime { get; set; }

        public CourtReport courtReport { get; set; }

        public GrindersLive grindersLive { get; set; }
    }
}
