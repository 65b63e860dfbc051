/*
 * Fetches the leaderboard, picks, advice, sports, ads, expert-tag and user data, and filters play
 * and game lists for the app. Each fetch method builds an HttpRequest and hands it to one of
 * several clients' GetAsync. A continuation then pulls out the typed ResponseObject or the raw
 * ResponseString. Most calls go through buildAdviceUrl, which adds the signed-in user's code as
 * the "key" parameter. The filters and the expert-ranking request read PreferredSport and
 * PreferredSite, which load lazily from SettingsManager and write back to it when changed.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PCLStorage;

using JallaTra.Core.Models;
using JallaTra.Core.Networking.Interfaces;
using JallaTra.Core.Networking.Generic;

using Newtonsoft.Json;
using JallaTra.Core.Networking;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace JallaTra.Core.Data
{
    public abstract partial class DataManager : IDataManager
    {
        #region "Slate-Advisor/everybet api calls //////...//"


        #region "/////..// leaderboard / overall //...//"


        /// <summary>
        /// Builds the path "sports/{sport}/leaderboard" and passes range, type and date through to
        /// buildLeaderboardUrl. If the request task fails, reading result.Result inside the
        /// continuation rethrows, so the returned task fails too.
        /// </summary>
        public Task<EBLeaderboard> getLeaderboard(string sport, string range = null, string type = null, string date = null)
        {

            string mypath = "sports/" + sport + "/leaderboard";

            var request = buildLeaderboardUrl(mypath, range, type, date);
            var task = ProjectionsTestClient.GetAsync<JsonResponse<EBLeaderboard>>(request);
            return task.ContinueWith(result => ((JsonResponse<EBLeaderboard>)result.Result).ResponseObject);

        }

        /// <summary>
        /// Changes its input in place: each kept possession has its plays list replaced by only the
        /// scoring plays. Example: plays with (runs 0, points null) and (runs 1) leave a possession
        /// with one play. A null list gives an empty result, not null.
        /// </summary>
        public List<SAOPossession> getScoringPlays(List<SAOPossession> possessions)
        {

            List<SAOPossession> scoringpossessions = new List<SAOPossession>();
            if (possessions != null)
            {
                foreach (SAOPossession possession in possessions)
                {
                    List<SAOPlay> scoringplays = new List<SAOPlay>();

                    // Every possession must have a non-null plays list, or this loop throws.
                    foreach (SAOPlay play in possession.plays)
                    {
                        // A null points value counts as non-scoring, and any nonzero points value
                        // counts as scoring, negative ones included.
                        if (play.runs > 0 || (play.points != null && play.points != 0))
                        {
                            scoringplays.Add(play);

                        }
                    }
                    // Possessions with no scoring plays are dropped from the result and keep their
                    // original plays.
                    if (scoringplays.Count > 0)
                    {
                        possession.plays = scoringplays;
                        scoringpossessions.Add(possession);
                    }

                }
            }
            return scoringpossessions;

        }

        /// <summary>
        /// Unlike getScoringPlays, this flattens the matches into one list of plays, also counts
        /// nonzero goals, and leaves the possessions unchanged.
        /// </summary>
        public List<SAOPlay> getNHLScoringPlays(List<SAOPossession> possessions)
        {

            List<SAOPlay> scoringplays = new List<SAOPlay>();
            if (possessions != null)
            {
                foreach (SAOPossession possession in possessions)
                {

                    foreach (SAOPlay play in possession.plays)
                    {
                        if (play.runs > 0 || (play.points != null && play.points != 0) || (play.goals != null && play.goals != 0))
                        {
                            scoringplays.Add(play);

                        }
                    }
                    

                }
            }
            return scoringplays;

        }
        #endregion


        #region "/////..// Streak Leaderboard //...//"


        /// <summary>
        /// Uses the same builder as getLeaderboard with the path "sports/{sport}/streak", and
        /// always passes a null date.
        /// </summary>
        public Task<EBLeaderboard> getStreakLeaderboard(string sport = "all", string range = null, string type = null)
        {

            string mypath = "sports/" + sport + "/streak";

            var request = buildLeaderboardUrl(mypath, range, type, null);
            var task = ProjectionsTestClient.GetAsync<JsonResponse<EBLeaderboard>>(request);
            return task.ContinueWith(result => ((JsonResponse<EBLeaderboard>)result.Result).ResponseObject);

        }

        #endregion



        #region "///..// Betting Section (based on cards instead of slates)///...//"
        /// <summary>
        /// Picks are looked up by card id under "cards/{id}/picks", keyed with the user code.
        /// </summary>
        public Task<EBBetData> getBetPicks(string card_id)
        {

            string mypath = "cards/" + card_id + "/picks";

            var request = buildAdviceUrl(mypath);


            var task = ProjectionsTestClient.GetAsync<JsonResponse<EBBetData>>(request);
            return task.ContinueWith(result => ((JsonResponse<EBBetData>)result.Result).ResponseObject);




        }

        /// <summary>
        /// Adds a "page" parameter only when page is given, through buildAdviceUrl.
        /// </summary>
        public Task<EBBetData> getAllPicks(int? page = null)
        {



            string mypath = "user-picks";

            var request = buildAdviceUrl(mypath, page);


            var task = ProjectionsTestClient.GetAsync<JsonResponse<EBBetData>>(request);
            return task.ContinueWith(result => ((JsonResponse<EBBetData>)result.Result).ResponseObject);




        }
        #endregion




        #region "///..// Advice Section///...//"

        public Task<EBAdviceObject> getAllAdvice(int? page = null)
        {

            string mypath = "posts";

            var request = buildAdviceUrl(mypath, page);


            var task = ProjectionsTestClient.GetAsync<JsonResponse<EBAdviceObject>>(request);
            return task.ContinueWith(result => ((JsonResponse<EBAdviceObject>)result.Result).ResponseObject);


        }

        /// <summary>
        /// Assigns a new QueryParameters dictionary, replacing any existing one. It reads
        /// everyBetUser.data.code, so a user must be loaded before any call that uses this builder.
        /// For example, page 3 adds "page"="3", and a null page adds nothing.
        /// </summary>
        public HttpRequest buildAdviceUrl(string mypath, int? page = null)
        {

            var request = new HttpRequest(mypath);


            request.QueryParameters = new Dictionary<string, string>();
            request.QueryParameters.Add("key", everyBetUser.data.code);

            if (page != null)
            {
                request.QueryParameters.Add("page", page.ToString());
            }

            return request;
        }

        public Task<EBAdviceObject> getAdvice(string card_id)
        {

            string mypath = "cards/" + card_id + "/posts";

            var request = buildAdviceUrl(mypath);


            var task = ProjectionsTestClient.GetAsync<JsonResponse<EBAdviceObject>>(request);
            return task.ContinueWith(result => ((JsonResponse<EBAdviceObject>)result.Result).ResponseObject);




        }
        #endregion


        #region "///..// Sport Section///...//"

        /// <summary>
        /// Unlike buildAdviceUrl, the key here is a fixed literal, not the user code.
        /// </summary>
        public HttpRequest buildSportsUrl(string mypath)
        {

            var request = new HttpRequest(mypath);


            request.QueryParameters = new Dictionary<string, string>();
            request.QueryParameters.Add("key", "YOUR_SPORTS_API_KEY");

            return request;
        }
        public Task<EBSportDataObject> getSportsList()
        {
            string mypath = "sports";

            var request = buildSportsUrl(mypath);


            var task = ProjectionsTestClient.GetAsync<JsonResponse<EBSportDataObject>>(request);
            return task.ContinueWith(result => ((JsonResponse<EBSportDataObject>)result.Result).ResponseObject);





        }
        #endregion


        #region "///..// Ads Sections///...//"
        /// <summary>
        /// The ads settings come from static JSON files through ProjectionsClient. The Android
        /// variant differs only in the file name.
        /// </summary>
        public Task<ShowSharpsideAdsObject> getSharpSideAds()
        {




            var request = new HttpRequest("showSharpsideAds.json");
            var task = ProjectionsClient.GetAsync<JsonResponse<ShowSharpsideAdsObject>>(request);
            return task.ContinueWith(result => ((JsonResponse<ShowSharpsideAdsObject>)result.Result).ResponseObject);

        }

        public Task<ShowSharpsideAdsObject> getSharpSideAndroidAds()
        {

            var request = new HttpRequest("showSharpsideAdsAndroid.json");

            var task = ProjectionsClient.GetAsync<JsonResponse<ShowSharpsideAdsObject>>(request);
            return task.ContinueWith(result => ((JsonResponse<ShowSharpsideAdsObject>)result.Result).ResponseObject);

        }
        #endregion


        #region "///..// Expert Bio Section ///...//"

        /// <summary>
        /// Gets one user's posts from "users/{id}/posts", keyed the same way as the other advice
        /// calls.
        /// </summary>
        public Task<EBAdviceObject> getAdviceForUser(long user_id)
        {

            string mypath = "users/" + user_id.ToString() + "/posts";

            var request = buildAdviceUrl(mypath);


            var task = ProjectionsTestClient.GetAsync<JsonResponse<EBAdviceObject>>(request);
            return task.ContinueWith(result => ((JsonResponse<EBAdviceObject>)result.Result).ResponseObject);


        }



        public Task<EBUserRoot> getUser(long user_id)
        {

            string mypath = "users/" + user_id.ToString();

            var request = buildAdviceUrl(mypath);


            var task = ProjectionsTestClient.GetAsync<JsonResponse<EBUserRoot>>(request);
            return task.ContinueWith(result => ((JsonResponse<EBUserRoot>)result.Result).ResponseObject);

        }
        #endregion












        #endregion


        #region "/////.../// Filtering Functions //...////"

        /// <summary>
        /// Removes games from the list passed in and returns that same list. For each game it takes
        /// the first card whose stat is "moneyline" and the first whose stat is "spread". When no
        /// card matches, a new EBCard stands in. For sport ids 2 and 4 the game is removed when the
        /// moneyline card's markets is null; for every other sport, the spread card decides.
        /// </summary>
        public List<EBGame> cleanData(List<EBGame> games)
        {

            List<EBGame> removedata = new List<EBGame>();


            foreach (var gm in games)
            {

                EBCard moneyfilter = new EBCard();
                EBCard spreadfilter = new EBCard();


                // String.Equals here is ordinal and case-sensitive. A card with a null stat would
                // throw.
                List<EBCard> mtemp = (from m in gm.cards
                                      where m.stat.Equals("moneyline")
                                      select m).ToList<EBCard>();
                if (mtemp.Count > 0)
                {
                    moneyfilter = mtemp[0];
                }


                List<EBCard> Stemp = (from m in gm.cards
                                      where m.stat.Equals("spread")
                                      select m).ToList<EBCard>();
                if (Stemp.Count > 0)
                {
                    spreadfilter = Stemp[0];
                }

                // PreferredSport is read once per game and must resolve to a non-null sport.
                if (PreferredSport.Id == 2 || PreferredSport.Id == 4)
                {
                    if (moneyfilter.markets == null)
                    {
                        removedata.Add(gm);
                    }
                }
                else
                {
                    if (spreadfilter.markets == null)
                    {
                        removedata.Add(gm);
                    }
                }

            }


            // Removal happens in a second pass because changing games while iterating over it in
            // the loop above would throw InvalidOperationException.
            foreach (var rd in removedata)
            {

                games.Remove(rd);

            }


            return games;
        }
        #endregion



        #region "/////..// Expert Tags data section function tags retrieval section (ExpertTags) //...//"

        public HttpRequest buildSlateExpertTagsRequest(string site, string slate)
        {


            // The last two characters of slate form a folder segment. Example: site "s", slate
            // "ab12" gives "v2.00/slates/s/12/ab12-tags.json". A slate shorter than two characters
            // makes Substring throw.
            var request = new HttpRequest("v2.00/slates/" + site + "/" + slate.Substring(slate.Length - 2) + "/" + slate + "-tags.json");

            return request;
        }

        /// <summary>
        /// Returns the raw response text instead of a parsed object, leaving parsing to the caller.
        /// </summary>
        public Task<string> getExpertTagsForSlate(string site, string slate)
        {



            var request = buildSlateExpertTagsRequest(site, slate);
            var task = ProjectionsClient.GetAsync<ModelResponse<IExpertTags>>(request);

            return task.ContinueWith(result => ((ModelResponse<IExpertTags>)result.Result).ResponseString);
        }



        public HttpRequest buildLHQ_CVRRequest()
        {
            // Sport and site names are lowercased. Example: sport "Golf", site "Alpha" gives
            // "expert-rankings/golf.json" with site=alpha. Both preferred values must be non-null.
            var request = new HttpRequest("expert-rankings/" + PreferredSport.Name.ToLower() + ".json");


            request.QueryParameters = new Dictionary<string, string>();
            request.QueryParameters.Add("site", PreferredSite.Name.ToLower());

            return request;
        }

        public Task<string> getLHQ_CVR()
        {



            var request = buildLHQ_CVRRequest();
            // Sent through RgClient. The IExpertTags response type is used here only to get at
            // ResponseString.
            var task = RgClient.GetAsync<ModelResponse<IExpertTags>>(request);

            return task.ContinueWith(result => ((ModelResponse<IExpertTags>)result.Result).ResponseString);
        }
        #endregion



        #region "/////..// expert Bio Section (ExpertBio) //...//"

        // Retrieve Expert Bio from remote
        public HttpRequest buildExpertBioRequest(int id)
        {
            // Asks for a single expert by passing one id in "ids", with a fixed key.
            var request = new HttpRequest("users/all/experts");

            request.QueryParameters = new Dictionary<string, string>();
            request.QueryParameters.Add("key", "YOUR_EXPERTS_API_KEY");
            request.QueryParameters.Add("ids", id.ToString());
            return request;
        }

        public Task<string> getExpertBio(int id)
        {

            var request = buildExpertBioRequest(id);
            var task = SlateClient.GetAsync<ModelResponse<IExpertBio>>(request);

            return task.ContinueWith(result => ((HttpResponse<ModelResponseBody<IExpertBio>>)result.Result).ResponseString);
        }
        #endregion



        #region "/////......../// category models data section //...////"

        /// <summary>
        /// On first read, loads the saved site id and resolves it with GetSite. If that yields
        /// null, it falls back to the first entry in Sites. If Sites is null, the value stays null
        /// and the lookup is retried on the next read. An empty Sites makes First throw.
        /// </summary>
        public virtual ISite PreferredSite
        {

            get
            {
                if (_PreferredSite == null)
                {
                    _PreferredSite = (GetSite(SettingsManager.Read<Int64>(__PreferredSiteIdSettingsKey)) ?? (Sites != null ? Sites.First() : null));
                }

                return _PreferredSite;
            }

            set
            {
                // Writes to settings only when the reference changes. Setting null would throw
                // when .Id is read.
                if (value != _PreferredSite)
                {

                    _PreferredSite = value;
                    SettingsManager.Write(__PreferredSiteIdSettingsKey, _PreferredSite.Id);
                }
            }
        }




        /// <summary>
        /// Returns -1 when the preferred site is not in Sites. Reading it may trigger the lazy load
        /// of PreferredSite.
        /// </summary>
        public Int32 CurrentPlayerSitePosition
        {
            get
            {
                return Sites.IndexOf(PreferredSite);
            }
        }
        #endregion

        #region "/////......../// sports models data section //...////"




        /// <summary>
        /// Follows the same lazy load, fallback and write-back rules as PreferredSite, using the
        /// sport settings key and Sports.
        /// </summary>
        public virtual ISport PreferredSport
        {

            get
            {
                if (_PreferredSport == null)
                {
                    _PreferredSport = (GetSport(SettingsManager.Read<Int64>(__PreferredSportIdSettingsKey)) ?? (Sports != null ? Sports.First() : null));
                }

                return _PreferredSport;
            }

            set
            {
                // Only a changed reference is saved, and the new value must be non-null because
                // its Id is written.
                if (value != _PreferredSport)
                {

                    _PreferredSport = value;
                    SettingsManager.Write(__PreferredSportIdSettingsKey, _PreferredSport.Id);
                }
            }
        }

        public Int32 CurrentPlayerSportPosition
        {
            get
            {
                // Returns -1 when the preferred sport is missing from Sports or is null.
                return Sports.IndexOf(PreferredSport);

            }
        }



        #endregion



    }
}
