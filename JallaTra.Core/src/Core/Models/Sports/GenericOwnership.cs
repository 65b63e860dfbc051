/*
 * Ownership data in the generic player layout: each generic_player entry holds a string-to-string
 * ownership dictionary, held in a ModelObject.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class GenericPlayersPOWN {
        public Dictionary<string, GenericOwnership>? generic_player { get; set; }
    }

    public class GenericOwnership {
        public Dictionary<string, string>? ownership { get; set; }
    }

    public class GenericSportsPOWNObject : ModelObject, IGenericSportsPOWNObject
    {
        public GenericPlayersPOWN players { get; set; }
    }
}
