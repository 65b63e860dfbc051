/*
 * Decides what a user may access and fetches game, projection and schedule data for the rest of
 * the app. Access checks use the signed-in user's product list when thisUser is set. Otherwise
 * they use expiry dates stored in settings under each store product key, which getProductId turns
 * into numeric ids that checkLocalProducts compares. hasProductWithId is the main check, and most
 * has… methods call it, sometimes after getProductIdBySiteAndSport turns a sport id into a product
 * id. The Update… and get… methods build a relative request and return its parsed models or raw
 * response text through a continuation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using JallaTra.Core.Networking.Generic;
using JallaTra.Core.Utils;
using Sport= JallaTra.Core.Models.Sport;
using Site = JallaTra.Core.Models.Site;
using JallaTra.Core.Networking.Interfaces;
using System.Threading.Tasks;

namespace JallaTra.Core.Data
{
    public abstract partial class DataManager : IDataManager
    {
        /// <summary>
        /// Turns a store product key into a numeric product id. The exact-match branches run first,
        /// then the substring checks in the order written, and the first hit wins. A key containing
        /// both "specialist" and ".nfl." therefore maps to 400. Any key that matches nothing gives
        /// -1, which no real product check will match.
        /// </summary>
        private int getProductId(String product_id)
        {
           if (product_id.Equals("com.jallatra.mainlhqdraftkingsmulti.subscription.duration1month")
                || product_id.Equals("com.jallatra.rgdraftkings.subscription.duration1month")
                || product_id.Equals("com.jallatra.rgdraftkingsnotrial.subscription.duration1month")
                || product_id.Equals("com.jallatra.qblhqdraftkingscombo.subscription.duration1month")
            )
            {
                return 500;
            }
            if (product_id.Equals("com.jallatra.mainlhqfanduelmulti.subscription.duration1month")
                  || product_id.Equals("com.jallatra.rgfanduel.subscription.duration1month")
                  || product_id.Equals("com.jallatra.rgfanduelnotrial.subscription.duration1month")
                  || product_id.Equals("com.jallatra.qblhqfanduelmulti.subscription.duration1month")
            )
            {
                return 500;
            }
            if(product_id.Equals("com.jallatra.rgfantasydraft.subscription.duration1month")){
                return 500;
            }
            if (product_id.Equals("com.jallatra.mainlhqcombo.subscription.duration1month")
                || product_id.Equals("com.jallatra.rgcombo.subscription.duration1month")
                || product_id.Equals("com.jallatra.rgcombonotrial.subscription.duration1month")
                || product_id.Equals("com.jallatra.qblhqdraftkingscombo.subscription.duration1month")
                || product_id.Equals("com.jallatra.qblhqfanduelcombo.subscription.duration1month")
            )
            {
                return 500;
            }
            if (product_id.Equals("com.jallatra.lhqyahoo.subscription.duration1month")){
                return PRODUCT_LHQ_YAHOO;
            }
            if (product_id.Equals("com.jallatra.lhqfantasydraft.subscription.duration1month")
                || product_id.Equals("com.jallatra.qblhqfantasydraft.subscription.duration1month")){
                return PRODUCT_LHQ_FANTASYDRAFT;
            }
            if (product_id.Equals("com.jallatra.lhqdraftkings.subscription.duration1month")
                || product_id.Equals("com.jallatra.qblhqdraftkings.subscription.duration1month")){
                return PRODUCT_LHQ_DRAFTKINGS;
            }
            if (product_id.Equals("com.jallatra.lhqfanduel.subscription.duration1month")
              || product_id.Equals("com.jallatra.qblhqfanduel.subscription.duration1month"))
            {
                return PRODUCT_LHQ_FANDUEL;
            }
            if (product_id.Equals("com.jallatra.qblhqdraftkingsnascar.consumable.duration1week")){
                return 336;
            }
            if (product_id.Contains("specialist"))
            {
                return 400;
            }
            if (product_id.Contains("core4andspec"))
            {
                return PRODUCT_CORE4_SPECIALIST_ALL_ACCESS;
            }
            if (product_id.Contains(".nfl."))
            {
                return 501;
            }
            if (product_id.Contains(".mlb."))
            {
                return 502;
            }
            if (product_id.Contains(".nba."))
            {
                return 503;
            }
            if (product_id.Contains(".pga."))
            {
                return 506;
            }
            if (product_id.Contains(".nhl."))
            {
                return 504;
            }
            if (product_id.Contains(".cfb."))
            {
                return PRODUCT_NCAAF_PREMIUM;
            }
            if (product_id.Contains(".cbb."))
            {
                return PRODUCT_NCAAB_PREMIUM;
            }
            if (product_id.Contains(".soc."))
            {
                return PRODUCT_SOCCER_PREMIUM;
            }
            if (product_id.Contains(".mma."))
            {
                return PRODUCT_MMA_PREMIUM;
            }
            if (product_id.Contains(".esports."))
            {
                return 655;
            }
            if (product_id.Contains(".wnba."))
            {
                return PRODUCT_WNBA_PREMIUM;
            }
            if (product_id.Contains(".tennis."))
            {
                return PRODUCT_TENNIS_PREMIUM;
            }
            if (product_id.Contains(".afl."))
            {
                return PRODUCT_AFL_PREMIUM;
            }
            if (product_id.Contains(".el."))
            {
                return PRODUCT_EL_PREMIUM;
            }
            if (product_id.Equals("com.velridor.core.subscription.duration1month"))
            {
                return PRODUCT_SAO_ALL_ACCESS;
            }
            return -1;
        }

        /// <summary>
        /// Returns true if any store key in iOS_Products maps to prod_id and has a stored expiry
        /// time that is later than now. Keys with no stored value are skipped.
        /// </summary>
        private bool checkLocalProducts(int prod_id)
        {
            foreach (String key in iOS_Products)
            {
                String str = SettingsManager.Read<String>(key);
                
                if (str != null && getProductId(key) == prod_id)
                {
                    DateTime expireDate;
                      // If the stored text does not parse, TryParse leaves expireDate at
                      // DateTime.MinValue, so that key counts as expired.
                      DateTime.TryParse(str, out expireDate);
                    if(expireDate > DateTime.Now){
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Signed-in users are checked against the server list, where product_id is a string parsed
        /// with int.Parse, which throws on non-numeric text. Without a user, each incentive id is
        /// looked up in the locally stored purchases instead.
        /// </summary>
        public bool hasAnyIncentives(){
            UserObject thisUser = this.thisUser;
            if(thisUser != null){
                
                foreach(var thisProd in thisUser.data.results.user_products){
                    if(PRODUCT_CURRENT_INCENTIVES_ACCESS_ARRAY.Contains(int.Parse(thisProd.product_id))){
                        return true;
                    }
                }
            }else{
                foreach(var i in PRODUCT_CURRENT_INCENTIVES_ACCESS_ARRAY){
                    if(checkLocalProducts(i)){
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the user product's own id, not its product id, for the first user product whose
        /// product_id matches an entry in MainIncentivesList. It returns null when there is no user
        /// or no match, and it never looks at local purchases.
        /// </summary>
        public string getMainIncentivesUserProdId(){
            UserObject thisUser = this.thisUser;
            if(thisUser != null){
                foreach(var thisProd in thisUser.data.results.user_products){
                    foreach(var s in MainIncentivesList){
                        if(long.Parse(thisProd.product_id) == s.id){
                            return thisProd.id.ToString();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Counts as a combo if the user holds product 500 or PRODUCT_CORE4_SPECIALIST_ALL_ACCESS.
        /// Server products are used when signed in, local purchases otherwise.
        /// </summary>
        public bool hasComboPackage(){
            UserObject thisUser = this.thisUser;
            if(thisUser != null){
               foreach(var thisProd in thisUser.data.results.user_products){
                    if(int.Parse(thisProd.product_id) == 500 ||
                       int.Parse(thisProd.product_id) == PRODUCT_CORE4_SPECIALIST_ALL_ACCESS)
                    {
                        return true;
                    }
                } 
            }else{
                if(checkLocalProducts(500)){
                    return true;
                }
                if(checkLocalProducts(PRODUCT_CORE4_SPECIALIST_ALL_ACCESS)){
                    return true;
                }
            }
            return false;
        }
        public bool hasMainIncentives(){
            UserObject thisUser = this.thisUser;
            if(thisUser != null){
                
                foreach(var thisProd in thisUser.data.results.user_products){
                    if(PRODUCT_CURRENT_INCENTIVES_ACCESS_ARRAY.Contains(int.Parse(thisProd.product_id))){
                        return true;
                    }
                }
            }else{
                foreach(var i in PRODUCT_CURRENT_INCENTIVES_ACCESS_ARRAY){
                    if(checkLocalProducts(int.Parse(i.ToString()))){
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true on the first sport in RGPremiumSports whose product hasProductWithId finds,
        /// or if product 336 is held. getProductIdBySiteAndSport does not use site_id, so the
        /// result does not depend on site_id.
        /// </summary>
        public bool hasMainproductBySite(int site_id){
            
            foreach (ISport sport in RGPremiumSports)
            {
                bool result = checkForProductIdBySiteAndSport(site_id, (int)sport.Id);
                if (result)
                {
                    return result;
                }
            }
            bool res = this.hasProductWithId(336);
            if (res)
            {
                return res;
            }
            return false;
        }
        /// <summary>
        /// Walks this.Sports, skipping null entries. hasLHQproductBySiteAndSport also accepts any
        /// of the four PRODUCT_LHQ_ builder products. So a user with one of those builders gets
        /// true as soon as a non-null sport exists, whatever the sport product. Product 336 is the
        /// last fallback.
        /// </summary>
        public bool hasLHQproductBySite(int site_id)
        {
            foreach (ISport sport in this.Sports)
            {
                if (sport != null)
                {
                    bool result = hasLHQproductBySiteAndSport(site_id, (int)sport.Id);
                    if (result)
                    {
                        return result;
                    }
                }
            }
            bool res = this.hasProductWithId(336);
            if (res)
            {
                return res;
            }
            return false;
        }

        /// <summary>
        /// Looks up a player by name, ignoring case, in the away team's rows first and then the
        /// home team's, and formats the first match. A pitcher row with ip 6.0, r 2, k 7 and bb 1
        /// gives "6.0 IP 2 R 7 K 1 BB " with a trailing space. A hitter row gives e.g. "2-4 1 HR 3
        /// RBI ".
        /// </summary>
        public string getStatsByString(string name, SAOStats stats, bool isPitcher)
        {
            List<Dictionary<String,object>> matching;
            switch (isPitcher)
            {
                case true:
                    try
                    {
                        matching = stats.away["pitching"].Where(arg => arg["name"].ToString().ToLower().Equals(name.ToLower())).ToList();
                        if (matching.Count > 0)
                        {
                            return matching[0]["ip"] + " IP " + matching[0]["r"] + " R " + matching[0]["k"] + " K " + matching[0]["bb"] + " BB ";
                        }

                        matching = stats.home["pitching"].Where(arg => arg["name"].ToString().ToLower().Equals(name.ToLower())).ToList();
                        if (matching.Count > 0)
                        {
                            return matching[0]["ip"] + " IP " + matching[0]["r"] + " R " + matching[0]["k"] + " K " + matching[0]["bb"] + " BB ";
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, such as a missing "pitching" key, a row without "name", or
                        // a null stats object, gives an empty string rather than an exception.
                        return "";
                    }
                    break;

                default:
                    try
                    {
                        matching = stats.away["hitting"].Where(arg => arg["name"].ToString().ToLower().Equals(name.ToLower())).ToList();
                        if (matching.Count > 0)
                        {
                            return matching[0]["h"] + "-" + matching[0]["ab"] + " " + matching[0]["hr"] + " HR " + matching[0]["rbi"] + " RBI ";
                        }
                        matching = stats.home["hitting"].Where(arg => arg["name"].ToString().ToLower().Equals(name.ToLower())).ToList();
                        if (matching.Count > 0)
                        {
                            return matching[0]["h"] + "-" + matching[0]["ab"] + " " + matching[0]["hr"] + " HR " + matching[0]["rbi"] + " RBI ";
                        }
                    }
                    catch (Exception ex)
                    {
                        return "";
                    }
                    break;
            }
            // Reached only when neither team has a row with that name.
            return "";
        }

        /// <summary>
        /// Site 20 is passed, but the product id depends only on sport_id. When isMultiple is true,
        /// only the exact sport product counts. Otherwise NFL, MLB, NBA and sport 6 also accept any
        /// single builder product.
        /// </summary>
        public bool checkForAccessBySport(long sport_id, bool isMultiple)
        {
            bool result = false;

            int prod_id = getProductIdBySiteAndSport(20, (int)sport_id);

            if(isMultiple){
                result = hasProductWithId(prod_id);
            }
            else if(sport_id == CahceUtils.IDS.SPORTID_NFL || 
                    sport_id == CahceUtils.IDS.SPORTID_MLB ||
                    sport_id == CahceUtils.IDS.SPORTID_NBA ||
                    sport_id == 6)
            {
                result = hasProductWithId(prod_id);
                if (!result)
                {
                    result = hasAnySingleBuilder();
                }
            }else{
                result = hasProductWithId(prod_id);
            }
            return result;
        }

        /// <summary>
        /// Checks the four PRODUCT_LHQ_ builder constants in turn through hasProductWithId, so each
        /// check covers both the server list and local purchases.
        /// </summary>
        public bool hasAnySingleBuilder(){
            bool has = false;
            has = hasProductWithId(PRODUCT_LHQ_FANDUEL);
            if(has){
                return has;
            }
            has = hasProductWithId(PRODUCT_LHQ_DRAFTKINGS);
            if (has)
            {
                return has;
            }
            has = hasProductWithId(PRODUCT_LHQ_FANTASYDRAFT);
            if (has)
            {
                return has;
            }
            has = hasProductWithId(PRODUCT_LHQ_YAHOO);
            if (has)
            {
                return has;
            }
            return false;
        }

        /// <summary>
        /// The sport's own product is tried first, then each single-site builder product. Any one
        /// of them grants access for every sport.
        /// </summary>
        public bool hasLHQproductBySiteAndSport(int site_id, int sport_id)
        {
            bool result = checkForProductIdBySiteAndSport(site_id, sport_id);
            if (result)
            {
                return result;
            }
            result = this.hasProductWithId(PRODUCT_LHQ_FANDUEL);
            if (result)
            {
                return result;
            }
            result = this.hasProductWithId(PRODUCT_LHQ_DRAFTKINGS);
            if (result)
            {
                return result;
            }
            result = this.hasProductWithId(PRODUCT_LHQ_FANTASYDRAFT);
            if (result)
            {
                return result;
            }
            result = this.hasProductWithId(PRODUCT_LHQ_YAHOO);
            if (result)
            {
                return result;
            }
            return false;
        }

        /// <summary>
        /// Does not use siteId. NFL, MLB, NBA and sport 6 give the string "500", and every other
        /// sport gives "400".
        /// </summary>
        public string getUserProductIdBySiteAndSport(int siteId, int sportId)
        {
            if (sportId == CahceUtils.IDS.SPORTID_NFL ||
                sportId == CahceUtils.IDS.SPORTID_MLB ||
                sportId == CahceUtils.IDS.SPORTID_NBA ||
                sportId == 6)
            {
                return "500";
            }
            return "400";
        }

        /// <summary>
        /// promo_sites does not change the result. This is hasProductWithId applied to the sport's
        /// product id.
        /// </summary>
        public bool checkForProductIdBySiteAndSport(int siteId, int sportId, bool promo_sites = false)
        {
            int iD = this.getProductIdBySiteAndSport(siteId, sportId);
            return this.hasProductWithId(iD);
        }

        /// <summary>
        /// Maps a sport id to the product that unlocks it, ignoring siteId. Sports 1 to 4 map to
        /// 501 to 504, sport 5 maps to 336, and sports 6 and 116 map to 506. Sports 11, 111 to 113
        /// and 115 all map to 655. Any sport not listed, such as 12, falls through to
        /// PRODUCT_CORE4_SPECIALIST_ALL_ACCESS.
        /// </summary>
        public int getProductIdBySiteAndSport(int siteId, int sportId)
        {
            int result;
            switch (sportId)
            {
                case 1:
                    {
                        result = 501;
                        return result;
                    }
                case 2:
                    {
                        result = 502;
                        return result;
                    }
                case 3:
                    {
                        result = 503;
                        return result;
                    }
                case 4:
                    {
                        result = 504;
                        return result;
                    }
                case 5:
                    {
                        result = 336;
                        return result;
                    }
                case 6:
                    {
                        result = 506;
                        return result;
                    }
                case 7:
                    {
                        result = PRODUCT_NCAAF_PREMIUM;
                        return result;
                    }
                case 8:
                    {
                        result = PRODUCT_NCAAB_PREMIUM;
                        return result;
                    }
                case 9:
                    {
                        result = PRODUCT_SOCCER_PREMIUM;
                        return result;
                    }
                case 10:
                    {
                        result = PRODUCT_MMA_PREMIUM;
                        return result;
                    }
                case 11:
                    {
                        result = 655;
                        return result;
                    }
                case 111:
                    {
                        result = 655;
                        return result;
                    }
                case 112:
                    {
                        result = 655;
                        return result;
                    }
                case 113:
                    {
                        result = 655;
                        return result;
                    }
                case 115:
                    {
                        result = 655;
                        return result;
                    }
                case 116:
                    {
                        result = 506;
                        return result;
                    }
                case 19:
                    {
                        result = PRODUCT_AFL_PREMIUM;
                        return result;
                    }
                case 13:
                    {
                        result = PRODUCT_WNBA_PREMIUM;
                        return result;
                    }
                case 18:
                    {
                        result = PRODUCT_TENNIS_PREMIUM;
                        return result;
                    }
                case 20:
                    {
                        result = PRODUCT_EL_PREMIUM;
                        return result;
                    }
            }
            result = PRODUCT_CORE4_SPECIALIST_ALL_ACCESS;
            return result;
        }


        //works for consumables as well.
        public bool hasProductWithId(int prod_id)
        {
            // The three flags record which bundle groups contain prod_id. A holder of the group's
            // bundle product then passes too: 500 for core premium, 400 for specialist, and 900 or
            // the core4 all-access product for the plus group.
            UserObject thisUser = this.thisUser;
            bool plus = false;
            bool core_prem = false;
            bool spec_only = false;

            if (PRODUCT_CORE_PLUS_SPECIALIST_ACCESS_ARRAY.Contains(prod_id)){
                plus = true;
            }
            if (PRODUCT_CORE_PREMIUM_ACCESS_ARRAY.Contains(prod_id)){
                core_prem = true;
            }
            if (PRODUCT_SPECIALIST_ACCESS_ARRAY.Contains(prod_id)){
                spec_only = true;
            }
            if (thisUser != null){
                // Compares current.product.id, the nested product's id, rather than the product_id
                // string that the other methods parse.
                foreach (UserProduct current in thisUser.data.results.user_products)
                {
                    if(current.product.id == prod_id){
                        return true;
                    }
                    if (core_prem){
                        if(current.product.id == 500){
                            return true;
                        }
                    }
                    if(spec_only){
                        if(current.product.id == 400){
                            return true;
                        }
                    }
                    if(plus){
                        if (current.product.id == 900)
                        {
                            return true;
                        }
                    }
                    
                }
            }

            // Local purchases are checked even when a user is signed in, so an unexpired store
            // receipt grants access although the server list lacks it. In the plus group the
            // server path accepts 900, while this local path accepts
            // PRODUCT_CORE4_SPECIALIST_ALL_ACCESS.
            if(checkLocalProducts(prod_id)){
                return true;
            }
            if (core_prem){
                if (checkLocalProducts(500))
                {
                    return true;
                }
            }
            if (spec_only)
            {
                if (checkLocalProducts(400))
                {
                    return true;
                }
            }
            if (plus)
            {
                if (checkLocalProducts(PRODUCT_CORE4_SPECIALIST_ALL_ACCESS))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// With Conditional("DEBUG"), calls to this method are removed from builds that do not
        /// define DEBUG. It steps one day at a time from 14 days before the season start to 14 days
        /// after the season end.
        /// </summary>
        [Conditional("DEBUG")]
        private void printSportWeeks(int sportId)
        {
            ISport theSport = GetSport(sportId);
            var currentDateTime = theSport.SeasonStart.AddDays(-14);
            var endDateTime = theSport.SeasonEnd.AddDays(14);

            while (currentDateTime < endDateTime)
            {
                DateToWeekConverter.DateToWeekNumber(currentDateTime, theSport.SeasonStart, theSport.SeasonEnd);
                currentDateTime.ToString("ddd, MMM, dd");

                currentDateTime = currentDateTime.AddDays(1);
            }
        }

        /// <summary>
        /// Adds one minute before measuring, then truncates the elapsed days divided by 7 toward
        /// zero. Ten days after start gives 1, and sport 7 adds one to give 2. Before the start,
        /// three days gives 0 and 28 days gives -4. For NFL, 35 days before gives -5, which is
        /// reset to 0. Sport 7 before its start always gives week 1.
        /// </summary>
        public int getSAOSportWeekFromDate(DateTime currentdate, Sport sport)
        {   
            
            currentdate = currentdate.AddMinutes(1);
            if(sport.Id == 7 && currentdate < sport.SeasonStart)
            {
                return 1;
            }
            var weekCalc = currentdate - sport.SeasonStart;
            int day = (int) (weekCalc.TotalDays/7);
            if(sport.Id == 7)
            {
                day++;
            }
            if (sport.Id == CahceUtils.IDS.SPORTID_NFL && day < -4)
            {
                day = 0;
            }
            return day;
        }
        /// <summary>
        /// One-based week: days 0 to 6 after the start give 1, and day 7 gives 2. Any date before
        /// the season start is week 1.
        /// </summary>
        public int getSportWeekFromDate(DateTime currentdate, Sport sport){
            if(currentdate < sport.SeasonStart){
                return 1;
            }
            var weekCalc = currentdate - sport.SeasonStart;

            return (int) Math.Floor(weekCalc.TotalDays/7) +1;
        }

        /// <summary>
        /// The inverse of getSportWeekFromDate. Week 3 gives the season start plus 14 days,
        /// formatted as yyyy-MM-dd. Week 0 or below gives dates before the start.
        /// </summary>
        public String getDateFromSportWeek(int week, Sport sport)
        {
            DateTime returnDate = sport.SeasonStart;
            int dayOffset = (week - 1) * 7;
            returnDate = returnDate.AddDays(dayOffset);

            return returnDate.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Each get builds a new list from the repository, so changes to the returned list do not
        /// reach the repository.
        /// </summary>
        public IList<ISite> Sites
        {
            get
            {
                return SitesRepository.AllObjects.ToList();
            }
        }

        public IList<ISite> PromoSites
        {
            get
            {
                return PromoRepository.AllObjects.ToList();
            }
        }

        public IList<ISite> LHQXSites
        {
            get
            {
                return LHQXRepository.AllObjects.ToList();
            }
        }

        /// <summary>
        /// Sorted by Id. The null-conditional key lets null entries through, and they sort first as
        /// a null key, which is why callers such as hasLHQproductBySite check for null.
        /// </summary>
        public IList<ISport> Sports
        {
            get
            {
                return SportsRepository.AllObjects.OrderBy(arg => arg?.Id).ToList();
            }
        }

        public ISite GetSite(long siteId)
        {
           return SitesRepository.Get(siteId);
        }


        public ISite GetLHQXSite(long siteId)
        {
            return LHQXRepository.Get(siteId);
        }

        public ISport GetSport(long sportId)
        {
            return SportsRepository.Get(sportId);
        }

        public ISport GetPremiumSport(long sportId)
        {
            return PremiumSportsRepository.Get(sportId);
        }

        /// <summary>
        /// Searches a freshly built Sites list using the list's equality rules. Returns -1 when the
        /// site is not found.
        /// </summary>
        private int GetSiteIndex(ISite site)
        {
            return Sites.IndexOf(site);
        }

        /// <summary>
        /// Months 9 to 12 give NFL, 4 to 8 give MLB, and 1 to 3 give NBA. A month below 1 keeps the
        /// NFL default. The result is whatever GetSport returns for that id.
        /// </summary>
        public ISport getDominentSport(int? month = null)
        {
            long activeSportId = CahceUtils.IDS.SPORTID_NFL;
            
            if (!month.HasValue)
            {
                month = DateTime.Now.Month;
            }

            if (month >= 9)
            {
                activeSportId = CahceUtils.IDS.SPORTID_NFL;
            }
            else if (month >= 4)
            {
                activeSportId = CahceUtils.IDS.SPORTID_MLB;
            }
            else if (month >= 1)
            {
                activeSportId = CahceUtils.IDS.SPORTID_NBA;
            }

            return GetSport(activeSportId);
        }

        /// <summary>
        /// NFL games are requested by week number from DateToWeekConverter. Other sports are
        /// requested by today's date, moved forward to the season start if the season has not
        /// begun.
        /// </summary>
        public System.Threading.Tasks.Task<IGame[]> UpdateGames(ISport sport)
        {
            long sportId = sport.Id;
            var date = DateTime.Now;
              
            if (sportId == CahceUtils.IDS.SPORTID_NFL)
            {
                int weekNum = DateToWeekConverter.DateToWeekNumber(date, sport.SeasonStart, sport.SeasonEnd);
                return UpdateGames(sportId, weekNum);
            }
            else
            {
                if (date.CompareTo(sport.SeasonStart) < 0)
                {
                    date = sport.SeasonStart;
                }
                return UpdateGames(sportId, date);
            }
        }

        protected System.Threading.Tasks.Task<IGame[]> UpdateGames(long sportId, int week, long? siteId = null)
        {
            var request = new DailyLineupsRequest(sportId, week, siteId);
            return UpdateGames(request);
        }

        protected System.Threading.Tasks.Task<IGame[]> UpdateGames(long sportId, DateTime date, long? siteId = null)
        {
            var request = new DailyLineupsRequest(sportId, date, siteId);
            return UpdateGames(request);
        }

        /// <summary>
        /// GetLineupNote is called before each games request. A null response gives a null array,
        /// and if the request task faults, reading task.Result faults the continuation too.
        /// </summary>
        protected System.Threading.Tasks.Task<IGame[]> UpdateGames(DailyLineupsRequest request)
        {
            GetLineupNote();
            return JallaTraApiClient.GetAsync<ModelListResponse<IGame>>(request).ContinueWith(task => task.Result?.ModelObjects);
        }

       
        /// <summary>
        /// Uses mydate when it is given, otherwise now. The date is then raised to the season start
        /// if it falls before it, so early requests ask for opening day.
        /// </summary>
        public System.Threading.Tasks.Task<LegacyProjection[]> UpdateProjections(ISport sport, string stat_group = null, DateTime? mydate = null)
        {
            var sportId = sport.Id;
            var date = DateTime.Now;
            if(mydate != null){
                date = (DateTime) mydate;
            }
            if (date.CompareTo(sport.SeasonStart) < 0)
            {
                date = sport.SeasonStart;
            }

            return UpdateProjections(sportId, date, stat_group);
        }

        protected System.Threading.Tasks.Task<LegacyProjection[]> UpdateProjections(long sportId, int week, string stat_group, long? siteId = null)
        {
            // The week overload passes stat_group after week, while the date overload passes it
            // before date. These are different PlayerProjectionsRequest constructors.
            var request = new PlayerProjectionsRequest(sportId, week, stat_group, siteId);
            return UpdateProjections(request);
        }

        protected System.Threading.Tasks.Task<LegacyProjection[]> UpdateProjections(long sportId, DateTime date, string stat_group, long? siteId = null)
        {
            var request = new PlayerProjectionsRequest(sportId, stat_group, date, siteId);
            return UpdateProjections(request);
        }

        protected System.Threading.Tasks.Task<LegacyProjection[]> UpdateProjections(PlayerProjectionsRequest request)
        {
            // The request is turned into a URL by buildProjectionsUrl and sent through
            // ProjectionsClient rather than JallaTraApiClient. As with games, a null response
            // gives null.
            var url = buildProjectionsUrl(request);
            return ProjectionsClient.GetAsync<ModelListResponse<LegacyProjection>>(url).ContinueWith(task => task.Result?.ModelObjects);
        }


        /// <summary>
        /// Builds a relative path from the lower-cased preferred site name, then the sport, the
        /// date and base.json. For example, site name "Main" and sport "nfl" give
        /// "main/nfl/&lt;date&gt;/base.json".
        /// </summary>
        public HttpRequest buildGenericProjectionsUrl(string sport, string date)
        {            
            return new HttpRequest(PreferredSite.Name.ToLower() + "/" + sport + "/" + date + "/base.json");
        }

        /// <summary>
        /// Returns the raw response text rather than the parsed model, or null when there is no
        /// response or no text.
        /// </summary>
        public System.Threading.Tasks.Task<string> getGenericProjections(String sport, String date)
        {
            var request = buildGenericProjectionsUrl(sport, date);
            return ProjectionsClient.GetAsync<ModelResponse<GenericSportsObject>>(request).ContinueWith(task => {

                if (task.Result?.ResponseString != null)
                {
                    return task.Result.ResponseString;
                }
                return null;
            });

        }
        

        /// <summary>
        /// A fixed path with no parameters, fetched through ProjectionsClient by getGenericSlots.
        /// </summary>
        public HttpRequest buildGenericSlotsUrl()
        {
            return new HttpRequest("lineuphq/slate-definitions-v1.json");
        }

        public System.Threading.Tasks.Task<string> getGenericSlots()
        {
            var req = buildGenericSlotsUrl();
            return ProjectionsClient.GetAsync<ModelResponse<LBSlateDefinitionsObject>>(req).ContinueWith(task =>
            {

                if (task.Result?.ResponseString != null)
                {
                    return task.Result.ResponseString;
                }
                return null;
            });
        }

        /// <summary>
        /// Sent through JallaTraApiClient, and the caller gets the raw text, or null when there is
        /// no response.
        /// </summary>
        public System.Threading.Tasks.Task<string> getLoadableGrids()
        {
            var url = "posts/all/loadable-grids";
            var request = new HttpRequest(url);
            return JallaTraApiClient.GetAsync<ModelResponse<GridList>>(request).ContinueWith(task => {                

                if (task.Result?.ResponseString != null)
                {
                    return task.Result.ResponseString;
                }
                return null;
            });
        }


        /// <summary>
        /// Sent through RgClient, the only call here that uses that client. It returns the raw
        /// schedule text or null.
        /// </summary>
        public System.Threading.Tasks.Task<string> getUpcomingShows()
        {
            var url = "notes/note_live_schedule";
            var request = new HttpRequest(url);
            return RgClient.GetAsync<ModelResponse<UpcomingShowRoot>>(request).ContinueWith(task => {

                if (task.Result?.ResponseString != null)
                {
                    return task.Result.ResponseString;
                }
                return null;
            });
        }


    }
}
