/*
 * Classes shaped for a player profile response. ProfilePlayerObject wraps ProfileData, whose
 * results hold one player's ids, names, image, active value and hand, plus team and position
 * objects. ProfileTeam and ProfilePosition describe team and position records with ids, sport_id,
 * names and hashtags.
 */
namespace JallaTra.Core.Models
{
    public class ProfileTeam
    {
        public long id { get; set; }
        public string xml_id { get; set; }
        public long sport_id { get; set; }
        public string division { get; set; }
        public string subdivision { get; set; }
        public string name { get; set; }
        public string city { get; set; }
        public string mascot { get; set; }
        /// <summary>
        /// zip_code, time_zone and bye are typed object, so whatever JSON value arrives is kept
        /// untyped and must be type-checked before use.
        /// </summary>
        public object zip_code { get; set; }
        public string hashtag { get; set; }
        public string direction { get; set; }
        public object time_zone { get; set; }
        public string stadium { get; set; }
        public object bye { get; set; }
    }

    public class ProfilePosition
    {
        public long id { get; set; }
        public long sport_id { get; set; }
        public string name { get; set; }
        public string hashtag { get; set; }
        /// <summary>
        /// order and stat_group are object as well and need the same type checks.
        /// </summary>
        public object order { get; set; }
        public object stat_group { get; set; }
    }

    public class ProfileResults
    {
        public long id { get; set; }
        public string xml_id { get; set; }
        public long sport_id { get; set; }
        public long team_id { get; set; }
        public long position_id { get; set; }
        public long stats_id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        /// <summary>
        /// nickname and player_note are object. active is a long, not a bool, so read it as a
        /// number.
        /// </summary>
        public object nickname { get; set; }
        public string image { get; set; }
        public long active { get; set; }
        public string hand { get; set; }
        public Team team { get; set; }
        public Position position { get; set; }
        public string slug { get; set; }
        public string category { get; set; }
        public object player_note { get; set; }
    }

    public class ProfileData
    {
        public ProfileResults results { get; set; }
    }

    public class ProfilePlayerObject
    {
        public ProfileData data { get; set; }
    }
}
