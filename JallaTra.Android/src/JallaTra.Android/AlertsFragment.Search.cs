/*
 * Searches alerts for a query while a progress bar shows, then offers the distinct players whose
 * full name contains the query in a sheet dialog. The full results stay in searchResults so
 * getPlayerUpdates can later narrow the alert list to one player.
 */
using System;
using System.Collections.Generic;

using Android.Views;

using Newtonsoft.Json;

using Result = JallaTra.Core.Models.Result;

using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public partial class AlertsFragment
    {
        /// <summary>
        /// Last search's alerts, read back by getPlayerUpdates.
        /// </summary>
        List<Result> searchResults = new List<Result>();

        public async void getSearch(string query)
        {
            mProgressBar.Visibility = ViewStates.Visible;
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
            mProgressBar.Visibility = ViewStates.Gone;

            // A failed or empty search gives an empty list, so earlier results are cleared and the
            // dialog opens with no players.
            searchResults = search?.hits != null ? DataManager.Manager.getAlertDataFromSearch(search).data.results : new List<Result>();
            var players = new List<PlayerAlert>();
            foreach (var alert in searchResults)
            {
                foreach (var player in alert.players)
                {
                    // Case-insensitive substring match on "first last", e.g. query " smith "
                    // matches John Smith; the xml_id check keeps a player listed in several alerts
                    // only once.
                    if ((player.first_name + " " + player.last_name).IndexOf(query.Trim(), StringComparison.OrdinalIgnoreCase) >= 0
                        && !players.Exists(p => p.xml_id == player.xml_id))
                        players.Add(player);
                }
            }

            ShowPlayerSearchSheeetDialog(players);
        }

        private void getPlayerUpdates(PlayerAlert player)
        {
            // Rebuilds the adapter with only the alerts that list this player, matched by xml_id.
            var updates = searchResults.FindAll(alert => alert.players.Exists(p => p.xml_id == player.xml_id));
            mRecyclerAdapter = new AlertRecyclerViewAdapter(updates, this, Activity);
            mAlertRecycler.SetAdapter(mRecyclerAdapter);
        }
    }
}
