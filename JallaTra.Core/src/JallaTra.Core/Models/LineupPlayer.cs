/*
 * A lineup entry that points to a Player and carries position, batting order, free text and
 * status. DisplayName builds a name from the player's first and last names, falls back to Text
 * when both are empty, and caches the result.
 */
using System;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class LineupPlayer : ModelObject, ILineupPlayer
    {
        private string _DisplayName;
        [JsonIgnore]
        public string DisplayName
        {
            get
            {
                // Computed once; later changes to Player or Text do not change a name already
                // cached.
                if (_DisplayName == null)
                {
                    string name;
                    var playerFirstName = Player?.FirstName;
                    var playerLastName = Player?.LastName;

                    var playerHasFirstName = !string.IsNullOrEmpty(playerFirstName);
                    var playerHasLastName = !string.IsNullOrEmpty(playerLastName);

                    // Empty and null count the same; for example, first "Ana" with an empty last
                    // name gives "Ana", and with neither name the Text value is used.
                    if (playerHasFirstName && playerHasLastName)
                    {
                        name = $"{playerFirstName} {playerLastName}";
                    }
                    else if (playerHasFirstName && !playerHasLastName)
                    {
                        name = playerFirstName;
                    }
                    else if (playerHasLastName && !playerHasFirstName)
                    {
                        name = playerLastName;
                    }
                    else
                    {
                        name = this.Text;
                    }

                    // Trimming removes stray spaces, for example from the Text value.
                    _DisplayName = name.Trim();
                }

                return _DisplayName;
            }
        }
        public string Position { get; set; }
        public long? Order { get; set; }
        public string Text { get; set; }
        public string Status { get; set; }
        public long player_id { get; set; }
        public IPlayer Player { get; set; }

        public LineupPlayer(Player player)
        {
            this.Player = player;
        }
    }
}
