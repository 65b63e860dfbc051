/*
 * Holds the player pool, roster slots and build settings for one slate, and turns them into
 * optimizer requests and lineup exports. Assigning allProjections runs cleanOptimal. It keeps only
 * players with a salary on the current slate, can add multiplier copies, derives teams and games,
 * and seeds projectionSources[0], so nearly every other method works on optimalList afterwards.
 * Locking, excluding and slotting players go through current_slots and lockedPlayers. Each change
 * recomputes the remaining salary and usually starts a background save of the slate settings as
 * JSON keyed by the slate's import id. A websocket feed, expert grids, CVR data, attributes and
 * batting orders overwrite fields on pooled projections, and formatOptimal, parseLineup,
 * parseDKEntries and getManageEntryCSV move lineups in and out.
 */
using Newtonsoft.Json;
using PCLStorage;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WebSocketSharp;

namespace JallaTra.Core.Data
{
    /// <summary>
    /// Abstract base for the per-site, per-sport managers. setCurrentLineup and updateProjections
    /// are virtual and may be overridden. All working state lives in public fields and properties
    /// that the methods below read and write in place.
    /// </summary>
    public abstract class LHQManager : ILHQManager
    {
        /// <summary>
        /// Sets the defaults for a fresh slate. The statement order matters, because the
        /// allProjections and expertFilters setters run logic that touches other members as soon as
        /// they are assigned.
        /// </summary>
        protected LHQManager(long site_id, long sport_id)
        {
            this.slateType = "classic";
            this.hasMultiplier = false;
            this.currentSite = site_id;
            this.currentSport = sport_id;
            this.optimalList = new List<IProjection>();
            this.projectionSources = new List<List<IProjection>>();
            this.groups = new List<BuildGroup>();
            // This creates 22 empty source lists, indexes 0 to 21. setProjectionSource checks the
            // index, but setupExpert writes projectionSources[slot] directly, so a slot of 22 or
            // more throws ArgumentOutOfRangeException there.
            for (int index = 0; index < 22; ++index)
                this.projectionSources.Add(new List<IProjection>());
            // Assigning through the setter runs cleanOptimal on the empty list. That writes
            // projectionSources[0], replaces optimalList and clears teamFilter, which is why
            // projectionSources is filled above. With no projections, currentSlate is never
            // dereferenced here.
            this.allProjections = new List<IProjection>();
            this.showdown = new List<IProjection>();
            this.expanded = new List<bool>();
            this.filterLists = new List<List<IProjection>>();
            // The setter runs setLists, which clears filterLists and expanded, so both have to
            // exist before this line.
            this.expertFilters = new ExpertTags();
            this.lockedPlayers = new List<IProjection>();
            this.excludedPlayers = new List<IProjection>();
            this.likedPlayers = new List<IProjection>();
            // Stays empty until slots is assigned; its setter copies each slot definition in here
            // with no player placed.
            this.current_slots = new List<LHQSlots>();
            this.quickStacks = new List<QuickStack>();
            this.nflQuickStacks = new Dictionary<string, NFLQuickStackObject>();
            // These lineup settings are the defaults that readSlateData overwrites when a saved
            // file exists for the slate.
            this.num_lineups = 20;
            this.max_exposure = 100;
            this.randomness = 25;
            this.variability = 1;
            this.isMultiple = false;
            this.firstEntryRow = "";
            // This must come after the allProjections assignment. For sports 9, 111 and 112,
            // cleanOptimal clears this flag when fewer than three games are known, and with no
            // games yet it would otherwise start false.
            this.no_offense_vs_defense = true;
            this.group_captain = true;
            this.exclude_low = false;
            this.no_team_with_captain = false;
            // makePlayersPerTeam uses this as the max of every per-team rule.
            this.players_per_team = 8L;
        }

        /// <summary>
        /// Holds the last object passed to parseCVR, even null; parseCVR also fills its my_players
        /// dictionary.
        /// </summary>
        public LHQ_CVRObject my_cvr_obj;

        /// <summary>
        /// The live projection connection. setupSocket replaces it, closeSocket closes it, and
        /// checkSocket only reconnects while it is non-null.
        /// </summary>
        public SocketManager socket;

        /// <summary>
        /// Holds the latest reconnect task started from the socket's error handler or from
        /// checkSocket; nothing in this class awaits it.
        /// </summary>
        public Task dataTask;

        /// <summary>
        /// The index last passed to setProjectionSource, stored even when that index was out of
        /// range.
        /// </summary>
        public int projectionSourceSlot;

        /// <summary>
        /// One flag per expert filter list. setLists adds them in the same order as filterLists and
        /// resets each one to false on every rebuild.
        /// </summary>
        public List<bool> expanded { get; set; }

        /// <summary>
        /// Backing field; the public property runs trimming and the pool pipeline whenever it is
        /// set.
        /// </summary>
        private List<IProjection> _allProjections;
        /// <summary>
        /// getBasicTeams fills this with one entry per game on the current slate. cleanOptimal and
        /// formatOptimal read its count.
        /// </summary>
        public List<ProjectionSlateGame> gameList = new List<ProjectionSlateGame>();
        /// <summary>
        /// Holds both teams of each game found by getBasicTeams. cleanOptimal rebuilds teams only
        /// while this list is empty.
        /// </summary>
        public List<ProjectionTeam> teamList = new List<ProjectionTeam>();
        /// <summary>
        /// Team hashtags whose players cleanOptimal drops from the pool. getBasicTeams fills it
        /// with teams that are not on the slate, and removeAllPlayers clears it.
        /// </summary>
        public List<string> teamFilter = new List<string>();
        /// <summary>
        /// Rebuilt by setLists from the expert writeups that name at least one player.
        /// </summary>
        public List<ExpertWriteup> writeups = new List<ExpertWriteup>();

        /// <summary>
        /// When set, makeBuildGroups adds a no-team group for every player whose position contains
        /// "team", and makeTeamGroup leaves such players out of its list.
        /// </summary>
        public bool no_team_with_captain { get; set; }

        /// <summary>
        /// The site id used to look up salaries, positions, projections and the ownership key.
        /// Several branches test for the specific ids 2, 20 and 71.
        /// </summary>
        public long currentSite { get; set; }

        public long players_per_team { get; set; }

        /// <summary>
        /// Enables one opponent group per available player in makeBuildGroups.
        /// </summary>
        public bool no_offense_vs_defense { get; set; }

        /// <summary>
        /// Enables a same-team group for each showdown copy in makeBuildGroups.
        /// </summary>
        public bool group_captain { get; set; }

        /// <summary>
        /// Set by ExcludeLowProjections. While it is true, updateTeam re-applies the low-projection
        /// exclusion after un-excluding a team.
        /// </summary>
        public bool exclude_low { get; set; }

        /// <summary>
        /// The sport id that selects teamless handling, build groups, stacks and salary rules in
        /// cleanOptimal and formatOptimal.
        /// </summary>
        public long currentSport { get; set; }

        /// <summary>
        /// Filled by parseLineup; it holds at most one lineup because parsing stops after the
        /// first.
        /// </summary>
        public List<List<IProjection>> lineupList = new List<List<IProjection>>();

        public List<List<string>> posList = new List<List<string>>();

        /// <summary>
        /// The grid name of the live subscription. An empty value means there is none, and
        /// checkSocket then does nothing.
        /// </summary>
        public string current_grid = "";

        public string rg_grid = "";

        /// <summary>
        /// Players placed in a roster slot. findSlotForPlayer is the only method here that adds to
        /// this list, and it does so only when it fills a slot.
        /// </summary>
        public List<IProjection> lockedPlayers { get; set; }

        /// <summary>
        /// Players left out of the optimizer pool and of build groups. formatOptimal and
        /// makeBuildGroups match entries by player id and last name, not by reference.
        /// </summary>
        public List<IProjection> excludedPlayers { get; set; }

        /// <summary>
        /// Saved and restored with the slate settings; within this class only readSlateData adds to
        /// it.
        /// </summary>
        public List<IProjection> likedPlayers { get; set; }

        /// <summary>
        /// The constructor leaves this null. parseDKEntries is the only method here that assigns
        /// it, and formatOptimal and getManageEntryCSV read it.
        /// </summary>
        public List<EnteredLineup> enteredLineups { get; set; }

        /// <summary>
        /// The header line of the last imported entries CSV; getManageEntryCSV starts its output
        /// with it.
        /// </summary>
        public string firstEntryRow { get; set; }

        /// <summary>
        /// The upper bound on outputCount in one optimizer request. formatOptimal sends the smaller
        /// of this and the requested lineup count.
        /// </summary>
        private int requestChunk = 5;

        /// <summary>
        /// setLists builds one list per non-CVR expert, then parseCVR appends one list per CVR tag;
        /// isProjectionInFilter addresses them by index.
        /// </summary>
        public List<List<IProjection>> filterLists { get; set; }

        /// <summary>
        /// Must be set before cleanOptimal runs on a non-empty pool. Salaries, slate games and the
        /// save file name all come from it.
        /// </summary>
        public Slate currentSlate { get; set; }

        /// <summary>
        /// The key into slateDefinitions.types. It is also sent to the optimizer and compared
        /// against "classic" and "pickem".
        /// </summary>
        public string slateType { get; set; }

        /// <summary>
        /// The salary per open slot, recomputed by setCurrentLineup.
        /// </summary>
        public float avgRemaining { get; set; }

        /// <summary>
        /// The salary cap, set by setupSlots. Half of it becomes the default minimum salary in
        /// formatOptimal.
        /// </summary>
        public float salaryTotal { get; set; }

        /// <summary>
        /// The cap minus the salaries of locked players; lineupFinished requires it to be zero or
        /// more.
        /// </summary>
        public float salaryRemaining { get; set; }

        public string manageEntriesCsv { get; set; }

        /// <summary>
        /// Set by parseDKEntries. While true, formatOptimal asks for one lineup per entered lineup.
        /// </summary>
        public bool isManage { get; set; }

        /// <summary>
        /// Saved with the slate settings, and sent to the optimizer for sports 2, 111 and 117.
        /// </summary>
        public List<QuickStack> quickStacks { get; set; }

        /// <summary>
        /// Sent to the optimizer only for sport 1 on classic slates.
        /// </summary>
        public Dictionary<string, NFLQuickStackObject> nflQuickStacks { get; set; }


        /// <summary>
        /// Rebuilt from scratch by each makeBuildGroups call.
        /// </summary>
        public List<BuildGroup> groups { get; set; }

        /// <summary>
        /// When set, parseLineup also matches lineup ids against showdown copies.
        /// </summary>
        public bool hasMultiplier { get; set; }

        /// <summary>
        /// getCurrentLineupForExport fills this in slot order, with null for an empty slot; it runs
        /// parallel to currentLineupPositions.
        /// </summary>
        public List<IProjection> currentLineupProj = new List<IProjection>();

        public List<string> currentLineupPositions = new List<string>();

        public int num_lineups { get; set; }

        /// <summary>
        /// The default max exposure that setMaxExposure applies; it is also sent as maxExposure.
        /// </summary>
        public int max_exposure { get; set; }

        public int variability { get; set; }

        /// <summary>
        /// This value is saved and restored, but formatOptimal sends its own randomness parameter
        /// instead of this field.
        /// </summary>
        public int randomness { get; set; }

        /// <summary>
        /// Chooses which local storage folder holds the saved slate settings.
        /// </summary>
        public bool isMultiple { get; set; }

        /// <summary>
        /// One entry per roster slot, in the order of slots; each entry's proj holds the placed
        /// player or null.
        /// </summary>
        public List<LHQSlots> current_slots { get; set; }

        /// <summary>
        /// A reused buffer for multiplier copies. Each createMultiplierProjections call clears it
        /// and returns it, so callers copy its items out before the next call.
        /// </summary>
        public List<IProjection> showdown { get; set; }

        /// <summary>
        /// While this is null, no multiplier copies are made.
        /// </summary>
        public LBSportDefinitions slateDefinitions { get; set; }

        /// <summary>
        /// The full source pool that optimalList is derived from.
        /// </summary>
        public List<IProjection> allProjections
        {
            get
            {
                return this._allProjections;
            }
            set
            {
                // Only assigning a new list runs the pipeline; adding to or removing from the
                // existing list does not.
                this._allProjections = value;
                foreach (IProjection projection in this._allProjections)
                {
                    // Trims each schedule's import ids before cleanOptimal filters on slate
                    // salaries.
                    projection.schedule.RemoveExtraImportIds();
                }
                // Passing false makes cleanOptimal drop every showdown copy, including any copies
                // it has just created.
                this.cleanOptimal(false);
            }
        }

        /// <summary>
        /// Assigning rebuilds filterLists, expanded and writeups through setLists.
        /// </summary>
        public ExpertTags expertFilters
        {
            get
            {
                return this._expertFilters;
            }
            set
            {
                this._expertFilters = value;
                this.setLists();
            }
        }

        /// <summary>
        /// Assigning rebuilds current_slots empty, which drops placed players from their slots but
        /// leaves lockedPlayers as it was.
        /// </summary>
        public IList<LBSlots> slots
        {
            get
            {
                return this._slots;
            }
            set
            {
                this._slots = value;
                this.setSlots();
            }
        }

        /// <summary>
        /// The working pool left after cleanOptimal's filtering. Live updates, attributes,
        /// projection sources, build groups and exports all act on this list.
        /// </summary>
        public List<IProjection> optimalList { get; set; }

