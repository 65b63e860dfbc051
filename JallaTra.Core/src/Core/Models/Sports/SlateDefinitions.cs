/*
 * Slate definitions nest by site key, then sport key, to an entry with an id and string-keyed
 * types. Each type gives a salary cap, slots and fpts_multipliers.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class LBTypes
    {
        public long salaryCap { get; set; }
        public List<LBSlots>? slots { get; set; }
        public Dictionary<string, double>? fpts_multipliers { get; set; }
    }

    public class LBSportDefinitions
    {
        public int id { get; set; }
        public Dictionary<string, LBTypes>? types { get; set; }
    }

    public class LBSlateDefinitionsObject : ModelObject, ILBSlateDefinitionsObject
    {
        public Dictionary<string, Dictionary<string, LBSportDefinitions>>? sites { get; set; }
    }
}
