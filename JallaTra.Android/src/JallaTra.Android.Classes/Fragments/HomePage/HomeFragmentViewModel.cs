/*
 * Loads the home screen's content for one sport code and publishes it through LiveData fields that
 * a fragment can observe. FetchHomePageData starts five independent background loads: alerts,
 * article feed, podcast feeds, expert core plays and games. Each load stores its result in a
 * per-sport dictionary and posts the whole dictionary, so results for earlier sport codes stay
 * available. The core-plays path runs in a fixed order. It fetches the day's slates and grids,
 * then the expert tags for the chosen slate, adjusts the slate's projections from the grid, and
 * builds per-expert player lists.
 */
#nullable enable

using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using AndroidX.Lifecycle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JallaTra.Android.Classes.Data;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using SharedQB;

namespace JallaTra.Android.Classes.Fragments.HomePage
{
    /// <summary>
    /// Holds results across fetches, so repeated calls with the same sport code overwrite that key
    /// and different codes accumulate.
    /// </summary>
    public class HomeFragmentViewModel : AndroidX.Lifecycle.ViewModel
    {
        /// <summary>
        /// LiveData carries Java objects, so the flag is boxed as Java.Lang.Boolean rather than a
        /// C# bool.
        /// </summary>
        public MutableLiveData isLoading = new MutableLiveData(new Java.Lang.Boolean(false));
        /// <summary>
        /// Each of these receives a whole per-sport dictionary, not a single list; observers look
        /// up the sport code they requested.
        /// </summary>
        public MutableLiveData filters = new MutableLiveData();
        public MutableLiveData alerts = new MutableLiveData();
        public MutableLiveData podcasts = new MutableLiveData();
        public MutableLiveData articles = new MutableLiveData();
        public MutableLiveData games = new MutableLiveData();

        /// <summary>
        /// JavaDictionary is used because PostValue takes a Java object; plain .NET dictionaries
        /// could not be posted.
        /// </summary>
        private global::Android.Runtime.JavaDictionary<string, List<IProjection>> filtersDictionary = new global::Android.Runtime.JavaDictionary<string, List<IProjection>>();
        private global::Android.Runtime.JavaDictionary<string, List<Result>> alertsDictionary = new global::Android.Runtime.JavaDictionary<string, List<Result>>();
        private global::Android.Runtime.JavaDictionary<string, PodcastListWrapper> podcastsDictionary = new global::Android.Runtime.JavaDictionary<string, PodcastListWrapper>();
        private global::Android.Runtime.JavaDictionary<string, ArticleListWrapper> articlesDictionary = new global::Android.Runtime.JavaDictionary<string, ArticleListWrapper>();
        private global::Android.Runtime.JavaDictionary<string, List<IGame>> gamesDictionary = new global::Android.Runtime.JavaDictionary<string, List<IGame>>();

        private string baseUrl = "https://dfs-site.example/";

        private string podcastsUrl = "podcasts.rss";

        private string premiumUrl = "podcasts.rss?premium=1";

        /// <summary>
        /// Set by getGenericSportData through finishThisSlateSetup; its importId must be filled
        /// before getExpertFilters runs.
        /// </summary>
        private Slate current_slate = new Slate();

        /// <summary>
        /// Projections downloaded for current_slate; null if that download failed.
        /// </summary>
        private List<Projection> projlist = new List<Projection>();

        /// <summary>
        /// Filled by getLoadableGrids and read by getCurrentGrid; keeps its previous value when
        /// parsing fails.
        /// </summary>
        private List<Grid> allGrids = new List<Grid>();

        /// <summary>
        /// Returns immediately; each load runs on the thread pool and posts its own LiveData when
        /// it finishes, in no guaranteed order.
        /// </summary>
        public void FetchHomePageData(string sport)
        {
            isLoading.PostValue(new Java.Lang.Boolean(true));
            // Each lambda calls a synchronous method, so the task completes when that method
            // returns; nothing here waits on it.
            Task.Run(async () => getAlert(sport));
            Task.Run(async () => getArticles(sport));
            Task.Run(async () => getCorePlays(sport));
            Task.Run(async () => getPodcasts(sport));
            Task.Run(async () => getLineups(sport));
            isLoading.PostValue(new Java.Lang.Boolean(false));
        }

