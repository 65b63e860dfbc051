/*
 * Posts the lineup request JSON to DataManager.Manager.optimalUrl and keeps the reply text in
 * optimalLineupString.
 */
using System.Net.Http;
using System.Text;

namespace JallaTra.Android
{
	public partial class PlayerProjectionsListFragment
	{
		private void getOptimalLineup(string str)
		{
			optimalLineupString = PostOptimal(str);
		}

		// also MultiLineupBuilderFragment's getOptimalLineup (its near copy)
		internal static string PostOptimal(string str)
		{
			using (var client = new System.Net.Http.HttpClient())
			{
				var content = new StringContent(str, Encoding.UTF8, "application/json");
				// .Result blocks the calling thread until the reply arrives; error statuses do not
				// throw, so their body comes back as text.
				var result = client.PostAsync(DataManager.Manager.optimalUrl, content).Result;
				return result.Content.ReadAsStringAsync().Result;
			}
		}
	}
}
