/*
 * Builds HTTP requests for projection, ownership, slate, CVR, note, profile and game-log
 * endpoints, and fetches them through shared clients such as ProjectionsClient, RgClient,
 * CVRClient, S3Client and SlateClient. Each build method only puts together a relative path and
 * query parameters. The matching get method passes that request to a client and unwraps the result
 * in a ContinueWith continuation, and most of them return the raw response body as a string.
 * Several methods block on Task.Run(...).Result, so their callers wait synchronously. The class
 * also checks product access, tracks the user's unresolved bets and first weight-2 pick in shared
 * fields, and pulls matchup attributes out of an HTML snippet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using System.Net.Http;
using System.Text.RegularExpressions;
using JallaTra.Core.Networking.Interfaces;

using JallaTra.Core.Networking.Generic;

namespace JallaTra.Core.Data
{
    public abstract partial class DataManager : IDataManager
    {
        public HttpRequest buildGenericPownUrl(string sport, string date)
        {
            // The path is the lower-cased preferred site name followed by
            // "<sport>-ownership/<date>.json". A site named "SiteA" with sport "nba" and date D
            // gives "sitea/nba-ownership/D.json".
            HttpRequest request = new HttpRequest(PreferredSite.Name.ToLower() + "/" + sport + "-ownership/" + date + ".json");
            return request;
        }

        public Task<string> getGenericPown(string sport, string date)
        {
            // GetAsync is typed to the model, but the continuation casts the result to
            // HttpResponse of ModelResponseBody and returns only ResponseString, so callers get
            // unparsed JSON. A faulted request makes task.Result throw inside the continuation,
            // which faults the returned task. A null response yields null, and a response of
            // another type makes the explicit cast throw.
            return ProjectionsClient.GetAsync<ModelResponse<GenericSportsPOWNObject>>(buildGenericPownUrl(sport, date))
                .ContinueWith(task =>
                {
                    var jsonResponse = (HttpResponse<ModelResponseBody<GenericSportsPOWNObject>>)task.Result;
                    return jsonResponse?.ResponseString;
                });
        }

        public HttpRequest buildLHQXSlatesUrl(string sport,string date)
        {
            // Here the date comes before the slates segment, unlike the ownership and order paths.
            // Sport "nfl" with date D gives "v2.00/D/slates/nfl-master.json".
            HttpRequest request = new HttpRequest("v2.00/"+date+"/slates/"+sport + "-master.json");
            
            return request;
        }

        public Task<string> getLHQXSlates(string sport,string date)
        {
            // Uses the same unwrap pattern as getGenericPown, returning the raw JSON string, or
            // null when the client returns no response.
            return ProjectionsClient.GetAsync<ModelResponse<LHQXSlatesObject>>(buildLHQXSlatesUrl(sport, date))
                .ContinueWith(task =>
                {
                    var jsonResponse = (HttpResponse<ModelResponseBody<LHQXSlatesObject>>)task.Result;
                    return jsonResponse?.ResponseString;
                });
        }

        public HttpRequest buildLHQXSportsUrl(string date)
        {
            // A single file per date covers all sports: "v2.00/D/slates/all.json".
            HttpRequest request = new HttpRequest("v2.00/" + date + "/slates/all.json");

            return request;
        }

        public Task<string> getLHQXSports(string date)
        {
            return ProjectionsClient.GetAsync<ModelResponse<LHQXSportsObject>>(buildLHQXSportsUrl(date))
                .ContinueWith(task =>
                {
                    var jsonResponse = (HttpResponse<ModelResponseBody<LHQXSportsObject>>)task.Result;
                    return jsonResponse?.ResponseString;
                });
        }

        public HttpRequest buildLHQXAttributesUrl(string sport,string date,string slate_id,string site)
        {
            // Date, site and slate_id are sent as query parameters on a fresh dictionary, not as
            // path segments; only the sport goes into the path.
            HttpRequest request = new HttpRequest("schedules/"+sport + "/game-attributes")
            {
                QueryParameters = new Dictionary<string, string>(),
            };
            request.QueryParameters.Add("date",date);
            request.QueryParameters.Add("site", site);
            request.QueryParameters.Add("slate_id", slate_id);

            return request;
        }

        public Task<string> getLHQXAttributes(string sport, string date, string slate_id, string site)
        {
            // Goes through RgClient rather than ProjectionsClient, but still returns the raw JSON
            // string, or null.
            return RgClient.GetAsync<ModelResponse<LHQAttributesRoot>>(buildLHQXAttributesUrl(sport, date, slate_id, site))
                .ContinueWith(task =>
                {
                    var jsonResponse = (HttpResponse<ModelResponseBody<LHQAttributesRoot>>)task.Result;
                    return jsonResponse?.ResponseString;
                });
        }
        public HttpRequest buildGenericBattingOrderUrl(string sport, string date)
        {
            // Same shape as the ownership path with "-order" in place of "-ownership", for example
            // "sitea/mlb-order/D.json".
            HttpRequest request = new HttpRequest(PreferredSite.Name.ToLower() + "/" + sport + "-order/" + date + ".json");
            return request;
        }

        //coming as string so that can get raw json
        public Task<string> getGenericBattingOrder(string sport, string date)
        {
            return ProjectionsClient.GetAsync<ModelResponse<GenericSportsOrderObject>>(buildGenericBattingOrderUrl(sport, date))
                .ContinueWith(task =>
                {
                    var jsonResponse = (HttpResponse<ModelResponseBody<GenericSportsOrderObject>>)task.Result;
                    return jsonResponse?.ResponseString;
                });
        }

        public Task<string> UpdateCVR(int tier)
        {
            // Only the tier comes from the caller; the date, sport and site are read from current
            // state when the request is built.
            var request = buildCVRUrl(tier);
            return ProjectionsClient.GetAsync<ModelResponse<ICVRRoot>>(request)
                .ContinueWith(task =>
                {
                    var jsonResponse = (HttpResponse<ModelResponseBody<ICVRRoot>>)task.Result;
                    return jsonResponse?.ResponseString;
                });
        }

        private HttpRequest buildCVRUrl(int tier)
        {
            // DateTime.Now makes the date segment follow the machine's local clock. Sport "NFL",
            // site "SiteA" and tier 2 give "v1.00/cvr/<today>/nfl/sitea/tier2.json".
            HttpRequest request = new HttpRequest("v1.00/cvr/" + DateTime.Now.ToString("yyyy-MM-dd") + "/" + PreferredSport.Name.ToLower() + "/" + PreferredSite.Name.ToLower() + "/tier" + tier.ToString() + ".json");
            return request;
        }

        public Task<string> getCVR()
        {
            var request = buildCVRRequest();
            // Uses CVRClient and a different model type from UpdateCVR, but returns the body the
            // same way, as a raw string or null.
            return CVRClient.GetAsync<ModelResponse<ICVRSource>>(request)
                .ContinueWith(task =>
                {
                    var jsonResponse = (HttpResponse<ModelResponseBody<ICVRSource>>)task.Result;
                    return jsonResponse?.ResponseString;
                });
        }

        private HttpRequest buildCVRRequest()
        {
            // Only the local date varies, so every call on the same day requests the same file.
            HttpRequest request = new HttpRequest("ecr-backup/" + DateTime.Now.ToString("yyyy-MM-dd") + ".json");

            return request;
        }
        public HttpRequest buildProjectionsUrl(PlayerProjectionsRequest request)
        {
            // A segment is appended only when its key is present: date takes priority over week,
            // then "/sport_id", then "/stat_group.json". Date D, sport_id 1 and stat_group
            // "nfl-qb" give "v2.00/projected-stats/all/daily/D/1/nfl-qb.json". Without stat_group
            // no ".json" is added, and the incoming query parameters are not carried onto the new
            // request.
            string URL_path = "v2.00/projected-stats/all/daily/";
            if (request.QueryParameters.ContainsKey("date"))
            {
                URL_path += request.QueryParameters["date"];
            }
            else if (request.QueryParameters.ContainsKey("week"))
            {
                URL_path += request.QueryParameters["week"];
            }

            if (request.QueryParameters.ContainsKey("sport_id"))
            {
                URL_path += "/" + request.QueryParameters["sport_id"];
            }
            
            if (request.QueryParameters.ContainsKey("stat_group")) {
                URL_path += "/" + request.QueryParameters["stat_group"] + ".json";
            }

            HttpRequest result = new HttpRequest(URL_path);

            return result;
        }

        public async Task<LineupNote> GetLineupNote()
        {
            LineupNoteRequest request = new LineupNoteRequest();

            // The completed request task is handed to ProcessLineupNote, and its return value
            // becomes the awaited LineupNote.
            return await S3Client.GetAsync<JsonResponse<LineupNote>>(request)
                .ContinueWith(ProcessLineupNote); 
        }

        //copying this method in player/stats classes so that we don't have to worry about lack of params hanging around
        public bool hasProduct(long site_id, long sport_id)
        {
            // Promo sites are checked first and grant access for any sport on their site. The cast
            // to Site throws if a promo entry is another ISite implementation.
            bool retVal = false;
            foreach (ISite thisSite in PromoSites)
            {
                if(((Site)thisSite).Id == site_id)
                {
                    retVal = true;
                    return retVal;
                }
            }
            // When no user is loaded, only promo sites can grant access.
            if (thisUser != null)
            {
                //iterate over products
                foreach (var product in thisUser.data.results.user_products)
                {
                    // A product counts only when its site_id is present and parses to the
                    // requested site; long.Parse throws on non-numeric text.
                    if(product.product.site_id != null && long.Parse(product.product.site_id) == site_id)
                    {
                        // A null sport_id covers every sport on that site, so a product with
                        // site_id "5" and no sport_id matches both (5, 1) and (5, 3).
                        if (product.product.sport_id == null || long.Parse(product.product.sport_id)==sport_id)
                        {
                            retVal = true;
                            return retVal;
                        }
                    }
                }
            }
            return retVal;

        }

        public Task<List<ILegacyProjection>> GetAllProjectionsForSport(ISport thisSport = null)
        {
            if (thisSport == null)
            {
                thisSport = PreferredSport;//an attempt to not crash
            }
            // The list follows the fetch order for each sport, and a fetch that returns null adds
            // nothing.
            List<ILegacyProjection> optimalList = new List<ILegacyProjection>();
            if (thisSport.Id == 1)//football
            {

                // The first three stat groups are fetched one after another on the thread pool and
                // waited on with .Result, so this method blocks its caller until they finish. Only
                // the defense fetch stays asynchronous, in the returned continuation. A failed
                // blocking fetch throws AggregateException here.
                Task<LegacyProjection[]> tsk1 = Task.Run(async () =>
                {
                    return await UpdateProjections(thisSport, "nfl-qb");
                });
                ILegacyProjection[] retArr1 = tsk1.Result;
                ILegacyProjection[] playerArr = retArr1 ?? new ILegacyProjection[0];
                Task<LegacyProjection[]> tsk2 = Task.Run(async () =>
                {
                    return await UpdateProjections(thisSport, "nfl-flex");
                });
                ILegacyProjection[] retArr2 = tsk2.Result;
                ILegacyProjection[] flexArr = retArr2 ?? new ILegacyProjection[0];
                
                Task<LegacyProjection[]> tsk3 = Task.Run(async () =>
                {
                    return await UpdateProjections(thisSport, "nfl-kicker");
                });
                ILegacyProjection[] retArr3 = tsk3.Result;
                ILegacyProjection[] kickerArr = retArr3 ?? new ILegacyProjection[0];

                // The continuation reads task3.Result, so a failed defense fetch faults the
                // returned task. The list is filled in qb, flex, kicker, defense order.
                return UpdateProjections(thisSport, "nfl-defense").ContinueWith<List<ILegacyProjection>>((task3) =>
                {
                    ILegacyProjection[] retArr4 = task3.Result;
                    ILegacyProjection[] teamArr = retArr4 ?? new ILegacyProjection[0];

                    optimalList.AddRange(playerArr);
                    optimalList.AddRange(flexArr);
                    optimalList.AddRange(kickerArr);
                    optimalList.AddRange(teamArr);
                    return optimalList;
                });
            }
            else if (thisSport.Id == 2)//baseball
            {
                // Hitters are fetched and waited on before the pitcher fetch starts, and they come
                // first in the list.
                Task<LegacyProjection[]> tsk1 = Task.Run(async () =>
                {
                    return await UpdateProjections(thisSport, "mlb-hitter");
                });
                ILegacyProjection[] retArr1 = tsk1.Result;
                ILegacyProjection[] hitterArr = retArr1 ?? new ILegacyProjection[0];
                return UpdateProjections(thisSport, "mlb-pitcher").ContinueWith<List<ILegacyProjection>>((task2) =>
                {
                    ILegacyProjection[] retArr2 = task2.Result;
                    ILegacyProjection[] pitcherArr = retArr2 ?? new ILegacyProjection[0];
                    optimalList.AddRange(hitterArr);
                    optimalList.AddRange(pitcherArr);
                    return optimalList;
                });

            }
            else if (thisSport.Id == 3)//basketball
            {
                // Basketball uses a single stat group, so nothing blocks.
                return UpdateProjections(thisSport, "nba-player").ContinueWith<List<ILegacyProjection>>((task3) =>
                {
                    ILegacyProjection[] retArr4 = task3.Result;
                    ILegacyProjection[] playerArr = retArr4 ?? new ILegacyProjection[0];

                    optimalList.AddRange(playerArr);
                    return optimalList;
                });
            }
            else if (thisSport.Id == 4)//hockey
            {
                // Skaters are fetched with a blocking wait, as hitters are above, and goalies are
                // appended after them.
                Task<LegacyProjection[]> tsk1 = Task.Run(async () =>
                {
                    return await UpdateProjections(thisSport, "nhl-skater");
                });
                ILegacyProjection[] retArr1 = tsk1.Result;
                ILegacyProjection[] skaterArr = retArr1 ?? new ILegacyProjection[0];
                return UpdateProjections(thisSport, "nhl-goalie").ContinueWith<List<ILegacyProjection>>((task4) =>
                {
                    ILegacyProjection[] retArr2 = task4.Result;
                    ILegacyProjection[] goalieArr = retArr2 ?? new ILegacyProjection[0];
                    optimalList.AddRange(skaterArr);
                    optimalList.AddRange(goalieArr);
                    return optimalList;
                });
            }
            else
            {
                // Any other Id, including unknown ones, is treated as golf.
                return UpdateProjections(thisSport, "pga-golfer").ContinueWith<List<ILegacyProjection>>((task5) =>
                {
                    ILegacyProjection[] retArr4 = task5.Result;
                    ILegacyProjection[] allArr = retArr4 ?? new ILegacyProjection[0];

                    optimalList.AddRange(allArr);
                    return optimalList;
                });
            }
        }

        public string getStatGroupForProjection(long sport_id, string position)
        {
            // Positions are matched by lower-cased substring, so the order of the checks decides
            // overlaps. Unknown sport ids return an empty string, and a null position throws for
            // sports 1, 2 and 4.
            string retVal = "";
            switch (sport_id)
            {

                case 1:
                    // "qb" is tested before "k" and "d", so quarterbacks map to offense. After
                    // that, "K" gives nfl-kicker, "DST" contains "d" and gives nfl-defense, and
                    // "WR" falls through to nfl-offense.
                    if (position.ToLower().Contains("qb"))
                    {
                        retVal = "nfl-offense";
                    }
                    else if (position.ToLower().Contains("k"))
                    {
                        retVal = "nfl-kicker";
                    }
                    else if (position.ToLower().Contains("d"))
                    {
                        retVal = "nfl-defense";
                    }
                    else
                    {
                        retVal = "nfl-offense";
                    }
                    break;
                case 2:
                    // Any position containing "p", such as "SP" or "RP", counts as a pitcher; "OF"
                    // or "1B" give mlb-hitter.
                    if (position.ToLower().Contains("p"))
                    {
                        retVal = "mlb-pitcher";
                    }
                    else
                    {
                        retVal = "mlb-hitter";
                    }
                    break;
                case 3:
                    retVal = "nba-player";
                    break;
                case 4:
                    // "G" maps to goalie, while "C", "LW" or "D" contain no "g" and map to skater.
                    if (position.ToLower().Contains("g"))
                    {
                        retVal = "nhl-goalie";
                    }
                    else
                    {
                        retVal = "nhl-skater";
                    }
                    break;
                case 6:
                    retVal = "pga-golfer";
                    break;
                default:
                    break;
            }
            return retVal;
        }
        
        #region NoteImage
        public HttpRequest buildPlayerNoteUrl(HttpRequest request)
        {
            // Any query parameters already on the passed request are replaced, leaving only "key".
            // The same request object is changed and returned.
            request.QueryParameters = new Dictionary<string, string>();
            request.QueryParameters.Add("key", "YOUR_API_KEY");
            return request;
        }

        public async Task<PlayerNote> getPlayerNote(string url)
        {
            // task.Result and Response.Content are read inside the continuation, so a failed
            // request faults it and awaiting this method rethrows an AggregateException.
            return await JallaTraApiClient.GetAsync<JsonResponse<PlayerNote>>(buildPlayerNoteUrl(new HttpRequest(url)))
               .ContinueWith(task => task.Result.Response.Content);
        }
        #endregion
        #region PLayerProfile
        public HttpRequest buildPlayerProfileUrl(HttpRequest request)
        {
            // As with the note builder, the request's query collection is replaced by one that
            // holds only "key".
            request.QueryParameters = new Dictionary<string, string>();
            request.QueryParameters.Add("key", "YOUR_API_KEY");
            return request;
        }

        public async Task<ProfilePlayerObject> getPlayerProfile(string id)
        {
            // The id is inserted unchanged, so "42" gives "/players/42"; unlike the other paths
            // here, this one starts with a slash.
            string url = "/players/" + id;
            return await SlateClient.GetAsync<JsonResponse<ProfilePlayerObject>>(buildPlayerProfileUrl(new HttpRequest(url)))
                .ContinueWith(task => task.Result.Response.Content);
        }
        #endregion

        #region GameLogs
        public async Task<GameLogData> getGameLogs(long sport_id, string stat_group, string xml_id)
        {
            string version = "v2.00";
            // Sport_id 3, stat_group "nba-player" and xml_id X give
            // "gamelogs/v2.00/3/nba-player/X.json"; no query parameters are added.
            string url = "gamelogs/" + version + "/" + sport_id + "/" + stat_group + "/" + xml_id + ".json";
            return await ProjectionsClient.GetAsync<JsonResponse<GameLogData>>(new HttpRequest(url))
                .ContinueWith(task => task.Result.Response.Content);
        }
        #endregion

        public EBBetData getUnresolvedBets(long userid)
        {
            // getBets runs on the thread pool and the caller blocks on .Result, so a failed fetch
            // throws AggregateException here.
            Task<EBBetData> task = Task.Run(async () =>
            {
                return await getBets("users/" + userid.ToString() + "/unresolved");
            });
            return task.Result;
        }

        public bool updateUnresolvedBets()
        {
            // Bets are fetched only for a user with at least one group. Otherwise myUnresolved and
            // the sharp-pick fields keep their old values and false is returned.
            if (everyBetUser.data.user.groups.Count > 0)
            {
                Task<EBBetData> task = Task.Run(async () =>
                {
                    return await getBets("users/" + everyBetUser.data.user.id.ToString() + "/unresolved");
                });
                myUnresolved = task.Result;

                // Must run after myUnresolved is replaced, because currentSharpBet and sharpPicks
                // are derived from it.
                checkSharpPicks();

                return true;
            }
            else { return false; }
        }

        void checkSharpPicks()
        {
            // Both fields are cleared first so an earlier pick does not survive when the new data
            // holds none.
            currentSharpBet = null;
            sharpPicks = false;
            if(myUnresolved != null && myUnresolved.data != null && myUnresolved.data.games != null) { 
            foreach (var g in myUnresolved.data.games)
            {
                foreach (var c in g.cards)
                {
                    foreach (var market in c.markets)
                    {
                        if (market.user_picks != null)
                        {
                            foreach (var userPick in market.user_picks)
                            {
                                // The search walks games, then cards, then markets, then picks,
                                // and the first pick with weight 2 wins. That pick gets
                                // back-references to its game and card, which changes the pick
                                // object inside myUnresolved, and the search stops.
                                if (userPick.weight == 2)
                                {
                                    currentSharpBet = userPick;
                                    currentSharpBet.game = g;
                                    currentSharpBet.card = c;
                                    sharpPicks = true;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            }
        }


        public string getFavorite(SAOOdds odds)
        {
            // Returns the favorite when it is present and an empty string when odds or its
            // favorite is null, so callers never get null.
            if(odds?.favorite != null) { 
            return odds?.favorite;
            }
            return "";

        }
        public async Task<string> getSlatesForSportAndSite(string sport, string site)
        {
            // Builds its own absolute URL and a new HttpClient instead of using the shared
            // clients; sport and site are concatenated without escaping.
            string URL = "https://jallatra.com/slates/" + sport + ".json?site="+site;
            var client = new HttpClient();
            
            HttpResponseMessage response = await client.GetAsync(URL);
            // A non-success status code yields an empty string, while transport failures surface
            // as exceptions from GetAsync.
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStringAsync();
            }
            return "";
        }

        public SAOOddsCompareExpertPick getOddsCompareData(string html)
        {
            // The pattern is greedy and, without Singleline, does not cross line breaks, so on
            // each line it removes everything from the first "<div" to the last "</div>".
            string cleanHtml = Regex.Replace(html, @"<div.*</div>", string.Empty, RegexOptions.IgnoreCase);

            // Both strings are split on spaces that have an even number of double quotes on each
            // side, meaning spaces outside quoted attribute values, so data-event="a b" stays one
            // token.
            string[] htmlArray = System.Text.RegularExpressions.Regex.Split(html, @"(?<=^[^""]*(?:""[^""]*""[^""]*)*) (?=(?:[^""]*""[^""]*"")*[^""]*$)");
            string[] cleanArray = System.Text.RegularExpressions.Regex.Split(cleanHtml, @"(?<=^[^""]*(?:""[^""]*""[^""]*)*) (?=(?:[^""]*""[^""]*"")*[^""]*$)");
            var diffArray = htmlArray.Except(cleanArray);//removes all but the matchup data


            // Except yields the distinct tokens of the original that are absent after the removal.
            // Only the first token containing data-event= is used, and if there is none the method
            // returns null.
            var diffStr = diffArray.ToList<string>().Where(arg => arg.Contains("data-event=")).ToList<string>();
            if (diffStr.Count > 0) {               
                // A token such as data-event="nba/123"></div> is reduced to nba/123 by stripping
                // the prefix, the quotes and the closing tag.
                string evt = diffStr[0].Replace("data-event=", "").Replace("\"", "").Replace("></div>", "");

                SAOOddsCompareExpertPick thisPick = new SAOOddsCompareExpertPick();
                var arrayEvent = evt.Split('/');
                // With fewer than two slash-separated parts, sport and game_id stay unset, and any
                // parts after the second are ignored.
                if (arrayEvent.Count() > 1)
                {
                    thisPick.sport = arrayEvent[0];
                    thisPick.game_id = arrayEvent[1];
                }


                // diffArray is a lazy query, so each ToList evaluates the set difference again.
                // The first data-market token, cleaned the same way, becomes type.
                var diffMarketStr = diffArray.ToList<string>().Where(arg => arg.Contains("data-market=")).ToList<string>();
                if (diffMarketStr.Count > 0) { 
                string mark = diffMarketStr[0].Replace("data-market=", "");
                mark = mark.Replace("\"", "");
                mark = mark.Replace("></div>", "");
                thisPick.type = mark;
                }

                var diffFilterStr = diffArray.ToList<string>().Where(arg => arg.Contains("data-filter=")).ToList<string>();
                // Finding a data-filter token sets player_prop and stores the cleaned filter value
                // as player; without one, both keep their defaults.
                if (diffFilterStr.Count > 0) {
                string filter = diffFilterStr[0].Replace("data-filter=", "");
                filter = filter.Replace("\"", "");
                filter = filter.Replace("></div>", "");
                //player prop
                thisPick.player_prop = true;
                thisPick.player = filter;
                }
                return thisPick;
            }
            return null;
        }
    }
}
