/*
 * Holds one ranked player row; salary and ranking stay strings, while average is a float and tier
 * a long, so numeric sorting of the strings needs parsing.
 */
using JallaTra.Core.Models;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class Rankings : ModelObject
    {
        public string id { get; set; }
        public string player { get; set; }
        public string position { get; set; }
        public string team { get; set; }
        public string opp { get; set; }
        public string salary { get; set; }
        public float average { get; set; }
        public long tier { get; set; }
        public bool isFirst { get; set; }
        public string ranking { get; set; }
    }
}
