/*
 * Caches games and projections per sport for the games list, keyed by the lowercase sport hashtag.
 * UpdateData prepares slate data and asks DataManager to refresh the sport's games. When that task
 * completes, it stores the returned games and the manager's current optimal projection list under
 * the sport's key; the lookup methods read from those caches or from the manager.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Util;
using AndroidX.Lifecycle;
using JallaTra.Android.Classes.Fragments.Premium;
using JallaTra.Core.Data;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Fragments.GamesList
{
    public class GamesViewModel : PremiumViewModel
    {
        public MutableLiveData projections = new MutableLiveData();
        public MutableLiveData games = new MutableLiveData();
        /// <summary>
        /// Keys are the lowercase sport hashtag, so a hashtag NFL is stored under nfl.
        /// </summary>
        public ConcurrentDictionary<string, List<IProjection>> projectionsBySport = new ConcurrentDictionary<string, List<IProjection>>();

        public ConcurrentDictionary<string, IGame[]> gamesBySport = new ConcurrentDictionary<string, IGame[]>();

        public Task UpdateData(ISport sport = null)
        {
            if (sport is null)
            {
                sport = DataManager.Manager.getDominentSport();
            }
            InitializeSlateData(sport);

            EventLogger.Logger.logEvent("lineups_page_updated_lineups", null, null);
            // The continuation reads task.Result, which rethrows as an AggregateException if
            // UpdateGames failed; the returned task then completes with that fault.
            return DataManager.Manager.UpdateGames(sport).ContinueWith(task =>
            {
                if (sport?.Hashtag is null) return;

                if(projectionsBySport.ContainsKey(sport.Hashtag.ToLower()))
                {
                    projectionsBySport[sport.Hashtag.ToLower()] = LHQManager.Manager.optimalList;
                }
                else
                {
                    projectionsBySport.TryAdd(sport.Hashtag.ToLower(), LHQManager.Manager.optimalList);
                }

                if (gamesBySport.ContainsKey(sport.Hashtag.ToLower()))
                {
                    gamesBySport[sport.Hashtag.ToLower()] = task.Result;
                }
                else
                {
                    gamesBySport.TryAdd(sport.Hashtag.ToLower(), task.Result);
                }
            });
        }

        public List<IProjection> GetProjectionsForSport(ISport sport = null)
        {
            // Returns the manager's current optimalList whatever sport is passed, the same list
            // UpdateData stores per sport.
            return LHQManager.Manager.optimalList;
        }

        public IGame[] GetGamesForSport(ISport sport = null)
        {
            if (sport is null)
            {
                sport = DataManager.Manager.getDominentSport();
            }

            Log.Info(this.Class.SimpleName, "sport: " + sport.Hashtag.ToLower());
            IGame[] games = new IGame[] { };
            // TryGetValue sets games to null when the key is absent, so callers get null rather
            // than the empty array for an uncached sport.
            gamesBySport.TryGetValue(sport.Hashtag.ToLower(), out games);

            Log.Info(this.Class.SimpleName, $"games count: {games?.Length}");

            return games;
        }

        public IGame GetGameByID(ISport sport, long id)
        {
            Log.Info(this.Class.SimpleName, $"gameID: {id}");

            var games = GetGamesForSport(sport);

            if (games is null) return null;

            // First throws InvalidOperationException when no cached game has the id.
            return games.First(arg => arg.Id.Equals(id));
        }
    }
}
