/*
 * Contracts for the app's models. IModelObject supplies a long Id to ISite, ISport and IGame. A
 * game links home and away ITeam values, each team lists ILineupPlayer entries that reach an
 * IPlayer, and a player gives an ISalary per site id. IProjection and ILegacyProjection describe a
 * player's projection both as stored values and as getters keyed by site id. The legacy one keeps
 * fpts and ecr in string-keyed dictionaries, where IProjection has a single fpts. Interfaces with
 * no members only mark types.
 */
using System;
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public interface IModelObject
    {
        long Id { get; set; }
    }

    public interface ISite : IModelObject
    {
        string Name { get; set; }
        string IconName { get; set; }
        string Lineups { get; set; }
        string Promotional { get; set; }
        /// <summary>
        /// Slots and salary caps are keyed by string; reading a missing key through the Dictionary
        /// indexer throws, so lookups that may miss need TryGetValue.
        /// </summary>
        Dictionary<string, IList<LBSlots>> slots { get; set; }
        Dictionary<string, long> salary_caps { get; set; }
    }

    public interface ISport : IModelObject
    {
        string Name { get; set; }
        string Hashtag { get; set; }
        /// <summary>
        /// Season bounds cannot be null, unlike IGame.Date.
        /// </summary>
        DateTime SeasonStart { get; set; }
        DateTime SeasonEnd { get; set; }
        bool isGeneric { get; set; }
    }

    public interface IProjection
    {
        ProjectionPlayer player { get; set; }
        ProjectionSchedule schedule { get; set; }
        ProjectionOppPitcher pitcher { get; set; }
        ProjectionBattingOrder batting_order { get; set; }
        double fpts { get; set; }
        Dictionary<string, string> ownership { get; set; }
        Dictionary<string, object> vegas { get; set; }
        Weather weather { get; set; }
        Dictionary<string, string> smash_constant { get; set; }
        double cvr { get; set; }
        int minLiked { get; set; }
        int maxLiked { get; set; }
        bool hasChangedMax { get; set; }
        bool isShowdown { get; set; }
        bool isShowdownStar { get; set; }
        bool isShowdownPro { get; set; }
        string showdownType { get; set; }
        double showdownMult { get; set; }
        string showdownid { get; set; }
        /// <summary>
        /// The stored projection, ptsPerSalary and deviationFloat sit beside the per-site getters
        /// below; nothing in this contract ties the two together, so they can disagree.
        /// </summary>
        float projection { get; set; }
        float ptsPerSalary { get; set; }
        float? deviationFloat { get; set; }
        IList<Stat> last_two_seasons { get; set; }
        IList<Stat> allStats { get; set; }
        double? floor { get; set; }
        double? ceiling { get; set; }
        float getProjection(long site_id);
        /// <summary>
        /// The slate default of null comes from the type the call is made through: calling via
        /// IProjection passes null even if an implementing class declares another default.
        /// </summary>
        float getPtsPerSalary(long site_id, string slate = null);
        float? getDeviationFloat(long site_id);
        float getSmash(long site_id);
        float getOwnership(long site_id);
        double? getFloor(long site_id);
        double? getCeiling(long site_id);
        void AddEcr(long site_id);
        string getTeamHashTag();
        string getOpponentHashTag();
    }

    public interface IProjectionSalary
    {
        object import_id { get; set; }
        string salary { get; set; }
        string position { get; set; }
        string player_id { get; set; }
        double multiplier { get; set; }
    }

    public interface IProjectionTeam
    {
        long? id { get; set; }
        string hashtag { get; set; }
    }

    /// <summary>
    /// These declare no members, so a variable of one of these types exposes nothing until it is
    /// cast to a concrete class.
    /// </summary>
    public interface IProjectionPlayer { }
    public interface IProjectionSchedule { }
    public interface IProjectionStats { }
    public interface IProjectionOppPitcher { }
    public interface IProjectionBattingOrder { }
    // The shape of the projections DataManager.GetAllProjectionsForSport returns (LegacyProjection), as the app reads them.
    public interface ILegacyProjection
    {
        long id { get; set; }
        long showdownid { get; set; }
        bool isShowdown { get; set; }
        bool isShowdownStar { get; set; }
        bool isShowdownPro { get; set; }
        string showdownType { get; set; }
        string schedule_id { get; set; }
        string player_id { get; set; }
        string deviation { get; set; }
        ProjectionOppPitcher pitcher { get; set; }
        LegacyProjectionSchedule schedule { get; set; }
        LegacyProjectionPlayer player { get; set; }
        ProjectionBattingOrder batting_order { get; set; }
        Dictionary<string, Dictionary<string, object>> stats { get; set; }
        /// <summary>
        /// fpts and ecr here are string-keyed dictionaries, where IProjection holds a single fpts
        /// and no ecr.
        /// </summary>
        Dictionary<string, double> fpts { get; set; }
        Dictionary<string, string> ownership { get; set; }
        Dictionary<string, EcrObject> ecr { get; set; }
        Dictionary<string, object> vegas { get; set; }
        IList<Stat> last_two_seasons { get; set; }
        IList<Stat> allStats { get; set; }
        int minLiked { get; set; }
        int maxLiked { get; set; }
        bool hasChangedMax { get; set; }
        int percentExposure { get; set; }
        int lineupCount { get; set; }
        double cvr { get; set; }
        Weather weather { get; set; }
        double? floor { get; set; }
        double? ceiling { get; set; }
        float ptsPerSalary { get; set; }
        float projection { get; set; }
        float? deviationFloat { get; set; }
        string ProfileSlug { get; }
        void loadStats();
        float getBestEcr(long site_id);
        void AddEcr(long site_id);
        string getTeamHashTag();
        string getOpponentHashTag();
        float getPtsPerSalary(long site_id, string slate = null);
        float getProjection(long site_id);
        float getRGValue(long site_id, long sport_id, string slate = null);
        float getOwnership(long site_id);
        float getEcr(long tier, long site_id);
        float? getDeviationFloat(long site_id);
        double? getFloor(long site_id);
        double? getCeiling(long site_id);
        string getProfileSlug();
    }
    public interface ILegacyProjectionPlayer { }
    public interface ILegacyProjectionSchedule { }

    public interface IGame : IModelObject
    {
        long SportId { get; }
        /// <summary>
        /// Date, HomeVegas and AwayVegas can all be null, so readers must handle a game with no
        /// date or no vegas values.
        /// </summary>
        DateTime? Date { get; }
        ITeam TeamHome { get; set; }
        ITeam TeamAway { get; set; }
        double? HomeVegas { get; set; }
        double? AwayVegas { get; set; }
        IDictionary<string, IGameVegas> Vegas { get; }
        double MaxPrecipitation { get; }
        IGameWeather DisplayWeather { get; }
        WeatherCondition WeatherCondition { get; }
        bool DomeStadium { get; }
    }

    public interface ITeam
    {
        long Id { get; }
        string Hashtag { get; }
        string ZipCode { get; }
        long SportId { get; }
        bool HasLineup { get; }
        bool IsUnconfirmed { get; }
        /// <summary>
        /// Teams are read-only through this contract; lineup order and the pitcher are reached
        /// through ILineupPlayer entries.
        /// </summary>
        IList<ILineupPlayer> OrderedLineupPlayers { get; }
        ILineupPlayer Pitcher { get; }
    }

    public interface ILineupPlayer
    {
        string DisplayName { get; }
        /// <summary>
        /// Order can be null, so any sort by it must decide where players without an order go.
        /// </summary>
        long? Order { get; set; }
        string Status { get; set; }
        long player_id { get; set; }
        IPlayer Player { get; set; }
    }

    public interface IPlayer
    {
        string FirstName { get; set; }
        string LastName { get; set; }
        /// <summary>
        /// Salaries are looked up per site id; CurrentSalary on the result is a nullable float, so
        /// a player can have a salary entry with no amount.
        /// </summary>
        ISalary GetSalary(long siteId);
        string GetPositionString(long siteId);
        string Hand { get; }
        string Position { get; }
        string ProfileSlug { get; }
        string GetSalaryString(long siteId);
    }

    public interface ISalary
    {
        long SiteId { get; set; }
        string Position { get; set; }
        float? CurrentSalary { get; set; }
    }

    public interface IGameWeather
    {
        double Precipitation { get; set; }
        double Temp { get; set; }
    }

    public interface IGameVegas
    {
        IGameVegasTotal Total { get; set; }
        IGameVegasTeamTotal TeamTotal { get; set; }
    }

    /// <summary>
    /// Of the vegas parts, only IGameVegasTotal and IGameVegasTeamTotal have members; moneyline and
    /// spread are bare markers, as is the wind part.
    /// </summary>
    public interface IGameWeatherWind { }
    public interface IGameVegasMoneyline { }
    public interface IGameVegasSpread { }
    public interface IGameVegasTotal
    {
        double TotalPoints { get; }
    }

    public interface IGameVegasTeamTotal
    {
        /// <summary>
        /// Visiting and home team totals sit on one read-only object.
        /// </summary>
        double team_total_visiting { get; }
        double team_total_home { get; }
    }

    public interface IStat
    {
        string name { get; set; }
        string value { get; set; }
    }

    public interface IGameTeamViewModel
    {
        ITeam Team { get; }
        long SportId { get; }
        string OpposingPitcherShortName { get; }
        ILineupPlayer OpposingPitcher { get; }
    }

    public interface ILBResult
    {
        List<LBLineups> lineups { get; set; }
    }

    /// <summary>
    /// Marker interfaces with no members, like those above.
    /// </summary>
    public interface IProduct { }
    public interface IUser { }
    public interface IViewModel { }
    public interface IUpcomingShowRoot { }
    public interface ILBLineups { }
    public interface ILBPositions { }
    public interface ILBSlateDefinitionsObject { }
    public interface ILHQXSlatesObject { }
    public interface ILHQXSportsObject { }
    public interface IGenericSportsObject { }
    public interface IGenericSportsOrderObject { }
    public interface IGenericSportsPOWNObject { }
    public interface IExpertBioData { }
    public interface ISlate { }
    public interface ISlateData { }
    public interface ISlateType { }
}
