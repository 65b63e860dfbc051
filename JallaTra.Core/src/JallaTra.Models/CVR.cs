/*
 * Models a nested payload: CVRRoot maps an outer string key to an inner dictionary of CVRObject
 * entries, each bundling a CVRPlayer, a home flag, opponent, avg and salary as strings, and an
 * experts map of string keys to longs, while the root's experts list gives each expert's username
 * and last update.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class CVRPlayer
    {
        public string name { get; set; }
        public string id { get; set; }
        public string team { get; set; }
        public string position { get; set; }
    }

    public class CVRObject
    {
        public bool is_home { get; set; }
        public string opponent { get; set; }
        public string avg { get; set; }
        public string salary { get; set; }
        public Dictionary<string, long> experts { get; set; }
        public CVRPlayer player { get; set; }
    }

    public class CVRExpert
    {
        public string username { get; set; }
        public string last_updated { get; set; }
    }

    public class CVRRoot: ModelObject, ICVRRoot
    {
        public Dictionary<string, Dictionary<string, CVRObject>> positions { get; set; }
        public List<CVRExpert> experts { get; set; }
    }
}
