/*
 * Data classes for a saved slate setup. They hold nullable lists of excluded, locked and liked
 * players, per-player exposure bounds, and numeric settings for lineups, exposure, variability and
 * randomness. They also hold quick stack choices and several boolean rules. PlayerData carries
 * only an id and a last name.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models {
    public class SlateDataSaveObject {
        public List<PlayerData>? excluded { get; set; }
        public List<PlayerData>? locked { get; set; }
        public List<PlayerData>? likedPlayers { get; set; }
        public List<PlayerExposure>? playerExposures { get; set; }
        public int num_lineups { get; set; }
        public int max_exposure { get; set; }
        public int variability { get; set; }
        public int randomness { get; set; }
        public Dictionary<string, NFLQuickStackObject>? nflQuickStacks { get; set; }
        public List<QuickStack>? quickStacks { get; set; }
        public bool group_captain { get; set; }
        public bool no_offense_vs_defense { get; set; }
        public bool exclude_low { get; set; }
        public bool no_team_with_captain { get; set; }
        public long players_per_team { get; set; }
    }

    public class PlayerData {
        public string? id { get; set; }
        public string? lastname { get; set; }
    }

    /// <summary>
    /// minLiked and maxLiked are plain ints tied to one PlayerData, so a missing value deserializes
    /// as 0.
    /// </summary>
    public class PlayerExposure {
        public PlayerData? player { get; set; }
        public int minLiked { get; set; }
        public int maxLiked { get; set; }
    }
    
}
