/*
 * Fetches and parses remote content for the sports, site, alert, grid, expert-projection and offer
 * data that this part of DataManager handles, and keeps the sports repository in sync. Most
 * network calls return the raw response string, which callers turn into models with
 * Newtonsoft.Json and then scan for header columns, recording each column's index in slot fields.
 * Several methods fire continuations that write shared fields such as theBatList, theBlitzList,
 * numberBallList and SiteOfferList when they finish, with no ordering between them. Others block
 * on Task.Result. Most queries depend on PreferredSite and PreferredSport being set first.
 */
namespace JallaTra.Core.Data
{
    using JallaTra.Core.Networking.Generic;
    using JallaTra.Core.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Networking.Interfaces;

    public abstract partial class DataManager : IDataManager
    {
        /// <summary>
        /// The repository is cleared before the new list is added, so the result holds exactly
        /// newSports and nothing carried over.
        /// </summary>
        public void updateSportsList(List<ISport> newSports)
        {
            SportsRepository.RemoveAll();
            SportsRepository.Add(newSports);
        }

        public void addSport(ISport sport)
        {
            SportsRepository.Add(sport);
        }

        public void removeSport(ISport sport)
        {
            SportsRepository.Remove(sport);
        }

        /// <summary>
        /// Returns the index of the first sport in Sports whose Id matches. An unknown id also
        /// yields 0, which cannot be told apart from a match at the first position.
        /// </summary>
        public int getSitePositionFromSportId(int id)
        {
            for (int a = 0; a < Sports.Count; a++)
            {
                if (Sports[a].Id == id)
                {
                    return a;
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds the path "notes/note_slate_{siteId}_{sportId}" and appends the key to the path
        /// itself, escaped with Uri.EscapeDataString, instead of leaving it in the query
        /// dictionary. The passed request only holds the dictionary, which replaces any parameters
        /// it already had. The caller gets back a new HttpRequest.
        /// </summary>
        public HttpRequest buildSlatesUrl(HttpRequest request)
        {
            string service = "notes/note_slate_" + PreferredSite.Id + "_" + PreferredSport.Id;
            request.QueryParameters = new Dictionary<string, string>();
            request.QueryParameters.Add("key", "YOUR_SLATES_API_KEY");
            if (request.QueryParameters.ContainsKey("key"))
            {
                service += "?key=" + Uri.EscapeDataString(request.QueryParameters["key"]);
            }

            return new HttpRequest(service);
        }

        /// <summary>
        /// Converts each search hit into a Result in the same order, so the output has one result
        /// per hit. hits, each hit's priority and players, and the primary player must be non-null,
        /// since all of them are dereferenced.
        /// </summary>
        public AlertData getAlertDataFromSearch(AlertSearch search)
        {
            AlertData ret = new AlertData(); 
            ret.data = new AlertResults();
            ret.data.results = new List<Result>();
            // parse object
            for (int a = 0; a < search.hits.Count; a++)
            {
                Result r = new Result();
                Hit h = search.hits[a];
                // Priority maps to a tag id: "urgent" gives "55", "important" gives "56", and any
                // other value gives "57". The match is case-sensitive.
                if (h.priority.Equals("urgent")) {
                    r.priority_tag_id = "55";
                } else if (h.priority.Equals("important")) {
                    r.priority_tag_id = "56";
                } else {
                    r.priority_tag_id = "57";
                }

                r.created_at = h.created_at;
                r.updated_at = h.updated_at;
                r.title = h.title;
                r.analysis = h.analysis;
                r.source_name = h.source_name;
                r.source_url = h.source_url;
                string sport_id = getSportFromName(h.sport_name);

                Players p = h.players;
                List<PlayerAlert> players = new List<PlayerAlert>();
                // The primary player always comes first in the list, followed by any secondaries
                // in their original order. All of them share the sport id resolved from the hit's
                // sport name.
                PlayerAlert alert = getPlayerAlert(p.primary, sport_id);
                players.Add(alert);
                if (p.secondaries != null)
                {
                    foreach (PlayerObject pr in p.secondaries)
                    {
                        PlayerAlert pa = getPlayerAlert(pr, sport_id);
                        players.Add(pa);
                    }
                }

                r.players = players;
                // Marks the result as coming from a search, not from the alerts feed.
                r.isSearch = true;
                ret.data.results.Add(r);
            }

            return ret;
        }

        /// <summary>
        /// Matches the name case-insensitively by lowering it first; for example, "MLB" gives "2".
        /// Unknown names fall back to "1", the same value as "nfl". No name maps to "5". A null
        /// name throws.
        /// </summary>
        private String getSportFromName(String name)
        {
            String ret = name.ToLower();
            if (ret.Equals("nfl"))
            {
                return "1";
            } else if (ret.Equals("mlb")) {
                return "2";
            } else if (ret.Equals("nba"))
            {
                return "3";
            } else if (ret.Equals("nhl"))
            {
                return "4";
            } else if(ret.Equals("pga"))
            {
                return "6";
            }
            return "1";
        }
        /// <summary>
        /// Copies the name, the xml id and the team name into a new PlayerAlert and sets the given
        /// sport id on it.
        /// </summary>
        private PlayerAlert getPlayerAlert(PlayerObject player, String sport) {            
            PlayerAlert pa = new PlayerAlert();
            pa.first_name = player.first_name;
            pa.last_name = player.last_name;
            pa.xml_id = player.player_xml_id;
            pa.team = new TeamInfo();
            pa.team.name = player.team_name;
            pa.sport_id = sport;
            return pa;
        }

        /// <summary>
        /// Each call creates its own HttpClient. Any non-success status returns an empty string
        /// instead of throwing.
        /// </summary>
        public async Task<string> getNumberballCSV(string link)
        {
            var client = new System.Net.Http.HttpClient();

            // string.Format fills any "{0}" placeholder in the link with an empty string. A link
            // that contains other braces throws a FormatException here.
            var download_link = new Uri(string.Format(link, string.Empty));

            var response = await client.GetAsync(download_link);
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStringAsync();
            }
            return "";
        }

        /// <summary>
        /// The response is expected to be a JSON object whose "data" property holds a Post. That
        /// post's results.link is downloaded synchronously inside the continuation and then parsed.
        /// </summary>
        private void getNumberball()
        {
            getPostWithId(NUMBERBALL_ID).ContinueWith(new Action<Task<String>>(t =>
            {
                var result = t.Result;
                // Any parse or download error is swallowed, so numberBallList and the slot arrays
                // keep their earlier values.
                try
                {
                    var wrapper = (JObject)JsonConvert.DeserializeObject(result, typeof(JObject));
                    Post post = JsonConvert.DeserializeObject<Post>(wrapper.GetValue("data").ToString(), DefaultSerializerSettings);
                    String csv = getNumberballCSV(post.results.link).Result;
                    parseNumberball(csv);

                }
                catch (Exception)
                {
                }
            }));
        }

        /// <summary>
        /// Stores every non-empty line, including the header, in numberBallList, then scans only
        /// the header for column positions. Lines are split on Environment.NewLine alone, so a file
        /// using a different line ending stays a single line.
        /// </summary>
        private void parseNumberball(String split_string)
        {
            List<string> split_strings = split_string.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();
            // Every slot found here is written at index 5 of playerIDSlot, fdProjSlot and
            // dkProjSlot.
            int origin = 5;
            numberBallList = split_strings;
            if (split_strings.Count > 0)
            {
                // Grab header
                List<string> strings_split_again = split_strings[0].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                for (int i = 0; i < strings_split_again.Count; i++)
                {
                    String str = strings_split_again[i];
                    if (str.Equals("player_id"))
                    {
                        playerIDSlot[origin] = i;
                    }
                    if (str.Equals("FD"))
                    {
                        fdProjSlot[origin] = i;
                    }
                    // Unlike the exact matches above, any header containing "DK" matches, so the
                    // last such column wins.
                    if (str.Contains("DK"))
                    {
                        dkProjSlot[origin] = i;
                    }
                }
            }
        }

        /// <summary>
        /// Starts both fetches without waiting for them. Either list may be filled first, or not at
        /// all if its request fails.
        /// </summary>
        private void getExpertPlatform()
        {
            getExpertString(BAT_ID);
            getExpertString(BLITZ_ID);
        }
        /// <summary>
        /// Deserializes the grid JSON into a player list and stores it in theBatList or
        /// theBlitzList, depending on which id was asked for. Any other id is parsed and then
        /// dropped.
        /// </summary>
        private void getExpertString(int post_id)
        {
            getJsonGridWithId(post_id).ContinueWith(new Action<Task<string>>(t =>
            {
                var result = t.Result;
                try
                {
                    var strings = (List<GridJsonPlayerObject>)JsonConvert.DeserializeObject(result, typeof(List<GridJsonPlayerObject>));
                    if (post_id == BAT_ID) {
                        theBatList = strings;
                    } else if (post_id == BLITZ_ID) {
                        theBlitzList = strings;
                    }
                } catch(Exception)
                {
                }
            }));
        }

        /// <summary>
        /// Picks the first grid for the preferred sport and site, or uses source instead when
        /// source is non-empty, then fetches and parses that grid synchronously. Returns null when
        /// no positive id results or the JSON fails to parse.
        /// </summary>
        public GridJsonObject getJsonGrid(List<Grid> allGrids, string source)
        {
            // lineuphq_sport is checked first, and a match there decides the grid outright. If it
            // is null or does not match, sport is checked the same way. A "golf" hashtag also
            // matches "pga". An empty or missing site_id matches every site. A non-numeric site_id
            // makes long.Parse throw, and this happens outside the try block.
            List<Grid> grid_list = allGrids.Where(arg => {
                if (arg.lineuphq_sport!=null) {
                    if (arg.lineuphq_sport.Equals(PreferredSport.Hashtag.ToLower()) || PreferredSport.Hashtag.ToLower() == "golf" && arg.lineuphq_sport.Equals("pga")) {
                        if (arg.site_id == null || arg.site_id.Equals("") || long.Parse(arg.site_id) == PreferredSite.Id)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                if (arg.sport!=null) {
                    if (arg.sport.Equals(PreferredSport.Hashtag.ToLower()) || PreferredSport.Hashtag.ToLower() == "golf" && arg.sport.Equals("pga"))
                    {
                        if (arg.site_id == null || arg.site_id.Equals("") || long.Parse(arg.site_id) == PreferredSite.Id)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                return false;
                }).ToList();
            long grid_id = -1;
            if (grid_list.Count > 0)
            {
                grid_id = grid_list[0].id;
            }

            // A non-empty source overrides the filtered choice and must parse as a long. The id is
            // later cast to int, so it must fit.
            if (source != null && (!source.Equals("")))
            {
                grid_id = long.Parse(source);
            }
            if (grid_id > 0) {
                string result = getJsonGridWithId((int)grid_id).Result;
                try
                {
                    var strings = (List<GridJsonPlayerObject>)JsonConvert.DeserializeObject(result, typeof(List<GridJsonPlayerObject>));
                    return new GridJsonObject() { thisList = strings, this_grid_id = grid_id };
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Blocks on the grid request. When the id is BAT_ID or BLITZ_ID, it also refreshes the
        /// matching cached list. It returns null if deserialization throws.
        /// </summary>
        public GridJsonObject getExpertGrid(int this_id)
        {
            string result = getJsonGridWithId(this_id).Result;
            try
            {
                var strings = (List<GridJsonPlayerObject>)JsonConvert.DeserializeObject(result, typeof(List<GridJsonPlayerObject>));
                GridJsonObject gridJson = new GridJsonObject();
                gridJson.thisList = strings;
                gridJson.this_grid_id = this_id;
                if (this_id == BAT_ID) {
                    theBatList = strings;
                } else if (this_id == BLITZ_ID) {
                    theBlitzList = strings;
                }
                return gridJson;

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Selects a grid id exactly as getJsonGrid does, but fetches it as a post and parses the
        /// post's metadata string into column slots for the preferred site. Returns null when no id
        /// is found or when any parsing step throws.
        /// </summary>
        public GridExpertSlotObject getCurrentGrid(List<Grid> allGrids, string source)
        {
            List<Grid> grid_list = allGrids.Where(arg => {
                if (arg.lineuphq_sport!=null) {
                    if (arg.lineuphq_sport.Equals(PreferredSport.Hashtag.ToLower()) || PreferredSport.Hashtag.ToLower() == "golf" && arg.lineuphq_sport.Equals("pga")) {
                        if (arg.site_id == null || arg.site_id.Equals("") || long.Parse(arg.site_id) == PreferredSite.Id)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                if (arg.sport!=null) {
                    if (arg.sport.Equals(PreferredSport.Hashtag.ToLower()) || PreferredSport.Hashtag.ToLower() == "golf" && arg.sport.Equals("pga"))
                    {
                        if (arg.site_id == null || arg.site_id.Equals("") || long.Parse(arg.site_id) == PreferredSite.Id)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                return false;
                }).ToList();
            long grid_id = -1;
            if (grid_list.Count > 0)
            {
                grid_id = grid_list[0].id;
            }

            if (source != null && (!source.Equals("")))
            {
                grid_id = long.Parse(source);
            }
            if (grid_id > 0) {
                string result = getPostWithId((int)grid_id).Result;
                try
                {
                    var wrapper = (JObject)JsonConvert.DeserializeObject(result, typeof(JObject));
                    Post post = JsonConvert.DeserializeObject<Post>(wrapper.GetValue("data").ToString(), DefaultSerializerSettings);
                    string meta = post.results.metadata;
                    GridExpertSlotObject gridExpert = parseGridString(meta, PreferredSite.Id);
                    gridExpert.this_grid_id = grid_id;
                    return gridExpert;
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// The metadata is a JSON object whose "Grid" property deserializes to a Grid. Its text is
        /// a CSV split on any line ending. Only the header row is scanned. When several columns
        /// match the same slot, the last one wins.
        /// </summary>
        public GridExpertSlotObject parseGridString(String metadata, long site_id)
        {
            GridExpertSlotObject ge = new GridExpertSlotObject();
            var wrapper = (JObject)JsonConvert.DeserializeObject(metadata, typeof(JObject));
            string this_text = JsonConvert.DeserializeObject<Grid>(wrapper.GetValue("Grid").ToString(), DefaultSerializerSettings).text;
            List<string> strings_list = this_text.Split(new[] { Environment.NewLine, "\r", "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            ge.thisList = strings_list;
            if (strings_list.Count > 0)
            {
                List<string> split_strings = strings_list[0].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                for (int i = 0; i < split_strings.Count; i++)
                {
                    string str = split_strings[i];
                    // Example: the header "PlayerID,Name,FPTS,pOwn" with site_id 20 gives
                    // player_id_slot 0, draftkings_slot 2 and draftkings_pown_slot 3.
                    if (str.Equals("PLAYERID") || str.Equals("player_id") || str.Equals("PlayerID"))
                    {
                        ge.player_id_slot = i;
                    }
                    else if (str.Equals("FPTS") || str.Equals("fpts"))
                    {
                        if (site_id == 2)
                        {
                            ge.fanduel_slot = i;

                        }
                        else if (site_id == 20)
                        {
                            ge.draftkings_slot = i;
                        }
                        else if (site_id == 50)
                        {
                            ge.yahoo_slot = i;
                        }
                        else if (site_id == 71)
                        {
                            ge.superdraft_slot = i;
                        }
                    }
                    else if (str.Equals("FD") || str.Equals("FDFPTS"))
                    {
                        ge.fanduel_slot = i;
                    }
                    else if (str.Equals("DK") || str.Equals("DKFPTS"))
                    {
                        ge.draftkings_slot = i;
                    }
                    else if (str.Equals("Y!") || str.Equals("Y!FPTS"))
                    {
                        ge.yahoo_slot = i;
                    }
                    else if (str.Equals("SDFPTS"))
                    {
                        ge.superdraft_slot = i;
                    }
                    else if (str.ToLower().Equals("pown"))
                    {
                        if (site_id == 2)
                        {
                            ge.fanduel_pown_slot = i;
                        }
                        else if (site_id == 20)
                        {
                            ge.draftkings_pown_slot = i;
                        }
                        else if (site_id == 50)
                        {
                            ge.yahoo_pown_slot = i;
                        }
                        else if (site_id == 71)
                        {
                            ge.superdraft_pown_slot = i;
                        }
                    }
                    else if (str.ToLower().Equals("dkpown"))
                    {
                        ge.draftkings_pown_slot = i;
                    }
                    else if (str.ToLower().Equals("fdpown"))
                    {
                        ge.fanduel_pown_slot = i;
                    }
                    else if (str.ToLower().Equals("y!pown"))
                    {
                        ge.yahoo_pown_slot = i;
                    }
                    else if (str.ToLower().Equals("sdpown"))
                    {
                        ge.superdraft_pown_slot = i;
                    }
                }
            }
            return ge;
        }

        /// <summary>
        /// Fetches active sites and hands the response to ProcessSitesJsonObjects, whose bool
        /// becomes the task result.
        /// </summary>
        private Task<bool> getDynamicSites()
        {
            return JallaTraApiClient.GetAsync<ModelListResponse<ISite>>(new HttpRequest("sites/all/active")).ContinueWith<bool>(ProcessSitesJsonObjects);
        }

        /// <summary>
        /// Replaces any existing query parameters and fills in key, limit and page; for example,
        /// currentpage 3 gives page "3". The tags parameter is added only for a non-empty tag, and
        /// a null tag throws. The same request object is returned.
        /// </summary>
        public HttpRequest buildAlertsUrl(HttpRequest request, int currentpage, string tag, string limit)
        {
            request.QueryParameters = new Dictionary<string, string>();
            request.QueryParameters.Add("key", "YOUR_ALERTS_API_KEY");
            request.QueryParameters.Add("limit", limit);
            request.QueryParameters.Add("page", currentpage + "");
            if (!tag.Equals(""))
            {
                request.QueryParameters.Add("tags", tag);
            }
			
            return request;
        }
        /// <summary>
        /// With the defaults, the request asks for 20 alerts with no tag filter. toAlertData
        /// converts the response.
        /// </summary>
        public Task<AlertData> getAlerts(string url, int currentpage, string tag = "", string limit = "20")
        {
            return JallaTraApiClient.GetAsync<JsonResponse<AlertData>>(buildAlertsUrl(new HttpRequest(url), currentpage, tag, limit)).ContinueWith<AlertData>(toAlertData);
        }

        /// <summary>
        /// Replaces the query parameters with just the key. The single-post and single-player
        /// requests share this builder.
        /// </summary>
        public HttpRequest buildSingleAlertUrl(HttpRequest request)
        {
            request.QueryParameters = new Dictionary<string, string>();
            request.QueryParameters.Add("key", "YOUR_ALERTS_API_KEY");
            return request;
        }
        public Task<AlertPost> getSingleAlertPost(string url)
        {
            return JallaTraApiClient.GetAsync<JsonResponse<AlertPost>>(buildSingleAlertUrl(new HttpRequest(url))).ContinueWith<AlertPost>(toAlertPost);
        }
        public Task<AlertPlayer> getSingleAlertPlayer(string url)
        {
            return JallaTraApiClient.GetAsync<JsonResponse<AlertPlayer>>(buildSingleAlertUrl(new HttpRequest(url))).ContinueWith<AlertPlayer>(toAlertPlayer);
        }

        private Task<bool> getIncentives()
        {
            return JallaTraApiClient.GetAsync<ModelListResponse<Product>>(new HttpRequest("products/all/incentives")).ContinueWith<bool>(ProcessIncentives);
        }

        /// <summary>
        /// Replaces the query parameters with only the site name.
        /// </summary>
        public HttpRequest buildGridJsonUrl(HttpRequest request, string site)
        {
            request.QueryParameters = new Dictionary<string, string>();
            request.QueryParameters.Add("site", site);
            return request;
        }

        /// <summary>
        /// Unlike the other fetchers, this one goes through RgClient. It requests "grids/{id}.json"
        /// with the preferred site's name in lower case. It returns the raw response string, or
        /// null when there is no response, and leaves deserialization to the caller.
        /// </summary>
        public Task<string> getJsonGridWithId(int post_id)
        {
            return RgClient.GetAsync<ModelResponse<PostObject>>(buildGridJsonUrl(new HttpRequest("grids/" + post_id + ".json"),PreferredSite.Name.ToLower())).ContinueWith((task) =>
            {
                return ((HttpResponse<ModelResponseBody<PostObject>>)task.Result)?.ResponseString;
            });
        }

        /// <summary>
        /// This and the three fetchers below follow the same pattern: GET a path built from the id
        /// through JallaTraApiClient, then return the raw ResponseString, or null when the result
        /// is null.
        /// </summary>
        public Task<string> getPostWithId(int post_id)
        {
            return JallaTraApiClient.GetAsync<ModelResponse<PostObject>>(new HttpRequest("posts/" + post_id)).ContinueWith((task) =>
            {
                return ((HttpResponse<ModelResponseBody<PostObject>>)task.Result)?.ResponseString;
            });
        }

        public Task<string> getGrindDownScheduleWithId(int post_id)
        {
            return JallaTraApiClient.GetAsync<ModelResponse<GrindDownSchedule>>(new HttpRequest("posts/" + post_id + "/schedules")).ContinueWith((task) =>
            {
                return ((HttpResponse<ModelResponseBody<GrindDownSchedule>>)task.Result)?.ResponseString;
            });
        }

        public Task<string> getNonCoreWithProductId(int productId)
        {
            return JallaTraApiClient.GetAsync<ModelResponse<ColumnRootObject>>(new HttpRequest("products/" + productId + "/columns")).ContinueWith((task) =>
            {
                return ((HttpResponse<ModelResponseBody<ColumnRootObject>>)task.Result)?.ResponseString;
            });
        }

        public Task<string> getGrindDownWithId(int schedule_id)
        {
            return JallaTraApiClient.GetAsync<ModelResponse<GrindDownRootObject>>(new HttpRequest("schedules/" + schedule_id + "/grind-downs")).ContinueWith((task) =>
            {
                return ((HttpResponse<ModelResponseBody<GrindDownRootObject>>)task.Result)?.ResponseString;
            });
        }

        /// <summary>
        /// Fetches the offers file named for today's date through CVRClient and returns its raw
        /// body. It does not null-check the response.
        /// </summary>
        public Task<String> getSiteOffers()
        {
            HttpRequest apiRequest = buildOfferUrl();
            return CVRClient.GetAsync<ModelResponse<OfferRoot>>(apiRequest)
                .ContinueWith(o => o.Result.ResponseString);
        }

        /// <summary>
        /// Expects a JSON object with an "offers" array. SiteOfferList is replaced only when
        /// parsing succeeds and yields a non-null list, so failures keep the previous offers.
        /// </summary>
        public Task UpdateOffers()
        {
            return getSiteOffers().ContinueWith(task => {
                string result = task.Result;
                try
                {
                    var wrapper = (JObject)JsonConvert.DeserializeObject(result, typeof(JObject));
                    List<SiteOffers> offers = JsonConvert.DeserializeObject<List<SiteOffers>>(wrapper.GetValue("offers").ToString(), DefaultSerializerSettings);
                    if (offers != null)
                    {
                        SiteOfferList = offers;
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Compares against each entry's site and sport using the lowercased site name and sport
        /// hashtag, and cleans only the first matching entry. With no match it returns a new empty
        /// list. Both ids must resolve through GetSite and GetSport.
        /// </summary>
        public List<Offer> getOffersForSiteAndSport(long siteId, long sportId) {
            ISite this_site = GetSite(siteId);
            ISport this_sport = GetSport(sportId);
            foreach (SiteOffers offer in SiteOfferList) {
                if (offer.site.Equals(this_site.Name.ToLower()) && offer.sport.Equals(this_sport.Hashtag.ToLower())) {
                    return cleanOfferList(offer.offers);
                }
            }
            return new List<Offer>();
        }

        /// <summary>
        /// As a side effect, sets WrCbOffer to the last offer whose name contains the matchup chart
        /// text, whether or not that offer passes the filter. The filter keeps offers whose
        /// incentives equal "1" and whose route contains "article" in any case.
        /// </summary>
        private List<Offer> cleanOfferList(List<Offer> offer) {
            List<Offer> ret = new List<Offer>();
            foreach (Offer o in offer)
            {
                if (o.name.Contains("WR/CB Matchup Chart")) {
                    WrCbOffer = o;
                }
                if (o.incentives != null && o.incentives.Equals("1") && o.route.ToLower().Contains("article"))
                {
                    ret.Add(o);
                }
            }
            return ret;
        }

        /// <summary>
        /// The date comes from the device's local clock, so the file requested near midnight
        /// depends on the local time zone.
        /// </summary>
        private HttpRequest buildOfferUrl() {
            return new HttpRequest("ecr-backup/offers-" + DateTime.Now.ToString("yyyy-MM-dd") + ".json");
        }
    }
}
