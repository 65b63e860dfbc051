/*
 * Attribute lookups for players, teams and games, each keyed by string in LHQAttributesRoot.
 * Player attributes hold string ownership values, overall and per slate, with smash_pct, team,
 * hand, archetype and batting order. Team attributes hold loosely typed vegas values, a team total
 * and the opposing pitcher.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JallaTra.Core.Models {
    public class LHQPlayerAttributes : ModelObject {
        public Dictionary<string, string>? ownership { get; set; }
        /// <summary>
        /// This is two levels deep, an outer string key and then an inner string key to a string
        /// value, so numbers need parsing.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>>? slate_ownership { get; set; }
        public string stat_group { get; set; }
        public string xml_id { get; set; }
        public Dictionary<string, string>? smash_pct { get; set; }
        public string team { get; set; }
        public string hand { get; set; }
        public string archetype { get; set; }
        public ProjectionBattingOrder batting_order { get; set; }
    }

    public class LHQTeamAttributes : ModelObject {
        public Dictionary<string, object>? vegas { get; set; }
        public double team_total { get; set; }
        public ProjectionOppPitcher pitcher { get; set; }
    }

    public class LHQGameAttributes : ModelObject {
        public Weather weather { get; set; }
    }

    public class LHQAttributesRoot : ModelObject {
        public Dictionary<string, LHQPlayerAttributes>? players { get; set; }
        public Dictionary<string, LHQTeamAttributes>? teams { get; set; }
        public Dictionary<string, LHQGameAttributes>? games { get; set; }
    }
}
