/*
 * Pairs a weather description string with a color string.
 */
namespace JallaTra.Core.Models
{
	public class Weather
	{
		public string description {
			get;
			set;
		}

		public string color {
			get;
			set;
		}
	}
}
