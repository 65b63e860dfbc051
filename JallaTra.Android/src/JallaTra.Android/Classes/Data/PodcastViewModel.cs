using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;
using AndroidX.Lifecycle;
using JallaTra.Core.Models;
using Newtonsoft.Json.Linq;

namespace JallaTra.Android.Classes.Data
{
    /// <summary>The podcast screen's state: the episode list, the current episode, the page and the upcoming live shows.</summary>
    public class PodcastViewModel : AndroidX.Lifecycle.ViewModel
    {
        /// <summary>
        /// 1-based page number, put into the feed URLs.
        /// </summary>
        public int currentPage = 1;
        public IFeedItem activePodcast;
        List<IFeedItem> mPodcasts = new List<IFeedItem>();
        /// <summary>
        /// Episodes already handed to the list, compared by Link.
        /// </summary>
        List<IFeedItem> mShown = new List<IFeedItem>();
        /// <summary>
        /// Receives a JavaList from SetPodcastList and a PodcastListWrapper from updateSportAsync,
        /// so observers must handle both.
        /// </summary>
        public MutableLiveData podcastList = new MutableLiveData();
        public MutableLiveData currentPodcast = new MutableLiveData();
        public MutableLiveData scheduledPodcasts = new MutableLiveData();

        /// <summary>Publishes a page of episodes; an empty answer while episodes are shown ends the list (nothing to add, the
        /// list stays and the page stays the last one shown).</summary>
        public void SetPodcastList(List<IFeedItem> items)
        {
            // Example: page 3 comes back empty, so the page drops to 2 and nothing is posted. An
            // empty first page with nothing shown is posted as it is.
            if (items.Count == 0 && (currentPage > 1 || mShown.Count > 0))
            {
                if (currentPage > 1)
                {
                    currentPage--;
                }
                return;
            }
            mPodcasts = items;
            podcastList.PostValue(new JavaList<IFeedItem>(items));
        }

        /// <summary>The first page: all its episodes (a copy, the adapter keeps its own list); a further page: those of its
        /// episodes the list does not show yet, so a page delivered again (the screen resuming) adds nothing.</summary>
        public List<IFeedItem> GetPodcastList()
        {
            if (currentPage == 1)
            {
                mShown = new List<IFeedItem>(mPodcasts);
                return new List<IFeedItem>(mPodcasts);
            }
            // Only items whose Link is not shown yet are returned. Delivering the same page twice
            // returns nothing the second time.
            var added = mPodcasts.FindAll(item => !mShown.Exists(shown => shown.Link == item.Link));
            mShown.AddRange(added);
            return added;
        }

        public void SetCurrentPodcast(IFeedItem item)
        {
            // A null item is ignored and the current episode stays.
            if (item != null)
            {
                activePodcast = item;
                currentPodcast.PostValue(new Podcast(item));
            }
        }

        public IFeedItem GetCurrentPodcast()
        {
            return activePodcast;
        }

        /// <summary>Loads a page of episodes (the free and the premium feed, newest first) for the player's list.</summary>
        public void updateSportAsync()
        {
            Task.Run(() =>
            {
                var feed = new Classes.UI.Podcasts.PodcastFragment();
                // Both feeds are fetched for the same page on a worker thread, so results go out
                // by PostValue.
                var items = feed.GetFeedItems("https://podcasts.example/podcasts.rss?page=" + currentPage);
                items.AddRange(feed.GetFeedItems("https://podcasts.example/podcasts.rss?premium=1&page=" + currentPage));
                podcastList.PostValue(new PodcastListWrapper { podcasts = items.OrderByDescending(x => x.PubDate).ToList() });
            });
        }

        public void GetUpcomingShows()
        {
            DataManager.Manager.getUpcomingShows().ContinueWith(task =>
            {
                // Reads data.message. A null result or a missing key posts nothing.
                var shows = task.Result == null ? null : JObject.Parse(task.Result)["data"]?["message"]?.ToObject<Dictionary<string, UpcomingShow>>();
                if (shows != null)
                {
                    scheduledPodcasts.PostValue(new ScheduledPodcasts { upcomingShows = shows });
                }
            });
        }
    }

    /// <summary>The current episode as a LiveData value.</summary>
    public class Podcast : Java.Lang.Object
    {
        public IFeedItem item;

        public Podcast(IFeedItem item)
        {
            this.item = item;
        }
    }

    /// <summary>The upcoming live shows by key (notes/note_live_schedule).</summary>
    public class ScheduledPodcasts : Java.Lang.Object
    {
        public Dictionary<string, UpcomingShow> upcomingShows = new Dictionary<string, UpcomingShow>();
    }
}