        /// <summary>
        /// Resolves the sport, loads the slate, grids and expert tags, then posts the first
        /// expert's list under the given sport code; any exception is logged and nothing is posted.
        /// </summary>
        private void getCorePlays(String sport)
        {
            ISport thisSport = DataManager.Manager.getDominentSport();
            if (!sport.Equals("all"))
            {
                // "all" or an unknown code keeps the dominant sport; known codes map to fixed
                // sport ids.
                thisSport = sport switch
                {
                    "nfl" => DataManager.Manager.GetSport(1),
                    "mlb" => DataManager.Manager.GetSport(2),
                    "nba" => DataManager.Manager.GetSport(3),
                    "nhl" => DataManager.Manager.GetSport(4),
                    "pga" => DataManager.Manager.GetSport(6),
                    _ => thisSport
                };
            }
            try
            {
                // Task.Run unwraps the returned continuation task, so waiting on it waits until
                // current_slate and projlist have been set.
                var task = Task.Run(() => { return getGenericSportData(thisSport.Hashtag.ToLower()); });
                var task3 = getLoadableGrids();
                // The slate must be chosen before the next line reads current_slate.importId, so
                // this wait orders the two requests.
                task.Wait();
                // A failed tag request rethrows from task2.Result below, which lands in the catch
                // and skips posting.
                var task2 = Task.Run(() => { return getExpertFilters(this.current_slate.importId); });
                task3.Wait();
                var experts = task2.Result;
                var tags = this.parseExperts(experts);
                var optimal_lineup = cleanOptimal(this.projlist);
                // getCurrentGrid reads PreferredSport, so it is switched to the requested sport
                // for that one call and then restored.
                var previousSport = DataManager.Manager.PreferredSport;
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(thisSport.Id);
                var gridslots = DataManager.Manager.getCurrentGrid(this.allGrids, current_slate?.source);
                DataManager.Manager.PreferredSport = previousSport;
                // Overwrites fpts in place on the cleaned projections with grid values, including
                // showdown multipliers.
                optimal_lineup = this.setProjections(gridslots, optimal_lineup);
                var lists = new List<List<IProjection>>();
                if (tags != null && optimal_lineup != null && optimal_lineup.Count > 0)
                {
                    lists = setLists(tags, optimal_lineup);
                }
                // Only lists[0], the first expert's list, is stored; lists for the other experts
                // are built but not posted.
                if (lists?.Count > 0)
                {
                    if (filtersDictionary.ContainsKey(sport))
                    {
                        filtersDictionary[sport] = lists[0];
                    }
                    else
                    {
                        filtersDictionary.Add(sport, lists[0]);
                    }
                    this.filters.PostValue(this.filtersDictionary);
                }
            }
            catch (Exception e)
            {
                EventLogger.Logger.logEvent(Logging.GetStackTrace(e, this.Class.SimpleName));
            }
        }

