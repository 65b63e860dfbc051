/*
 * Wraps .NET lists in Java.Lang.Object subclasses so they can be stored in LiveData and received
 * by observers' OnChanged. Each nested class holds a single list. Filters and
 * ConsensusValueRanking hold a list of lists, which the fragments index by filter or by position
 * tab.
 */
using System.Collections.Generic;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Fragments.Premium {
    public class PremiumObjectWrappers {
        public PremiumObjectWrappers() { }

        public class Filters : Java.Lang.Object {
            public List<List<IProjection>> filters { get; set; }
        }

        public class ConsensusValueRanking : Java.Lang.Object {
            public List<List<IProjection>> rankings { get; set; }
        }

        public class ProjectedOwnership : Java.Lang.Object {
            public List<IProjection> projectedOwnership { get; set; }
        }

        public class TopProjections : Java.Lang.Object {
            public List<IProjection> topProjections { get; set; }
        }

        public class RankedProjections : Java.Lang.Object {
            public List<IProjection> rankedProjections { get; set; }
        }

        public class TopSmash : Java.Lang.Object {
            public List<IProjection> topSmash { get; set; }
        }

        public class WeatherReport : Java.Lang.Object {
            public List<IProjection> games { get; set; }
        }
    }
}
