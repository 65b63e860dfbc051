using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JallaTra.Core.Models;
using Newtonsoft.Json.Linq;

namespace JallaTra.Android
{
    public partial class LBListFragment
    {
        // the feed gives each player's points per site; the lineup builder uses the points for this site
        private async Task<List<IProjection>> ProjectionsForSite(ISport sport)
        {
            var legacy = await DataManager.Manager.GetAllProjectionsForSport(sport);
            return JArray.FromObject(legacy).Select(p =>
            {
                p["fpts"] = p["fpts"]?[site_id.ToString()] ?? 0;
                return (IProjection)p.ToObject<Projection>();
            }).ToList();
        }

        private void getOptimalLineup(string str)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                var content = new StringContent(str, Encoding.UTF8, "application/json");
                var result = client.PostAsync(DataManager.Manager.optimalUrl, content).Result;
                lineupString = result.Content.ReadAsStringAsync().Result;
            }
            if (lineupString.Equals(""))
            {
                return;
            }
            getLineup();
        }
    }
}
