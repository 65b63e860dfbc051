/*
 * Holds a single weather reading (temperature, feels-like, humidity, precipitation, phrase) plus a
 * nested wind object.
 */
namespace JallaTra.Core.Models
{
    public class GameWeather : IGameWeather
    {
        public double Temp { get; set; }
        public string Phrase { get; set; }
        public double FeelsLike { get; set; }
        public double Humidity { get; set; }
        public double Precipitation { get; set; }
        public IGameWeatherWind Wind { get; set; }

        /// <summary>
        /// The constructor only attaches the wind object; the numeric fields default to 0 until
        /// they are set.
        /// </summary>
        public GameWeather(GameWeatherWind Wind)
        {
            this.Wind = Wind;
        }

        public class GameWeatherWind : IGameWeatherWind
        {
            public string Direction { get; set; }
            public double Speed { get; set; }
        }
    }
}
