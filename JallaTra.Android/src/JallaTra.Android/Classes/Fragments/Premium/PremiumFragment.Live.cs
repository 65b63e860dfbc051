using System.Net;
using System.Threading.Tasks;
using JallaTra.Core.Models;
using Newtonsoft.Json;

namespace JallaTra.Android
{
	public partial class PremiumFragment
	{
		// whether Grinders Live is on air (the same status feed the podcast list reads)
		GrindersLiveFeed getOnAirCheck()
		{
			// Runs the download on a pool thread and blocks the caller until it finishes. A
			// WebException gives an empty feed; other failures come out of .Result.
			return Task.Run(() =>
			{
				try
				{
					return JsonConvert.DeserializeObject<GrindersLiveFeed>(new WebClient().DownloadString("https://jallatra.com/live-status.json"));
				}
				catch (WebException)
				{
					return new GrindersLiveFeed();
				}
			}).Result;
		}
	}
}
