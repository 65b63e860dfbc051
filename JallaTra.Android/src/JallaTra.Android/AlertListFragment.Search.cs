/*
 * Runs an alert search for the typed query and replaces the list adapter's items with the results,
 * logging any request failure.
 */
using System;
using System.Linq;

using Newtonsoft.Json;

using JallaTra.Core.Models;

namespace JallaTra.Android
{
	public partial class AlertListFragment
	{
		private async void getSearch(string query)
		{
			string url = GetString(Resource.String.secret_jallatra_base_url) + "alerts/search?key=YOUR_ALERTS_API_KEY&q=" + Uri.EscapeDataString(query);
			AlertSearch search = null;
			try
			{
				using (var client = new System.Net.Http.HttpClient())
				{
					search = JsonConvert.DeserializeObject<AlertSearch>(await client.GetStringAsync(url));
				}
			}
			catch (Exception e)
			{
				global::Android.Util.Log.Debug(this.Class.SimpleName, e.Message);
			}
			// Drops a failed or empty response, and a stale one: if the search box changed while
			// the request ran, a newer search owns the list.
			if (search?.hits == null || query != searchText.Text)
				return;

			ListAdapter.ModelObjects = DataManager.Manager.getAlertDataFromSearch(search).data.results.Cast<IResult>().ToList();
			ListAdapter.NotifyDataSetChanged();
		}
	}
}
