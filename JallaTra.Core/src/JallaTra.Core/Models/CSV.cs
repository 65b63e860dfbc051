/*
 * Nested holders under a CSVObject: it names a site and sport and holds a slate whose games are
 * given by schedule and team ids. Its build holds groups of positions, each pairing a position
 * name with a player and that player's import ids.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class CSVObject
    {
        public CSVSlate slate { get; set; }
        public bool isTeamless { get; set; }
        public string site { get; set; }
        public string sport { get; set; }
        public List<object> slatePositionIds { get; set; }
        /// <summary>
        /// A list of lists: each inner list is a separate group of position and player pairs.
        /// </summary>
        public List<List<CSVPosition>> build { get; set; }
    }

    public class CSVSlate
    {
        public List<CSVGame> games { get; set; }
        public string importId { get; set; }
        public string name { get; set; }
        public string type { get; set; }
    }

    public class CSVGame
    {
        public string scheduleId { get; set; }
        public string teamAwayId { get; set; }
        public string teamHomeId { get; set; }
    }

    public class CSVPosition
    {
        public string posName { get; set; }
        public CSVPlayer player { get; set; }
    }

    public class CSVPlayer
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string teamId { get; set; }
        public List<ImportId> importId { get; set; }
    }
}
