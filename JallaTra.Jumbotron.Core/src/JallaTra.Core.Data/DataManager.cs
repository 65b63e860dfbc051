/*
 * Builds the HTTP requests and parsing helpers that a partial DataManager uses to reach the
 * betting, scores, odds, event, team, props, offers and leaderboard endpoints. Each request
 * builder sets a path and a query dictionary, and the matching getter sends it through
 * ProjectionsTestClient or CVRClient and unwraps JsonResponse.Data in a continuation. Several
 * getters then block on that task. Alongside these calls sit display formatters for game status,
 * periods and innings, and a splitter that groups a game's plays into periods. A best-odds picker
 * compares every book's line against the others in the same comparison map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Generic;
using JallaTra.Core.Networking.Interfaces;

namespace JallaTra.Core.Data
{
	public abstract partial class DataManager : IDataManager
	{
        /// <summary>
        /// Scans the markup lines and uses the first line holding each attribute. It removes the
        /// attribute name, quotes, the closing div tag and any query string, so a line such as
        /// data-creative="abc?v=2"&gt;&lt;/div&gt; yields abc before the host and .json suffix are
        /// added. A URL stays empty when no line holds its attribute. An empty or unrecognised
        /// access level falls back to the public URL. Each known level chooses between the two URLs
        /// from thisUser and ownership of the all-access product.
        /// </summary>
        public string getSAOAuthCreative(List<string> data)
        {
            string PublicHTML = "";
            string MemberHTML = "";
            string accessLevel = "";
            
            var bctn = data.Where(arg => arg.Contains("data-creative=")).ToList();
            if(bctn.Count > 0){
                var publiccode = bctn[0].Replace("data-creative=", "");
                publiccode = publiccode.Replace("\"", "");
                publiccode = publiccode.Replace("></div>", "");
                int idx = publiccode.IndexOf("?");
                if(idx >= 0){
                    publiccode = publiccode.Substring(0, idx);
                }
                PublicHTML = "http://creatives.example/" + publiccode + ".json";
            }
            var sao = data.Where(arg => arg.Contains("data-fallback=")).ToList();
            if(sao.Count > 0){
                var membercode = sao[0].Replace("data-fallback=", "");
                membercode = membercode.Replace("\"", "");
                membercode = membercode.Replace("></div>", "");
                int idx = membercode.IndexOf("?");
                if(idx >= 0){
                    membercode = membercode.Substring(0, idx);
                }
                MemberHTML = "http://creatives.example/" + membercode + ".json";
            }
            var auth = data.Where(arg => arg.Contains("data-auth=")).ToList();
            if(auth.Count > 0){
                accessLevel = auth[0].Replace("data-auth=", "").Replace("\"","").Replace("></div>","");
            }
            if(accessLevel == null || accessLevel.Equals(""))
               return PublicHTML;
            if(accessLevel.Equals("guest")){
                if(thisUser == null && !hasProductWithId(PRODUCT_SAO_ALL_ACCESS))
                    return PublicHTML;
                return MemberHTML;
            }
            if(accessLevel.Equals("free-user")){
                if(thisUser != null && !hasProductWithId(PRODUCT_SAO_ALL_ACCESS))
                    return PublicHTML;
                return MemberHTML;
            }
            if(accessLevel.Equals("member")){
                if(thisUser != null)
                    return PublicHTML;
                return MemberHTML;
            }
            if(accessLevel.Equals("non-subscriber")){
                if(!hasProductWithId(PRODUCT_SAO_ALL_ACCESS))
                    return PublicHTML;
                return MemberHTML;
            }
            if(accessLevel.Equals("subscriber")){
                if(hasProductWithId(PRODUCT_SAO_ALL_ACCESS))
                    return PublicHTML;
                return MemberHTML;
            }
            return PublicHTML;
        }

        /// <summary>
        /// Requires everyBetUser.data to be set, because its code is sent as the key parameter and
        /// a null here throws before any request is made.
        /// </summary>
        public HttpRequest buildAllBetsUrl(string mypath){
            HttpRequest req = new HttpRequest(mypath);
            req.QueryParameters = new Dictionary<string, string>();
            req.QueryParameters.Add("key", everyBetUser.data.code);
            return req;
        }

        /// <summary>
        /// The continuation reads task.Result, so a failed GET faults the returned task with an
        /// AggregateException rather than yielding null data.
        /// </summary>
        public Task<EBBetData> getAllBets(string path){
            return ProjectionsTestClient.GetAsync<JsonResponse<EBBetData>>(buildAllBetsUrl(path)).ContinueWith(task => task.Result.Data);
        }

        public EBBetData getFuturesBets(string sport){
            // Runs the async call on the thread pool and then blocks on Result. The caller waits
            // for the whole round trip, and any failure is rethrown wrapped in an
            // AggregateException.
            var getBetsReq = Task.Run(() =>  getAllBets("sports/" + sport + "/futures"));
            return getBetsReq.Result;
        }

        public EBBetData getAllResolvedBets(long id){
            var getBetsReq = Task.Run(() =>  getAllBets("users/" + id + "/resolved"));
            return getBetsReq.Result;
        }

        /// <summary>
        /// type must not be null, since type.Equals is called on it. The value "all" sends no type
        /// filter, and any other value is passed through as the type parameter.
        /// </summary>
        public EBBetData getResolvedBets(string type, long id, int page = 1, bool lockbets = false, bool all = false, string range = null, string date = null, string sport =null){
            Task<EBBetData> getBetsReq;
            if(type.Equals("all")){
                getBetsReq = Task.Run(() => getBets("users/" + id + "/resolved", date, true, page, null, lockbets, all, range, sport));
            }else{
                getBetsReq = Task.Run(() =>  getBets("users/" + id + "/resolved", date, true, page, type, lockbets, all, range, sport));
            }
            return getBetsReq.Result;
        }

        /// <summary>
        /// Always adds the key. An explicit sport wins. Without one, resolved queries that are not
        /// "all" are filtered to the preferred sport's lowercased hashtag, and otherwise no sport
        /// is sent.
        /// </summary>
        public HttpRequest buildBetsUrl(string mypath, string date, bool isResolved, int? page = null, string type = null, bool lockbets=false, bool all=false, string range=null, string sport=null){
            HttpRequest req = new HttpRequest(mypath);
            req.QueryParameters = new Dictionary<string, string>();
            req.QueryParameters.Add("key", everyBetUser.data.code);
            if (isResolved && !all && sport == null)
            {
                req.QueryParameters.Add("sport", PreferredSport.Hashtag.ToLower());
            }else if(sport!=null)
            {
                req.QueryParameters.Add("sport", sport);
            }
            if(date != null){
                
                // The week conversion depends on the preferred sport, not on the sport argument.
                // When the preferred hashtag is nfl, the date is sent as a season-type-week string
                // built from sport 1, and in every other case it is sent as a raw date.
                if(PreferredSport.Hashtag.ToLower().Equals("nfl")){
                    Sport nfl = (Sport)GetSport(1);
                    // DateTime.Parse throws on text it cannot read, so date must be a parseable
                    // date string whenever it is non-null.
                    DateTime start = DateTime.Parse(date);
                    string week = getWeekForSAO(start, nfl);
                    req.QueryParameters.Add("week", week);
                }
                else
                    req.QueryParameters.Add("date", date);
            }
            if(type != null){
                req.QueryParameters.Add("type", type);
            }
            if(page != null){
                req.QueryParameters.Add("page", page.ToString());
            }
            // Lock bets are requested as weight 2, and when lockbets is false no weight parameter
            // is sent at all.
            if(lockbets){
                req.QueryParameters.Add("weight", "2");
            }
            if (range != null)
            {
                req.QueryParameters.Add("range", range);
            }
            return req;
        }

        public Task<EBBetData> getBets(string path, string date=null, bool isResolved = false, int? page = null, string type = null, bool lockbets=false, bool all=false, string range=null, string sport=null){
            return ProjectionsTestClient.GetAsync<JsonResponse<EBBetData>>(buildBetsUrl(path, date, isResolved, page, type, lockbets, all, range, sport)).ContinueWith(task => task.Result.Data);
        }

        /// <summary>
        /// Returns a season-type-week string built from CurrentSeason, a type and a week number.
        /// For sport 1, raw weeks from -4 to -1 become preseason weeks 0 to 3. A raw week of 0 or
        /// more is made 1-based, and anything past 18 becomes postseason capped at 4. For example,
        /// raw 19 gives 20, which becomes post week 2, while raw 17 gives reg week 18. For sport 7,
        /// any raw week above 15 becomes post week 1. Other sports keep the raw week as regular
        /// season.
        /// </summary>
        public string getWeekForSAO(DateTime date, Sport sport)
        {
            string type="reg";
            int week = getSAOSportWeekFromDate(date, sport);
            if (sport.Id == 1)
            {
                if(week<0)
                {
                    if(week>=-4)
                    {
                        type="pre";
                        week = week + 4;
                    }
                    return sport.CurrentSeason + "-" + type + "-" + week;
                }
                else
                {
                    week = week + 1;
                    if (week > 18)
                    {
                        type = "post";
                        week = week - 18;
                        if (week > 4)
                            week = 4;
                    }
                }
            }else if(sport.Id == 7 && week > 15)
            {
                type = "post";
                week = 1;
            }
            return sport.CurrentSeason + "-" + type + "-" + week;
        }
        /// <summary>
        /// Only sports 1 and 7 convert a date into a week string. Every other sport sends the date
        /// as given, and a null date sends no date or week.
        /// </summary>
        public HttpRequest buildSAOScoresUrl(string mypath, string date, long sport)
        {
            HttpRequest req = new HttpRequest(mypath);
            req.QueryParameters = new Dictionary<string, string>();
            req.QueryParameters.Add("key", "YOUR_API_KEY");
            if ((sport == 1 || sport == 7) && date != null)
            {
                Sport cSport = (Sport)GetSport(sport);
                DateTime start = DateTime.Parse(date);
                string week = getWeekForSAO(start, cSport);
                req.QueryParameters.Add("week", week);
            }
            else
            {
                if (date != null)
                {
                    req.QueryParameters.Add("date", date);
                }
            }
            return req;
        }

        public Task<SAOScoresData> getSAOScores(string path, string date, long sport){
            return ProjectionsTestClient.GetAsync<JsonResponse<SAOScoresData>>(buildSAOScoresUrl(path, date, sport)).ContinueWith(task => task.Result.Data);
        }

        /// <summary>
        /// With a null date this builds a key-only request, which is why the event, team and props
        /// getters below reuse it.
        /// </summary>
        public HttpRequest buildSAOOddsUrl(string mypath, string date)
        {
            HttpRequest req = new HttpRequest(mypath);
            req.QueryParameters = new Dictionary<string, string>();
            req.QueryParameters.Add("key", "YOUR_API_KEY");
            if (date != null)
            {
                req.QueryParameters.Add("date", date);
            }
            return req;
        }

        public Task<SAOOddsRootObject> getSAOOdds(string path, string date){
            return ProjectionsTestClient.GetAsync<JsonResponse<SAOOddsRootObject>>(buildSAOOddsUrl(path, date)).ContinueWith(task => task.Result.Data);
        }

        public Task<SAOEventRootObject> getSAOEvent(string path){
            return ProjectionsTestClient.GetAsync<JsonResponse<SAOEventRootObject>>(buildSAOOddsUrl(path, null)).ContinueWith(task => task.Result.Data);
        }

        public Task<SAOTeamRootObject> getSAOTeam(string path){
            return ProjectionsTestClient.GetAsync<JsonResponse<SAOTeamRootObject>>(buildSAOOddsUrl(path, null)).ContinueWith(task => task.Result.Data);
        }

        public Task<SAOPropsRootObject> getSAOProps(string path){
            return ProjectionsTestClient.GetAsync<JsonResponse<SAOPropsRootObject>>(buildSAOOddsUrl(path, null)).ContinueWith(task => task.Result.Data);
        }

        /// <summary>
        /// Returns an empty string unless a status with a yardline is present. Territory is printed
        /// even when it is null.
        /// </summary>
        public string getDownDistance(SAOStatus gamestatus){
            string betterGameStatus = "";
            if(gamestatus!=null){
                if(gamestatus.yardline != null){
                    betterGameStatus = "BALL ON: " + gamestatus.territory + " " + gamestatus.yardline;
                }
            }
            return betterGameStatus;
        }

        /// <summary>
        /// Sport 2 gets inning text when both half and inning exist. An end or mid state is shown
        /// as is, and otherwise the text is Top or Bot plus the inning. Then comes a newline or " -
        /// ", and the outs count, with 0 when outs is null. For example, half T, inning 3, outs 2
        /// with newline false gives "Top 3 - 2 Outs". Sports 1 and 7 swap "And" for "&amp;", and
        /// the rest show the raw state, falling back to "" when it is null.
        /// </summary>
        public string getGameStatus(SAOStatus gamestatus, bool newline=true){
            string def = "";
            if (PreferredSport.Id == 2 && gamestatus?.half != null && gamestatus.inning != null){
                if(gamestatus.state.ToLower().Contains("end") || gamestatus.state.ToLower().Contains("mid")){
                    def = gamestatus.state;
                }else{
                    def = gamestatus.half.Equals("T") ? "Top " : "Bot ";
                    def += gamestatus.inning.ToString();
                }
                if (newline)
                {
                    def += "\n";
                }else{
                    def += " - ";
                }
                def += (gamestatus.outs!=null)?gamestatus.outs.ToString():"0";
                def += " Outs";
            }else if(PreferredSport.Id == 1 || PreferredSport.Id == 7){
                def = gamestatus?.state?.Replace("And", "&") ?? def;
            }else{
                def = gamestatus?.state ?? def;
            }
            return def;
        }

        /// <summary>
        /// period is zero-based. Values 0 to 3 map to 1st through 4th, 4 maps to OT, and higher
        /// values count overtimes, so 5 gives 2OT and 6 gives 3OT.
        /// </summary>
        public string getPeriodString(int period){
            if(period == 0){
                return "1st";
            }else if(period == 1){
                return "2nd";
            }else if(period == 2){
                return "3rd";
            }else if(period == 3){
                return "4th";
            }else{
                period -= 3;
                if(period == 1){
                    return "OT";
                }else{
                    return (period)+"OT";
                }
            }
        }

        /// <summary>
        /// Reads only the first play's status and writes Bottom in full for any half other than T.
        /// The suffix table covers 1, 2, 3, 21, 22 and 23, so 11, 12 and 13 correctly fall to th.
        /// For example, half B with inning 22 gives "Bottom 22nd".
        /// </summary>
        public string getInningString(SAOPossession possession){
            string def = "";
            if(possession?.plays != null && possession.plays.Count > 0){
                def = possession.plays[0].status.half.Equals("T") ? "Top " : "Bottom ";
                def += possession.plays[0].status.inning;
                switch(possession.plays[0].status.inning){
                    case 1:
                    case 21:
                    def += "st";
                    break;
                    case 2:
                    case 22:
                    def += "nd";
                    break;
                    case 3:
                    case 23:
                    def += "rd";
                    break;
                    default:
                    def += "th";
                    break;
                }
            }
            return def;
        }
        /// <summary>
        /// Flattens all possessions' plays in order, then treats plays of type period as
        /// alternating open and close markers. Opening starts a new chunk and closing advances
        /// lastpoint. Plays are kept only while lastpoint points at an existing chunk. Markers
        /// themselves are dropped, as are plays with a null type, plays before the first marker and
        /// plays between a close and the next open. For example, [period, a, b, period, period, c,
        /// period] gives [[a, b], [c]].
        /// </summary>
        public List<List<SAOPlay>> getNBAPlays(SAOGame game){            
            List<SAOPlay> totalplays = new List<SAOPlay>(); 
            List<List<SAOPlay>> chunkedInnings = new List<List<SAOPlay>>();
            if(game?.possessions!=null){
                
                foreach(SAOPossession possession in game?.possessions){
                    if(possession?.plays != null)
                        totalplays.AddRange(possession.plays);
                    
                }

                bool isPeriod = false;
                int lastpoint =0;
                foreach(SAOPlay play in totalplays){
                    if(play?.type != null){
                        if(play.type.ToLower().Equals("period")){
                            isPeriod = !isPeriod;
                            if(isPeriod){
                                chunkedInnings.Add(new List<SAOPlay>());                          
                            }else{
                                lastpoint+=1;
                            }
                            continue;
                        }
                        if(lastpoint < chunkedInnings.Count){
                            chunkedInnings[lastpoint].Add(play);
                        }
                    }
                }
            }
            return chunkedInnings;
        }

        /// <summary>
        /// The book name is inserted into a fixed partner path with a -mobile suffix, unescaped, so
        /// callers must pass a path-safe name.
        /// </summary>
        public string getAffiliateLink(string bookname){
            return "https://partners.example/partners/"+bookname+"-mobile";
        }

        /// <summary>
        /// Walks myBooks in enumeration order and gives each side to the first book judged best for
        /// it. Ties therefore go to the earlier book. The loop stops once both sides are taken. For
        /// spread and moneyline, top is home and bottom is away, and for total, top is over and
        /// bottom is under. An unknown type or a missing comparison returns an empty pair.
        /// </summary>
        public SAOOddsPair getBestOdds(SAOOdds odds, Dictionary<string,SAOBookObject> myBooks, string type="total"){
            SAOOddsPair thePair = new SAOOddsPair();
            if(odds?.comparison == null){
                return thePair;
            }
            bool winTop = false;
            bool winBottom = false;

            bool spreadTop = false;
            bool spreadBottom = false;

            bool totalTop = false;
            bool totalBottom = false;
            

            foreach(KeyValuePair<string, SAOBookObject> kvp in myBooks.ToList()){
                SAOOdds theseOdds= null;
                // A book absent from the comparison map leaves theseOdds null, and every isBest
                // check then returns false for it.
                odds?.comparison.TryGetValue(kvp.Key, out theseOdds);
                if(type.Equals("spread")){
                    if(winTop){
                        if(winBottom){
                            break;
                        }
                    }
                    bool iswinhome = isBestSpread(odds?.comparison, theseOdds, false);
                    bool iswinaway = isBestSpread(odds?.comparison, theseOdds, true);
                    if(iswinhome){
                        if(!winTop){
                            winTop = true;
                            thePair.top = theseOdds;
                            thePair.topBook = kvp;
                        }
                    }
                    if(iswinaway){
                        if(!winBottom){
                            winBottom = true;
                            thePair.bottom = theseOdds;
                            thePair.bottomBook = kvp;
                        }
                    }
                }
                else if(type.Equals("moneyline")){
                    if(spreadTop){
                        if(spreadBottom){
                            break;
                        }
                    }
                    bool iswinhome = isBestMoneyline(odds?.comparison, theseOdds, false);
                    bool iswinaway = isBestMoneyline(odds?.comparison, theseOdds, true);
                    if(iswinhome){
                        if(!spreadTop){
                            spreadTop = true;
                            thePair.top = theseOdds;
                            thePair.topBook = kvp;
                        }
                    }
                    if(iswinaway){
                        if(!spreadBottom){
                            spreadBottom = true;
                            thePair.bottom = theseOdds;
                            thePair.bottomBook = kvp;
                        }
                    }
                }else if(type.Equals("total")){
                    if(totalTop){
                        if(totalBottom){
                            break;
                        }
                    }
                    bool iswinover = isBestTotal(odds?.comparison, theseOdds, true);
                    bool iswinunder = isBestTotal(odds?.comparison, theseOdds, false);
                    if(iswinover){
                        if(!totalTop){
                            totalTop = true;
                            thePair.top = theseOdds;
                            thePair.topBook = kvp;
                        }
                    }
                    if(iswinunder){
                        if(!totalBottom){
                            totalBottom = true;
                            thePair.bottom = theseOdds;
                            thePair.bottomBook = kvp;
                        }
                    }
                }
            }
            return thePair;
        }

        /// <summary>
        /// A side is best when no book in the map offers a strictly higher price for it, so equal
        /// prices all count as best. Null entries and null prices compare false under lifted
        /// comparison and are ignored.
        /// </summary>
        public bool isBestMoneyline(Dictionary<string, SAOOdds> odds, SAOOdds theseOdds, bool home){
            if(theseOdds == null){
                return false;
            }
            if(home){
                if(theseOdds?.home == null)
                    return false;
                if(odds.Values.ToList().Where(arg => arg?.home > theseOdds?.home).Count() > 0)
                    return false;
            }else{
                if(theseOdds?.away == null)
                    return false;
                if(odds.Values.ToList().Where(arg => arg?.away > theseOdds?.away).Count() > 0)
                    return false;
            }
            return true;
        }
        public bool isBestTotal(Dictionary<string, SAOOdds> odds, SAOOdds theseOdds, bool over){
            if(theseOdds == null){
                return false;
            }
            if(over){
                if(odds.Values.ToList().Where(arg => arg?.value < theseOdds?.value).Count() > 0)
                    return false;
                if(odds.Values.ToList().Where(arg => arg?.value <= theseOdds?.value).ToList().Where(arg => arg?.over > theseOdds?.over).Count() > 0)
                    return false;
            }else{
                if(odds.Values.ToList().Where(arg => arg?.value > theseOdds?.value).Count() > 0)
                    return false;
                if(odds.Values.ToList().Where(arg => arg?.value >= theseOdds?.value).ToList().Where(arg => arg?.under > theseOdds?.under).Count() > 0)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Signs each line from the side's point of view, so a book where that side is the favorite
        /// gets a negative line and 3.5 becomes -3.5. A book is not best if any other book gives
        /// that side a higher signed line, or the same signed line with a higher price. For
        /// example, home favored by 3.5 at one book loses to another book favoring home by 3.0,
        /// because -3.0 is greater than -3.5.
        /// </summary>
        public bool isBestSpread(Dictionary<string, SAOOdds> odds, SAOOdds theseOdds, bool home){
            
            if(theseOdds == null){
                return false;
            }
            string k = (home)?"home":"away";
            double futuretheseOdds = theseOdds?.favorite != null && theseOdds.favorite.Equals(k) ? -1*theseOdds.value : 1*theseOdds.value;
            foreach(SAOOdds oddsp in odds.Values.ToList()){
                if(oddsp == null || oddsp.value == null)continue;
                double futureodds = oddsp?.favorite != null && oddsp.favorite.Equals(k) ? -1*oddsp.value : 1*oddsp.value;
                if(futureodds > futuretheseOdds){
                    return false;
                }
                if(k.Equals("away")){
                    if(futureodds != futuretheseOdds)continue;
                    if(oddsp.away > theseOdds.away){
                        return false;
                    }
                }else{
                    if(futureodds != futuretheseOdds)continue;
                    if(oddsp.home > theseOdds.home){
                        return false;
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Fetches a fixed relative path through CVRClient with no query parameters, unlike the
        /// keyed builders above.
        /// </summary>
        public Task<PushOffersObject> getPushOffers(){
            var url = "rical-data/json-notes/jallatra.com/note_offers_all.json";
            HttpRequest req = new HttpRequest(url);
            return CVRClient.GetAsync<JsonResponse<PushOffersObject>>(req).ContinueWith(task => task.Result.Data);
        }

        /// <summary>
        /// Always sends the user's key, and adds type, range and date only when each one is
        /// non-null.
        /// </summary>
        public HttpRequest buildLeaderboardUrl(string mypath, string range, string type, string date=null)
        {
            HttpRequest req = new HttpRequest(mypath);
            req.QueryParameters = new Dictionary<string, string>();
            req.QueryParameters.Add("key", everyBetUser.data.code);
            if(type != null){
                req.QueryParameters.Add("type", type);
            }       
            if(range != null){
                req.QueryParameters.Add("range", range);
            }
            if (date != null){
                req.QueryParameters.Add("date", date);
            }
            return req;
        }

    }
}
