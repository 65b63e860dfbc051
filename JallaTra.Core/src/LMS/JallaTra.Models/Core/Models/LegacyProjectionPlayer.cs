/*
 * Plain data holder for a player's JSON fields. The projection class reads team_id, sport_id and
 * the name fields for hashtag and profile-slug lookups.
 */
#region

using Newtonsoft.Json;

#endregion


namespace JallaTra.Core.Models {
    public class LegacyProjectionPlayer : ModelObject, ILegacyProjectionPlayer {
        public long id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string team_id { get; set; }
        public string sport_id { get; set; }
        public string hand { get; set; }
        public string position { get; set; }
        public string xml_id { get; set; }
    }
}