        /// <summary>
        /// Alternative projection sets indexed by slot. Index 0 is a clone of the pool taken in
        /// cleanOptimal, and setupExpert fills other slots from expert grids.
        /// </summary>
        public List<List<IProjection>> projectionSources { get; set; }

        /// <summary>
        /// A clone of optimalList carrying grid values, set by setupExpertGrid and read by
        /// setCurrentProjectionSource.
        /// </summary>
        public List<IProjection> currentGrid { get; set; }

        private ExpertTags _expertFilters;

        private IList<LBSlots> _slots;

        /// <summary>
        /// A camel-case resolver used when reading saved slate data, optimizer lineups and import
        /// ids. writeSlateData serializes without it.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings()
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Builds one exported player cell from the salary entry for the site. The slate id comes
        /// from int.Parse of currentSlate.importId, so an import id that is not numeric throws
        /// FormatException.
        /// </summary>
        private CSVPosition getCSVPosition(IProjection proj, string posName, ISite thisSite)
        {
            CSVPosition csvPosition = new CSVPosition();
            csvPosition.posName = posName;
            CSVPlayer csvPlayer = new CSVPlayer();
            csvPlayer.first_name = proj.player.first_name;
            csvPlayer.last_name = proj.player.last_name;
            csvPlayer.teamId = proj.player.team_id;
            List<ImportId> importIdList = new List<ImportId>();
            ImportId importId = new ImportId();
            importId.player_id = proj.schedule.GetSalary(thisSite.Id).player_id;
            importId.position = posName;
            importId.salary = proj.schedule.GetSalaryString(thisSite.Id, this.currentSlate.importId);
            importId.slate_id = int.Parse(this.currentSlate.importId);
            importId.type = this.currentSlate.type;
            importIdList.Add(importId);
            csvPlayer.importId = importIdList;
            csvPosition.player = csvPlayer;
            return csvPosition;
        }

        /// <summary>
        /// Returns JSON, not comma-separated text. positionList has to be indexed exactly like
        /// thisLineupList, with entry [i][j] naming the slot of player j in lineup i, or the
        /// indexer throws.
        /// </summary>
        public string getCSV(ISport thisSport, ISite thisSite, List<List<IProjection>> thisLineupList, List<List<string>> positionList)
        {
            CSVObject csvObject = new CSVObject();
            List<List<CSVPosition>> csvPositionList = new List<List<CSVPosition>>();
            for (int index1 = 0; index1 < thisLineupList.Count; ++index1)
            {
                List<IProjection> projectionList = thisLineupList[index1];
                List<CSVPosition> csvPositions = new List<CSVPosition>();
                for (int index2 = 0; index2 < projectionList.Count; ++index2)
                {
                    IProjection proj = projectionList[index2];
                    string str = positionList[index1][index2];
                    CSVPosition csvPosition = this.getCSVPosition(proj, str, thisSite);
                    csvPositions.Add(csvPosition);
                }
                csvPositionList.Add(csvPositions);
            }
            List<object> objectList = new List<object>();
            CSVSlate csvSlate1 = new CSVSlate();
            List<CSVGame> csvGameList1 = new List<CSVGame>();
            // Every game on the current slate is listed, whether or not any exported lineup uses
            // it.
            foreach (SlateGame scheduleGame in currentSlate.games)
            {
                CSVGame csvGame = new CSVGame();
                csvGame.scheduleId = scheduleGame.scheduleId;
                csvGame.teamAwayId = scheduleGame.teamAwayId;
                csvGame.teamHomeId = scheduleGame.teamHomeId;
                csvGameList1.Add(csvGame);
            }
            csvSlate1.games = csvGameList1;
            csvSlate1.importId = currentSlate.importId;
            csvSlate1.name = currentSlate.name;
            csvSlate1.type = this.slateType;
            csvObject.slate = csvSlate1;
            csvObject.isTeamless = false;
            // Sports 6 and 116 are flagged as teamless.
            if ((int)thisSport.Id == 6 || (int)thisSport.Id == 116)
                csvObject.isTeamless = true;
            string lower1 = thisSite.Name.ToLower();
            string lower2 = thisSport.Hashtag.ToLower();
            // The sport hashtag is cut at its first hyphen, so "nba-pre" becomes "nba".
            if (lower2.Contains("-"))
                lower2 = lower2.Remove(lower2.IndexOf("-"));
            csvObject.site = lower1;
            csvObject.sport = lower2;
            // Always sent as an empty list.
            csvObject.slatePositionIds = objectList;
            csvObject.build = csvPositionList;
            return JsonConvert.SerializeObject(csvObject);
        }

        private List<IProjection> createMultiplierProjections(List<IProjection> list)
        {
            // The shared showdown buffer is emptied first, so the returned list holds only this
            // call's copies.
            if (this.showdown != null)
                this.showdown.Clear();
            else
                this.showdown = new List<IProjection>();
            bool flag = false;
            // The slate type's entry in slateDefinitions.types supplies the multipliers. A null
            // entry yields an empty result.
            LBTypes lbTypes = this.slateDefinitions.types[this.slateType];
            if (lbTypes == null)
                return this.showdown;
            // Each multiplier key makes a full copy of the input. For example, 10 projections and
            // 2 multipliers give 20 copies.
            foreach (KeyValuePair<string, double> keyValuePair in lbTypes.fpts_multipliers.ToList<KeyValuePair<string, double>>())
            {
                // DeepClone runs once per multiplier, so copies for different multipliers never
                // share objects with each other or with the input.
                foreach (IProjection surrogate in this.DeepClone(list))
                {
                    flag = false;
                    surrogate.isShowdown = true;
                    surrogate.showdownType = keyValuePair.Key;
                    surrogate.showdownMult = keyValuePair.Value;
                    ProjectionPlayer player = surrogate.player;
                    // Appending the key to the last name keeps the copies apart from their base
                    // player wherever players are matched by id plus last name, as in
                    // readSlateData, formatOptimal and makeBuildGroups.
                    player.last_name = player.last_name + "-" + keyValuePair.Key;
                    foreach (ProjectionSalary salary in (IEnumerable<ProjectionSalary>)surrogate.schedule.salaries)
                    {
                        // For site 20 each copy's salary is multiplied by 1.5 and rounded.
                        // Math.Round rounds halves to even, so 10001 becomes 15002 and 10003
                        // becomes 15004.
                        if ((long)this.currentSite == 20L)
                            salary.salary = Math.Round(float.Parse(salary.salary) * 1.5).ToString();
                        salary.position = keyValuePair.Key;
                        if (salary.import_id != null)
                        {
                            salary.import_id.GetType();
                            // The import_id holds raw JSON when it arrives as a JArray. It is
                            // parsed into typed ImportId objects, given the same salary scaling
                            // and position, and stored back in typed form.
                            if (salary.import_id != null && typeof(Newtonsoft.Json.Linq.JArray) == salary.import_id.GetType())
                            {
                                List<ImportId> importIdList = JsonConvert.DeserializeObject<List<ImportId>>(salary.import_id.ToString(), DefaultSerializerSettings);
                                foreach (ImportId importId in importIdList)
                                {
                                    if (importId != null)
                                    {
                                        if ((long)this.currentSite == 20L)
                                            importId.salary = Math.Round(double.Parse(importId.salary) * 1.5).ToString();
                                        importId.position = keyValuePair.Key;
                                    }
                                }
                                salary.import_id = importIdList;
                            }
                        }
                    }
                    // Projected points scale by the multiplier, so 10 points with a multiplier of
                    // 1.5 become 15.
                    surrogate.fpts = surrogate.fpts * keyValuePair.Value;
                    if (!flag)
                        this.showdown.Add(surrogate);
                }
            }
            return this.showdown;
        }