        /// <summary>
        /// Copies fantasy points from grid rows into matching projections and returns the same
        /// optimalList, mutated in place. Example: row player id 123, site id 2, site column "24.5"
        /// gives that player fpts 24.5, or 36.75 if it is a showdown star.
        /// </summary>
        List<Projection> setProjections(GridExpertSlotObject gridslots, List<Projection> optimalList)
        {
            var gridProjections = new List<IProjection>();
            var bodyrows = gridslots.thisList;
            var playerIdColumn = gridslots.player_id_slot;
            var fanDuelColumn = gridslots.fanduel_slot;
            var draftKingsColumn = gridslots.draftkings_slot;
            int count = 0;
            // A JSON round trip makes independent copies, so grid values are first written to the
            // clones without touching the originals.
            List<Projection> clonedList = JsonConvert.DeserializeObject<List<Projection>>(JsonConvert.SerializeObject(optimalList));
            // Starts at 1, so the first row is treated as a header and never matched.
            for (int i = 1; i < bodyrows.Count; i++)
            {
                var splitRow = bodyrows[i].Split(",").ToList();
                // Short rows without the player id column are ignored rather than indexed out of
                // range.
                if (splitRow.Count > playerIdColumn)
                {
                    var playerId = splitRow[playerIdColumn];
                    // Only the first clone with that id is updated; later duplicates keep their
                    // original points.
                    var match = clonedList.Where(proj2 => proj2.player.id.Equals(playerId)).ToList();
                    if (match.Count > 0)
                    {
                        count++;
                        // Only site ids 2 and 20 take grid values, each from its own column; other
                        // sites leave fpts unchanged.
                        if (DataManager.Manager.PreferredSite.Id == 2 && splitRow.Count > fanDuelColumn)
                        {
                            double data = match[0].fpts;
                            // An unparseable cell keeps the existing fpts, because TryParse zeroes
                            // its output on failure.
                            if (!double.TryParse(splitRow[fanDuelColumn], out data)) data = match[0].fpts;
                            match[0].fpts = data;
                        }
                        if (DataManager.Manager.PreferredSite.Id == 20 && splitRow.Count > draftKingsColumn)
                        {
                            var data = match[0].fpts;
                            if (!double.TryParse(splitRow[draftKingsColumn], out data)) data = match[0].fpts;
                            match[0].fpts = data;
                        }
                    }
                }
            }
            // If no row matched, gridProjections stays empty, so the loop below changes nothing.
            if (count > 0)
            {
                gridProjections = new List<IProjection>(clonedList);
            }
            count = 0;
            foreach (var proj in optimalList)
            {
                // Matches on the player id or, when present, on rg_id against the grid copy's id.
                var matchedList = gridProjections?.Where(proj2 => object.Equals(proj2.player.id, proj.player.id) || (proj?.player?.rg_id != null && object.Equals(proj2.player.id, proj.player.rg_id)))
                                            .ToList();
                if (matchedList != null && matchedList.Count > 0)
                {
                    // The clone keeps later multiplications from changing the grid copy that other
                    // projections may share.
                    var clonedMatches = DeepClone(matchedList);
                    proj.fpts = clonedMatches[0].fpts;

                    // Showdown multipliers depend on site and role. Site 20 always uses 1.5. Site
                    // 2 uses 1.5 for star, 1.25 for pro, 1.5 for sport ids 10 and 112, and 2
                    // otherwise. Example: 10 points at site 2, neither star nor pro, other sport,
                    // gives 20.
                    if (proj.isShowdown)
                    {
                        if (DataManager.Manager.PreferredSite.Id == 20)
                        {
                            proj.fpts *= 1.5;
                        }
                        else if (DataManager.Manager.PreferredSite.Id == 2)
                        {
                            if (proj.isShowdownStar)
                            {
                                proj.fpts *= 1.5;
                            }
                            else if (proj.isShowdownPro)
                            {
                                proj.fpts *= 1.25;
                            }
                            else if (DataManager.Manager.PreferredSport.Id == 10 || DataManager.Manager.PreferredSport.Id == 112)
                            {
                                proj.fpts *= 1.5;
                            }
                            else
                            {
                                proj.fpts *= 2;
                            }
                        }
                    }

                    count++;
                }
            }
            return optimalList;
        }

        /// <summary>
        /// Expects JSON shaped as data.results, an array of grids, and replaces allGrids with it;
        /// any parse failure is swallowed.
        /// </summary>
        public Task getLoadableGrids()
        {
            return DataManager.Manager.getLoadableGrids().ContinueWith(
                (Task<string> task) =>
                {
                    var gridsResult = task.Result;
                    try
                    {
                        var type = typeof(JObject);
                        var parsed = (JObject)JsonConvert.DeserializeObject(gridsResult, type);

                        var data = (JObject)parsed.GetValue("data");
                        this.allGrids = JsonConvert.DeserializeObject<List<Grid>>(data.GetValue("results").ToString(), SharedQB.Utils.DefaultSerializerSettings);
                    }
                    catch (Exception e)
                    {

                    }
                });
        }

