/*
 * Slate models: a Slate names a dated slate for a sport and lists its games by schedule and team
 * ids, with flags for hidden, default and first. ProjectionBattingOrder and WeatherCondition are
 * also declared here.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class Slate : ModelObject, ISlate
    {
        public string importId { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public string date { get; set; }
        public string sport { get; set; }
        public string source { get; set; }
        public string slate_path { get; set; }
        public bool hidden { get; set; }
        /// <summary>
        /// The @ lets the C# keyword default serve as the property name.
        /// </summary>
        public bool @default { get; set; }
        public bool isFirst { get; set; }
        public List<SlateGame> games { get; set; }
    }

    public class SlateGame
    {
        public string scheduleId { get; set; }
        public string teamAwayId { get; set; }
        public string teamHomeId { get; set; }
    }

    public class SlateData : ISlateData { }

    public class SlateType : ISlateType { }

    public class ProjectionBattingOrder : IProjectionBattingOrder
    {
        public string order { get; set; }
        public int confirmed { get; set; }
    }

    /// <summary>
    /// Values run from 0 to 7 in declared order, so an unset WeatherCondition reads as Sunny.
    /// </summary>
    public enum WeatherCondition
    {
        Sunny,
        Clear,
        PartlyCloudy,
        Cloudy,
        Overcast,
        Rainy,
        Stormy,
        Thunderstorm
    }
}
