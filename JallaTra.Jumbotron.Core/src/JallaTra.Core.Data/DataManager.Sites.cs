using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using JallaTra.Core.Networking.Generic;

namespace JallaTra.Core.Data
{
	/// <summary>
	/// Default data manager for Roto lineups.
	/// </summary>
	public abstract partial class DataManager : IDataManager
	{
		/// <summary>
		/// Runs once, before the type is first used, and fills the static stock lists and
		/// serializer settings that every DataManager instance shares. Each list is an ordinary
		/// List, so anything holding a reference sees in-place changes made through it.
		/// </summary>
		static DataManager()
		{
            // Stock lineup sites: all three entries have Lineups "1", but only the first two have
            // Promotional "1". Under the rules in ProcessSitesJsonObjects, the third would count
            // as a lineup site only.
            List<ISite> tempList = new List<ISite>();
            tempList.Add(new Site() { Id = (int)Site.SiteTypes.FanDuel, Name = "FanDuel", IconName = "https://images.example/misc/fanduel.png", Lineups = "1", Promotional = "1" });
            tempList.Add(new Site() { Id = (int)Site.SiteTypes.DraftKings, Name = "DraftKings", IconName = "https://images.example/misc/draftkings.png", Lineups = "1", Promotional = "1" });
			//No Promo codes for Yahoo
            tempList.Add(new Site { Id = (int)Site.SiteTypes.Yahoo, Name = "Yahoo", IconName = "https://images.example/misc/yahoo.png", Lineups = "1", Promotional = null });
			
            _StockSites = tempList;

            //Sync Site List 2021
            List<ISite> leftQXList = new List<ISite>();
            leftQXList.Add(new Site() { Id = (int)Site.SiteTypes.FanDuel, Name = "FanDuel", IconName = "https://images.example/misc/fanduel.png", LHQX = "1", Promotional = "1" });
            leftQXList.Add(new Site() { Id = (int)Site.SiteTypes.DraftKings, Name = "DraftKings", IconName = "https://images.example/misc/draftkings.png", LHQX = "1", Promotional = "1" });
            leftQXList.Add(new Site { Id = (int)Site.SiteTypes.Yahoo, Name = "Yahoo", IconName = "https://images.example/misc/yahoo.png", LHQX = "1", Promotional = null });
            leftQXList.Add(new Site() { Id = (int)Site.SiteTypes.DraftCity, Name = "SuperDraft", IconName = "https://images.example/misc/superdraft.png", LHQX = "1", Promotional = null });
            _StockLHQXSites = leftQXList;


            // Holds only the two entries whose Promotional is "1", the same filter
            // ProcessSitesJsonObjects applies when it builds its promotional list.
            List<ISite> PromoSitesList = new List<ISite>();
            PromoSitesList.Add(new Site() { Id = (int)Site.SiteTypes.FanDuel, Name = "FanDuel", IconName = "https://images.example/misc/fanduel.png", Lineups = "1", Promotional = "1" });
            PromoSitesList.Add(new Site() { Id = (int)Site.SiteTypes.DraftKings, Name = "DraftKings", IconName = "https://images.example/misc/draftkings.png", Lineups = "1", Promotional = "1" });
            _StockPromoSites = PromoSitesList;

            //Sync Sport List 2021
            List<ISport> sportsList = new List<ISport>();
            sportsList.Add(new Sport { Id = (int)Sport.SportTypes.NFL, Name = "NFL", Hashtag = "NFL", isGeneric = false, PreseasonStart = new DateTime(2020, 8, 6), SeasonStart = new DateTime(2021, 9, 7), SeasonEnd = new DateTime(2022, 2, 5), CurrentSeason = 2021 });
            sportsList.Add(new Sport { Id = (int)Sport.SportTypes.MLB, Name = "MLB", Hashtag = "MLB", isGeneric = false, SeasonStart = new DateTime(2020, 3, 26), SeasonEnd = new DateTime(2020, 11, 5) });
			sportsList.Add(new Sport { Id = (int)Sport.SportTypes.NBA, Name = "NBA", Hashtag = "NBA", isGeneric = false,SeasonStart = new DateTime(2019, 10, 22), SeasonEnd = new DateTime(2020, 4, 11) });
            sportsList.Add(new Sport { Id = (int)Sport.SportTypes.NHL, Name = "NHL", Hashtag = "NHL", isGeneric = true, SeasonStart = new DateTime(2019, 10, 2), SeasonEnd = new DateTime(2018, 4, 9) });
            sportsList.Add(new Sport { Id = (int)Sport.SportTypes.PGA, Name = "PGA", Hashtag = "PGA", isGeneric = false,SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) });
            sportsList.Add(new Sport { Id = (int)Sport.SportTypes.CFB, Name = "CFB", Hashtag = "CFB", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) });
            sportsList.Add(new Sport { Id = (int)Sport.SportTypes.CBB, Name = "CBB", Hashtag = "CBB", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) });
            _StockSports = sportsList;


            // The EB variant adds Soccer and MMA, leaves out PGA, renames the college sports (for
            // example CFB becomes "NCAAF" in both Name and Hashtag), and sets NHL's isGeneric to
            // false rather than true.
            List<ISport> EB_sportsList = new List<ISport>();
            EB_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.NFL, Name = "NFL", Hashtag = "NFL", isGeneric = false, SeasonStart = new DateTime(2021, 9, 7), SeasonEnd = new DateTime(2022, 2, 5), CurrentSeason = 2021 });
            EB_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.MLB, Name = "MLB", Hashtag = "MLB", isGeneric = false, SeasonStart = new DateTime(2018, 3, 29), SeasonEnd = new DateTime(2019, 10, 5) });
            EB_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.NBA, Name = "NBA", Hashtag = "NBA", isGeneric = false, SeasonStart = new DateTime(2019, 10, 22), SeasonEnd = new DateTime(2020, 4, 11) });
            EB_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.NHL, Name = "NHL", Hashtag = "NHL", isGeneric = false, SeasonStart = new DateTime(2019, 10, 2), SeasonEnd = new DateTime(2018, 4, 9) });
            EB_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.CFB, Name = "NCAAF", Hashtag = "NCAAF", isGeneric = true, SeasonStart = new DateTime(2020, 8, 29), SeasonEnd = new DateTime(2021, 1, 15), CurrentSeason = 2021 });
            EB_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.CBB, Name = "NCAAB", Hashtag = "NCAAB", isGeneric = true, SeasonStart = new DateTime(2020, 11, 5), SeasonEnd = new DateTime(2021, 4, 15) });
            EB_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.Soccer, Name = "SOCCER", Hashtag = "SOCCER", isGeneric = true, SeasonStart = new DateTime(2020, 11, 5), SeasonEnd = new DateTime(2021, 4, 15) });
            EB_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.MMA, Name = "MMA", Hashtag = "MMA", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) });
            _EBStockSports = EB_sportsList;


            // The SAO variant has six sports: no PGA, Soccer or MMA. Its college entries use the
            // NCAA names, and here NCAAF, not NCAAB, carries a CurrentSeason.
            List<ISport> SAO_sportsList = new List<ISport>();
            SAO_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.NFL, Name = "NFL", Hashtag = "NFL", isGeneric = false, PreseasonStart = new DateTime(2019, 8, 6), SeasonStart = new DateTime(2021, 9, 7), SeasonEnd = new DateTime(2022, 2, 5), CurrentSeason = 2021 });
            SAO_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.MLB, Name = "MLB", Hashtag = "MLB", isGeneric = false, SeasonStart = new DateTime(2018, 3, 29), SeasonEnd = new DateTime(2019, 10, 5) });
            SAO_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.NBA, Name = "NBA", Hashtag = "NBA", isGeneric = false, SeasonStart = new DateTime(2019, 10, 22), SeasonEnd = new DateTime(2020, 4, 11) });
            SAO_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.NHL, Name = "NHL", Hashtag = "NHL", isGeneric = true, SeasonStart = new DateTime(2019, 10, 2), SeasonEnd = new DateTime(2018, 4, 9) });
            SAO_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.CFB, Name = "NCAAF", Hashtag = "NCAAF", isGeneric = true, SeasonStart = new DateTime(2021, 9, 1), SeasonEnd = new DateTime(2022, 1, 15), CurrentSeason = 2021 });
            SAO_sportsList.Add(new Sport { Id = (int)Sport.SportTypes.CBB, Name = "NCAAB", Hashtag = "NCAAB", isGeneric = true, SeasonStart = new DateTime(2020, 11, 25), SeasonEnd = new DateTime(2021, 4, 15) });
            _SAOStockSports = SAO_sportsList;



            // The camel-case resolver writes C# property names in camelCase when these settings
            // are used, so IconName is written as "iconName" and LHQX as "lhqx".
            DefaultSerializerSettings = new JsonSerializerSettings
			{
				ContractResolver = new CamelCasePropertyNamesContractResolver()
			};
		}

		/// <summary>
		/// Sorts a finished site response into lineup and promotional lists and replaces the
		/// matching repositories. Reading task.Result blocks if the task is still running and
		/// throws if it faulted. The method returns true whenever it finishes without throwing.
		/// </summary>
		private Boolean ProcessSitesJsonObjects(Task<ModelListResponse<ISite>> task)
		{
            // A null Result or null ModelObjects gives an empty array, so the loop does nothing
            // and both repositories keep their old contents.
            var answers = task.Result?.ModelObjects?.ToArray() ?? new ISite[] { };

            var sitesList = new List<ISite>();
            var promoSitesList = new List<ISite>();

            for (int x = 0; x < answers.Count(); x++)
			{
                var site = answers[x];

                // Name is needed to build the icon path, so entries without one are dropped before
                // that step.
                if (site == null || site.Name == null)
                    continue;
				//Get the icon name from the Site name
                site.IconName = baseImageUrl+site.Name.ToLower()+".png";

                // A site with neither flag set goes into neither list.
                if (site.Lineups == null && site.Promotional == null)
                    continue;
                // Only the exact string "1" counts, so "0", "true" or " 1" are all ignored. A site
                // with both flags set to "1" is added to both lists.
                if (site.Lineups != null && site.Lineups.Equals("1"))
                {
                    sitesList.Add(site);
                    // Swaps PreferredSite for the newly received object with the same Id, so the
                    // preferred site reflects the latest data.
                    if (PreferredSite.Id == site.Id)
                        PreferredSite = site;
                }

                if (site.Promotional != null && site.Promotional.Equals("1"))
				{
					promoSitesList.Add(site);
				}
			}

            // Each repository is cleared and refilled only when there is something new for it. An
            // empty list leaves the cached sites as they were instead of wiping them.
            if (sitesList.Count > 0)
            {
                this.SitesRepository.RemoveAll();
                this.SitesRepository.Add(sitesList);
            }

            if (promoSitesList.Count > 0)
            {
                this.PromoRepository.RemoveAll();
                this.PromoRepository.Add(promoSitesList);
            }

			return true;
		}

		/// <summary>
		/// Rebuilds MainIncentivesList from the response, keeping only products whose lowercased
		/// name contains one of three keywords. The match is case-insensitive, so a name whose
		/// mixed-case form includes a keyword still matches.
		/// </summary>
		private Boolean ProcessIncentives(Task<ModelListResponse<Product>> task)
		{ 
            var answers = task.Result?.ModelObjects?.ToArray() ?? new Product[] { };
			// The clear happens before the loop, so an empty or null response leaves
			// MainIncentivesList empty, and IncentivesList also becomes an empty list.
			MainIncentivesList.Clear();
			for (int x = 0; x < answers.Count(); x++)
			{
				var aProduct = answers[x];
                if (aProduct.name.ToLower().Contains("draftkings") || aProduct.name.ToLower().Contains("fanduel") || aProduct.name.ToLower().Contains("fantasydraft"))
                {
                    MainIncentivesList.Add(aProduct);
                }
			}
           
            // IncentivesList gets every product, unfiltered, including the ones also copied into
            // MainIncentivesList.
            IncentivesList = answers.ToList();
			return true;

		}

        /// <summary>
        /// Stores the note from the response and raises LineupNoteUpdated with this manager as
        /// sender. A null task, result or body yields null, which is still stored, passed to
        /// subscribers and returned.
        /// </summary>
        private LineupNote ProcessLineupNote(Task<JsonResponse<LineupNote>> task)
        {
            var lineupStatus = task?.Result?.ResponseBody;
            LineupNote = lineupStatus;
            LineupNoteUpdated?.Invoke(this, LineupNote);
            return lineupStatus;
        }

    }
}
