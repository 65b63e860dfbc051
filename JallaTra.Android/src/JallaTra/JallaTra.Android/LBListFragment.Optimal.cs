/*
 * Posts the lineup request to DataManager.Manager.optimalUrl, blocking until the reply arrives,
 * and stores the text in lineupString before building the lineup from it.
 */
using System.Net.Http;
using System.Text;

namespace JallaTra.Android
{
    public partial class LBListFragment
    {
        private void getOptimalLineup(string str)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                var content = new StringContent(str, Encoding.UTF8, "application/json");
                var result = client.PostAsync(DataManager.Manager.optimalUrl, content).Result;
                lineupString = result.Content.ReadAsStringAsync().Result;
            }
            // An empty reply stops here, so getLineup runs only when text came back.
            if (lineupString.Equals(""))
            {
                return;
            }
            getLineup();
        }
    }
}
