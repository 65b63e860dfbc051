using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    /// <summary>The missing part of PodcastListFragment: the live-show checks (live-status.json).</summary>
    public partial class PodcastListFragment
    {
        const string liveStreamUrl = "http://edge.mixlr.com/channel/dgdlh";

        void getOnAirCheck()
        {
            loadLiveShow(false);
        }

        void getOnAirPremiumCheck()
        {
            loadLiveShow(true);
        }

        /// <summary>When a show is on air (the premium Crunch Time only for the premium list), loads its stream in place of the first episode.</summary>
        void loadLiveShow(bool premium)
        {
            Task.Run(() =>
            {
                try
                {
                    // Runs on a thread-pool thread. A WebException is absorbed and no live show is
                    // loaded.
                    var liveFeed = JsonConvert.DeserializeObject<GrindersLiveFeed>(new WebClient().DownloadString(baseUrl + "live-status.json"));
                    string title = null;
                    // live is compared as the string "true". Crunch Time counts only when the user
                    // holds its product; a missing product_id is checked as -1.
                    if (premium && liveFeed?.crunchTime?.live == "true" && checkProductId((int)(liveFeed.crunchTime.product_id ?? -1)))
                        title = liveFeed.crunchTime.title;
                    else if (!premium && liveFeed?.grindersLive?.live == "true")
                        title = liveFeed.grindersLive.title;
                    if (title != null)
                    {
                        // The UI is touched only on the UI thread; once the fragment is detached,
                        // Activity is null and nothing changes.
                        this.Activity?.RunOnUiThread(delegate
                        {
                            podcastTitle.Text = title;
                            loadPodcast(liveStreamUrl, "", true, title, false);
                        });
                    }
                }
                catch (WebException)
                {
                }
            });
        }
    }
}
