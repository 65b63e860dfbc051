/*
 * Plain fields for one expert writeup: its text, author, update-time string and a list of player
 * ids.
 */
namespace JallaTra.Core.Data
{
    using System.Collections.Generic;

    public class ExpertWriteup
    {
        public List<long> player_id;

        public string analysis;

        public string updatedAt;

        public string author_name;

        public int author_id;
    }
}