        public bool checkTeam(string team)
        {
            // Returns true when the team has as many excluded players as pooled players, which
            // means all of them are excluded if excludedPlayers only holds pooled players. A team
            // with no pooled players also returns true, since 0 equals 0.
            if (this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg => arg.getTeamHashTag().Equals(team))).ToList<IProjection>().Count == this.excludedPlayers.Where<IProjection>((Func<IProjection, bool>)(arg => arg.getTeamHashTag().Equals(team))).ToList<IProjection>().Count)
                return true;
            return false;
        }

        public void updateTeam(string hashtag, bool excluded)
        {
            // Selects every pooled player of the team, showdown copies included, because copies
            // keep the team of their base player.
            List<IProjection> list = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg => arg.getTeamHashTag().Equals(hashtag))).ToList<IProjection>();
            if (excluded)
            {
                foreach (IProjection proj in list)
                    this.excludePlayer(proj);
            }
            else
            {
                foreach (IProjection item in list)
                    this.excludedPlayers.Remove(item);
                // Un-excluding a whole team would bring back its low projections, so the threshold
                // exclusion is run again while exclude_low is on.
                if (this.exclude_low)
                    this.ExcludeLowProjections();
            }
            // The save runs in the background without being awaited. excludePlayer has already
            // started its own saves for each player.
            Task.Run((Func<Task>)(() => this.saveSlateData()));
        }

        public void ExcludeLowProjections()
        {
            // The flag is stored so that later saves and updateTeam keep the rule in force.
            this.exclude_low = true;
            foreach (IProjection proj in this.optimalList)
            {
                // Any player projected under 5.0 at the current site is excluded. Each
                // excludePlayer call starts its own background save, plus the one below.
                if ((double)proj.getProjection((long)this.currentSite) < 5.0)
                    this.excludePlayer(proj);
            }
            Task.Run((Func<Task>)(() => this.saveSlateData()));
        }

        public void RemoveZeroProjections()
        {
            // Matches are collected first and removed afterwards, because removing from a List
            // while enumerating it throws. The threshold is the float 0.1 widened to double.
            List<IProjection> iprojectionList1 = new List<IProjection>();
            foreach (IProjection iprojection in this.optimalList)
            {
                if ((double)iprojection.getProjection((long)this.currentSite) < 0.100000001490116)
                    iprojectionList1.Add(iprojection);
            }
            foreach (IProjection iprojection in iprojectionList1)
                this.optimalList.Remove(iprojection);
            // The same threshold also applies inside every expert and CVR filter list.
            // lockedPlayers and excludedPlayers are left untouched.
            foreach (List<IProjection> filterList in this.filterLists)
            {
                List<IProjection> iprojectionList2 = new List<IProjection>();
                foreach (IProjection iprojection in filterList)
                {
                    if ((double)iprojection.getProjection((long)this.currentSite) < 0.100000001490116)
                        iprojectionList2.Add(iprojection);
                }
                foreach (IProjection iprojection in iprojectionList2)
                    filterList.Remove(iprojection);
            }
        }

        public void excludeAllExceptFilters()
        {
            // Starts from the whole pool and then removes every player found in any filter list,
            // so only filtered players remain available. The removal compares by reference, which
            // works because the filter lists hold references taken from optimalList.
            this.excludedPlayers.Clear();
            this.excludedPlayers.AddRange((IEnumerable<IProjection>)this.optimalList);
            foreach (List<IProjection> filterList in this.filterLists)
            {
                foreach (IProjection proj in filterList)
                    this.excludedPlayers.Remove(proj);
            }
            Task.Run((Func<Task>)(() => this.saveSlateData()));
        }

        public void setMaxExposure()
        {
            foreach (IProjection optimal in this.optimalList)
            {
                // Players whose max was edited by hand keep their own value. Then max is raised to
                // min when needed: with min 30 and a max exposure of 20, max becomes 30.
                if (!optimal.hasChangedMax)
                    optimal.maxLiked = this.max_exposure;
                if (optimal.minLiked > optimal.maxLiked)
                    optimal.maxLiked = optimal.minLiked;
            }
        }

        private void setSlots()
        {
            // Rebuilds the slot list from the definitions with no players placed; lockedPlayers is
            // not touched here.
            this.current_slots.Clear();
            foreach (LBSlots slot in (IEnumerable<LBSlots>)this.slots)
            {
                LHQSlots lhqSlots = new LHQSlots();
                lhqSlots.posName = slot.posName;
                lhqSlots.posOpts = slot.posOpts;
                this.current_slots.Add(lhqSlots);
            }
        }

        public void removePlayer(IProjection proj)
        {
            // Only the first slot holding this exact reference is freed, and the player is
            // unlocked. Recomputing the lineup also starts a background save.
            List<LHQSlots> list = this.current_slots.Where<LHQSlots>((Func<LHQSlots, bool>)(arg => arg.proj == proj)).ToList<LHQSlots>();
            if (list.Count <= 0)
                return;
            this.lockedPlayers.Remove(list[0].proj);
            list[0].proj = (IProjection)null;
            this.setCurrentLineup(true);
        }

        public void removeAllPlayers()
        {
            if (this.teamFilter != null)
                this.teamFilter.Clear();
            this.excludedPlayers.Clear();
            this.clearLineup();
        }

        public void findSlotForPlayer(IProjection proj)
        {
            // Placement is first fit, in slot order. A player whose positions match any position
            // option (ignoring case) goes into the first empty slot that accepts one of them. If
            // there is no such slot, the player is neither placed nor locked.
            List<string> list = proj.schedule.GetPositionArray(this.currentSite);
            foreach (LHQSlots currentSlot in this.current_slots)
            {
                if (currentSlot.posOpts.Intersect<string>((IEnumerable<string>)list, (IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase).Count<string>() > 0 && currentSlot.proj == null)
                {
                    currentSlot.proj = proj;
                    this.lockedPlayers.Add(proj);
                    break;
                }
            }
        }

        public bool checkForSlotForPlayer(IProjection proj)
        {
            List<string> list = proj.schedule.GetPositionArray(this.currentSite);
            foreach (LHQSlots currentSlot in this.current_slots)
            {
                // Uses the same test as findSlotForPlayer, but changes nothing.
                if (currentSlot.posOpts.Intersect<string>((IEnumerable<string>)list, (IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase).Count<string>() > 0 && currentSlot.proj == null)
                    return true;
            }
            return false;
        }

        public void addPlayer(IProjection proj)
        {
            // Already-locked players are not placed a second time. A player who cannot be placed
            // still has any exclusion removed.
            if (!this.lockedPlayers.Contains(proj))
                this.findSlotForPlayer(proj);
            if (this.excludedPlayers.Contains(proj))
                this.excludedPlayers.Remove(proj);
            this.setCurrentLineup(true);
        }

        public void excludePlayer(IProjection proj)
        {
            // Excluding a player also takes them out of any slot they hold. They are only unlocked
            // when they were in a slot.
            if (!this.excludedPlayers.Contains(proj))
                this.excludedPlayers.Add(proj);
            List<LHQSlots> list = this.current_slots.Where<LHQSlots>((Func<LHQSlots, bool>)(arg => arg.proj == proj)).ToList<LHQSlots>();
            if (list.Count > 0)
            {
                list[0].proj = (IProjection)null;
                if (this.lockedPlayers.Contains(proj))
                    this.lockedPlayers.Remove(proj);
            }
            this.setCurrentLineup(true);
        }

        /// <summary>
        /// Snapshots locks, likes, exclusions, per-player exposures and the build settings. Players
        /// are recorded by id and last name, which is what readSlateData matches on.
        /// </summary>
        public async Task saveSlateData()
        {
            SlateDataSaveObject slateDataSaveObject = new SlateDataSaveObject()
            {
                locked = new List<PlayerData>(),
                excluded = new List<PlayerData>(),
                likedPlayers = new List<PlayerData>(),
                playerExposures = new List<PlayerExposure>()
            };
            foreach (IProjection lockedPlayer in this.lockedPlayers)
            {
                PlayerData playerData = new PlayerData()
                {
                    id = lockedPlayer.player.id,
                    lastname = lockedPlayer.player.last_name
                };
                slateDataSaveObject.locked.Add(playerData);
            }
            foreach (IProjection likedPlayer in this.likedPlayers)
            {
                PlayerData playerData = new PlayerData()
                {
                    id = likedPlayer.player.id,
                    lastname = likedPlayer.player.last_name
                };
                slateDataSaveObject.likedPlayers.Add(playerData);
            }
            foreach (IProjection excludedPlayer in this.excludedPlayers)
            {
                PlayerData playerData = new PlayerData()
                {
                    id = excludedPlayer.player.id,
                    lastname = excludedPlayer.player.last_name
                };
                slateDataSaveObject.excluded.Add(playerData);
            }
            // Exposures are saved for every pooled player, showdown copies included, each under
            // its own suffixed last name.
            foreach (IProjection optimal in this.optimalList)
            {
                PlayerData playerData = new PlayerData()
                {
                    id = optimal.player.id,
                    lastname = optimal.player.last_name
                };
                PlayerExposure playerExposure = new PlayerExposure()
                {
                    player = playerData,
                    minLiked = optimal.minLiked,
                    maxLiked = optimal.maxLiked
                };
                slateDataSaveObject.playerExposures.Add(playerExposure);
            }
            slateDataSaveObject.num_lineups = this.num_lineups;
            slateDataSaveObject.max_exposure = this.max_exposure;
            slateDataSaveObject.randomness = this.randomness;
            slateDataSaveObject.variability = this.variability;
            slateDataSaveObject.nflQuickStacks = this.nflQuickStacks;
            slateDataSaveObject.quickStacks = this.quickStacks;
            slateDataSaveObject.group_captain = this.group_captain;
            slateDataSaveObject.no_offense_vs_defense = this.no_offense_vs_defense;
            slateDataSaveObject.exclude_low = this.exclude_low;
            slateDataSaveObject.no_team_with_captain = this.no_team_with_captain;
            slateDataSaveObject.players_per_team = this.players_per_team;
            // writeSlateData replaces any earlier file for the same slate, so the last save to
            // finish wins.
            await this.writeSlateData(slateDataSaveObject);
        }

        public async Task writeSlateData(SlateDataSaveObject slateData)
        {
            // The folder name depends on isMultiple, and readSlateData picks it with the same
            // test, so the two stay in step.
            string str = "single";
            if (!this.isMultiple)
                str = "multi";

            string json = JsonConvert.SerializeObject(slateData, Formatting.None);

            IFolder folder = await FileSystem.Current.LocalStorage.CreateFolderAsync(str, CreationCollisionOption.OpenIfExists);
            // The file is named after the slate's import id, with one file per slate per folder.
            IFile file = await folder.CreateFileAsync(this.currentSlate.importId + ".json", CreationCollisionOption.ReplaceExisting);

            await file.WriteAllTextAsync(json);
        }

        public async Task readSlateData()
        {
            // Earlier selections are cleared before reading, so a slate with no usable file ends
            // up with nothing locked, liked or excluded.
            this.excludedPlayers.Clear();
            this.likedPlayers.Clear();
            this.lockedPlayers.Clear();
            string folderName = "single";
            if (!this.isMultiple)
                folderName = "multi";

            IFolder folder = await FileSystem.Current.LocalStorage.GetFolderAsync(folderName);

            IFile file = await folder.GetFileAsync(this.currentSlate.importId + ".json");
            if (file != null)
            {
                string json = await file.ReadAllTextAsync();
                SlateDataSaveObject slateDataSaveObject = JsonConvert.DeserializeObject<SlateDataSaveObject>(json, DefaultSerializerSettings);
                if (slateDataSaveObject != null)
                {
                    foreach (PlayerData player in slateDataSaveObject.excluded)
                    {
                        // Entries are resolved against the current optimalList by id and last
                        // name. Players no longer in the pool are skipped, so this must run after
                        // the pool has been built.
                        List<IProjection> list = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg => arg.player.id.Equals(player.id) && arg.player.last_name.Equals(player.lastname))).ToList<IProjection>();
                        if (list.Count > 0)
                            this.excludedPlayers.Add(list[0]);
                    }
                    foreach (PlayerData player in slateDataSaveObject.likedPlayers)
                    {
                        List<IProjection> list = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg => arg.player.id.Equals(player.id) && arg.player.last_name.Equals(player.lastname))).ToList<IProjection>();
                        if (list.Count > 0)
                            this.likedPlayers.Add(list[0]);
                    }
                    foreach (PlayerData player in slateDataSaveObject.locked)
                    {
                        List<IProjection> list = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg => arg.player.id.Equals(player.id) && arg.player.last_name.Equals(player.lastname))).ToList<IProjection>();
                        if (list.Count > 0)
                        {
                            // Locked players are placed through the normal first-fit slotting, and
                            // lose any exclusion read above.
                            if (!this.lockedPlayers.Contains(list[0]))
                                this.findSlotForPlayer(list[0]);
                            this.excludedPlayers.Remove(list[0]);
                        }
                    }
                    // Passing false recomputes salary without saving, so the file being read is
                    // not rewritten before the remaining settings are applied.
                    this.setCurrentLineup(false);
                    foreach (PlayerExposure exposure in slateDataSaveObject.playerExposures)
                    {
                        List<IProjection> list = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg => arg.player.id.Equals(exposure.player.id) && arg.player.last_name.Equals(exposure.player.lastname))).ToList<IProjection>();
                        if (list.Count > 0)
                        {
                            list[0].minLiked = exposure.minLiked;
                            list[0].maxLiked = exposure.maxLiked;
                        }
                    }
                    this.num_lineups = slateDataSaveObject.num_lineups;
                    this.max_exposure = slateDataSaveObject.max_exposure;
                    this.randomness = slateDataSaveObject.randomness;
                    this.variability = slateDataSaveObject.variability;
                    this.no_offense_vs_defense = slateDataSaveObject.no_offense_vs_defense;
                    this.group_captain = slateDataSaveObject.group_captain;
                    this.exclude_low = slateDataSaveObject.exclude_low;
                    this.no_team_with_captain = slateDataSaveObject.no_team_with_captain;
                    this.players_per_team = slateDataSaveObject.players_per_team;
                    // Stack settings are replaced only when the file has them, so older files keep
                    // the current values.
                    if (slateDataSaveObject.quickStacks != null)
                        this.quickStacks = slateDataSaveObject.quickStacks;
                    if (slateDataSaveObject.nflQuickStacks != null)
                        this.nflQuickStacks = slateDataSaveObject.nflQuickStacks;
                }
            }
        }

        public virtual void setCurrentLineup(bool save = true)
        {
            // For example, a 50000 cap with locked salaries of 12000 and 8000 leaves 30000
            // remaining. With 9 slots and 2 locked players, avgRemaining is 30000 / 7, about
            // 4285.7.
            float num = 0.0f;
            foreach (IProjection lockedPlayer in this.lockedPlayers)
                num += lockedPlayer.schedule.GetSalaryFloatForSlate(this.currentSite, this.currentSlate.importId);
            this.salaryRemaining = this.salaryTotal - num;
            // When no slot is open, or slots is null, the whole remaining salary is reported to
            // avoid dividing by zero.
            if (this.slots != null && this.lockedPlayers != null && (((ICollection<LBSlots>)this.slots).Count - this.lockedPlayers.Count > 0))
                this.avgRemaining = this.salaryRemaining / (float)(((ICollection<LBSlots>)this.slots).Count - this.lockedPlayers.Count);
            else
                this.avgRemaining = this.salaryRemaining;
            if (!save)
                return;
            // Saving is started in the background and not awaited.
            Task.Run((Func<Task>)(() => this.saveSlateData()));
        }

        public void closeSocket()
        {
            // Clearing the grid name makes checkSocket stop reconnecting.
            if (this.socket != null)
                this.socket.ws.Close();
            this.current_grid = "";
        }


        private void addProjection(KeyValuePair<string, ProjectionUpdateObject> pair)
        {
            // The source player is found in allProjections, not optimalList, by player id or
            // rg_id. Only the first match is used.
            List<IProjection> list = this.allProjections.Where<IProjection>((Func<IProjection, bool>)(arg =>
            {
                if (!object.Equals((object)arg.player.id, (object)pair.Key))
                {
                    if (arg != null)
                    {
                        ProjectionPlayer player = arg.player;
                        if ((player != null ? player.rg_id : (string)null) != null)
                            return object.Equals((object)arg.player.rg_id, (object)pair.Key);
                    }
                    return false;
                }
                return true;
            })).ToList<IProjection>();
            if (list.Count <= 0)
                return;
            IProjection proj = list[0];
            double? n = new double?(0.0);
            // fpts is keyed by the site id as a string. TryGetValue leaves null when the key is
            // missing, and then the old fpts is kept.
            pair.Value.fpts.TryGetValue(this.currentSite.ToString(), out n);
            if (n.HasValue && n.HasValue)
                proj.fpts = n.Value;
            // There is no check for the player already being in optimalList; the update path
            // removes matches first so that the same player is not listed twice.
            this.optimalList.Add(proj);
            List<IProjection> list2 = new List<IProjection>();
            list2.Add(proj);
            // Multiplier copies are cloned after fpts is set, so they carry the new points times
            // their multiplier.
            if (this.slateDefinitions != null)
                this.optimalList.AddRange((IEnumerable<IProjection>)this.createMultiplierProjections(list2));
        }

        private void removeProjection(KeyValuePair<string, ProjectionUpdateObject> pair)
        {
            List<IProjection> list1 = new List<IProjection>();
            // Matches on player id or rg_id, so the base player and all of its multiplier copies,
            // which keep the same ids, are removed together.
            List<IProjection> list2 = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg =>
            {
                if (!object.Equals((object)arg.player.id, (object)pair.Key))
                {
                    if (arg != null)
                    {
                        ProjectionPlayer player = arg.player;
                        if ((player != null ? player.rg_id : (string)null) != null)
                            return object.Equals((object)arg.player.rg_id, (object)pair.Key);
                    }
                    return false;
                }
                return true;
            })).ToList<IProjection>();
            if (list2.Count > 0)
                list1.AddRange((IEnumerable<IProjection>)list2);
            foreach (IProjection projection in list1)
                this.optimalList.Remove(projection);
        }

        public virtual void updateProjections(ProjectionSocketRoot proj_updates)
        {
            // Adds, then updates, then removals are applied in that order. Each dictionary is
            // copied to a list before it is enumerated.
            foreach (KeyValuePair<string, ProjectionUpdateObject> pair in proj_updates.adds.ToList<KeyValuePair<string, ProjectionUpdateObject>>())
                this.addProjection(pair);
            foreach (KeyValuePair<string, ProjectionUpdateObject> pair in proj_updates.updates.ToList<KeyValuePair<string, ProjectionUpdateObject>>())
            {
                // An update is a removal followed by a fresh add from allProjections, which also
                // rebuilds the multiplier copies.
                this.removeProjection(pair);
                this.addProjection(pair);
            }
            foreach (KeyValuePair<string, ProjectionUpdateObject> pair in proj_updates.removals.ToList<KeyValuePair<string, ProjectionUpdateObject>>())
            {
                // Removed players are also dropped from every filter list, matched the same way as
                // in the pool.
                foreach (List<IProjection> filterList in this.filterLists)
                {
                    List<IProjection> toRemove = new List<IProjection>();
                    List<IProjection> list = filterList.Where<IProjection>((Func<IProjection, bool>)(arg =>
                    {
                        if (!object.Equals((object)arg.player.id, (object)pair.Key))
                        {
                            if (arg != null)
                            {
                                ProjectionPlayer player = arg.player;
                                if ((player != null ? player.rg_id : (string)null) != null)
                                    return object.Equals((object)arg.player.rg_id, (object)pair.Key);
                            }
                            return false;
                        }
                        return true;
                    })).ToList<IProjection>();
                    if (list.Count > 0)
                        toRemove.AddRange((IEnumerable<IProjection>)list);
                    foreach (IProjection proj in toRemove)
                        filterList.Remove(proj);
                }
                this.removeProjection(pair);
            }
        }

        public void setupSocket(string grid)
        {
            // The grid name is stored before connecting, so the error handler and checkSocket can
            // resubscribe to the same grid.
            this.current_grid = grid;

            try
            {
                // Any previous connection is closed before being replaced, so only one
                // subscription delivers updates.
                if (this.socket != null)
                    this.socket.ws.Close();

                // The channel name is the grid prefixed with "rg:grid:".
                this.socket = new SocketManager("rg:grid:" + this.current_grid);

                // Each message is parsed as a full add, update and removal set and applied to the
                // pool. A message that parses to null is ignored.
                this.socket.ws.OnMessage += (sender, e) =>
                {
                    System.Type type = typeof(ProjectionSocketRoot);
                    ProjectionSocketRoot proj_updates = (ProjectionSocketRoot)JsonConvert.DeserializeObject(e.Data, type);
                    if (proj_updates != null)
                        this.updateProjections(proj_updates);
                };

                // Any socket error starts a new setupSocket call for the stored grid. Exceptions
                // thrown while setting up are swallowed by the catch below.
                this.socket.ws.OnError += (sender, e) =>
                {
                    this.dataTask = Task.Run(() => this.setupSocket(this.current_grid));
                };

                this.socket.ws.OnClose += (sender, e) =>
                {

                };
            } catch (Exception)
            {

            }
        }

        public void checkSocket()
        {
            // Nothing to restore until setupSocket has stored a grid.
            if (this.current_grid == null || this.current_grid.Equals(""))
                return;

            // Reconnects only when a socket exists and reports Closed. A null socket is left
            // alone.
            if (this.socket != null && this.socket.ws.ReadyState == WebSocketState.Closed)
            {
                this.dataTask = Task.Run(() => this.setupSocket(this.current_grid));
            }
        }


        public bool lineupFinished()
        {
            // True only when every slot is filled by a locked player and salary is not over the
            // cap. For example, 9 slots, 9 locked players and -100 remaining gives false.
            if (((ICollection<LBSlots>)this.slots).Count - this.lockedPlayers.Count == 0 && !(this.salaryRemaining < 0f))
                return true;
            return false;
        }


        public void setupPown(GridJsonObject gridslots)
        {
            // Copies ownership from a grid onto the pool. Each grid row's partner_id is matched to
            // every pooled player by id or rg_id, which includes showdown copies.
            List<GridJsonPlayerObject> thisList = gridslots.thisList;
            for (int index = 0; index < thisList.Count; ++index)
            {
                string temp = thisList[index].partner_id;
                List<IProjection> list = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(proj2 =>
                {
                    if (!object.Equals((object)proj2.player.id, (object)temp))
                    {
                        if (proj2 != null)
                        {
                            ProjectionPlayer player = proj2.player;
                            if ((player != null ? player.rg_id : (string)null) != null)
                                return object.Equals((object)proj2.player.rg_id, (object)temp);
                        }
                        return false;
                    }
                    return true;
                })).ToList<IProjection>();
                if (list != null && list.Count > 0)
                {
                    foreach (IProjection proj in list)
                    {
                        string str = "0";
                        if (proj.isShowdown)
                        {
                            // Showdown copies look for a key made of the slate import id plus
                            // their type, then the plain import id, then "legacy". Other players
                            // skip the first key. When no key is present the value stays "0".
                            if (thisList[index]?.ownership != null && thisList[index].ownership.ContainsKey(this.currentSlate.importId + proj.showdownType))
                                thisList[index].ownership.TryGetValue(this.currentSlate.importId + proj.showdownType, out str);
                            else if (thisList[index]?.ownership != null && thisList[index].ownership.ContainsKey(this.currentSlate.importId))
                                thisList[index].ownership.TryGetValue(this.currentSlate.importId, out str);
                            else if (thisList[index]?.ownership != null && thisList[index].ownership.ContainsKey("legacy"))
                                thisList[index].ownership.TryGetValue("legacy", out str);
                        }
                        else if (thisList[index]?.ownership != null && thisList[index].ownership.ContainsKey(this.currentSlate.importId))
                            thisList[index].ownership.TryGetValue(this.currentSlate.importId, out str);
                        else if (thisList[index]?.ownership != null && thisList[index].ownership.ContainsKey("legacy"))
                            thisList[index].ownership.TryGetValue("legacy", out str);
                        // The value is stored under the current site's key, replacing any earlier
                        // one. A key present with a null value stores "0".
                        if (str != null)
                        {
                            str.Replace("%", "");
                            proj.ownership.Remove(this.currentSite.ToString());
                            proj.ownership.Add(this.currentSite.ToString(), str);
                        }
                        else
                        {
                            proj.ownership.Remove(this.currentSite.ToString());
                            proj.ownership.Add(this.currentSite.ToString(), "0");
                        }
                    }
                }
            }
        }

        public void parseAttributes(LHQAttributesRoot attributesRoot)
        {
            // Applies three keyed sets in turn. Player keys are matched only against rg_id, team
            // keys against rg_team_id, and game keys against the schedule's rg_id. Every match is
            // updated, including showdown copies.
            foreach (KeyValuePair<string, LHQPlayerAttributes> player in attributesRoot.players.ToList<KeyValuePair<string, LHQPlayerAttributes>>())
            {
                KeyValuePair<string, LHQPlayerAttributes> p = player;
                List<IProjection> list = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg =>
                {
                    if (arg != null)
                    {
                        ProjectionPlayer argPlayer = arg.player;
                        if ((argPlayer != null ? argPlayer.rg_id : (string)null) != null)
                            return object.Equals((object)arg.player.rg_id, (object)p.Key);
                    }
                    return false;
                })).ToList<IProjection>();
                if (list != null && list.Count > 0)
                {
                    foreach (IProjection proj in list)
                    {
                        proj.smash_constant = p.Value.smash_pct;
                        // Batting order and handedness are copied only for sport 2.
                        if ((long)this.currentSport == 2L)
                        {
                            proj.batting_order = p.Value.batting_order;
                            proj.player.hand = p.Value.hand;
                        }
                    }
                }
            }
            // Every pooled player of a matching team gets that team's vegas and pitcher data.
            foreach (KeyValuePair<string, LHQTeamAttributes> team in attributesRoot.teams.ToList<KeyValuePair<string, LHQTeamAttributes>>())
            {
                KeyValuePair<string, LHQTeamAttributes> t = team;
                foreach (IProjection iprojection in this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg =>
                {
                    if (arg != null)
                    {
                        ProjectionPlayer player = arg.player;
                        if ((player != null ? player.rg_team_id : (string)null) != null)
                            return object.Equals((object)arg.player.rg_team_id, (object)t.Key);
                    }
                    return false;
                })).ToList<IProjection>())
                {
                    iprojection.vegas = t.Value.vegas;
                    iprojection.pitcher = t.Value.pitcher;
                }
            }
            // Every pooled player in a matching game gets that game's weather.
            foreach (KeyValuePair<string, LHQGameAttributes> game in attributesRoot.games.ToList<KeyValuePair<string, LHQGameAttributes>>())
            {
                KeyValuePair<string, LHQGameAttributes> g = game;
                foreach (IProjection iprojection in this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg =>
                {
                    if (arg != null)
                    {
                        ProjectionSchedule schedule = arg.schedule;
                        if ((schedule != null ? schedule.rg_id : (string)null) != null)
                            return object.Equals((object)((object)arg != null ? arg.schedule?.rg_id : (string)null), (object)g.Key);
                    }
                    return false;
                })).ToList<IProjection>())
                    iprojection.weather = g.Value.weather;
            }
        }

        public void parseCVR(LHQ_CVRObject obj)
        {
            this.my_cvr_obj = obj;
            if (this.my_cvr_obj == null)
                return;
            // The raw players value is re-parsed through its string form into tag-to-player lists,
            // which are kept on the object as my_players.
            Dictionary<string, List<LHQ_CVRPlayer>> dictionary = JsonConvert.DeserializeObject(((object)obj.players).ToString(), typeof(Dictionary<string, List<LHQ_CVRPlayer>>)) as Dictionary<string, List<LHQ_CVRPlayer>>;
            obj.my_players = dictionary;
            List<string> list1 = obj.my_players.Keys.ToList<string>();
            // Assigning a new ExpertTags runs setLists at once, while the new object's lists are
            // still unset. The lists are filled afterwards.
            if (this.expertFilters == null)
            {
                this.expertFilters = new ExpertTags();
                this.expertFilters.experts = new List<Expert>();
                this.expertFilters.my_players = new List<PlayerTag>();
                this.expertFilters.tags = new Dictionary<string, List<string>>();
                this.expertFilters.writeups = new List<Writeup>();
                this.expertFilters.blurbs = new Dictionary<string, List<LHQBlurb>>();
            }
            // CVR experts are appended here. A later setLists call strips every expert titled "CVR
            // - " and rebuilds filterLists without them, so parseCVR has to run again after any
            // expertFilters assignment.
            if (this.expertFilters.experts == null)
                this.expertFilters.experts = new List<Expert>();
            // Each tag becomes a staff expert titled with the upper-cased tag, plus one filter
            // list appended after the expert lists.
            foreach (string tag in list1)
            {
                Expert expert = new Expert();
                expert.title = "CVR - " + tag.ToUpper();
                expert.tagName = "CVR - " + tag.ToUpper();
                expert.expert = "Staff Experts";
                expert.imageClass = "rg_cvr_logo";
                this.expertFilters.experts.Add(expert);
                List<LHQ_CVRPlayer> source = new List<LHQ_CVRPlayer>();
                obj.my_players.TryGetValue(tag, out source);
                List<IProjection> list2 = new List<IProjection>();
                foreach (LHQ_CVRPlayer player in source)
                {
                    // The first pooled player matching the CVR id, by id or rg_id, gets its
                    // average as cvr.
                    List<IProjection> list3 = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg =>
                    {
                        if (!object.Equals((object)arg.player.id, (object)player.id))
                        {
                            if (arg != null)
                            {
                                ProjectionPlayer argPlayer = arg.player;
                                if ((argPlayer != null ? argPlayer.rg_id : (string)null) != null)
                                    return object.Equals((object)arg.player.rg_id, (object)player.id);
                            }
                            return false;
                        }
                        return true;
                    })).ToList<IProjection>();
                    if (list3.Count > 0)
                    {
                        IProjection p = list3[0];
                        p.cvr = player.average;
                        list2.Add(p);
                    }
                }
                // Sorted by cvr ascending and cut to the first five. For example, eight matches
                // with cvr 1 to 8 keep those with cvr 1 to 5.
                List<IProjection> list4 = list2.OrderBy<IProjection, double>((Func<IProjection, double>)(o => o.cvr)).ToList<IProjection>();
                if (list4.Count > 5)
                    list4.RemoveRange(5, list4.Count - 5);
                this.filterLists.Add(list4);
            }
        }

        public void setLists()
        {
            // Rebuilds filterLists and expanded from scratch, one pair per non-CVR expert in
            // expert order, so list indexes line up with expert indexes.
            this.filterLists.Clear();
            this.expanded.Clear();

            if (this.expertFilters != null)
            {
                if(this.expertFilters.experts != null && this.expertFilters.tags != null)
                {
                    // Previous CVR experts are removed first, so repeated calls do not pile them
                    // up; their lists are not rebuilt here.
                    List<Expert> cvrRemove = this.expertFilters.experts.Where(arg => arg.title.Contains("CVR - ")).ToList();
                    foreach(Expert expert in cvrRemove)
                    {
                        this.expertFilters.experts.Remove(expert);
                    }

                    // Expert lists are built only when both experts and tags are present.
                    foreach (Expert expert in this.expertFilters.experts)
                    {
                        List<IProjection> tempProjs = new List<IProjection>();
                        foreach(KeyValuePair<string,List<string>> mytags in this.expertFilters.tags.ToList())
                        {
                            if(mytags.Value.Contains(expert.tagName))
                            {
                                // A tag key lists the experts that tagged that player. The key is
                                // compared with player.id only, and the first pooled match is
                                // taken, usually the base player ahead of any copies.
                                List<IProjection> pp = optimalList.Where(arg => (object.Equals(arg.player.id, mytags.Key))).ToList();
                                if (pp.Count > 0)
                                    tempProjs.Add(pp[0]);
                            }
                        }
                        
                            // Each list is ordered by slate salary, highest first.
                            tempProjs = tempProjs.OrderByDescending(o => o.schedule.GetSalaryFloatForSlate(currentSite, currentSlate.importId)).ToList<IProjection>();
                            // One collapsed flag is added per list, keeping expanded parallel to
                            // filterLists.
                            this.expanded.Add(false);
                            this.filterLists.Add(tempProjs);
                        
                    }
                }

                // Writeups are rebuilt only when the filters carry writeups; otherwise the
                // previous ones stay.
                if(this.expertFilters.writeups != null)
                {
                    this.writeups.Clear();
                    foreach(Writeup write in this.expertFilters.writeups)
                    {
                        ExpertWriteup newWrite = new ExpertWriteup();
                        // Writeups that name no players are skipped.
                        if(write.players.Count > 0)
                        {
                            List<long> playeriDs = new List<long>();
                            foreach(WriteupPlayer player in write.players)
                            {
                                playeriDs.Add(player.Id);
                            }
                            newWrite.player_id = playeriDs;
                            newWrite.analysis = write.analysis;
                            newWrite.updatedAt = write.updated_at;
                            newWrite.author_name = write.author_name;
                            newWrite.author_id = write.author_id;
                            this.writeups.Add(newWrite);
                        }
                    }
                }
            }
        }

        public void setupSlots(LBTypes obj, long salary)
        {
            // The cap is stored before slots is assigned. The slots setter only rebuilds
            // current_slots, and setCurrentLineup later reads this cap.
            this.salaryTotal = (float)salary;
            this.slots = obj.slots;
        }

        public void setupBattingOrder(GenericSportsOrderObject battingorder)
        {
            foreach (IProjection proj1 in this.optimalList.ToList<IProjection>())
            {
                IProjection proj = proj1;
                // A batting-order key matches a pooled player by rg_id or id. The first match sets
                // the batting order and replaces the opposing pitcher with a new object that holds
                // only a last name.
                List<KeyValuePair<string, GenericBattingOrder>> list = ((IEnumerable<KeyValuePair<string, GenericBattingOrder>>)battingorder.players.generic_player).ToList<KeyValuePair<string, GenericBattingOrder>>().Where<KeyValuePair<string, GenericBattingOrder>>((Func<KeyValuePair<string, GenericBattingOrder>, bool>)(arg => arg.Key.Equals(proj.player.rg_id) || arg.Key.Equals(proj.player.id))).ToList<KeyValuePair<string, GenericBattingOrder>>();
                if (list.Count > 0)
                {
                    proj.batting_order = list[0].Value.batting_order;
                    proj.pitcher = new ProjectionOppPitcher();
                    proj.pitcher.last_name = list[0].Value.pitcher.last_name;
                }
            }
        }

        public int setCurrentProjectionSource()
        {
            int num1 = 0;
            // Copies points and ownership from currentGrid onto each pooled player matched by id
            // or rg_id, and returns how many end with positive points. A null currentGrid leaves
            // every player unchanged and returns 0.
            foreach (IProjection proj1 in this.optimalList.ToList<IProjection>())
            {
                IProjection proj = proj1;
                List<IProjection> iprojectionList = this.currentGrid?.Where<IProjection>((Func<IProjection, bool>)(proj2 => object.Equals((object)proj2.player.id, (object)proj.player.id) || proj2.player.rg_id != null && object.Equals((object)proj2.player.rg_id, (object)proj.player.rg_id))).ToList<IProjection>();
                if (iprojectionList != null && iprojectionList.Count > 0)
                {
                    // The matches are cloned, so the assigned ownership object is not shared with
                    // currentGrid.
                    List<IProjection> surrogate = this.DeepClone(iprojectionList);
                    proj.fpts = surrogate[0].fpts;
                    proj.ownership = surrogate[0].ownership;
                    // Showdown copies scale the grid's base points by their multiplier, so 20
                    // points with 1.5 become 30.
                    if (proj.isShowdown)
                        proj.fpts = proj.fpts * proj.showdownMult;
                    // Site 71 also applies the salary entry's multiplier when it is non-zero.
                    if (this.currentSite == 71L && proj.schedule.GetSalary(this.currentSite).multiplier != 0.0)
                        proj.fpts = proj.fpts * proj.schedule.GetSalary(this.currentSite).multiplier;
                    // Only positive results are counted, so players with zero or negative grid
                    // points are not counted.
                    if (proj.fpts > 0.0)
                        ++num1;
                }
            }
            return num1;
        }

        public int setProjectionSource(int slot)
        {
            int num1 = 0;
            // Stored before the range check, even when the slot has no list.
            this.projectionSourceSlot = slot;
            if (this.projectionSources.Count > slot)
            {
                foreach (IProjection proj1 in this.optimalList.ToList<IProjection>())
                {
                    IProjection proj = proj1;
                    // Each pooled player is matched to the source entry whose player id equals its
                    // id, or equals its rg_id. The clone keeps the stored source unchanged.
                    List<IProjection> surrogate = this.DeepClone(this.projectionSources[slot].Where<IProjection>((Func<IProjection, bool>)(proj2 => object.Equals(proj2.player.id, proj.player.id) || proj?.player?.rg_id != null && object.Equals(proj2.player.id, proj.player.rg_id))).ToList<IProjection>());
                    if (surrogate.Count > 0)
                    {
                        proj.fpts = surrogate[0].fpts;
                        if (proj.isShowdown)
                            proj.fpts = proj.fpts * proj.showdownMult;
                        if ((long)this.currentSite == 71L && proj.schedule.GetSalary(this.currentSite).multiplier != 0.0)
                            proj.fpts = proj.fpts * proj.schedule.GetSalary(this.currentSite).multiplier;
                        // Every matched player is counted, whatever its points.
                        ++num1;
                    }
                }
            }
            return num1;
        }

        public void setupExpert(int slot, GridJsonObject gridslots)
        {
            // Builds an expert projection set. It clones the whole pool, overwrites points and
            // ownership on the first clone matching each grid row, and stores the result as
            // projectionSources[slot].
            List<GridJsonPlayerObject> thisList = gridslots.thisList;
            int num1 = 0;
            // The clone goes through JSON, so edits below never touch optimalList.
            List<Projection> surrogate1 = JsonConvert.DeserializeObject<List<Projection>>(JsonConvert.SerializeObject((object)this.optimalList));
            for (int index = 0; index < thisList.Count; ++index)
            {
                string temp = thisList[index].partner_id;
                // Grid rows are matched by partner_id against player id or rg_id, and only the
                // first clone is updated, which is usually the base player rather than its copies.
                List<Projection> surrogate2 = surrogate1.Where<Projection>((Func<Projection, bool>)(proj2 => object.Equals((object)proj2.player.id, (object)temp) || proj2 != null && proj2.player?.rg_id != null && object.Equals((object)proj2.player.rg_id, (object)temp))).ToList<Projection>();
                if (surrogate2 != null && surrogate2.Count > 0)
                {
                    ++num1;
                    double projection = surrogate2[0].getProjection(this.currentSite);
                    // double.TryParse resets the value to 0 on failure, so the current projection
                    // is read again when the grid's fpts is not a number.
                    if (!double.TryParse(thisList[index].fpts, out projection)) projection = surrogate2[0].getProjection(this.currentSite);
                    surrogate2[0].fpts = projection;
                    string str = "0";
                    // Ownership is looked up under the grid id, then under "legacy", and stays "0"
                    // if neither key exists.
                    if (thisList[index]?.ownership != null)
                    {
                        if (thisList[index].ownership.ContainsKey(gridslots.this_grid_id.ToString()))
                            thisList[index].ownership.TryGetValue(gridslots.this_grid_id.ToString(), out str);
                        else if (thisList[index]?.ownership != null && thisList[index].ownership.ContainsKey("legacy"))
                            thisList[index].ownership.TryGetValue("legacy", out str);
                    }
                    else if (thisList[index]?.ownership != null && thisList[index].ownership.ContainsKey("legacy"))
                        thisList[index].ownership.TryGetValue("legacy", out str);
                    if (str != null)
                    {
                        str.Replace("%", "");
                        surrogate2[0].ownership.Remove(this.currentSite.ToString());
                        surrogate2[0].ownership.Add(this.currentSite.ToString(), str);
                    }
                    else
                    {
                        surrogate2[0].ownership.Remove(this.currentSite.ToString());
                        surrogate2[0].ownership.Add(this.currentSite.ToString(), "0");
                    }
                }
            }
            // Nothing is stored when no grid row matched a player, so a failed grid leaves the
            // slot as it was.
            if (num1 <= 0)
                return;
            // Unmatched players stay in the set with the values they had in the pool.
            this.projectionSources[slot] = new List<IProjection>((IEnumerable<IProjection>)surrogate1);
        }

        public void setupExpertGrid(GridJsonObject gridslots)
        {
            List<GridJsonPlayerObject> thisList = gridslots.thisList;
            int num1 = 0;
            // Works like setupExpert, but the result goes to currentGrid for
            // setCurrentProjectionSource instead of into a numbered slot.
            List<Projection> surrogate1 = JsonConvert.DeserializeObject<List<Projection>>(JsonConvert.SerializeObject((object)this.optimalList));
            for (int index = 0; index < thisList.Count; ++index)
            {
                string temp = thisList[index].partner_id;
                List<Projection> surrogate2 = surrogate1.Where<Projection>((Func<Projection, bool>)(proj2 => object.Equals((object)proj2.player.id, (object)temp) || proj2 != null && proj2.player?.rg_id != null && object.Equals((object)proj2.player.rg_id, (object)temp))).ToList<Projection>();
                if (surrogate2.Count > 0)
                {
                    ++num1;
                    double projection = surrogate2[0].getProjection(this.currentSite);
                    if (!double.TryParse(thisList[index].fpts, out projection)) projection = surrogate2[0].getProjection(this.currentSite);
                    surrogate2[0].fpts = projection;
                    string str = "0";
                    if (thisList[index]?.ownership != null)
                    {
                        if (thisList[index].ownership.ContainsKey(gridslots.this_grid_id.ToString()))
                            thisList[index].ownership.TryGetValue(gridslots.this_grid_id.ToString(), out str);
                        else if (thisList[index]?.ownership != null && thisList[index].ownership.ContainsKey("legacy"))
                            thisList[index].ownership.TryGetValue("legacy", out str);
                    }
                    else if (thisList[index]?.ownership != null && thisList[index].ownership.ContainsKey("legacy"))
                        thisList[index].ownership.TryGetValue("legacy", out str);
                    if (str != null)
                    {
                        str.Replace("%", "");
                        surrogate2[0].ownership.Remove(this.currentSite.ToString());
                        surrogate2[0].ownership.Add(this.currentSite.ToString(), str);
                    }
                    else
                    {
                        surrogate2[0].ownership.Remove(this.currentSite.ToString());
                        surrogate2[0].ownership.Add(this.currentSite.ToString(), "0");
                    }
                }
            }
            if (num1 <= 0)
                return;
            // Stored only when at least one grid row matched.
            this.currentGrid = new List<IProjection>((IEnumerable<IProjection>)surrogate1);
        }

        public List<IProjection> DeepClone(List<IProjection> a)
        {
            // Makes independent copies by serializing to JSON and reading back as Projection
            // objects. Only what the serializer writes and reads is carried over.
            List<Projection> surrogate = JsonConvert.DeserializeObject<List<Projection>>(JsonConvert.SerializeObject((object)a));
            List<IProjection> iprojectionList = new List<IProjection>();
            iprojectionList.AddRange((IEnumerable<IProjection>)surrogate);
            return iprojectionList;
        }

        public List<Slate> parseSlates(Dictionary<string, Slate> slateDict)
        {
            // Returns the slates in dictionary order, or an empty list for a null dictionary.
            List<Slate> slateList = new List<Slate>();
            if (slateDict != null)
            {
                foreach (Slate slate in slateDict.Values)
                    slateList.Add(slate);
            }
            return slateList;
        }

        public void cleanOptimal(bool isShowdown = false)
        {
            // Rebuilds the pool from allProjections. It removes unusable entries, computes derived
            // values on the rest, builds teams when none exist, drops filtered teams, then stores
            // the pool and its clone as source 0.
            List<IProjection> iprojectionList = new List<IProjection>();
            List<IProjection> list = this.allProjections.ToList<IProjection>();
            // When definitions exist, multiplier copies are added to the candidate list before
            // filtering.
            if (this.slateDefinitions != null)
                list.AddRange((IEnumerable<IProjection>)this.createMultiplierProjections(list));

            foreach (IProjection proj in list)
            {
                // An entry is removed when it is null, has no salary for the site, or has a zero
                // slate salary. It is also removed when it is a showdown copy while isShowdown is
                // false, has a showdown type missing from the slate type's multipliers, or belongs
                // to a game not on the current slate.
                if (proj == null)
                    iprojectionList.Add(proj);
                else if (proj.schedule.GetSalary(this.currentSite) == null || (proj.schedule.GetSalaryFloatForSlate(this.currentSite, currentSlate.importId) == 0 || (!isShowdown && proj.isShowdown) || (isShowdown && proj.isShowdown && (this.slateDefinitions != null && !this.slateDefinitions.types[this.slateType].fpts_multipliers.ContainsKey(proj.showdownType))) || this.currentSlate.games.Where<SlateGame>((Func<SlateGame, bool>)(arg => arg.scheduleId.Equals(proj.schedule.id))).ToList<SlateGame>().Count == 0))
                    iprojectionList.Add(proj);
                else
                {
                    // Points per salary, projection and deviation are cached on each surviving
                    // player for sorting and display.
                    proj.ptsPerSalary = proj.getPtsPerSalary(currentSite, null);
                    proj.projection = proj.getProjection(currentSite);
                    proj.deviationFloat = proj.getDeviationFloat(currentSite);
                }
            }
            foreach (IProjection proj in iprojectionList)
                list.Remove(proj);
            // Teams are derived only once per empty teamList, and never for sports 5, 6, 10, 11
            // and 116.
            if (this.teamList == null || this.teamList.Count == 0)
            {
                if ((long)this.currentSport != 6L && (long)this.currentSport != 10L && ((long)this.currentSport != 5L && (long)this.currentSport != 11L) && (long)this.currentSport != 116L)
                    this.getBasicTeams();
            }
            List<List<IProjection>> iprojectionListList = new List<List<IProjection>>();
            // Each team hashtag in teamFilter removes all of that team's players from the pool.
            if (this.teamFilter != null && this.teamFilter.Count > 0)
            {
                foreach (string str in this.teamFilter)
                {
                    string filterIter = str;
                    List<IProjection> iprojectionList1 = list.Where<IProjection>((Func<IProjection, bool>)(proj => proj.getTeamHashTag().Equals(filterIter))).ToList<IProjection>();
                    iprojectionListList.Add(iprojectionList1);
                }
            }
            if (iprojectionListList.Count > 0)
            {
                foreach (List<IProjection> iprojectionList1 in iprojectionListList)
                {
                    foreach (IProjection iprojection in iprojectionList1)
                        list.Remove(iprojection);
                }
            }
            this.optimalList = list;
            List<Projection> surrogate = JsonConvert.DeserializeObject<List<Projection>>(JsonConvert.SerializeObject((object)this.optimalList));
            // Source 0 is a clone, so later changes to the pool's points do not change it;
            // setProjectionSource(0) restores these values.
            this.projectionSources[0] = new List<IProjection>((IEnumerable<IProjection>)surrogate);
            // With fewer than three games, sports 9, 111 and 112 turn off the opponent grouping.
            if (((long)this.currentSport == 112L || (long)this.currentSport == 111L || (long)this.currentSport == 9L) && this.gameList.Count < 3)
                this.no_offense_vs_defense = false;
        }

        private void getBasicTeams()
        {
            // Derives the slate's games and teams from every projection with a slate salary, then
            // collects the teams that are not on the slate into teamFilter.
            List<ProjectionSlateGame> projectionSlateGameList = new List<ProjectionSlateGame>();
            this.gameList.Clear();
            this.teamList.Clear();
            int num = 0;
            foreach (IProjection optimal in this.allProjections)
            {
                if (optimal != null && optimal.schedule.GetSalary(this.currentSite) != null && (double)optimal.schedule.GetSalaryFloatForSlate(this.currentSite, this.currentSlate.importId) != 0.0)
                {
                    ++num;
                    ProjectionSlateGame projectionSlateGame = new ProjectionSlateGame();
                    projectionSlateGame.id = optimal.schedule.id;
                    projectionSlateGame.date = optimal.schedule.date;
                    projectionSlateGame.team_away = (IProjectionTeam)optimal.schedule.team_away;
                    projectionSlateGame.team_home = (IProjectionTeam)optimal.schedule.team_home;
                    projectionSlateGame.sport_id = optimal.schedule.sport_id;
                    this.gameList.Add(projectionSlateGame);
                }
            }
            // Duplicates are collapsed by schedule id, keeping the first game object seen, so one
            // player per game is enough to list it.
            this.gameList = ((IEnumerable<IGrouping<string, ProjectionSlateGame>>)this.gameList.GroupBy<ProjectionSlateGame, string>((Func<ProjectionSlateGame, string>)(schedule => schedule.id))).Select<IGrouping<string, ProjectionSlateGame>, ProjectionSlateGame>((Func<IGrouping<string, ProjectionSlateGame>, ProjectionSlateGame>)(group => group.First<ProjectionSlateGame>())).ToList<ProjectionSlateGame>();
            foreach (ProjectionSlateGame game in this.gameList)
            {
                // Each team is tagged with home or away, the game date and the opponent's hashtag,
                // then added to teamList.
                ProjectionTeam teamHome = (ProjectionTeam)game.team_home;
                teamHome.isHome = true;
                teamHome.date = game.date;
                ProjectionTeam teamAway = (ProjectionTeam)game.team_away;
                teamAway.isHome = false;
                teamAway.date = game.date;
                teamHome.opponent = teamAway.hashtag;
                teamAway.opponent = teamHome.hashtag;
                this.teamList.Add(teamHome);
                this.teamList.Add(teamAway);
                // A game is dropped when its exact away and home team ids are not paired in a
                // slate game, or when its schedule id is not on the slate. A team with a null id
                // never matches.
                if (this.currentSlate.games.Where<SlateGame>((Func<SlateGame, bool>)(t =>
                {
                    long awayId = long.Parse(t.teamAwayId);
                    long? id1 = teamAway.id;
                    if (awayId == id1.GetValueOrDefault() && id1.HasValue)
                    {
                        long homeId = long.Parse(t.teamHomeId);
                        id1 = teamHome.id;
                        return homeId == id1.GetValueOrDefault() && id1.HasValue;
                    }
                    return false;
                })).ToList<SlateGame>().Count <= 0)
                    projectionSlateGameList.Add(game);
                else if (this.currentSlate.games.Where<SlateGame>((Func<SlateGame, bool>)(t => t.scheduleId.Equals(game.id))).ToList<SlateGame>().Count <= 0)
                    projectionSlateGameList.Add(game);
            }
            // Removal happens after the loop because gameList is being enumerated above.
            foreach (ProjectionSlateGame slateGame in projectionSlateGameList)
                this.gameList.Remove(slateGame);
            // teamFilter is rebuilt, not appended to, so earlier team filters are lost whenever
            // teams are derived.
            this.teamFilter.Clear();
            for (int index = 0; index < this.teamList.Count; ++index)
            {
                ProjectionTeam team = this.teamList[index];
                // A team is filtered when no slate game lists its id as either away or home.
                if (this.currentSlate != null && this.currentSlate.games.Where<SlateGame>((Func<SlateGame, bool>)(t =>
                {
                    long awayId = long.Parse(t.teamAwayId);
                    long? id1 = team.id;
                    if (!(awayId == id1.GetValueOrDefault() & id1.HasValue))
                    {
                        long homeId = long.Parse(t.teamHomeId);
                        id1 = team.id;
                        return homeId == id1.GetValueOrDefault() & id1.HasValue;
                    }
                    return true;
                })).ToList<SlateGame>().Count <= 0)
                    this.teamFilter.Add(team.hashtag);
            }
        }

        public bool isProjectionInFilter(IProjection myproj, int filter)
        {
            // True when the filter index exists and the list has a player with the same id, or
            // with the same rg_id when the listed player has one. An index past the end returns
            // false.
            if (filter < this.filterLists.Count && this.filterLists[filter].Where<IProjection>((Func<IProjection, bool>)(proj =>
            {
                if (!object.Equals((object)proj.player.id, (object)myproj.player.id))
                {
                    if (proj != null)
                    {
                        ProjectionPlayer player = proj.player;
                        if ((player != null ? player.rg_id : (string)null) != null)
                            return object.Equals((object)proj.player.rg_id, (object)myproj.player.rg_id);
                    }
                    return false;
                }
                return true;
            })).ToList<IProjection>().Count > 0)
                return true;
            return false;
        }

        public void getCurrentLineupForExport()
        {
            // Captures the slots in order, with null for an empty slot, so both lists stay the
            // same length as current_slots.
            this.currentLineupProj.Clear();
            this.currentLineupPositions.Clear();
            foreach (LHQSlots lhqSlots in this.current_slots)
            {
                this.currentLineupProj.Add(lhqSlots.proj);
                this.currentLineupPositions.Add(lhqSlots.posName);
            }
        }

        public bool parseLineup(string lineupString)
        {
            // Reads the optimizer result and keeps only its first lineup. Each position's player
            // is resolved in the pool, and positions with no pooled match are skipped.
            this.lineupList.Clear();
            foreach (LBLineups lblineups1 in JsonConvert.DeserializeObject<LBResult>(lineupString, DefaultSerializerSettings).lineups)
            {
                LBLineups lblineups = lblineups1;
                List<IProjection> list1 = new List<IProjection>();
                List<string> list2 = new List<string>();
                foreach (LBPositions pos in lblineups.positions)
                {
                    List<IProjection> list4;
                    // Without multipliers a player is matched by the string form of player.id.
                    if (!this.hasMultiplier)
                    {
                        list4 = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(proj => ((object)proj.player.id).ToString().Equals(pos.player))).ToList<IProjection>();
                    }
                    else
                    {
                        list4 = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(proj => ((object)proj.player.id).ToString().Equals(pos.player))).ToList<IProjection>();
                        // With multipliers, a showdown copy also matches when its showdown id plus
                        // its lower-cased type equals the lineup id. That is the same form
                        // formatOptimal sends as the player id.
                        list4.AddRange((IEnumerable<IProjection>)this.optimalList.Where<IProjection>((Func<IProjection, bool>)(proj2 => proj2.isShowdown && pos.player.Equals(((object)proj2.showdownid).ToString() + proj2.showdownType.ToLower()))).ToList<IProjection>());
                    }
                    // The first match wins, so a plain id match comes before any copy.
                    if (list4.Count > 0)
                    {
                        IProjection proj = list4[0];
                        list2.Add(pos.posName);
                        list1.Add(proj);
                    }
                }
                this.lineupList.Add(list1);
                // Parsing stops after the first lineup.
                break;
            }
            // An empty result leaves the current lineup untouched.
            if (this.lineupList.Count == 0)
                return false;

            // The current lineup is cleared first. Players are then placed by first fit in lineup
            // order and locked, and the result is recomputed and saved.
            this.clearLineup();
            foreach (IProjection proj in this.lineupList[0])
                this.findSlotForPlayer(proj);
            
            this.setCurrentLineup(true);

            return true;
        }

        public void clearLineup()
        {
            // Unlocks everyone and empties every slot. Passing false recomputes salary without
            // starting a save.
            this.lockedPlayers.Clear();
            foreach (LHQSlots lhqSlots in this.current_slots)
                lhqSlots.proj = (IProjection)null;
            this.setCurrentLineup(false);
        }

        private Dictionary<string, List<string>> getLOLStackEligiblePlayers()
        {
            Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
            // Groups pooled players who are not excluded by team id, keyed by team hashtag.
            // Showdown copies get site-specific ids, and ordinary players use their player id.
            List<IProjection> list1 = new List<IProjection>((IEnumerable<IProjection>)this.optimalList);
            foreach (IProjection excludedPlayer in this.excludedPlayers)
                list1.Remove(excludedPlayer);
            foreach (List<IProjection> source in list1.GroupBy<IProjection, string>((Func<IProjection, string>)(p => p.player.team_id)).Select<IGrouping<string, IProjection>, List<IProjection>>((Func<IGrouping<string, IProjection>, List<IProjection>>)(grp => grp.ToList<IProjection>())).ToList<List<IProjection>>())
            {
                if (source.Count > 0)
                {
                    string key = source[0].getTeamHashTag();
                    List<string> list2 = new List<string>();
                    foreach (IProjection proj in source)
                    {
                        string str = "";
                        // Showdown ids end in "cpt" on site 20, or in "star", "pro" or "mvp" on
                        // site 2. On any other site a copy gets an empty string.
                        if (proj.isShowdown)
                        {
                            if ((long)this.currentSite == 20L)
                                str = proj.showdownid + "cpt";
                            else if ((long)this.currentSite == 2L)
                            {
                                if (proj.isShowdownStar)
                                    str = proj.showdownid + "star";
                                else if (proj.isShowdownPro)
                                    str = proj.showdownid + "pro";
                                else
                                    str = proj.showdownid + "mvp";
                            }
                        }
                        else
                            str = ((object)proj.player.id).ToString();
                        list2.Add(str);
                    }
                    // If two team ids share a hashtag, only the first group is kept.
                    if (!dictionary.ContainsKey(key))
                        dictionary.Add(key, list2);
                }
            }
            return dictionary;
        }

        private Dictionary<string, List<string>> getStackEligibleHitters()
        {
            Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
            List<IProjection> list1 = new List<IProjection>((IEnumerable<IProjection>)this.optimalList);
            foreach (IProjection excludedPlayer in this.excludedPlayers)
                list1.Remove(excludedPlayer);
            foreach (List<IProjection> source in list1.GroupBy<IProjection, string>((Func<IProjection, string>)(p => p.player.team_id)).Select<IGrouping<string, IProjection>, List<IProjection>>((Func<IGrouping<string, IProjection>, List<IProjection>>)(grp => grp.ToList<IProjection>())).ToList<List<IProjection>>())
            {
                if (source.Count > 0)
                {
                    string key = source[0].getTeamHashTag();
                    // A hitter is any player whose position text has no upper-case "P". Only their
                    // player ids are listed, and showdown copies get no special id here.
                    List<string> list2 = source.Where<IProjection>((Func<IProjection, bool>)(arg => !arg.player.position.Contains("P"))).Select<IProjection, string>((Func<IProjection, string>)(player => ((object)player.player.id).ToString())).ToList<string>();
                    if (!dictionary.ContainsKey(key))
                        dictionary.Add(key, list2);
                }
            }
            return dictionary;
        }

        private IProjection getProjection(string player)
        {
            // Pulls the site id from text such as "Jane Doe (12345)". Everything after the first
            // "(" is kept, then the text from the next ")" is cut off, leaving "12345".
            int openParenIndex = player.IndexOf("(", StringComparison.Ordinal);
            player = player.Substring(openParenIndex + 1);
            int closeParenIndex = player.IndexOf(")", StringComparison.Ordinal);
            // With no "(" or no ")" there is no id to match, so null is returned.
            if (openParenIndex == -1 || closeParenIndex == -1)
                return (IProjection)null;
            player = player.Remove(closeParenIndex);
            // Looks up the pooled player whose site and slate player id equals the extracted text.
            List<IProjection> list = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg => player.Equals(arg.schedule.GetPlayerIdForSiteAndSlate(this.currentSite, this.currentSlate.importId)))).ToList<IProjection>();
            if (list.Count > 0)
                return list[0];
            return (IProjection)null;
        }

        public string matchPlayer(string player)
        {
            // Uses the same parsing as getProjection, but returns text instead of a projection.
            int openParenIndex = player.IndexOf("(", StringComparison.Ordinal);
            player = player.Substring(openParenIndex + 1);
            int closeParenIndex = player.IndexOf(")", StringComparison.Ordinal);
            // Without both parentheses it returns the text after the first "(", or the whole text
            // when there is none.
            if (openParenIndex == -1 || closeParenIndex == -1)
                return player;
            player = player.Remove(closeParenIndex);
            List<IProjection> list = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg => player.Equals(arg.schedule.GetPlayerIdForSiteAndSlate(this.currentSite, this.currentSlate.importId)))).ToList<IProjection>();
            // A pooled match is converted to its player id; otherwise the raw site id is returned.
            if (list.Count > 0)
                return list[0].player.id.ToString();
            return player;
        }

        public void parseDKEntries(string csv)
        {
            try
            {
                // Turns an entries CSV into entered lineups. Any exception, for example a bad fee
                // or a missing slots list, is swallowed and leaves the lineups parsed before it.
                this.isManage = true;
                this.manageEntriesCsv = csv;
                this.enteredLineups = new List<EnteredLineup>();
                // cleanResults also stores the header line in firstEntryRow.
                List<List<string>> lines = this.cleanResults();
                this.enteredLineups = new List<EnteredLineup>();
                // Row 0 is the header and supplies the slot names, so data starts at row 1.
                for (int index = 1; index < lines.Count; ++index)
                {
                    List<string> line = lines[index];
                    Entry entry = new Entry();
                    // Columns 0 to 3 are the entry id, contest name, contest id and fee, and
                    // players start at column 4.
                    entry.id = line[0];
                    entry.contestName = line[1];
                    entry.contestID = line[2];
                    // The dollar sign is removed before parsing, so "$5" becomes 5.
                    entry.entryFee = double.Parse(line[3].Replace("$", ""));
                    List<EntrySlot> slots = new List<EntrySlot>();
                    string idString = "";
                    // The player ids are joined with ":" in slot order, so identical lineups
                    // produce identical keys.
                    for (int pos = 4; pos < line.Count; ++pos)
                    {
                        IProjection proj = this.getProjection(line[pos]);
                        string id = this.matchPlayer(line[pos]);
                        if (pos > 4)
                            idString += ":";
                        idString += id;
                        EntrySlot thisSlot = new EntrySlot();
                        // A cell containing "(locked)", in any case, marks the slot as locked.
                        if (line[pos].ToLower().Contains("(locked)"))
                            thisSlot.locked = true;
                        else
                            thisSlot.locked = false;
                        thisSlot.positionName = lines[0][pos];
                        // The header cell is matched to a roster slot by name; if no slot matches,
                        // the options and posUsed stay unset.
                        List<LBSlots> list = ((IEnumerable<LBSlots>)this.slots).ToList<LBSlots>().Where<LBSlots>((Func<LBSlots, bool>)(arg => arg.posName.Equals(thisSlot.positionName))).ToList<LBSlots>();
                        if (list.Count > 0)
                        {
                            thisSlot.positionOptions = (List<string>)list[0].posOpts;
                            if (proj != null)
                            {
                                // posUsed is the first of the player's positions that the slot
                                // accepts.
                                List<string> list1 = proj.schedule.GetPositionArray(this.currentSite).Intersect<string>((IEnumerable<string>)list[0].posOpts).ToList<string>();
                                if (list1.Count > 0)
                                    thisSlot.posUsed = list1[0];
                            }
                            else
                                thisSlot.posUsed = (string)null;
                        }
                        thisSlot.playerId = id;
                        slots.Add(thisSlot);
                    }
                    EnteredLineup enteredLineup = new EnteredLineup();
                    enteredLineup.entries = new List<Entry>();
                    // Rows with the same player key share one EnteredLineup. Two rows with the
                    // same players give one lineup with two entries, and the slots of the later
                    // row replace the earlier ones.
                    List<EnteredLineup> list2 = this.enteredLineups.Where<EnteredLineup>((Func<EnteredLineup, bool>)(arg => arg.key.Equals(idString))).ToList<EnteredLineup>();
                    if (list2.Count > 0)
                        enteredLineup = list2[0];
                    enteredLineup.key = idString;
                    enteredLineup.isRebuildable = true;
                    enteredLineup.entries.Add(entry);
                    enteredLineup.slots = slots;
                    if (!this.enteredLineups.Contains(enteredLineup))
                        this.enteredLineups.Add(enteredLineup);
                }
            }
            catch (Exception)
            {

            }
        }

        private List<List<string>> cleanResults()
        {
            List<List<string>> source = new List<List<string>>();
            // The text is split on Environment.NewLine, dropping empty lines. The first line is
            // kept as the header for later export.
            List<string> list1 = this.manageEntriesCsv.Split(new string[1] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            if (list1.Count > 0)
            {
                this.firstEntryRow = list1[0];
                // The position of the column named "Instructions" followed by a carriage return is
                // found in the header. It is found only when a carriage return is still on the
                // header after splitting, as when lines end in "\r\n" and the platform newline is
                // "\n".
                int index1 = list1[0].Split(new string[1] { "," }, StringSplitOptions.None).ToList<string>().IndexOf("Instructions\r");
                foreach (string str in list1)
                {
                    List<string> list2 = str.Split(new string[1] { "," }, StringSplitOptions.None).ToList<string>();
                    // Each row keeps only the columns before the one just left of that column. If
                    // "Instructions" is at index 10, columns 0 to 8 remain. When the column is
                    // missing, the index is -1, the start becomes negative, and RemoveRange
                    // throws.
                    if (list2.Count > index1 - 1)
                        list2.RemoveRange(index1 - 1, list2.Count - (index1 - 1));
                    // Rows whose first cell is empty are dropped.
                    if (!list2[0].Equals(""))
                        source.Add(list2);
                }
            }
            return source;
        }

        public string getManageEntryCSV(List<List<IProjection>> thisLineupList)
        {
            // Output starts with the stored header line, or with nothing when none was imported.
            string manageEntryCsv = this.firstEntryRow ?? "";
            List<string> lineupStrings = new List<string>();
            for (int index1 = 0; index1 < thisLineupList.Count; ++index1)
            {
                List<IProjection> list = thisLineupList[index1];
                string lineupString = "";
                for (int index2 = 0; index2 < list.Count; ++index2)
                {
                    IProjection iprojection = list[index2];
                    // Each player becomes a cell of the form name (site player id), and every cell
                    // is preceded by a comma.
                    string playerCell = iprojection.player.first_name + " " + iprojection.player.last_name + " (" + iprojection.schedule.GetPlayerIdForSiteAndSlate(this.currentSite, this.currentSlate.importId) + ")";
                    lineupString = lineupString + "," + playerCell;
                }
                lineupStrings.Add(lineupString);
            }
            // Built lineup i is paired with entered lineup i. Pairing stops at the shorter list,
            // so three entered lineups and two built ones write only two lineups.
            for (int index = 0; index < this.enteredLineups.Count && index < lineupStrings.Count; ++index)
            {
                foreach (Entry entry in this.enteredLineups[index].entries)
                {
                    // Every entry of the entered lineup gets its own row carrying the same built
                    // lineup, and each row ends with "\n".
                    string entryString = entry.id + "," + entry.contestName + "," + entry.contestID + ",$" + entry.entryFee;
                    manageEntryCsv = manageEntryCsv + entryString + lineupStrings[index] + "\n";
                }
            }
            return manageEntryCsv;
        }

        /// <summary>
        /// Makes a conditional group: when this player is in the lineup, the group lists every
        /// pooled player on the opponent's team, with a rule of min 0 and max 0.
        /// </summary>
        private BuildGroup makeOpponentGroup(IProjection proj)
        {
            BuildGroup buildGroup = new BuildGroup();
            buildGroup.condition = new BuildCondition();
            buildGroup.players = new List<string>();
            buildGroup.rule = new BuildRule();
            buildGroup.enabled = true;
            // A new GUID is generated on every build, so group ids differ each time the groups are
            // made.
            buildGroup.id = Guid.NewGuid().ToString();
            buildGroup.condition.inLineup = true;
            // The condition id matches the showdown id form that formatOptimal sends on sites 20
            // and 2. For a showdown copy on any other site it is left unset.
            if (proj.isShowdown)
            {
                if ((long)this.currentSite == 20L)
                    buildGroup.condition.playerId = proj.showdownid + "cpt";
                else if ((long)this.currentSite == 2L)
                {
                    if (proj.isShowdownStar)
                        buildGroup.condition.playerId = proj.showdownid + "star";
                    else if (proj.isShowdownPro)
                        buildGroup.condition.playerId = proj.showdownid + "pro";
                    else
                        buildGroup.condition.playerId = proj.showdownid + "mvp";
                }
            }
            else
                buildGroup.condition.playerId = ((object)proj.player.id).ToString();
            buildGroup.isConditional = true;
            buildGroup.name = proj.player.first_name + "-" + proj.player.last_name;
            buildGroup.type = "user";
            // The opponent is found through the player's opponent hashtag. A player whose opponent
            // has no pooled players gets a group with an empty list.
            List<IProjection> list = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg => proj.getOpponentHashTag().Equals(arg.getTeamHashTag()))).ToList<IProjection>();
            if (list.Count > 0)
            {
                foreach (IProjection proj1 in list)
                {
                    string str = "";
                    if (proj1.isShowdown)
                    {
                        if ((long)this.currentSite == 20L)
                            str = proj1.showdownid + "cpt";
                        else if ((long)this.currentSite == 2L)
                        {
                            if (proj1.isShowdownStar)
                                str = proj1.showdownid + "star";
                            else if (proj1.isShowdownPro)
                                str = proj1.showdownid + "pro";
                            else
                                str = proj1.showdownid + "mvp";
                        }
                    }
                    else
                        str = ((object)proj1.player.id).ToString();
                    buildGroup.players.Add(str);
                }
            }
            // Both bounds are zero for the listed opponents.
            buildGroup.rule.max = 0L;
            buildGroup.rule.min = 0L;
            return buildGroup;
        }

        /// <summary>
        /// Makes a conditional same-team group for this player. It lists teammates with a different
        /// player id, so the player's own copies are left out.
        /// </summary>
        private BuildGroup makeTeamGroup(IProjection proj)
        {
            BuildGroup buildGroup = new BuildGroup();
            buildGroup.condition = new BuildCondition();
            buildGroup.players = new List<string>();
            buildGroup.rule = new BuildRule();
            buildGroup.enabled = true;
            buildGroup.id = Guid.NewGuid().ToString();
            buildGroup.condition.inLineup = true;
            if (proj.isShowdown)
            {
                if ((long)this.currentSite == 20L)
                    buildGroup.condition.playerId = proj.showdownid + "cpt";
                else if ((long)this.currentSite == 2L)
                {
                    if (proj.isShowdownStar)
                        buildGroup.condition.playerId = proj.showdownid + "star";
                    else if (proj.isShowdownPro)
                        buildGroup.condition.playerId = proj.showdownid + "pro";
                    else
                        buildGroup.condition.playerId = proj.showdownid + "mvp";
                }
            }
            else
                buildGroup.condition.playerId = ((object)proj.player.id).ToString();
            buildGroup.isConditional = true;
            buildGroup.name = proj.player.first_name + "-" + proj.player.last_name;
            buildGroup.type = "user";
            List<IProjection> list = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg => !proj.player.id.Equals(arg.player.id) && proj.getTeamHashTag().Equals(arg.getTeamHashTag()))).ToList<IProjection>();
            if (list.Count > 0)
            {
                foreach (IProjection proj1 in list)
                {
                    // With no_team_with_captain set, teammates whose position contains "team" are
                    // left off the list.
                    if (!this.no_team_with_captain || !proj1.player.position.ToLower().Contains("team"))
                    {
                        string str = "";
                        if (proj1.isShowdown)
                        {
                            if ((long)this.currentSite == 20L)
                                str = proj1.showdownid + "cpt";
                            else if ((long)this.currentSite == 2L)
                            {
                                if (proj1.isShowdownStar)
                                    str = proj1.showdownid + "star";
                                else if (proj1.isShowdownPro)
                                    str = proj1.showdownid + "pro";
                                else
                                    str = proj1.showdownid + "mvp";
                            }
                        }
                        else
                            str = ((object)proj1.player.id).ToString();
                        buildGroup.players.Add(str);
                    }
                }
            }
            // The bounds are 2 to 3 teammates for sport 111 and 1 to 2 for sport 112. Other sports
            // keep the BuildRule defaults.
            if ((long)this.currentSport == 111L)
            {
                buildGroup.rule.max = 3L;
                buildGroup.rule.min = 2L;
            }
            else if ((long)this.currentSport == 112L)
            {
                buildGroup.rule.max = 2L;
                buildGroup.rule.min = 1L;
            }
            return buildGroup;
        }

        /// <summary>
        /// Makes a conditional group for a team-position player, listing teammates with a different
        /// player id, with a rule of min 0 and max 0.
        /// </summary>
        private BuildGroup makeNoTeamGroup(IProjection proj)
        {
            BuildGroup buildGroup = new BuildGroup();
            buildGroup.condition = new BuildCondition();
            buildGroup.players = new List<string>();
            buildGroup.rule = new BuildRule();
            buildGroup.enabled = true;
            buildGroup.id = Guid.NewGuid().ToString();
            buildGroup.condition.inLineup = true;
            if (proj.isShowdown)
            {
                if ((long)this.currentSite == 20L)
                    buildGroup.condition.playerId = proj.showdownid + "cpt";
                else if ((long)this.currentSite == 2L)
                {
                    if (proj.isShowdownStar)
                        buildGroup.condition.playerId = proj.showdownid + "star";
                    else if (proj.isShowdownPro)
                        buildGroup.condition.playerId = proj.showdownid + "pro";
                    else
                        buildGroup.condition.playerId = proj.showdownid + "mvp";
                }
            }
            else
                buildGroup.condition.playerId = ((object)proj.player.id).ToString();
            buildGroup.isConditional = true;
            buildGroup.name = proj.player.first_name + "-" + proj.player.last_name;
            buildGroup.type = "user";
            List<IProjection> list = this.optimalList.Where<IProjection>((Func<IProjection, bool>)(arg => !proj.player.id.Equals(arg.player.id) && proj.getTeamHashTag().Equals(arg.getTeamHashTag()))).ToList<IProjection>();
            if (list.Count > 0)
            {
                foreach (IProjection proj1 in list)
                {
                    string str = "";
                    if (proj1.isShowdown)
                    {
                        if ((long)this.currentSite == 20L)
                            str = proj1.showdownid + "cpt";
                        else if ((long)this.currentSite == 2L)
                        {
                            if (proj1.isShowdownStar)
                                str = proj1.showdownid + "star";
                            else if (proj1.isShowdownPro)
                                str = proj1.showdownid + "pro";
                            else
                                str = proj1.showdownid + "mvp";
                        }
                        // Only teammates that are showdown copies are added; ordinary teammates
                        // add nothing here.
                        buildGroup.players.Add(str);
                    }
                }
            }
            buildGroup.rule.max = 0L;
            buildGroup.rule.min = 0L;
            return buildGroup;
        }

        public void makeBuildGroups()
        {
            // Rebuilds groups for every pooled player who is not excluded. The exclusion test is
            // by player id and last name, so a copy with a suffixed last name is handled on its
            // own.
            this.groups.Clear();
            foreach (IProjection proj in this.optimalList)
            {
                if (this.excludedPlayers.Where(proj2 => proj2.player.id == proj.player.id && proj2.player.last_name.Equals(proj.player.last_name)).ToList<IProjection>().Count <= 0)
                {
                    // Each option adds its own group, so one player can add up to three groups.
                    if (this.no_offense_vs_defense)
                        this.groups.Add(this.makeOpponentGroup(proj));
                    // The no-team group applies only to positions whose lower-cased text contains
                    // "team".
                    if (this.no_team_with_captain && proj.player.position.ToLower().Contains("team"))
                        this.groups.Add(this.makeNoTeamGroup(proj));
                    // Same-team groups are made only for showdown copies.
                    if (proj.isShowdown && this.group_captain)
                        this.groups.Add(this.makeTeamGroup(proj));
                }
            }
        }

        private Dictionary<string, BuildRule> makePlayersPerTeam()
        {
            // Every game's two teams get a rule with min 0 and max players_per_team. A game is
            // skipped when either of its hashtags already has a rule.
            Dictionary<string, BuildRule> dictionary = new Dictionary<string, BuildRule>();
            foreach (ProjectionSlateGame game in this.gameList)
            {
                BuildRule buildRule1 = new BuildRule();
                BuildRule buildRule2 = new BuildRule();
                buildRule1.min = 0L;
                buildRule1.max = this.players_per_team;
                buildRule2.min = 0L;
                buildRule2.max = this.players_per_team;
                if (!dictionary.ContainsKey(game.team_away.hashtag) && !dictionary.ContainsKey(game.team_home.hashtag))
                {
                    dictionary.Add(game.team_away.hashtag, buildRule1);
                    dictionary.Add(game.team_home.hashtag, buildRule1);
                }
            }
            return dictionary;
        }

        public string formatOptimal(Sport thisSport, Site thisSite, int randomness, long num_lineups = 1, bool isMultiple = false)
        {
            // Builds the optimizer request as JSON from the pool, the exclusions, the locks, the
            // slots and the settings. It changes no state except groups, which it rebuilds for the
            // grouped sports.
            LBObject lbObject = new LBObject();
            IList<LBPlayer> lbPlayerList = (IList<LBPlayer>)new List<LBPlayer>();
            long salaryCap = (long)this.salaryTotal;
            bool isTeamless = false;
            // The default opponent limit of 10 is replaced by 0 for sport 10 below.
            lbObject.opponentSettingMax = 10L;
            // Sports 5, 6, 10 and 116 are teamless and get no per-team rules.
            if ((int)thisSport.Id == 6 || (int)thisSport.Id == 5 || ((int)thisSport.Id == 10 || (int)thisSport.Id == 116))
                isTeamless = true;
            lbObject.maxExposure = this.max_exposure;
            lbObject.useHitterStacksLegacyMode = false;
            // Build groups are sent only for sports 111, 112 and 9, and only for multi-lineup
            // requests.
            if ((int)thisSport.Id == 111)
            {
                if (isMultiple)
                {
                    this.makeBuildGroups();
                    lbObject.groups = this.groups;
                }
            }
            if ((int)thisSport.Id == 112)
            {
                if (isMultiple)
                {
                    this.makeBuildGroups();
                    lbObject.groups = this.groups;
                }
            }
            if ((int)thisSport.Id == 9)
            {
                if (isMultiple)
                {
                    this.makeBuildGroups();
                    lbObject.groups = this.groups;
                }
            }
            if (!isTeamless)
                lbObject.playersPerTeam = this.makePlayersPerTeam();
            else
                lbObject.playersPerTeam = (Dictionary<string, BuildRule>)null;
            string siteName = thisSite.Name.ToLower();
            string sportName = thisSport.Hashtag.ToLower();
            // The default minimum salary is half the cap, so a 50000 cap gives 25000.
            lbObject.minSalary = (long)((double)this.salaryTotal * 0.5);
            if (sportName.Equals("nba-pre") && siteName.ToLower().Equals("fanduel"))
                lbObject.minSalary = 0L;
            // Pick'em slates have no minimum salary.
            if (this.slateType.Equals("pickem"))
                lbObject.minSalary = 0L;
            // The sport is sent without anything from its first hyphen onward.
            if (sportName.Contains("-"))
                sportName = sportName.Remove(sportName.IndexOf("-"));
            // Sport 10 sets an opponent setting of "F" with a max of 0.
            if ((int)thisSport.Id == 10)
            {
                lbObject.opponentSetting = (IList<string>)new List<string>();
                lbObject.opponentSetting.Add("F");
                lbObject.opponentSettingMax = 0L;
            }
            long lineupCount = num_lineups;
            lbObject.allowRelaxedExposures = true;
            // Sports 2 and 117 send hitter stacks and quick stacks.
            if ((int)thisSport.Id == 2 || (int)thisSport.Id == 117)
            {
                lbObject.stackEligibleHitters = this.getStackEligibleHitters();
                lbObject.quickStacks = this.quickStacks;
            }
            if ((int)thisSport.Id == 1 && this.slateType.Equals("classic"))
                lbObject.nflQuickStacks = this.nflQuickStacks;
            // Sport 111 sends stacks by team and also drops the minimum salary to zero.
            if ((int)thisSport.Id == 111)
            {
                lbObject.lolStacks = new LOLStacks();
                lbObject.lolStacks.stackEligiblePlayers = this.getLOLStackEligiblePlayers();
                lbObject.lolStacks.quickStacks = this.quickStacks;
                lbObject.minSalary = 0L;
            }
            for (int index = 0; index < this.optimalList.Count; ++index)
            {
                IProjection proj = this.optimalList[index];
                // A player is left out only when an excluded entry matches on id (or on rg_id when
                // that entry has one) and also on last name. Excluding a base player therefore
                // does not remove its copies, whose last names carry a suffix.
                if (this.excludedPlayers.Where<IProjection>((Func<IProjection, bool>)(proj2 =>
                {
                    if (!object.Equals((object)proj2.player.id, (object)proj.player.id))
                    {
                        if (proj2 != null)
                        {
                            ProjectionPlayer player = proj2.player;
                            if ((player != null ? player.rg_id : (string)null) != null)
                                return object.Equals((object)proj2.player.rg_id, (object)proj.player.rg_id);
                        }
                        return false;
                    }
                    return true;
                })).ToList<IProjection>().Where<IProjection>((Func<IProjection, bool>)(proj2 => proj2.player.last_name.Equals(proj.player.last_name))).ToList<IProjection>().Count <= 0)
                {
                    LBPlayer lbPlayer = new LBPlayer();
                    lbPlayer.fpts = proj.fpts;
                    // Showdown copies are sent with their showdown id plus their lower-cased type,
                    // which is the form parseLineup reads back.
                    lbPlayer.id = !proj.isShowdown ? proj.player.id : proj.showdownid + proj.showdownType.ToLower();
                    // Falls back to the player id when there is no rg_id.
                    lbPlayer.rgPlayerId = proj.player.rg_id != null ? proj.player.rg_id : proj.player.id;
                    if ((int)thisSport.Id == 2)
                        lbPlayer.isMlb = true;
                    else
                        lbPlayer.isMlb = false;
                    // Uses the same id-and-last-name test to mark locked players.
                    if (this.lockedPlayers.Where<IProjection>((Func<IProjection, bool>)(proj2 =>
                    {
                        if (!object.Equals((object)proj2.player.id, (object)proj.player.id))
                        {
                            if (proj2 != null)
                            {
                                ProjectionPlayer player = proj2.player;
                                if ((player != null ? player.rg_id : (string)null) != null)
                                    return object.Equals((object)proj2.player.rg_id, (object)proj.player.rg_id);
                            }
                            return false;
                        }
                        return true;
                    })).ToList<IProjection>().Where<IProjection>((Func<IProjection, bool>)(proj2 => proj2.player.last_name.Equals(proj.player.last_name))).ToList<IProjection>().Count > 0)
                        lbPlayer.locked = true;
                    else
                        lbPlayer.locked = false;
                    lbPlayer.minLiked = proj.minLiked;
                    lbPlayer.maxLiked = proj.maxLiked;
                    lbPlayer.order = "N/C";
                    // Points per salary is computed for the site passed in, which may differ from
                    // currentSite.
                    lbPlayer.point_per_dollar = (double)proj.getPtsPerSalary(thisSite.Id, (string)null);
                    lbPlayer.pos = (IList<string>)proj.schedule.GetPositionArray(thisSite.Id);
                    // The start time is sent as milliseconds since the Unix epoch, parsed from the
                    // schedule date.
                    lbPlayer.startTime = (long)DateTime.Parse(proj.schedule.date).Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                    lbPlayer.salary = (double)proj.schedule.GetSalaryFloatForSlate(thisSite.Id, this.currentSlate.importId);
                    lbPlayer.opp_hash = proj.getOpponentHashTag();
                    lbPlayer.team_hash = proj.getTeamHashTag();
                    LBTeam lbTeam = new LBTeam();
                    lbTeam.id = proj.player.team_id;
                    lbTeam.name = proj.getTeamHashTag();
                    lbTeam.scheduleId = proj.schedule.id;
                    lbPlayer.team = lbTeam;
                    lbPlayerList.Add(lbPlayer);
                }
            }
            lbObject.slateType = this.slateType;
            lbObject.pool = lbPlayerList;
            lbObject.slots = this.slots;
            lbObject.salaryCap = (double)salaryCap;
            lbObject.isTeamless = isTeamless;
            lbObject.useRunningExposurePct = true;
            // Limiting non-paired players is turned on only for multi-lineup requests with at
            // least five games.
            if (!isMultiple)
                lbObject.nflLimitNonPairedPlayers = false;
            else if (this.gameList.Count < 5)
                lbObject.nflLimitNonPairedPlayers = false;
            else
                lbObject.nflLimitNonPairedPlayers = true;
            lbObject.enteredLineups = this.enteredLineups;
            lbObject.site = siteName;
            lbObject.randomness = randomness;
            lbObject.variability = (long)this.variability;
            lbObject.sport = sportName;
            // At most five lineups are requested per call, so 20 requested gives 5 and 3 requested
            // gives 3.
            if (lineupCount < (long)this.requestChunk)
                lbObject.outputCount = lineupCount;
            else
                lbObject.outputCount = (long)this.requestChunk;
            // In manage mode the total is the number of entered lineups, while outputCount above
            // still uses the num_lineups passed in.
            if (this.isManage)
            {
                lbObject.total = (long)this.enteredLineups.Count<EnteredLineup>();
                num_lineups = (long)this.enteredLineups.Count<EnteredLineup>();
            }
            else
                lbObject.total = lineupCount;
            return JsonConvert.SerializeObject((object)lbObject);
        }
    }
}
