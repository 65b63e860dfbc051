/*
 * Sport data from login: identity, season dates as strings, a nested season range and a list of
 * positions for the sport.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class Season
    {
        /// <summary>
        /// Start and end are kept as raw strings, not parsed into dates.
        /// </summary>
        public string start { get; set; }
        public string end { get; set; }
    }

    public class Position
    {
        public long id { get; set; }
        /// <summary>
        /// sport_id is a string here, while id is numeric.
        /// </summary>
        public string sport_id { get; set; }
        public string name { get; set; }
        public string hashtag { get; set; }
    }

    public class LoginSport
    {
        public long id { get; set; }
        public string name { get; set; }
        public string hashtag { get; set; }
        public string preseason_start { get; set; }
        public string season_start { get; set; }
        public string season_end { get; set; }
        public string slug { get; set; }
        public string slug_legacy { get; set; }
        public Season season { get; set; }
        public List<Position> positions { get; set; }
    }
}
