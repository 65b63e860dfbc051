/*
 * Slates nested two levels deep by string keys under sites.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class LHQXSlatesObject : ModelObject, ILHQXSlatesObject
    {
        public Dictionary<string, Dictionary<string, Slate>>? sites { get; set; }
    }
}
