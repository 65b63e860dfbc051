/*
 * Contract for the data layer: lists of sports and sites with lookup by id, a settable preferred
 * site, and async refreshes of games and projections for a given sport.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Newtonsoft.Json;

using JallaTra.Core.Networking;
using JallaTra.Core.Models;



namespace JallaTra.Core.Data
{   
    public interface IDataManager
    {
        IList<ISport> Sports { get; }

        IList<ISite> Sites { get; }

        ISport GetSport(long sportId);
        ISite GetSite(long siteId);

        ISite PreferredSite { get; set; }
        int CurrentPlayerSitePosition { get; }
            
        Task<IGame[]> UpdateGames(ISport sport);
        Task<LegacyProjection[]> UpdateProjections(ISport sport, string stat_group = null, DateTime? mydate = null);
    }
}
