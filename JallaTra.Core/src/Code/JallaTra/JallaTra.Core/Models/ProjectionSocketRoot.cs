/*
 * Groups projection changes into adds, updates and removals, each keyed by string, where every
 * entry maps string keys to nullable fpts and pown values.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models {
    public class ProjectionSocketRoot {
        public Dictionary<string, ProjectionUpdateObject> adds { get; set; }
        public Dictionary<string, ProjectionUpdateObject> updates { get; set; }
        public Dictionary<string, ProjectionUpdateObject> removals { get; set; }
    }
    public class ProjectionUpdateObject {
        public Dictionary <string, double?> fpts { get; set; }
        public Dictionary <string, double?> pown { get; set; }
    }
}
