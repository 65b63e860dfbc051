/*
 * Turns raw game data into a matchup with derived weather and scoring values. The constructor
 * takes both teams and a weather map whose string keys are Unix-second timestamps or date text,
 * and converts those keys to DateTime. It also picks one reading as DisplayWeather. The
 * [JsonIgnore] getters derive values from the stored fields on each read: peak precipitation, a
 * weather band, dome status, lineup readiness, start status and a summed total. Vegas, Date and
 * the two Vegas numbers are not set by the constructor and must be assigned separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class Game : ModelObject, IGame
    {
        /// <summary>
        /// Epoch base as UTC, so every converted timestamp comes out as a UTC DateTime.
        /// </summary>
        private static readonly DateTime __UnixReferenceDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public long SportId { get; set; }
        public DateTime? Date { get; set; }
        public ITeam TeamHome { get; set; }
        public double? HomeVegas { get; set; }
        public ITeam TeamAway { get; set; }
        public double? AwayVegas { get; set; }
        public string Forecast { get; set; }
        public IDictionary<DateTime, IGameWeather> Weather { get; set; }
        public IDictionary<string, IGameVegas> Vegas { get; set; }
        public string time { get; set; }

        [JsonIgnore]
        public double MaxPrecipitation
        {
            get
            {
                // A missing or empty weather map yields 0.0, so WeatherCondition falls through to
                // Sunny.
                if (Weather == null || Weather.Values.Count() == 0)
                {
                    return 0.0;
                }

                return Weather.Values.Max(weather => weather.Precipitation);
            }
        }
        [JsonIgnore]
        public IGameWeather DisplayWeather { get; protected set; }
        [JsonIgnore]
        public WeatherCondition WeatherCondition
        {
            get
            {
                // Bands are checked from highest to lowest, so the first match wins; for example,
                // 45.0 fails the 60 test and passes the 30 test, giving Rainy.
                if (MaxPrecipitation >= 60.0)
                {
                    return WeatherCondition.Stormy;
                }
                else if (MaxPrecipitation >= 30.0)
                {
                    return WeatherCondition.Rainy;
                }
                else if (MaxPrecipitation >= 16.0)
                {
                    return WeatherCondition.Cloudy;
                }

                return WeatherCondition.Sunny;
            }
        }
        [JsonIgnore]
        public bool DomeStadium
        {
            // Reads TeamHome directly, so TeamHome must be set before this is read.
            get { return string.IsNullOrEmpty(TeamHome.ZipCode); }
        }
        [JsonIgnore]
        public bool HasBothTeamsLineups
        {
            get { return TeamHome.HasLineup && TeamAway.HasLineup; }
        }
        [JsonIgnore]
        public bool HasStarted
        {
            // If Date is null, the lifted comparison returns false, so an undated game never
            // counts as started.
            get { return DateTime.UtcNow > Date; }
        }
        [JsonIgnore]
        public double? ComputedOverUnder
        {
            get
            {
                // Null unless both sides have a value; for example, 4.5 + 3.5 gives 8.0.
                return (HomeVegas != null && AwayVegas != null) ? (HomeVegas.Value + AwayVegas.Value) : (double?)null;
            }
        }

        public Game(Team TeamHome, Team TeamAway, Dictionary<string, GameWeather> Weather)
        {
            this.TeamHome = TeamHome;
            this.TeamAway = TeamAway;
            // Each key is converted through FromUnixEpoch(string), so a key that is neither
            // numeric nor parsable date text throws here.
            this.Weather = Weather == null ? null : Weather.ToDictionary(pair => FromUnixEpoch(pair.Key), pair => (IGameWeather)pair.Value);
            if (Weather != null)
            {
                // Sorts by the raw string key, not by the converted DateTime, then takes the third
                // entry; with two or fewer readings DisplayWeather stays null.
                var weather = Weather.OrderBy(pair => pair.Key).Select(pair => pair.Value).ToList();
                if (weather.Count() > 2)
                {
                    DisplayWeather = weather[2];
                }
            }
        }

        private static DateTime FromUnixEpoch(long unixEpoch)
        {
            return __UnixReferenceDate.AddSeconds(unixEpoch);
        }

        private static DateTime FromUnixEpoch(string unixEpochString)
        {
            // Only a FormatException switches to date-text parsing; for example, "1500000000"
            // becomes a UTC time, while "2017-07-14" goes to DateTime.Parse.
            try
            {
                return FromUnixEpoch(Convert.ToInt64(unixEpochString));
            }
            catch (FormatException)
            {
                return DateTime.Parse(unixEpochString);
            }
        }
    }
}
