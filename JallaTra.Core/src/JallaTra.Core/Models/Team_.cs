/*
 * A team with identity fields and a lineup list. Assigning the lineup also builds a copy sorted by
 * batting order. The pitcher is the entry that has no order. Readiness and confirmation are
 * derived from the current list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class Team<TLineupPlayer> : ModelObject, ITeam
        where TLineupPlayer : ILineupPlayer
    {
        private IList<ILineupPlayer> _LineupPlayers;

        public string Name { get; set; }
        public string Hashtag { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string Mascot { get; set; }
        public long SportId { get; set; }
        public IList<ILineupPlayer> LineupPlayers
        {
            get
            {
                return _LineupPlayers;
            }
            set
            {
                // The sorted copy is rebuilt only when a different list instance is assigned;
                // adding to or removing from the current list in place leaves OrderedLineupPlayers
                // stale.
                if (!object.ReferenceEquals(value, _LineupPlayers))
                {
                    _LineupPlayers = value;
                    // Entries with a null Order are left out; for example, orders 3, 1 and null
                    // give the sorted list [1, 3].
                    OrderedLineupPlayers = _LineupPlayers.Where(lineupPlayer => lineupPlayer.Order != null).OrderBy(lineupPlayer => lineupPlayer.Order.Value).ToList();
                }
            }
        }
        [JsonIgnore]
        public bool HasLineup { get { return LineupPlayers.Count > 1; } }
        [JsonIgnore]
        public bool IsUnconfirmed { get { return LineupPlayers.Any(lineupPlayer => lineupPlayer.Status != null && lineupPlayer.Status.Equals("B")); } }
        [JsonIgnore]
        public IList<ILineupPlayer> OrderedLineupPlayers { get; private set; }
        [JsonIgnore]
        public ILineupPlayer Pitcher
        {
            get
            {
                // The first entry with no Order, or null if every entry has one.
                return _LineupPlayers.FirstOrDefault(lineupPlayer => lineupPlayer.Order == null);
            }
        }

        public Team(List<TLineupPlayer> Lineups)
        {
            // A null argument becomes an empty list, so the getters above work and HasLineup is
            // false.
            if (Lineups != null)
            {
                LineupPlayers = Lineups.Cast<ILineupPlayer>().ToList();
            }
            else
            {
                LineupPlayers = new List<ILineupPlayer>();
            }
        }
    }
}
