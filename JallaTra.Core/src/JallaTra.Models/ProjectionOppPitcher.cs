/*
 * Names the opposing pitcher by id, first and last name and hand, all kept as strings.
 */
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class ProjectionOppPitcher : ModelObject, IProjectionOppPitcher
    {
        public string id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string hand { get; set; }
    }
}
