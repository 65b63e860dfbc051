/*
 * Defines the shapes exchanged with a lineup builder. LBObject is the request: a player pool of
 * LBPlayer, the LBSlots to fill, salary limits, exposure and randomness settings, grouping rules
 * and sport-specific stacking settings, plus lineups already built or entered. LBResult returns a
 * status and LBLineups, each listing LBPositions that reference players by a string. The LBGen
 * classes form a separate request and result pair whose lineups embed whole LBGenPlayer objects
 * instead. LBSlateRootObject nests slate options by site and sport, then by slate type, down to
 * the slots.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class LBTeam
    {
        public string id { get; set; }
        public string name { get; set; }
        public string scheduleId { get; set; }
    }

    public class LBPlayer
    {
        public double fpts { get; set; }
        /// <summary>
        /// Ids are strings here, while LBGenPlayer.id is a long, so the two pool types cannot be
        /// swapped without conversion.
        /// </summary>
        public string id { get; set; }
        public string rgPlayerId { get; set; }
        public bool isMlb { get; set; }
        /// <summary>
        /// The same liked range that Projection stores; its JSON constructor defaults it to 0 and
        /// 100.
        /// </summary>
        public int minLiked { get; set; }
        public int maxLiked { get; set; }
        public bool locked { get; set; }
        public string opp_hash { get; set; }
        public string order { get; set; }
        public double point_per_dollar { get; set; }
        /// <summary>
        /// A list, so one player may carry several position codes.
        /// </summary>
        public IList<string> pos { get; set; }
        public double salary { get; set; }
        public LBTeam team { get; set; }
        public string team_hash { get; set; }
        public long startTime { get; set; }
    }

    /// <summary>
    /// One lineup slot: posName labels it and posOpts lists the position codes given for it.
    /// </summary>
    public class LBSlots
    {
        public string posName { get; set; }
        public IList<string> posOpts { get; set; }
    }

    /// <summary>
    /// Same slot shape as LBSlots with an IProjection attached for the player placed there.
    /// </summary>
    public class LHQSlots
    {
        public string posName { get; set; }
        public IList<string> posOpts { get; set; }
        public IProjection proj { get; set; }
    }

    public class LBSlateType
    {
        public string type { get; set; }
        public List<LBSlots> slots { get; set; }
    }

    /// <summary>
    /// Slate options are grouped by numeric site_id and sport_id, each listing slate types whose
    /// slots define the lineup layout.
    /// </summary>
    public class LBSlateOption
    {
        public int site_id { get; set; }
        public int sport_id { get; set; }
        public List<LBSlateType> slates { get; set; }
    }

    public class LBSlateRootObject
    {
        public List<LBSlateOption> slateoptions { get; set; }
    }

    public class LBObject
    {
        public bool allowRelaxedExposures { get; set; }
        public List<QuickStack> quickStacks { get; set; }
        public bool useHitterStacksLegacyMode { get; set; }
        public IList<LBPlayer> pool { get; set; }
        public IList<LBSlots> slots { get; set; }
        /// <summary>
        /// Salary fields mix types: salaryCap is a double, minSalary a long, and player salaries
        /// doubles, so comparing them promotes the long to double.
        /// </summary>
        public double salaryCap { get; set; }
        public List<BuildGroup> groups { get; set; }
        public bool isTeamless { get; set; }
        public string site { get; set; }
        public string sport { get; set; }
        public int randomness { get; set; }
        public long outputCount { get; set; }
        public int maxExposure { get; set; }
        public long minSalary { get; set; }
        public long variability { get; set; }
        public long total { get; set; }
        public string slateType { get; set; }

        public bool nflLimitNonPairedPlayers { get; set; }
        /// <summary>
        ///  Flag used to determine how builder will react with exposures bumping itself
        /// </summary>
        public bool useRunningExposurePct { get; set; }
        /// <summary>
        /// Opponent settings travel as a list of strings with a separate long ceiling in
        /// opponentSettingMax.
        /// </summary>
        public IList<string> opponentSetting { get; set; }
        public IList<LBStackObject> hitterStacks { get; set; }
        /// <summary>
        /// lineups holds builder output shapes, while enteredLineups holds lineups tied to contest
        /// entries, each with its own slot list.
        /// </summary>
        public List<LBLineups> lineups { get; set; }
        public List<EnteredLineup> enteredLineups { get; set; }
        /// <summary>
        /// Per-team player count limits keyed by a string, each a min and max pair.
        /// </summary>
        public Dictionary<string, BuildRule> playersPerTeam { get; set; }
        public LOLStacks lolStacks { get; set; }
        public Dictionary<string, List<string>> stackEligibleHitters { get; set; }
        public Dictionary<string, NFLQuickStackObject> nflQuickStacks { get; set; }
        public NHLLineStacks nhlLineStacks { get; set; }
        public long opponentSettingMax { get; set; }
    }

    public class LOLStacks
    {
        public List<QuickStack> quickStacks { get; set; }
        public Dictionary<string, List<string>> stackEligiblePlayers { get; set; }
    }

    public class BuildCondition
    {
        public bool inLineup { get; set; }
        public string playerId { get; set; }
    }

    public class BuildRule
    {
        public long min { get; set; }
        public long max { get; set; }
    }

    /// <summary>
    /// A named set of player ids bound by a BuildRule min and max; when isConditional is set,
    /// condition pairs a playerId with an inLineup flag. The type string and enabled flag are
    /// stored as given.
    /// </summary>
    public class BuildGroup
    {
        public BuildCondition condition { get; set; }
        public bool enabled { get; set; }
        public string id { get; set; }
        public bool isConditional { get; set; }
        public string name { get; set; }
        public List<string> players { get; set; }
        public BuildRule rule { get; set; }
        public string type { get; set; }
    }

    /// <summary>
    /// Exposure is a double here but a long in NFLQuickStackObject and LBGenStack, so values move
    /// between them only with an explicit conversion.
    /// </summary>
    public class QuickStack
    {
        public string key { get; set; }
        public long primaryStackSize { get; set; }
        public long secondaryStackSize { get; set; }
        public double exposure { get; set; }
    }

    public class NFLQuickStackObject
    {
        public string key { get; set; }
        public string priority { get; set; }
        public string slateid { get; set; }
        public bool enabled { get; set; }
        public long exposure { get; set; }
        /// <summary>
        /// Rules keyed by string, each naming a team, a long value and the ids to pair with.
        /// </summary>
        public Dictionary<string, NFLQuickStackRulesObject> rules { get; set; }

        public List<string> teams { get; set; }
    }

    public class NFLQuickStackRulesObject
    {
        public List<string> pairWith { get; set; }
        public string team { get; set; }
        public long value { get; set; }
    }

    public class NHLLineStacks
    {
        public List<QuickStack> quickStacks { get; set; }
        /// <summary>
        /// Elements are typed as object, so they carry no declared shape here.
        /// </summary>
        public List<object> skaterStacks { get; set; }
        public Dictionary<string, List<string>> stackEligibleSkaters { get; set; }
    }

    public class Entry
    {
        public string id { get; set; }
        public string contestName { get; set; }
        public string contestID { get; set; }
        public double entryFee { get; set; }
    }

    public class EntrySlot
    {
        public bool locked { get; set; }
        public string positionName { get; set; }
        public List<string> positionOptions { get; set; }
        public string posUsed { get; set; }
        public string playerId { get; set; }
    }

    /// <summary>
    /// One lineup already entered: the contest entries it belongs to, whether it may be rebuilt,
    /// and its slots with locked state, chosen playerId and the position used.
    /// </summary>
    public class EnteredLineup
    {
        public string key { get; set; }
        public List<Entry> entries { get; set; }
        public bool isRebuildable { get; set; }
        public List<EntrySlot> slots { get; set; }
    }


    /// <summary>
    /// One filled slot in a built lineup; player holds the player reference as a string rather than
    /// an object.
    /// </summary>
    public class LBPositions: ModelObject, ILBPositions
    {
        public string player { get; set; }
        public string posName { get; set; }
        public List<string> posOpts { get; set; }
    }

    
    public class LBResult : ModelObject, ILBResult
    {
        public List<LBLineups> lineups { get; set; }
        public string status { get; set; }
    }

    /// <summary>
    /// Totals for one lineup: salary, liked count and total projected ownership are longs, projPts
    /// is a double, and date is a long.
    /// </summary>
    public class LBLineups: ModelObject, ILBLineups
    {
        public List<LBPositions> positions { get; set; }
        public long salary { get; set; }
        public long numLiked { get; set; }
        public long date { get; set; }
        public double projPts { get; set; }
        public long totalProjOwn { get; set; }

        /// <summary>
        /// Names of the primary and secondary stacks this lineup used, plus the quick stack key if
        /// any.
        /// </summary>
        public List<string> stacks_used_primary { get; set; }
        public List<string> stacks_used_secondary { get; set; }
        public string quickStackUsed { get; set; }
    }

    public class LBGenObject
    {
        public IList<LBGenPlayer> pool { get; set; }
        public IList<LBGenStack> stacks { get; set; }
        public LBGenData data { get; set; }
    }

    /// <summary>
    /// Generator variant of a pool player: id is a long, liked is untyped, and names and a
    /// preformatted salary string come along.
    /// </summary>
    public class LBGenPlayer
    {
        public double fpts { get; set; }
        public long id { get; set; }
        public bool isMlb { get; set; }
        public object liked { get; set; }
        public bool locked { get; set; }
        public string opp_hash { get; set; }
        public string order { get; set; }
        public double point_per_dollar { get; set; }
        public IList<string> pos { get; set; }
        public double salary { get; set; }
        public LBTeam team { get; set; }
        public string team_hash { get; set; }
        public string first_name { get; set; }
        public string formatted_salary { get; set; }
        public string importId { get; set; }
        public string last_name { get; set; }
        public string league_id { get; set; }
        public string player_id { get; set; }
    }

    /// <summary>
    /// Settings for the generator: slot layout in lineup, caps, output count and iterations;
    /// correlations and flex point to classes with no members, so they hold no values.
    /// </summary>
    public class LBGenData
    {
        public LBGenCorrelations correlations { get; set; }
        public LBGenFlex flex { get; set; }
        public long iterations { get; set; }
        public LBGenLineupSlots lineup { get; set; }
        public long maxExposure { get; set; }
        public long minSalary { get; set; }
        public List<string> opponentSetting { get; set; }
        public long outputCount { get; set; }
        public long salaryCap { get; set; }
        public string site { get; set; }
        public string sport { get; set; }
        public long variability { get; set; }
    }

    public class LBGenStack
    {
        public string name { get; set; }
        public long exposure { get; set; }
        public List<string> players { get; set; }
    }

    public class LBGenCorrelations
    { }

    public class LBGenFlex
    {
    }

    /// <summary>
    /// Slot list for the generator with a valid flag.
    /// </summary>
    public class LBGenLineupSlots
    {
        public IList<LBSlots> positions { get; set; }
        public bool valid { get; set; }
    }

    /// <summary>
    /// Each position embeds the full LBGenPlayer, unlike LBPositions, which keeps only a string
    /// reference.
    /// </summary>
    public class LBGenLineups
    {
        public List<LBGenPosition> positions { get; set; }
        public double projPts { get; set; }
        public long salary { get; set; }
    }

    public class LBGenResult
    {
        public List<LBGenLineups> lineups { get; set; }
        public string status { get; set; }
    }

    public class LBGenPosition
    {
        public LBGenPlayer player { get; set; }
        public string posName { get; set; }
        public List<string> posOpts { get; set; }
    }
}
