/*
 * Maps each string key under sports to a list of strings.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class LHQXSportsObject : ModelObject, ILHQXSportsObject
    {
        public Dictionary<string, List<string>>? sports { get; set; }
    }
}
