/*
 * Batting order data keyed under generic_player. Each entry pairs a batting order with a pitcher
 * that carries only a last name, held in a ModelObject.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models {
    public class GenericPlayersBattingOrder {
        public Dictionary<string, GenericBattingOrder>? generic_player { get; set; }
    }

    public class ProjectionPitcher {
        public string last_name { get; set; }
    }

    public class GenericBattingOrder {
        public ProjectionBattingOrder batting_order { get; set; }
        public ProjectionPitcher pitcher { get; set; }
    }

    public class GenericSportsOrderObject : ModelObject, IGenericSportsOrderObject
    {
        public GenericPlayersBattingOrder players { get; set; }
    }
}