        /// <summary>
        /// Serializes and deserializes as concrete Projection, so every element comes back as a new
        /// Projection regardless of its runtime type.
        /// </summary>
        public List<IProjection> DeepClone(List<IProjection> list)
        {
            List<Projection> clonedList = JsonConvert.DeserializeObject<List<Projection>>(JsonConvert.SerializeObject(list));
            var newList = new List<IProjection>();
            newList.AddRange(clonedList);
            return newList;
        }

        /// <summary>
        /// Requests slates for today's local date as a yyyy/MM/dd path, then picks one for the
        /// preferred site.
        /// </summary>
        public Task getGenericSportData(string sport)
        {
            string dayPath = DateTime.Now.ToString("yyyy") + "/" + DateTime.Now.ToString("MM") + "/" + DateTime.Now.ToString("dd");
            return DataManager.Manager.getLHQXSlates(sport, dayPath).ContinueWith(
                (Task<string> task) =>
                {
                    var jsonString = task.Result;
                    try
                    {
                        var type = typeof(Dictionary<string, Dictionary<string, Slate>>);
                        // Outer keys are lower-cased site names; inner dictionaries map to Slate
                        // objects.
                        var parsed = (Dictionary<string, Dictionary<string, Slate>>)JsonConvert.DeserializeObject(jsonString, type);
                        // If the preferred site is absent, current_slate and projlist keep their
                        // previous values.
                        if (parsed.ContainsKey(DataManager.Manager.PreferredSite.Name.ToLower()))
                        {
                            Dictionary<string, Slate> slates = parsed[DataManager.Manager.PreferredSite.Name.ToLower()];

                            var newSlates = LHQManager.Manager.parseSlates(slates);

                            // Hidden slates are never chosen; among the rest the first default
                            // slate wins, else the first remaining slate.
                            newSlates = newSlates.Where(arg => arg.hidden == false).ToList();
                            if (newSlates != null && newSlates.Count > 0)
                            {
                                var defaultSlates = newSlates.Where(arg => arg.@default == true).ToList();
                                if (defaultSlates.Count > 0)
                                {
                                    finishThisSlateSetup(defaultSlates[0]);
                                }
                                else
                                {
                                    finishThisSlateSetup(newSlates[0]);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                    }
                });
        }

        /// <summary>
        /// Downloads the slate's projections synchronously, so projlist is ready once the
        /// slate-fetch continuation ends.
        /// </summary>
        private void finishThisSlateSetup(Slate slate)
        {
            current_slate = slate;
            projlist = getThisSlate(slate);
        }

        /// <summary>
        /// Blocking GET on slate_path; GetResponse throws for error status codes, so those also end
        /// in the catch.
        /// </summary>
        public List<Projection>? getThisSlate(Slate slate)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(slate.slate_path);
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "GET";

            try
            {
                using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();
                        return JsonConvert.DeserializeObject<List<Projection>>(result, SharedQB.Utils.DefaultSerializerSettings);
                    }
                }
            }
            catch (Exception e)
            {
                // Any network or JSON failure yields null instead of an exception.
                return null;
            }
        }

        /// <summary>
        /// Uses the same sport-code mapping as getCorePlays, then starts the games refresh.
        /// </summary>
        private void getLineups(String sport)
        {
            ISport thisSport = DataManager.Manager.getDominentSport();
            if (!sport.Equals("all"))
            {
                if (sport.Equals("nfl"))
                {
                    thisSport = DataManager.Manager.GetSport(1);
                }
                else if (sport.Equals("mlb"))
                {
                    thisSport = DataManager.Manager.GetSport(2);
                }
                else if (sport.Equals("nba"))
                {
                    thisSport = DataManager.Manager.GetSport(3);
                }
                else if (sport.Equals("nhl"))
                {
                    thisSport = DataManager.Manager.GetSport(4);
                }
                else if (sport.Equals("pga"))
                {
                    thisSport = DataManager.Manager.GetSport(6);
                }
            }
            try
            {
                // UpdateGames is not awaited, so this catch only sees exceptions thrown before its
                // task is returned.
                UpdateGames(thisSport);
            }
            catch (Exception e)
            {
                EventLogger.Logger.logEvent(Logging.GetStackTrace(e, this.Class.SimpleName));
            }
        }

