/*
 * A per-site salary entry: site id, position and an optional salary amount.
 */
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class Salary : ISalary
    {
        public long SiteId { get; set; }
        public string Position { get; set; }
        /// <summary>
        /// Bound to the JSON key "salary"; null when the value is absent.
        /// </summary>
        [JsonProperty("salary")]
        public float? CurrentSalary { get; set; }
    }
}
