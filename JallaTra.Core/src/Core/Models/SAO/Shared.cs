/*
 * Data classes for betting and scores responses deserialized with Newtonsoft.Json. Each response
 * root wraps a data object that pairs a string-keyed books lookup with games, a single event,
 * props or team standings. Games carry teams, live status, odds sets and boxscores, and odds can
 * nest further odds through comparison. JSON keys that are not valid C# identifiers, such as keys
 * with spaces or a trailing $, are bound through JsonProperty attributes. The keyword event is
 * reached either with @event or with a renamed property.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JallaTra.Core.Models {

    public class SAOPickType
    {
        public string icon { get; set; }
        public string name { get; set; }

        /// <summary>
        /// This two-argument constructor is the only one declared. It copies both strings as given,
        /// null included.
        /// </summary>
        public SAOPickType(string myicon, string myname)
        {
            this.icon = myicon;
            this.name = myname;
        }
    }

    public class SAOPremiumPick
    {
        public string id { get; set; }
        public string date { get; set; }
        public string expert { get; set; }
        public string marketing { get; set; }
        /// <summary>
        /// The @ lets the C# keyword event serve as a property name. The property's name is still
        /// event, so it binds to the JSON key event.
        /// </summary>
        public long? @event { get; set; }
        public bool? free { get; set; }
        public string picktype { get; set; }
        public string bettype { get; set; }
        public string units { get; set; }
        public string title { get; set; }
        public string analysis { get; set; }
        public long user_id { get; set; }
        public string username { get; set; }
        public string fullname { get; set; }
    }

    public class SAOColors {
        public string primary { get; set; }
        public string secondary { get; set; }
    }
    
    /// <summary>
    /// A team snapshot reused for scores, standings, odds and players. rotation, score and rank are
    /// nullable, so absent values stay null instead of becoming 0. records holds wins, losses and
    /// ties for moneyline, division, spread and total.
    /// </summary>
    public class SAOTeam {
        public string hashtag { get; set; }
        public long? rotation { get; set; }
        public long? score { get; set; }
        public string logo { get; set; }
        public string mascot { get; set; }
        public string city { get; set; }
        public string standings { get; set; }
        public long? rank { get; set; }
        public string conference { get; set; }
        public SAOColors colors { get; set; }
        public string pitcher { get; set; }
        public SAORecordRoot records { get; set; }
    }

    public class SAORecordRoot {
        public SAORecord moneyline { get; set; }
        public SAORecord division { get; set; }
        public SAORecord spread { get; set; }
        public SAORecord total { get; set; }
    }

    public class SAORecord {
        public long wins { get; set; }
        public long losses { get; set; }
        public long ties { get; set; }
    }

    /// <summary>
    /// One class serves moneyline, spread, total and prop lines, so fields that do not apply stay
    /// null or default. value and over are non-nullable and read 0 when missing, while under stays
    /// null. comparison nests further SAOOdds under string keys, and parity holds an SAOTrendData.
    /// </summary>
    public class SAOOdds {
        public long? date { get; set; }
        public string edge { get; set; }
        public double value { get; set; }
        public string favorite { get; set; }
        public long? away { get; set; }
        public long? home { get; set; }
        public string stat { get; set; }
        public string description { get; set; }
        public string period { get; set; }
        public long? current { get; set; }
        public double? projection { get; set; }
        public SAOTeam team { get; set; }
        public SAOPlayer player { get; set; }
        public long over { get; set; }
        public long? under { get; set; }
        public string side { get; set; }
        public string link { get; set; }
        public Dictionary<string, SAOOdds>? comparison { get; set; }
        public SAOTrendData parity { get; set; }
        public string state { get; set; }
        public string status { get; set; }
        public double progress { get; set; }
        public string game { get; set; }
    }

    /// <summary>
    /// A flatter odds shape with no team, player or nested comparison. Here over and under are both
    /// non-nullable, so each reads 0 when the key is missing.
    /// </summary>
    public class SAOCompareOdds {
        public long? date { get; set; }
        public string favorite { get; set; }
        public double value { get; set; }
        public long over { get; set; }
        public long under { get; set; }
        public long? away { get; set; }
        public long? home { get; set; }
        public string link { get; set; }
    }

    public class SAOSet {
        public SAOOdds moneyline { get; set; }
        public SAOOdds spread { get; set; }
        public SAOOdds total { get; set; }

        /// <summary>
        /// Creating all three markets up front means a new set never has a null moneyline, spread
        /// or total. Callers can read their fields directly until something assigns null.
        /// </summary>
        public SAOSet()
        {
            this.moneyline = new SAOOdds();
            this.spread = new SAOOdds();
            this.total = new SAOOdds();
        }
    }

    /// <summary>
    /// open, current and live are single snapshots, while trend and movements are lists of
    /// snapshots. The prop lists bind to JSON keys containing spaces; for example, the key game
    /// props fills game_props.
    /// </summary>
    public class SAOAllOdds {
        public SAOSet open { get; set; }
        public List<SAOSet>? trend { get; set; }
        public SAOSet current { get; set; }
        public SAOSet live { get; set; }
        public List<SAOSet>? movements { get; set; }
        [JsonProperty(PropertyName = "game props")]
        public List<SAOOdds>? game_props { get; set; }
        [JsonProperty(PropertyName = "team props")]
        public List<SAOOdds>? team_props { get; set; }
        [JsonProperty(PropertyName = "player props")]
        public List<SAOOdds>? player_props { get; set; }
    }

    public class SAOOddsCompareExpertPick
    {
        /// <summary>
        /// game_id is a string here while SAOGame.id is a long, so matching the two needs a
        /// conversion.
        /// </summary>
        public bool player_prop { get; set; }
        public string type { get; set; }
        public string player { get; set; }
        public string game_id { get; set; }
        public string sport { get; set; }
    }

    public class SAOChanges {
        public SAOTeam away { get; set; }
        public SAOTeam home { get; set; }
        public SAOAllOdds odds { get; set; }
    }

    public class SAOScoresData {
        public long status { get; set; }
        public List<SAOGame>? data { get; set; }
    }

    /// <summary>
    /// Each side and each of over and under has a paired value. The JSON keys ending in $ cannot be
    /// C# identifiers, so JsonProperty binds away$, home$, over$ and under$ to the _money
    /// properties.
    /// </summary>
    public class SAOTrendData {
        public double? away { get; set; }
        public double? home { get; set; }
        [JsonProperty(PropertyName = "away$")]
        public double? away_money { get; set; }
        [JsonProperty(PropertyName = "home$")]
        public double? home_money { get; set; }
        public double? over { get; set; }
        public double? under { get; set; }
        [JsonProperty(PropertyName = "over$")]
        public double? over_money { get; set; }
        [JsonProperty(PropertyName = "under$")]
        public double? under_money { get; set; }
    }

    public class SAOOddsMovements {
        public List<SAOSet> current { get; set; }
    }

    public class SAOScoring {
        public long? away { get; set; }
        public long? home { get; set; }
        public string period { get; set; }
    }

    public class SAOStats {
        /// <summary>
        /// Each side maps string keys to a list of rows. Every row is a dictionary whose values are
        /// left as object, so callers must check and convert each value's type.
        /// </summary>
        public Dictionary<string, List<Dictionary<string, object>>>? away { get; set; }
        public Dictionary<string, List<Dictionary<string, object>>>? home { get; set; }
    }

    public class SAOBoxscore {
        public List<SAOScoring>? scoring { get; set; }
        public SAOStats stats { get; set; }
        public SAOTeamStats? team { get; set; }
    }

    public class SAOTeamStats
    {
        /// <summary>
        /// Per-side totals as string keys to whole numbers, nullable per side.
        /// </summary>
        public Dictionary<string, long>? away { get; set; }
        public Dictionary<string, long>? home { get; set; }
    }

    /// <summary>
    /// Fields for different sports sit side by side: the inning, count, base and pitcher or hitter
    /// fields next to the down, distance, yardline, territory and redzone fields. All are nullable
    /// or strings, so any field not sent stays null.
    /// </summary>
    public class SAOStatus
    {
        public string state { get; set; }
        public string period { get; set; }
        public string time { get; set; }
        public long? inning { get; set; }
        public string half { get; set; }
        public long? balls { get; set; }
        public long? strikes { get; set; }
        public long? outs { get; set; }
        public bool? first { get; set; }
        public bool? second { get; set; }
        public bool? third { get; set; }
        public SAOPlayer? pitcher { get; set; }
        public SAOPlayer? hitter { get; set; }
        public string possession { get; set; }
        public long? down { get; set; }
        public long? distance { get; set; }
        public long? yardline { get; set; }
        public string territory { get; set; }
        public string redzone { get; set; }
    }

    /// <summary>
    /// date is a non-nullable long, unlike the long? dates on odds, so a game without a date reads
    /// 0. changes carries a second away, home and odds group in an SAOChanges.
    /// </summary>
    public class SAOGame {
        public long id { get; set; }
        public string state { get; set; }
        public SAOStatus status { get; set; }
        public long date { get; set; }
        public double progress { get; set; }
        public SAOTeam away { get; set; }
        public SAOTeam home { get; set; }
        public string channel { get; set; }
        public string last { get; set; }
        public SAOAllOdds odds { get; set; }
        public SAOChanges changes { get; set; }
        public string sport { get; set; }
        public string favorite { get; set; }
        public SAOBoxscore boxscore { get; set; }
        public List<SAOPossession>? possessions { get; set; }
    }

    /// <summary>
    /// This class has the same fields as SAOGame except channel, last and changes. The two are
    /// separate types, so moving data between them means copying fields.
    /// </summary>
    public class SAOOddsGame
    {
        public long id { get; set; }
        public string state { get; set; }
        public string sport { get; set; }
        public SAOStatus status { get; set; }
        public long date { get; set; }
        public SAOTeam away { get; set; }
        public SAOTeam home { get; set; }
        public string favorite { get; set; }
        public double progress { get; set; }
        public SAOAllOdds odds { get; set; }
        public SAOBoxscore boxscore { get; set; }
        public List<SAOPossession>? possessions { get; set; }
    }

    public class SAOSummary
    {
        public long? plays { get; set; }
        public long? points { get; set; }
        public long? yards { get; set; }
        public string time { get; set; }
    }

    public class SAOPlay
    {
        public string type { get; set; }
        public string description { get; set; }
        public SAOStatus status { get; set; }
        public string possession { get; set; }
        public string team { get; set; }
        public long? points { get; set; }
        public long? runs { get; set; }
        public long? goals { get; set; }
        public List<SAOPlayer>? players { get; set; }
        public SAOScore? score { get; set; }
    }

    /// <summary>
    /// stats and totals share the SAOPlayerStats shape. team nests a full SAOTeam, which has no
    /// player field, so the nesting stops there.
    /// </summary>
    public class SAOPlayer
    {
        public long id { get; set; }
        public long xid { get; set; }
        public string xml_id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public SAOPlayerStats? stats { get; set; }
        public SAOPlayerStats? totals { get; set; }
        public SAOTeam? team { get; set; }
    }

    public class SAOPlayerStats
    {
        public long? completions { get; set; }
        public long? receptions { get; set; }
        public long? strikeouts { get; set; }
        public long? rbis { get; set; }
        public long? hits { get; set; }
        /// <summary>
        /// Keys with spaces, such as home runs or passing yards, reach these properties only
        /// through the JsonProperty names. Renaming a property keeps working only while its
        /// attribute stays.
        /// </summary>
        [JsonProperty(PropertyName ="home runs")]
        public long? home_runs { get; set; }
        [JsonProperty(PropertyName = "passing yards")]
        public long? passing_yards { get; set; }
        [JsonProperty(PropertyName = "receiving yards")]
        public long? receiving_yards { get; set; }
        [JsonProperty(PropertyName = "rushing yards")]
        public long? rushing_yards { get; set; }
    }

    /// <summary>
    /// Both sides are non-nullable, so a missing side reads as 0.
    /// </summary>
    public class SAOScore
    {
        public long home { get; set; }
        public long away { get; set; }
    }

    /// <summary>
    /// A possession groups its plays, a summary and the score. Each SAOPlay can carry its own
    /// SAOStatus and SAOScore, so status and score appear at both game and play level.
    /// </summary>
    public class SAOPossession
    {
        public string possession { get; set; }
        public string result { get; set; }
        public long? points { get; set; }
        public SAOSummary summary { get; set; }
        public List<SAOPlay>? plays { get; set; }
        public SAOScore score { get; set; }
    }

    public class SAOBookObject
    {
        public long id { get; set; }
        public long order { get; set; }
        public string name { get; set; }
        public string logo { get; set; }
        public string icon { get; set; }
        public string color { get; set; }
        public string link { get; set; }
    }

    /// <summary>
    /// books is keyed by string and events lists full SAOGame objects. SAOOddsRootObject wraps this
    /// under data.
    /// </summary>
    public class SAOOddsData {
        public Dictionary<string, SAOBookObject>? books { get; set; }
        public List<SAOGame>? events { get; set; }
    }

    public class SAOOddsRootObject {
        public SAOOddsData data { get; set; }
    }




    public class SAOMarketOddsData
    {
        public Dictionary<string, SAOBookObject>? books { get; set; }
        [JsonProperty(PropertyName = "event")]
        public SAOGame this_event { get; set; }
        public List<SAOOdds>? markets { get; set; }
    }

    /// <summary>
    /// Pairs one team with a standings list of teams and a list of games, all nullable.
    /// </summary>
    public class SAOTeamData
    {
        public SAOTeam? team { get; set; }
        public List<SAOTeam>? standings { get; set; }
        public List<SAOGame>? events { get; set; }
    }

    public class SAOTeamRootObject
    {
        public SAOTeamData data { get; set; }
    }

    public class SAOEventData
    {
        public Dictionary<string, SAOBookObject>? books { get; set; }
        public SAOGame @event { get; set; }
    }

    public class SAOEventRootObject
    {
        public SAOEventData data { get; set; }
    }

    public class SAOPropsData
    {
        public Dictionary<string, SAOBookObject>? books { get; set; }
        /// <summary>
        /// props groups SAOOdds lists under string keys, alongside the same books lookup used by
        /// the other data classes.
        /// </summary>
        public Dictionary<string, List<SAOOdds>>? props { get; set; }
    }

    public class SAOPropsRootObject
    {
        public SAOPropsData data { get; set; }
    }
}