        /// <summary>
        /// Sport id 6 gets a completed no-op task and no games are posted; other sports post a
        /// games list under their lower-cased hashtag.
        /// </summary>
        public Task UpdateGames(ISport thisSport)
        {
            if (thisSport.Id == 6)
            {
                return Task.Run(async () => doNothing());
            }
            var sport = thisSport.Hashtag.ToLower();
            return DataManager.Manager.UpdateGames(thisSport).ContinueWith(
                (Task<IGame[]> task) =>
                {
                    // A faulted or cancelled update, or a null result, becomes an empty list, so
                    // observers still receive an entry for the sport.
                    var list = (task.IsCompletedSuccessfully ? task.Result : null) ?? new IGame[0];

                    if (gamesDictionary.ContainsKey(sport))
                    {
                        gamesDictionary[sport] = list.ToList();
                    }
                    else
                    {
                        gamesDictionary.Add(sport, list.ToList());
                    }
                    this.games.PostValue(gamesDictionary);
                });
        }

        private void doNothing()
        {

        }

        /// <summary>
        /// Drops null projections and those without a salary for the preferred site, then fills
        /// derived fields on the rest; the input list itself is modified and returned.
        /// </summary>
        public List<Projection> cleanOptimal(List<Projection> list)
        {
            var removalList = new List<IProjection>();
            foreach (var proj in list)
            {
                if (proj == null)
                {
                    removalList.Add(proj);
                }
                else if (proj.schedule.GetSalary(DataManager.Manager.PreferredSite.Id) == null)
                {
                    removalList.Add(proj);
                }
                else
                {
                    proj.ptsPerSalary = proj.getPtsPerSalary(DataManager.Manager.PreferredSite.Id, null);
                    proj.projection = proj.getProjection(DataManager.Manager.PreferredSite.Id);
                    proj.deviationFloat = proj.getDeviationFloat(DataManager.Manager.PreferredSite.Id);
                }
            }
            // Removal happens after the loop, because removing during foreach would invalidate the
            // enumerator.
            foreach (var proj in removalList)
            {
                list.Remove((Projection)proj);
            }
            return list;
        }

