/*
 * Closes the generic Team over LineupPlayer so callers need no type argument.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using JallaTra.Core.Models;

namespace JallaTra.Core.Models
{
    public class Team : Team<LineupPlayer>
    {
        public Team(List<LineupPlayer> Lineups) : base(Lineups)
        {
        }
    }
}