        /// <summary>
        /// Returns null when the tag JSON cannot be deserialized, which makes getCorePlays skip
        /// building lists.
        /// </summary>
        private ExpertTags? parseExperts(string experts)
        {
            try
            {
                var type = typeof(ExpertTags);
                var parsed = (ExpertTags)JsonConvert.DeserializeObject(experts, type);
                return parsed;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds one list per expert, in expert order. tags maps a player key to tag names, and
        /// each key containing expert.tagName adds the first projection matched by rg_id or id.
        /// Each list is sorted by salary, highest first.
        /// </summary>
        public List<List<IProjection>> setLists(ExpertTags expertFilters, List<Projection> optimalList)
        {
            var lists = new List<List<IProjection>>();
            if (expertFilters.experts == null)
            {
                // No experts gives an empty result, which getCorePlays treats as nothing to post.
                return lists;
            }
            foreach (var expert in expertFilters.experts)
            {
                List<IProjection> list = new List<IProjection>();
                foreach (var (key, value) in expertFilters.tags.ToList())
                {
                    if (value.Contains(expert.tagName))
                    {
                        var matchedProjs = optimalList.Where(arg => (arg?.player != null) && ((arg.player?.rg_id != null && object.Equals(arg.player.rg_id, key)) || object.Equals(arg.player.id, key)))
                                                      .ToList();
                        if (matchedProjs.Count > 0)
                        {
                            list.Add(matchedProjs[0]);
                        }
                    }
                }
                // Salary for the preferred site decides order. Example: salaries 9000, 7500 and
                // 8200 end up as 9000, 8200, 7500.
                list = list.OrderByDescending(o => o.schedule.GetSalaryFloat(DataManager.Manager.PreferredSite.Id)).ToList();
                lists.Add(list);
            }
            return lists;
        }

        public Task<string> getExpertFilters(string slate)
        {
            return DataManager.Manager.getExpertTagsForSlate(DataManager.Manager.PreferredSite.Name.ToLower(), slate).ContinueWith
                (
                    (Task<string> task) =>
                    {
                        // Reading Result rethrows a failure of the tag request to whoever reads
                        // this task.
                        return task.Result;
                    }
                 );
        }

        /// <summary>
        /// Parses up to three usable RSS items from a feed URL. Any exception, including malformed
        /// numbers or a missing duration element, ends parsing and returns the items collected so
        /// far.
        /// </summary>
        private List<IFeedItem> GetFeedItems(string url, bool isPodcast = false)
        {
            var channelItems = new List<IFeedItem>();
            try
            {
                using Stream stream = WebRequest.Create(url).GetResponse().GetResponseStream();
                XmlDocument xml = new XmlDocument();
                // Without a resolver, the document's external DTDs and entities are not fetched
                // during Load.
                xml.XmlResolver = null;
                xml.Load(stream);
                var nsm = new XmlNamespaceManager(xml.NameTable);
                nsm.AddNamespace("dc", xml.DocumentElement.GetNamespaceOfPrefix("dc"));
                nsm.AddNamespace("content", xml.DocumentElement.GetNamespaceOfPrefix("content"));
                XmlNodeList itemNodes = xml.SelectNodes("rss/channel/item");
                // The limit counts only items actually added, so skipped items do not use up any
                // of the three slots.
                for (var i = 0; i < itemNodes.Count && channelItems.Count < 3; i++)
                {
                    FeedItem item = new FeedItem();
                    #region Required Tags
                    if (itemNodes[i].SelectSingleNode("title") != null)
                    {
                        item.Title = itemNodes[i].SelectSingleNode("title").InnerText;
                    }
                    else
                    {
                        item.Title = "";
                    }
                    if (itemNodes[i].SelectSingleNode("link") != null)
                    {
                        item.Link = itemNodes[i].SelectSingleNode("link").InnerText;
                    }
                    else
                    {
                        item.Link = "";
                    }
                    if (itemNodes[i].SelectSingleNode("pubDate") != null)
                    {
                        // Convert.ToDateTime uses the current culture; an unparseable date throws
                        // and stops the whole feed.
                        item.PubDate = Convert.ToDateTime(itemNodes[i].SelectSingleNode("pubDate").InnerText);
                    }
                    if (itemNodes[i].SelectSingleNode("description") != null)
                    {
                        item.Description = itemNodes[i].SelectSingleNode("description").InnerText;
                    }
                    else
                    {
                        item.Description = "";
                    }
                    #endregion

                    #region JallaTra specific
                    var element = itemNodes[i];
                    // The indexer returns the first child element with that exact prefixed name,
                    // or null if there is none.
                    if (element["jallatra:id"] != null)
                    {
                        var result = element["jallatra:id"].InnerText;
                        item.post_id = int.Parse(result);
                    }
                    // Articles are kept only for post types 3, 20, 12 or 15 and only without a
                    // redirect URL; podcasts skip both checks.
                    if (!isPodcast)
                    {
                        if (element["jallatra:post_type"] != null)
                        {
                            var result = element["jallatra:post_type"].InnerText;
                            item.post_type = int.Parse(result);
                            if ((item.post_type != 3 && item.post_type != 20 && item.post_type != 12 && item.post_type != 15))
                            {
                                continue;
                            }
                        }
                        if (element["jallatra:redirect_url"] != null)
                        {
                            continue;
                        }
                    }
                    if (element["jallatra:core"] != null)
                    {
                        var result = element["jallatra:core"].InnerText;
                        item.isCore = bool.Parse(result);
                    }
                    // A product id marks the item premium; otherwise product_id is set to -1 to
                    // mean none.
                    if (element["jallatra:product_id"] != null)
                    {
                        var result = element["jallatra:product_id"].InnerText;
                        item.isPremium = true;
                        item.product_id = int.Parse(result);
                    }
                    else
                    {
                        item.isPremium = false;
                        item.product_id = -1;
                    }
                    #endregion

                    if (isPodcast)
                    {
                        #region Required by podcasts RSS
                        var element2 = itemNodes[i];
                        item.duration = element2["itunes:duration"].InnerText;
                        if (itemNodes[i].SelectSingleNode("enclosure ") != null)
                        {
                            XmlNode node = itemNodes[i].SelectSingleNode("enclosure");
                            item.url = node.Attributes.GetNamedItem("url").Value;
                        }
                        #endregion
                    }

                    // An image with no url child gets an empty url; link is left unset when
                    // missing.
                    if (itemNodes[i].SelectSingleNode("image") != null)
                    {
                        FeedImage img = new FeedImage();
                        XmlNode imgNode = itemNodes[i].SelectSingleNode("image");
                        if (imgNode.SelectSingleNode("url") != null)
                        {
                            img.url = imgNode.SelectSingleNode("url").InnerText;
                        }
                        else
                        {
                            img.url = "";
                        }
                        if (imgNode.SelectSingleNode("link") != null)
                        {
                            img.link = imgNode.SelectSingleNode("link").InnerText;
                        }
                        item.Image = img;
                    }
                    channelItems.Add(item);
                }
            }
            catch (Exception e)
            {

            }
            return channelItems;
        }

        /// <summary>
        /// Reads the normal and premium podcast feeds, up to three items each, and keeps the three
        /// newest overall. Example: six items merged keep the three with the latest PubDate. The
        /// list is stored under the sport code, though neither feed URL depends on it.
        /// </summary>
        void getPodcasts(String sport)
        {
            var normalUrl = baseUrl + podcastsUrl;
            var premiumdUrl = baseUrl + premiumUrl;
            var newList = GetFeedItems(normalUrl, true);
            var newList2 = GetFeedItems(premiumdUrl, true);
            newList.AddRange(newList2);
            // Items without a pubDate have the default DateTime, so they sort last.
            newList = newList.OrderByDescending(x => x.PubDate).ToList();
            if (newList.Count > 3)
            {
                newList.RemoveRange(3, newList.Count - 3);
            }
            if (podcastsDictionary.ContainsKey(sport))
            {
                podcastsDictionary[sport] = new PodcastListWrapper() { podcasts = newList };
            }
            else
            {
                podcastsDictionary.Add(sport, new PodcastListWrapper() { podcasts = newList });
            }
            this.podcasts.PostValue(podcastsDictionary);
        }

        /// <summary>
        /// Uses the all-sports feed for "all", otherwise a feed named after the sport code; a
        /// failed feed posts an empty article list.
        /// </summary>
        void getArticles(String sport)
        {
            var thisUrl = baseUrl + "featured/category/all.rss";
            if (!sport.Equals("all"))
            {
                thisUrl = baseUrl + "featured/category/" + sport + ".rss";
            }

            var newList = GetFeedItems(thisUrl);
            if (articlesDictionary.ContainsKey(sport))
            {
                articlesDictionary[sport] = new ArticleListWrapper() { articles = newList };
            }
            else
            {
                articlesDictionary.Add(sport, new ArticleListWrapper() { articles = newList });
            }
            this.articles.PostValue(articlesDictionary);
        }

        /// <summary>
        /// Requests alerts under a tag path built from the lower-cased sport code. The filter is
        /// left empty for "all"; the argument values are passed through unchanged.
        /// </summary>
        private void getAlert(string sport)
        {
            String sportTag = "tags/" + sport.ToLower() + "/alerts";
            var results = new List<Result>();
            var filter = "";
            if (!sport.ToLower().Equals("all"))
            {
                filter = sport.ToLower();
            }

            DataManager.Manager.getAlerts(sportTag, 1, filter, "1").ContinueWith(
                (Task<AlertData> task) =>
                {
                    // A failed request or missing data falls back to an empty list, so the sport
                    // key is still set and posted.
                    var alert = (task.IsCompletedSuccessfully ? task.Result : null) ?? new AlertData();
                    results = alert.data?.results ?? results;

                    if (alertsDictionary.ContainsKey(sport))
                    {
                        alertsDictionary[sport] = results;
                    }
                    else
                    {
                        alertsDictionary.Add(sport, results);
                    }
                    this.alerts.PostValue(alertsDictionary);
                });
        }

    }
}
