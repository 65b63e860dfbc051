/*
 * Holds the shared state and fixed catalogs for a data layer. The constructor stores the HTTP
 * clients and the settings manager, then fills five model repositories from the caller's site and
 * sport lists and from built-in static lists. Unless the every-bet flag is set, it then runs five
 * loaders in a fixed order. Most other members are public configuration for other code: product id
 * constants and arrays that group them, numeric trend ids with matching result lists, slate and
 * projection arrays, offer and incentive lists, and sport catalogs. Field initializers run before
 * the constructor body, so the repositories and the instance ESPORTS_SPORT already exist when the
 * constructor uses them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Threading.Tasks;

using System.Net.Http;

using Newtonsoft.Json.Linq;
using JallaTra.Core.Networking;
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Interfaces;
using WebSocketSharp;
using Newtonsoft.Json.Converters;

namespace JallaTra.Core.Data
{
    public abstract partial class DataManager : IDataManager
    {
        #region Init
        /// <summary>
        /// The constructor stores the clients first, then the settings manager, then the repository
        /// contents, and runs the loaders last. Any loader that reads these fields therefore finds
        /// them already assigned. Moving a loader call above the assignments would let it see null
        /// clients or empty repositories.
        /// </summary>
        protected DataManager(
            IHttpClient jallaTraApiClient,
            IHttpClient s3Client,
            IHttpClient projClient,
            IHttpClient projTestClient,
            IHttpClient cvrClient,
            IHttpClient slateClient,
            IHttpClient claytonClient,
            IHttpClient rgClient,
            ISettingsManager settingsManager,
            IList<ISite> sitesList,
            IList<ISport> sportsList,
            bool isEveryBet = false)
        {
            // Arguments map to fields by position, not by name: claytonClient is stored as
            // CylenorClient, and projClient and projTestClient become ProjectionsClient and
            // ProjectionsTestClient.
            JallaTraApiClient = jallaTraApiClient;
            S3Client = s3Client;
            ProjectionsClient = projClient;
            ProjectionsTestClient = projTestClient;
            CVRClient = cvrClient;
            SlateClient = slateClient;
            CylenorClient = claytonClient;
            RgClient = rgClient;

            // SettingsManager is protected readonly, so derived classes can read it but it cannot
            // change after construction.
            SettingsManager = settingsManager;

            // The repositories are created by property initializers, which run before this body,
            // so these Add calls never reach a null repository. Only SitesRepository and
            // SportsRepository depend on the arguments. The promo and LHQX repositories always
            // start from static lists that every instance shares.
            SitesRepository.Add(sitesList);
            PromoRepository.Add(_StockPromoSites);
            LHQXRepository.Add(_StockLHQXSites);
            // PremiumSportsRepository is always seeded from the static RGPremiumSports list,
            // whatever sportsList the caller passed.
            SportsRepository.Add(sportsList);
            PremiumSportsRepository.Add(RGPremiumSports);
            // When isEveryBet is true, none of the five calls below run. In that case the esports
            // sport is never added and arcadeModeSlots stays empty. The flag defaults to false, so
            // callers that omit it get the full startup.
            if (!isEveryBet)
            {
                // ESPORTS_SPORT is an instance readonly field set by its initializer before this
                // body runs, so the object passed here is never null.
                addSport(ESPORTS_SPORT);
                getDynamicSites();
                getIncentives();
                // fillArcadeSlots clears the list before adding, so this call always produces
                // exactly six slots.
                fillArcadeSlots();
                getExpertPlatform();
            }
        }
        #endregion
        #region Image repository
        /// <summary>
        /// Because this is a public const, its value is copied into every compiled caller, and
        /// changing it only takes effect in callers after they are rebuilt.
        /// </summary>
        public const string baseImageUrl = "https://s3.amazonaws.com/example-misc/";
        #endregion

        #region RESTful Repositories
        /// <summary>
        /// Get-only auto-properties: the repository objects cannot be replaced after construction,
        /// only their contents changed.
        /// </summary>
        public ModelRepository<ISite> SitesRepository { get; } = new ModelRepository<ISite>();
        public ModelRepository<ISite> PromoRepository { get; } = new ModelRepository<ISite>();
        public ModelRepository<ISite> LHQXRepository { get; } = new ModelRepository<ISite>();
        public ModelRepository<ISport> SportsRepository { get; } = new ModelRepository<ISport>();
        public ModelRepository<ISport> PremiumSportsRepository { get; } = new ModelRepository<ISport>();
        #endregion

        /// <summary>
        /// Unlike baseImageUrl, these are mutable instance fields, so code can point one
        /// DataManager at different endpoints at runtime without touching other instances.
        /// </summary>
        public string optimalUrl = "https://generator.example/generator/optimal";
        public string generateUrl = "https://generator.example/generator/generate";
        public string csvUrl = "https://generator.example/generator/generate-csv";

        /// <summary>
        /// These three clients are public and writable, unlike the private readonly clients below,
        /// so outside code can read or replace them after construction.
        /// </summary>
        public IHttpClient SlateClient;
        public IHttpClient CylenorClient;
        public IHttpClient RgClient;
        /// <summary>
        /// Private members of a partial class are visible in all of its partial declarations. This
        /// client and the next three are set once in the constructor and cannot be reassigned
        /// afterwards.
        /// </summary>
        private readonly IHttpClient JallaTraApiClient;
        private readonly IHttpClient S3Client;
        private readonly IHttpClient ProjectionsClient;
        private readonly IHttpClient ProjectionsTestClient;

        /// <summary>
        /// Public but readonly: callers can use this client but cannot swap it.
        /// </summary>
        public readonly IHttpClient CVRClient;
        protected readonly ISettingsManager SettingsManager;

        /// <summary>
        /// Both arrays have fixed lengths, 11 and 6, and every element starts as null. Each element
        /// needs its own List assigned before use, and an index outside 0–10 or 0–5 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public List<Slate>[] allSlates = new List<Slate>[11];
        public List<ILegacyProjection>[] allProjections = new List<ILegacyProjection>[6];
        /// <summary>
        /// Null until some code assigns a slate.
        /// </summary>
        public Slate currentSlate;

        /// <summary>
        /// Each entry pairs a short key with a display label, and list order follows declaration
        /// order.
        /// </summary>
        public List<SAOPickType> SAOPickTypes = new List<SAOPickType>
        {
            new SAOPickType("2parlay", "2 Game Parlay"),
            new SAOPickType("3parlay", "3 Game Parlay"),
            new SAOPickType("sgp", "Parlay"),
            new SAOPickType("streak", "Streak"),
            new SAOPickType("hot", "Hot Pick"),
            new SAOPickType("star", "Star Play"),
            new SAOPickType("bullseye", "Top Target"),
            new SAOPickType("lock", "Lock"),
            new SAOPickType("early", "Early Pick"),
            new SAOPickType("thumbsup", "Best Bet")
        };
        /// <summary>
        /// Values are ready-made query strings that each begin with "?", and two of the keys map to
        /// the same string. Keys are lowercase, and the default Dictionary comparer is ordinal and
        /// case-sensitive, so a key with other casing misses. Indexing a missing key throws
        /// KeyNotFoundException, while TryGetValue returns false instead.
        /// </summary>
        public Dictionary<string, string> affiliateCodes = new Dictionary<string, string>()
        {
            { "draftkings" , "?s=448117954&pcid=103019&psn=SAOAPP&pcn=1,000+Sign+Up+Bonus" },
            { "fanduel" , "?btag=a_16578b_2267c_&affid=11979&siteid=16578&adid=2267&c=" },
            { "sugarhouse" , "?btag=a_3854b_23c_&affid=904&siteid=3854&adid=23&c=" },
            { "betrivers" , "?btag=a_3854b_23c_&affid=904&siteid=3854&adid=23&c=" },
            { "unibet" , "?btag=a_760b_197c_&affid=104&siteid=760&adid=197&c=" },
            { "pointsbet" , "?utm_source=Unbounce_Better_Collective&utm_medium=Digital_Affiliate_CPA&utm_campaign=Dep_Tiered_50_100_150_250_Better_Collective&utm_term=Unbounce&utm_content=Better_Collective&promo=SAOSPORT" },
            { "mgmborgata", "?zoneId=1615883" },
        };
        /// <summary>
        /// Store product identifiers in reverse-domain form; the segment after the product name
        /// tells subscription, nonrenewingsubscription or consumable apart. Two entries use a
        /// different leading domain from the rest.
        /// </summary>
        public string[] iOS_Products = new string[]
        {
            "com.jallatra.thebat.subscription.duration1month",
            "com.jallatra.thebat.nonrenewingsubscription.duration1day",
            "com.jallatra.theblitz.subscription.duration1month",
            "com.jallatra.theblitz.nonrenewingsubscription.duration6months",
            "com.jallatra.rgdraftkings.subscription.duration1month",
            "com.jallatra.rgfanduel.subscription.duration1month",
            "com.jallatra.rgfantasydraft.subscription.duration1month",
            "com.jallatra.rgcombo.subscription.duration1month",
            "com.jallatra.rgdraftkingsnotrial.subscription.duration1month",
            "com.jallatra.rgfanduelnotrial.subscription.duration1month",
            "com.jallatra.rgcombonotrial.subscription.duration1month",
            "com.jallatra.lhqdraftkings.subscription.duration1month",
            "com.jallatra.lhqfanduel.subscription.duration1month",
            "com.jallatra.lhqfantasydraft.subscription.duration1month",
           //New LHQ
           "com.jallatra.qblhqdraftkings.subscription.duration1month",
            "com.jallatra.qblhqdraftkingscore4andspec.subscription.duration1month",
            "com.jallatra.qblhqdraftkingsspecialist.subscription.duration1month",
            "com.jallatra.qblhqdraftkingsnascar.consumable.duration1week",
            "com.jallatra.qblhqdraftkingscombo.subscription.duration1month",
            "com.jallatra.qblhqdraftkingsmulti.subscription.duration1month",
            "com.jallatra.qblhqfanduel.subscription.duration1month",
            "com.jallatra.qblhqfanduelcombo.subscription.duration1month",
            "com.jallatra.qblhqfanduelmulti.subscription.duration1month",

            //New Main
            "com.jallatra.mainlhqcombo.subscription.duration1month",
            "com.jallatra.mainlhqdraftkingsmulti.subscription.duration1month",
            "com.jallatra.mainlhqfantasydraftmulti.subscription.duration1month",
            "com.jallatra.mainlhqfanduelmulti.subscription.duration1month",
            "com.jallatra.lhqyahoo.subscription.duration1month",
            "com.jallatra.maincore4andspec.subscription.duration1month",
            "com.jallatra.mainspecialist.subscription.duration1month",
            "com.jallatra.mainnascar.consumable.duration1week",

            //new FD
            "com.jallatra.fdcore4andspec.subscription.duration1month",
            "com.jallatra.fdspecialist.subscription.duration1month",
            "com.jallatra.fdnascar.consumable.duration1week",

            //new Single
            "com.jallatra.mainsinglecore4.subscription.duration1month",
            "com.jallatra.dksinglecore4.subscription.duration1month",
            "com.jallatra.fdsinglecore4.subscription.duration1month",

            //sports
            "com.velridor.core.subscription.duration1month",
            "com.velridor.coretrial.subscription.duration1month",
            "com.jallatra.main.nfl.subscription.duration1month",
            "com.jallatra.main.mlb.subscription.duration1month",
            "com.jallatra.main.nba.subscription.duration1month",
            "com.jallatra.main.pga.subscription.duration1month",
            "com.jallatra.main.nhl.subscription.duration1month",
            "com.jallatra.main.cfb.subscription.duration1month",
            "com.jallatra.main.cbb.subscription.duration1month",
            "com.jallatra.main.soc.subscription.duration1month",
            "com.jallatra.main.mma.subscription.duration1month",
            "com.jallatra.main.esports.subscription.duration1month",
            "com.jallatra.main.wnba.subscription.duration1month",
            "com.jallatra.main.ten.subscription.duration1month",
            "com.jallatra.main.afl.subscription.duration1month",
            "com.jallatra.main.el.subscription.duration1month",
            "com.jallatra.lhqdk.nfl.subscription.duration1month",
            "com.jallatra.lhqdk.mlb.subscription.duration1month",
            "com.jallatra.lhqdk.nba.subscription.duration1month",
            "com.jallatra.lhqdk.pga.subscription.duration1month",
            "com.jallatra.lhqdk.nhl.subscription.duration1month",
            "com.jallatra.lhqdk.cfb.subscription.duration1month",
            "com.jallatra.lhqdk.cbb.subscription.duration1month",
            "com.jallatra.lhqdk.soc.subscription.duration1month",
            "com.jallatra.lhqdk.mma.subscription.duration1month",
            "com.jallatra.lhqdk.esports.subscription.duration1month",
            "com.jallatra.lhqdk.wnba.subscription.duration1month",
            "com.jallatra.lhqdk.ten.subscription.duration1month",
            "com.jallatra.lhqdk.afl.subscription.duration1month",
            "com.jallatra.lhqdk.el.subscription.duration1month",
            "com.jallatra.lhqfd.nfl.subscription.duration1month",
            "com.jallatra.lhqfd.mlb.subscription.duration1month",
            "com.jallatra.lhqfd.nba.subscription.duration1month",
            "com.jallatra.lhqfd.pga.subscription.duration1month",
            "com.jallatra.lhqfd.nhl.subscription.duration1month",
            "com.jallatra.lhqfd.cfb.subscription.duration1month",
            "com.jallatra.lhqfd.cbb.subscription.duration1month",
            "com.jallatra.lhqfd.soc.subscription.duration1month",
            "com.jallatra.lhqfd.mma.subscription.duration1month",
            "com.jallatra.lhqfd.esports.subscription.duration1month",
            "com.jallatra.lhqfd.wnba.subscription.duration1month",
            "com.jallatra.lhqfd.ten.subscription.duration1month",
            "com.jallatra.lhqfd.afl.subscription.duration1month",
            "com.jallatra.lhqfd.el.subscription.duration1month"
        };

        //FD Slate Prods
        public const int PRODUCT_FANDUEL_ALL = 72;

        //DraftDay Slate Prods
        public const int PRODUCT_DRAFTDAY_ALL = 73;

        //DraftKings Slate Prods
        public const int PRODUCT_DRAFTKINGS_ALL = 75;

        //FantasyAces Slate Prods
        public const int PRODUCT_FANTASYACES_ALL = 76;

        //StarsDraft Slate Prods
        public const int PRODUCT_STARSDRAFT_ALL = 77;

        //FHub Slate Prods
        public const int PRODUCT_FANTASYHUB_ALL = 166;

        //DraftPot Slate Prods
        public const int PRODUCT_DRAFTPOT_ALL = 168;

        //YAhoo Slate Prods
        public const int PRODUCT_YAHOO_ALL = 184;

        //draft Slate prods
        public const int PRODUCT_DRAFT_ALL = 371;

        //FD Slate Prods
        public const int PRODUCT_FANTASYDRAFT_ALL = 199;

        //rosters Slate Prods
        public const int PRODUCT_ROSTERS_ALL = 327;

        //roto pass
        public const int PRODUCT_ROTOPASS = 82;

        /// <summary>
        /// Each per-site array includes its own *_ALL constant among other ids. For example, this
        /// one holds 72 next to 1, 2, 3, 4, 7, 8 and 357. Of these, 1–4 reappear in
        /// PRODUCT_MAIN_ANY_NFL, _MLB, _NBA and _NHL, and 357 in PRODUCT_MAIN_ANY_PGA. These are
        /// public non-readonly fields, so both the array reference and its elements can be changed
        /// at runtime.
        /// </summary>
        public int[] PRODUCT_FANDUEL_ALL_ARRAY =
            new int[] { 1, 2, 3, 4, 7, 8, PRODUCT_FANDUEL_ALL, 357 };
        /// <summary>
        /// Holds the run 28–31, then 34 and 35, and PRODUCT_DRAFTDAY_ALL (73); none of these
        /// appears in the PRODUCT_MAIN_ANY arrays.
        /// </summary>
        public int[] PRODUCT_DRAFTDAY_ALL_ARRAY =
            new int[] { 28, 29, 30, 31, 34, 35, PRODUCT_DRAFTDAY_ALL };
        /// <summary>
        /// Ids 55–58 appear one each in PRODUCT_MAIN_ANY_NFL, _MLB, _NBA and _NHL, and 87 appears
        /// in PRODUCT_MAIN_ANY_PGA. Ids 61 and 62 appear only here.
        /// </summary>
        public int[] PRODUCT_DRAFTKINGS_ALL_ARRAY =
            new int[] { 55, 56, 57, 58, 87, 61, 62, PRODUCT_DRAFTKINGS_ALL };
        /// <summary>
        /// The constant 76 sits in the middle of the list rather than at the end; element order
        /// carries no meaning for a membership check.
        /// </summary>
        public int[] PRODUCT_FANTASYACES_ALL_ARRAY =
            new int[] { 70, 81, 71, PRODUCT_FANTASYACES_ALL, 137 };
        /// <summary>
        /// This array starts with its constant, 168, and then lists 169, 172 and 231.
        /// </summary>
        public int[] PRODUCT_DRAFTPOT_ALL_ARRAY =
            new int[] { PRODUCT_DRAFTPOT_ALL, 169, 172, 231 };
        /// <summary>
        /// Here 185 is in PRODUCT_MAIN_ANY_NFL, 186 in _NBA, 187 in _MLB and 640 in _PGA.
        /// </summary>
        public int[] PRODUCT_YAHOO_ALL_ARRAY =
            new int[] { PRODUCT_YAHOO_ALL, 185, 186, 187, 640 };
        /// <summary>
        /// The three ids are consecutive: 326, then PRODUCT_ROSTERS_ALL (327), then 328.
        /// </summary>
        public int[] PRODUCT_ROSTERS_ALL_ARRAY =
            new int[] { 326, PRODUCT_ROSTERS_ALL, 328 };

        /// <summary>
        /// Here 197 is in PRODUCT_MAIN_ANY_NFL, 198 in _NBA, 201 in _NHL, 202 in _MLB and 369 in
        /// _PGA.
        /// </summary>
        public int[] PRODUCT_FANTASYDRAFT_ALL_ARRAY =
            new int[] { 197, 198, PRODUCT_FANTASYDRAFT_ALL, 201, 202, 369 };

        /// <summary>
        /// Ids 372–374 come first and the constant 371 last; 372 also appears in
        /// PRODUCT_MAIN_ANY_NFL.
        /// </summary>
        public int[] PRODUCT_DRAFT_ALL_ARRAY =
            new int[] { 372, 373, 374, PRODUCT_DRAFT_ALL };

		//Any Premium Product
		public const int PRODUCT_ANY_PREMIUM = 499;

		//Scoreboard and Fantasy Core Products
		public const int PRODUCT_MAIN_ALL_ACCESS = 500;
		/// <summary>
		/// These five values equal PRODUCT_NFL_PREMIUM through PRODUCT_PGA_PREMIUM (501–504 and
		/// 506; 505 is not used). Equal constants compare equal, so code cannot tell an all-access
		/// id from the matching premium id.
		/// </summary>
		public const int PRODUCT_NFL_ALL_ACCESS = 501;
		public const int PRODUCT_MLB_ALL_ACCESS = 502;
		public const int PRODUCT_NBA_ALL_ACCESS = 503;
		public const int PRODUCT_NHL_ALL_ACCESS = 504;
		public const int PRODUCT_PGA_ALL_ACCESS = 506;
        /// <summary>
        /// Combines the site-wide constants 72, 75, 184, 199 and 371 with the literal 500, the same
        /// value as PRODUCT_MAIN_ALL_ACCESS and PRODUCT_CORE4_ACCESS.
        /// </summary>
        public int[] PRODUCT_MAIN_ALL_ACCESS_ARRAY =
            new int[] { PRODUCT_FANDUEL_ALL, PRODUCT_DRAFTKINGS_ALL, PRODUCT_YAHOO_ALL, PRODUCT_FANTASYDRAFT_ALL, PRODUCT_DRAFT_ALL, 500 };
        /// <summary>
        /// The values are 400, 500 and 900. PRODUCT_CORE4_SPECIALIST_ALL_ACCESS is declared further
        /// down; const fields may be referenced before their declaration because they are resolved
        /// at compile time.
        /// </summary>
        public int[] PRODUCT_CURRENT_INCENTIVES_ACCESS_ARRAY =
            new int[] { 400, 500, PRODUCT_CORE4_SPECIALIST_ALL_ACCESS };
        /// <summary>
        /// Holds 56, not PRODUCT_ROTOPASS (82). The same 56 also appears in
        /// PRODUCT_DRAFTKINGS_ALL_ARRAY and PRODUCT_MAIN_ANY_MLB.
        /// </summary>
        public int[] PRODUCT_ROTOPASS_ARRAY =
            new int[] { 56 };
        //Scoreboard and Fantasy Core + SAO Trends Products

        public const int PRODUCT_SAO_ALL_ACCESS = 1000;
        /// <summary>
        /// 900 is the value that PRODUCT_CURRENT_INCENTIVES_ACCESS_ARRAY and
        /// PRODUCT_ANY_COMBO_ACCESS_ARRAY pick up.
        /// </summary>
        public const int PRODUCT_CORE4_SPECIALIST_ALL_ACCESS = 900;
        /// <summary>
        /// 400 equals PRODUCT_SPECIALIST_PREMIUM declared below, so both names stand for one id.
        /// </summary>
        public const int PRODUCT_SPECIALIST_ALL_ACCESS = 400;
        /// <summary>
        /// 500 equals PRODUCT_MAIN_ALL_ACCESS, so both names stand for one id.
        /// </summary>
        public const int PRODUCT_CORE4_ACCESS = 500;
        /// <summary>
        /// The literals equal the NFL, MLB, NBA and PGA premium constants. The NHL value 504 is not
        /// here; it sits in PRODUCT_SPECIALIST_ACCESS_ARRAY instead.
        /// </summary>
        public int[] PRODUCT_CORE_PREMIUM_ACCESS_ARRAY =
           new int[] { 501, 502, 503, 506 };
        /// <summary>
        /// This is the union of 400, 500, PRODUCT_CORE_PREMIUM_ACCESS_ARRAY (501, 502, 503, 506)
        /// and the ten ids of PRODUCT_SPECIALIST_ACCESS_ARRAY, in that order. That makes 16
        /// entries, with no duplicates.
        /// </summary>
        public int[] PRODUCT_CORE_PLUS_SPECIALIST_ACCESS_ARRAY =
           new int[] { 400, 500, 501, 502, 503, 506, PRODUCT_AFL_PREMIUM, PRODUCT_EL_PREMIUM, 655, PRODUCT_MMA_PREMIUM, PRODUCT_NCAAB_PREMIUM, PRODUCT_NCAAF_PREMIUM, 504, PRODUCT_SOCCER_PREMIUM, PRODUCT_TENNIS_PREMIUM, PRODUCT_WNBA_PREMIUM };
        /// <summary>
        /// Ten ids: eight named premium constants plus the literals 655 (same as
        /// PRODUCT_ESPORTS_PREMIUM) and 504 (same as PRODUCT_NHL_PREMIUM).
        /// </summary>
        public int[] PRODUCT_SPECIALIST_ACCESS_ARRAY =
           new int[] { PRODUCT_AFL_PREMIUM, PRODUCT_EL_PREMIUM, 655, PRODUCT_MMA_PREMIUM, PRODUCT_NCAAB_PREMIUM, PRODUCT_NCAAF_PREMIUM, 504, PRODUCT_SOCCER_PREMIUM, PRODUCT_TENNIS_PREMIUM, PRODUCT_WNBA_PREMIUM };
        /// <summary>
        /// Holds 500, the five sport all-access values (501–504 and 506) and 900.
        /// </summary>
        public int[] PRODUCT_ANY_COMBO_ACCESS_ARRAY =
           new int[] { 500, 501, 502, 503, 504, 506, PRODUCT_CORE4_SPECIALIST_ALL_ACCESS };

        /// <summary>
        /// Takes one id from each of the FANDUEL, DRAFTKINGS, YAHOO, FANTASYDRAFT and DRAFT arrays,
        /// plus 501. For example, 55 comes from the DRAFTKINGS array and 372 from the DRAFT array.
        /// </summary>
        public int[] PRODUCT_MAIN_ANY_NFL =
            new int[] { 1, 55, 185, 197, 372, 501 };
        /// <summary>
        /// Same pattern without a DRAFT id: 2, 56, 187 and 202 come from the site arrays, plus 502.
        /// </summary>
        public int[] PRODUCT_MAIN_ANY_MLB =
            new int[] { 2, 56, 187, 202, 502 };
        public int[] PRODUCT_MAIN_ANY_NBA =
            new int[] { 3, 57, 186, 198, 503 };
        /// <summary>
        /// Only four sources are used here: 4, 58 and 201 from site arrays, plus 504.
        /// </summary>
        public int[] PRODUCT_MAIN_ANY_NHL =
            new int[] { 4, 58, 201, 504 };
        /// <summary>
        /// The PGA ids come from other positions in the site arrays than the team-sport ids do: 87
        /// from the DRAFTKINGS array, 357 from FANDUEL, 369 from FANTASYDRAFT and 640 from YAHOO.
        /// </summary>
        public int[] PRODUCT_MAIN_ANY_PGA =
            new int[] { 87, 357, 369, 506, 640 };
        /// <summary>
        /// None of these five values appears in any per-site array.
        /// </summary>
        public int[] PRODUCT_MAIN_ANY_ESPORTS =
            new int[] { 11, 111, 112, 113, 115 };

        //Specialist Products
		public const int PRODUCT_SPECIALIST_PREMIUM = 400;
		public const int PRODUCT_THE_BAT = 300;
		public const int PRODUCT_LUCROR = 353;
		public const int PRODUCT_THESEIGE = 356;
		public const int PRODUCT_THESEIGE_NFL = 378;
		public const int PRODUCT_THE_BLITZ = 380;
		public const int PRODUCT_NUMBERBALL = 636;
        /// <summary>
        /// PRODUCT_NASCAR and PRODUCT_STEVIES_NASCAR_PACKAGE below both equal 336, so a check
        /// against either name matches the same id.
        /// </summary>
        public const int PRODUCT_NASCAR = 336;
        public const int PRODUCT_AFL_PREMIUM = 520;
        public const int PRODUCT_EL_PREMIUM = 521;
        public const int PRODUCT_ESPORTS_PREMIUM = 655;
        /// <summary>
        /// The MLB, NBA, NFL, NHL and PGA premium values duplicate the *_ALL_ACCESS constants
        /// above.
        /// </summary>
        public const int PRODUCT_MLB_PREMIUM = 502;
        public const int PRODUCT_MMA_PREMIUM = 339;
        public const int PRODUCT_NBA_PREMIUM = 503;
        public const int PRODUCT_NCAAB_PREMIUM = 516;
        public const int PRODUCT_NCAAF_PREMIUM = 517;
        public const int PRODUCT_NFL_PREMIUM = 501;
        public const int PRODUCT_NHL_PREMIUM = 504;
        public const int PRODUCT_PGA_PREMIUM = 506;
        public const int PRODUCT_RUNPURE_PROJECTIONS = 902;
        public const int PRODUCT_SOCCER_PREMIUM = 615;
        public const int PRODUCT_STEVIES_NASCAR_PACKAGE = 336;
        public const int PRODUCT_TENNIS_PREMIUM = 522;
        public const int PRODUCT_WNBA_PREMIUM = 518;
        public const int PRODUCT_XFL_PREMIUM = 519;

        /// <summary>
        /// PRODUCT_ESPORTS has the same value as PRODUCT_ESPORTS_PREMIUM (655).
        /// </summary>
        public const int PRODUCT_ESPORTS = 655;

        //LHQ Products
        public const int PRODUCT_LHQ_YAHOO = 596;
		public const int PRODUCT_LHQ_FANTASYDRAFT = 597;
		public const int PRODUCT_LHQ_DRAFTKINGS = 598;
		public const int PRODUCT_LHQ_FANDUEL = 599;
		/// <summary>
		/// The sport ids 601–604 and 606 repeat the 501–504 and 506 pattern of the all-access
		/// constants, shifted up by 100, and also skip the fifth value.
		/// </summary>
		public const int PRODUCT_LHQ_NFL = 601;
		public const int PRODUCT_LHQ_MLB = 602;
		public const int PRODUCT_LHQ_NBA = 603;
		public const int PRODUCT_LHQ_NHL = 604;
		public const int PRODUCT_LHQ_PGA = 606;

        //Specialist Trends
        public const int BAT_ID = 3372516;
        /// <summary>
        /// Every trend id in this block is distinct, unlike the PRODUCT_* constants, so each name
        /// identifies exactly one value.
        /// </summary>
        public const int LUCROR_ID = 1797496;
        public const int THESEIGE_ID = 1783142;
        public const int THESEIGE_ID_FD = 1783144;
        public const int BLITZ_ID = 2009661;
        public const int THESEIGE_DK_NFL_ID = 2047472;
        public const int THESEIGE_FD_NFL_ID = 2047498;
        public const int NUMBERBALL_ID = 2984923;  //NUMBERBALL trends
        public const int LOL_ID = 3331043;
        public const int LOL_FD_ID = 3331516;
        public const int CSGO_ID = 3333697;
        public const int CSGO_FD_ID = 3336292;
        public const int NASCAR_ID = 1433446;
        public const int NASCAR_FD_ID = 2510976;
        public const int MMA_DK_ID = 2797607;
        public const int MMA_FD_ID = 3330164;
        public const int RL_DK_ID = 3338206; //rocket league
        public const int RL_FD_ID = 3338207;
        public const int KBO_DK_ID = 3341309;
        public const int KBO_FD_ID = 3341317;
        public const int SOC_DK_ID = 2603941;
        public const int SOC_FD_ID = 3343437;
        public const int GOLF_DK_ID = 3338504;
        public const int GOLF_FD_ID = 3344244;

        
        /// <summary>
        /// There are 24 lists, the same count as the trend id constants above, and all start empty
        /// rather than null. theBatList and theBlitzList hold GridJsonPlayerObject items, while the
        /// other 22 hold strings.
        /// </summary>
        public List<GridJsonPlayerObject> theBatList = new List<GridJsonPlayerObject>();
        public List<string> LucrorList = new List<string>();
        public List<string> theSeigeListFD = new List<string>();
        public List<string> theSeigeListDK = new List<string>();
        public List<GridJsonPlayerObject> theBlitzList = new List<GridJsonPlayerObject>();
        public List<string> theSeigeListFD_NFL = new List<string>();
        public List<string> theSeigeListDK_NFL = new List<string>();
        public List<string> numberBallList = new List<string>();
        public List<string> LOLList = new List<string>();
        public List<string> LOLFDList = new List<string>();
        public List<string> CSGOList = new List<string>();
        public List<string> CSGOFDList = new List<string>();
        public List<string> NASCARList = new List<string>();
        public List<string> NASCARFDList = new List<string>();
        public List<string> MMADKList = new List<string>();
        public List<string> MMAFDList = new List<string>();
        public List<string> RLDKList = new List<string>();
        public List<string> RLFDList = new List<string>();
        public List<string> KBODKList = new List<string>();
        public List<string> KBOFDList = new List<string>();
        public List<string> SOCDKList = new List<string>();
        public List<string> SOCFDList = new List<string>();
        public List<string> GOLFDKList = new List<string>();
        public List<string> GOLFFDList = new List<string>();

        /// <summary>
        /// Six parallel arrays of length 22, all zero-filled at construction; valid indexes are
        /// 0–21.
        /// </summary>
        public int[] playerIDSlot = new int[22];
        public int[] fdProjSlot = new int[22];
        public int[] dkProjSlot = new int[22];
        public int[] fdraftProjSlot = new int[22];
        public int[] yahooProjSlot = new int[22];
        public int[] superdraftProjSlot = new int[22];
        /// <summary>
        /// Defaults to false until assigned.
        /// </summary>
        public bool sharpPicks;

        /// <summary>
        /// The private setter means only DataManager code can replace the note; other code can only
        /// read it.
        /// </summary>
        public LineupNote LineupNote { get; private set; }

        /// <summary>
        /// Both user objects are null until assigned.
        /// </summary>
        public UserObject thisUser { get; set; }
        public EBTokenObject everyBetUser { get; set; }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public EBBetData myUnresolved;

        /// <summary>
        /// All three lists start empty rather than null.
        /// </summary>
        public List<Product> IncentivesList = new List<Product>();
        public List<Product> MainIncentivesList = new List<Product>();
        public List<SiteOffers> SiteOfferList = new List<SiteOffers>();
        /// <summary>
        /// Starts as a new Offer, so the field is non-null before anything loads.
        /// </summary>
        public Offer WrCbOffer = new Offer();


        /// <summary>
        /// Being static readonly fixes only the reference: the list and its Site objects stay
        /// mutable and are shared by every DataManager. An Add, Remove or property change made
        /// through one instance is therefore seen by all. The ids are not in sorted order; 43 comes
        /// before 29.
        /// </summary>
        protected static readonly IList<ISite> _StockSites = new List<ISite>
        {
            new Site {id = 16, sportsbookName = "DraftDaySportsbook", longName = "DraftDay Sportsbook", attribution = "Bet Here"},
            new Site {id = 18, sportsbookName = "DraftKings", longName = "DraftKings Sportsbook", attribution = "Bet Here"},
            new Site {id = 19, sportsbookName = "FanDuelSportsbook", longName = "FanDuel Sportsbook", attribution = "Bet Here"},
            new Site {id = 20, sportsbookName = "StarsDraft", longName = "Stars Sportsbook", attribution = "Bet Here"},
            new Site {id = 21, sportsbookName = "FantasyAces", longName = "FantasyAces Sportsbook", attribution = "Bet Here"},
            new Site {id = 24, sportsbookName = "FantasyHub", longName = "FantasyHub Sportsbook", attribution = "Bet Here"},
            new Site {id = 26, sportsbookName = "DraftPot", longName = "DraftPot Sportsbook", attribution = "Bet Here"},
            new Site {id = 39, sportsbookName = "Yahoo", longName = "Yahoo Sportsbook", attribution = "Play Here"},
            new Site { id = 43, sportsbookName = "BetOnline", longName = "BetOnline Sportsbook", attribution = "Bet Here" },
            new Site { id = 29, sportsbookName = "Bovada", longName = "Bovada Sportsbook", attribution = "Bet Here" }
        };

        /// <summary>
        /// Ids 31–37 are consecutive. The constructor adds this shared list to each instance's
        /// LHQXRepository.
        /// </summary>
        protected static readonly IList<ISite> _StockLHQXSites = new List<ISite>
        {
            new Site {id = 31, sportsbookName = "DraftKings", longName = "DraftKings", attribution = "Bet Here"},
            new Site {id = 32, sportsbookName = "FanDuel", longName = "FanDuel", attribution = "Bet Here"},
            new Site {id = 33, sportsbookName = "Stars", longName = "Stars", attribution = "Bet Here"},
            new Site {id = 34, sportsbookName = "FantasyAces", longName = "FantasyAces", attribution = "Bet Here"},
            new Site {id = 35, sportsbookName = "FantasyHub", longName = "FantasyHub", attribution = "Bet Here"},
            new Site {id = 36, sportsbookName = "DraftPot", longName = "DraftPot", attribution = "Bet Here"},
            new Site {id = 37, sportsbookName = "Yahoo", longName = "Yahoo", attribution = "Play Here"}
		};

		/// <summary>
		/// Like LineupNote, only DataManager code can assign this value; it is null until then.
		/// </summary>
		public EBUserPick currentSharpBet { get; private set; }

        /// <summary>
        /// Ids 50–57 are consecutive. The constructor adds this shared list to each instance's
        /// PromoRepository.
        /// </summary>
        protected static readonly IList<ISite> _StockPromoSites = new List<ISite>
        {
            new Site {id = 50, sportsbookName = "DraftDay", longName = "Draft Day", attribution = "Bet Here"},
            new Site {id = 51, sportsbookName = "DraftKings", longName = "DraftKings", attribution = "Bet Here"},
            new Site {id = 52, sportsbookName = "FanDuel", longName = "FanDuel", attribution = "Bet Here"},
            new Site {id = 53, sportsbookName = "STARS", longName = "STARS", attribution = "Bet Here"},
            new Site {id = 54, sportsbookName = "FanAces", longName = "FanAces", attribution = "Bet Here"},
            new Site {id = 55, sportsbookName = "FantasyHub", longName = "FantasyHub", attribution = "Bet Here"},
            new Site {id = 56, sportsbookName = "DraftPot", longName = "DraftPot", attribution = "Bet Here"},
            new Site {id = 57, sportsbookName = "Yahoo", longName = "Yahoo", attribution = "Play Here"}
        };

        /// <summary>
        /// This catalog uses the sportId/sportLongName/sportShortName/sportFeedName properties
        /// rather than Id/Name/Hashtag. Its MoneyLine and MMA entries share the short name "ML", so
        /// a lookup by short name alone matches two entries.
        /// </summary>
        protected static readonly IList<ISport> _StockSports = new List<ISport>
        {
            new Sport { sportId = 1, sportLongName = "NFL", sportShortName = "ALL", sportFeedName = "NFL" },
			new Sport { sportId = 2, sportLongName = "MoneyLine", sportShortName = "ML", sportFeedName = "MoneyLine" },
			new Sport { sportId = 4, sportLongName = "MMA", sportShortName = "ML", sportFeedName = "MMA" },
			new Sport { sportId = 6, sportLongName = "MLB", sportShortName = "MLB", sportFeedName = "MLB" },
			new Sport { sportId = 7, sportLongName = "NBA", sportShortName = "NBA", sportFeedName = "NBA" },
			new Sport { sportId = 8, sportLongName = "NHL", sportShortName = "NHL", sportFeedName = "NHL" },
			new Sport { sportId = 10, sportLongName = "PGA", sportShortName = "PGA", sportFeedName = "PGA" },
			new Sport { sportId = 11, sportLongName = "DAILYDASH", sportShortName = "DA", sportFeedName = "DAILYDASH" }
		};

        //EB Sports
        protected static readonly IList<ISport> _EBStockSports = new List<ISport>
        {
            new Sport { sportId = 105, sportLongName = "Major League Baseball", sportShortName = "MLB", sportFeedName = "MLB" },
            new Sport { sportId = 106, sportLongName = "Major League Baseball", sportShortName = "MLB", sportFeedName = "MLB" },
            new Sport { sportId = 108, sportLongName = "National Basketball Association", sportShortName = "NBA", sportFeedName = "NBA" },
            new Sport { sportId = 110, sportLongName = "National Basketball Association", sportShortName = "NBA", sportFeedName = "NBA" },
            new Sport { sportId = 111, sportLongName = "National Hockey League", sportShortName = "NHL", sportFeedName = "NHL" },
            new Sport { sportId = 415, sportLongName = "Professional Golf Association", sportShortName = "PGA", sportFeedName = "PGA" },
            new Sport { sportId = 416, sportLongName = "Professional Golf Association", sportShortName = "PGA", sportFeedName = "PGA" }
        };

        /// <summary>
        /// This matches the list just above plus an entry with id 109. The pairs 105/106, 108/110
        /// and 415/416 carry identical names, so a name maps to more than one id.
        /// </summary>
        protected static readonly IList<ISport> _SAOStockSports = new List<ISport>
        {
            new Sport { sportId = 105, sportLongName = "Major League Baseball", sportShortName = "MLB", sportFeedName = "MLB" },
            new Sport { sportId = 106, sportLongName = "Major League Baseball", sportShortName = "MLB", sportFeedName = "MLB" },
            new Sport { sportId = 108, sportLongName = "National Basketball Association", sportShortName = "NBA", sportFeedName = "NBA" },
            new Sport { sportId = 109, sportLongName = "National Football League", sportShortName = "NFL", sportFeedName = "NFL" },
            new Sport { sportId = 110, sportLongName = "National Basketball Association", sportShortName = "NBA", sportFeedName = "NBA" },
            new Sport { sportId = 111, sportLongName = "National Hockey League", sportShortName = "NHL", sportFeedName = "NHL" },
            new Sport { sportId = 415, sportLongName = "Professional Golf Association", sportShortName = "PGA", sportFeedName = "PGA" },
            new Sport { sportId = 416, sportLongName = "Professional Golf Association", sportShortName = "PGA", sportFeedName = "PGA" }
        };

	    //SAO Prop Sports
        static public List<ISport> SAOPropSports = new List<ISport>
        {
            new Sport{Id=1L,Name="NFL",Hashtag="NFL",isGeneric=false, PreseasonStart=new DateTime(2019, 8, 6),SeasonStart=new DateTime(2021, 09, 07),SeasonEnd=new DateTime(2022, 02, 05), CurrentSeason = 2021},
            new Sport{Id=2L,Name="MLB",Hashtag="MLB",isGeneric=false, SeasonStart=new DateTime(2018,03,29), SeasonEnd=new DateTime(2019,10,05)},
            new Sport{Id=3L,Name="NBA",Hashtag="NBA",isGeneric=false,SeasonStart=new DateTime(2019,10,22), SeasonEnd=new DateTime(2020,04,11)},
        };
        //Premium Sports
        static public List<ISport> RGPremiumSports = new List<ISport>
        {
            new Sport{Id=1L,Name="NFL",Hashtag="NFL",isGeneric=false, PreseasonStart=new DateTime(2019, 8, 6),SeasonStart=new DateTime(2021, 09, 07),SeasonEnd=new DateTime(2022, 02, 05), CurrentSeason = 2021},
            new Sport{Id=2L,Name="MLB",Hashtag="MLB",isGeneric=false, SeasonStart=new DateTime(2018,03,29), SeasonEnd=new DateTime(2019,10,05)},
            new Sport{Id=3L,Name="NBA",Hashtag="NBA",isGeneric=false,SeasonStart=new DateTime(2019,10,22), SeasonEnd=new DateTime(2020,04,11)},
            new Sport{Id=6L,Name="PGA",Hashtag="PGA",isGeneric=false,SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=4L,Name="NHL",Hashtag="NHL",isGeneric=true, SeasonStart=new DateTime(2019,10,02), SeasonEnd=new DateTime(2018,4,9)},
            new Sport{Id=7L,Name="CFB",Hashtag="CFB",isGeneric=true,SeasonStart=new DateTime(2020,8,31), SeasonEnd=new DateTime(2021,1,15)},
            new Sport{Id=8L,Name="CBB",Hashtag="CBB",isGeneric=true, SeasonStart=new DateTime(2020,11,25), SeasonEnd=new DateTime(2021,4,15)},
            new Sport{Id=5L,Name="NASCAR",Hashtag="NASCAR",isGeneric=true,SeasonStart=new DateTime(2020,11,25), SeasonEnd=new DateTime(2021,4,15)},
            new Sport{Id=9L,Name="SOCCER",Hashtag="SOCCER",isGeneric=true,SeasonStart=new DateTime(2020,11,25), SeasonEnd=new DateTime(2021,4,15)},
            new Sport{Id=10L,Name="MMA",Hashtag="MMA",isGeneric=true,SeasonStart=new DateTime(2020,11,25), SeasonEnd=new DateTime(2021,4,15)},
            new Sport{Id=11L,Name="ESPORTS",Hashtag="ESPORTS",isGeneric=true,SeasonStart=new DateTime(2019,11,5), SeasonEnd=new DateTime(2019,4,15)},
            new Sport{Id=13L,Name="WNBA",Hashtag="WNBA",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=18L,Name="TENNIS",Hashtag="TEN",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=19L,Name="AUSFL",Hashtag="AFL",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=20L,Name="EURO LEAGUE",Hashtag="EL",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
        };

        //LHQ Sports
        static public List<ISport> LHQXSports = new List<ISport>
        {
            new Sport{Id=1L,Name="NFL",Hashtag="NFL",isGeneric=false, PreseasonStart=new DateTime(2019, 8, 6),SeasonStart=new DateTime(2021, 09, 07),SeasonEnd=new DateTime(2022, 02, 05), CurrentSeason = 2021},
            new Sport{Id=2L,Name="MLB",Hashtag="MLB",isGeneric=false, SeasonStart=new DateTime(2018,03,29), SeasonEnd=new DateTime(2019,10,05)},
            new Sport{Id=3L,Name="NBA",Hashtag="NBA",isGeneric=false,SeasonStart=new DateTime(2019,10,22), SeasonEnd=new DateTime(2020,04,11)},
            new Sport{Id=6L,Name="GOLF",Hashtag="golf",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=4L,Name="NHL",Hashtag="NHL",isGeneric=true, SeasonStart=new DateTime(2019,10,02), SeasonEnd=new DateTime(2018,4,9)},
            new Sport{Id=7L,Name="CFB",Hashtag="CFB",isGeneric=true,SeasonStart=new DateTime(2020,8,31), SeasonEnd=new DateTime(2021,1,15)},
            new Sport{Id=8L,Name="CBB",Hashtag="CBB",isGeneric=true, SeasonStart=new DateTime(2020,11,25), SeasonEnd=new DateTime(2021,4,15)},
            new Sport{Id=5L,Name="NASCAR",Hashtag="NAS",isGeneric=true,SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=9L,Name="SOCCER",Hashtag="SOC",isGeneric=true,SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=10L,Name="MMA",Hashtag="MMA",isGeneric=true,SeasonStart=new DateTime(2020,11,25), SeasonEnd=new DateTime(2021,4,15)},
            new Sport{Id=13L,Name="WNBA",Hashtag="WNBA",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=18L,Name="TENNIS",Hashtag="TEN",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=19L,Name="AUSFL",Hashtag="AFL",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=20L,Name="EURO LEAGUE",Hashtag="EL",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=112L,Name="CSGO",Hashtag="csgo",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=113L,Name="RL",Hashtag="RL",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=115L,Name="COD",Hashtag="COD",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=111L,Name="LOL",Hashtag="lol",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)}
        };
        
        //SAO Premium Sports
        static public List<ISport> SAOPremiumSports = new List<ISport>
        {
            new Sport{Id=1L,Name="NFL",Hashtag="NFL",isGeneric=false, PreseasonStart=new DateTime(2019, 8, 6),SeasonStart=new DateTime(2020, 09, 08),SeasonEnd=new DateTime(2022, 02, 05), CurrentSeason = 2021},
            new Sport{Id=2L,Name="MLB",Hashtag="MLB",isGeneric=false, SeasonStart=new DateTime(2018,03,29), SeasonEnd=new DateTime(2019,10,05)},
            new Sport{Id=3L,Name="NBA",Hashtag="NBA",isGeneric=false,SeasonStart=new DateTime(2019,10,22), SeasonEnd=new DateTime(2020,04,11)},
            new Sport{Id=4L,Name="NHL",Hashtag="NHL",isGeneric=true, SeasonStart=new DateTime(2019,10,02), SeasonEnd=new DateTime(2018,4,9)},
            new Sport{Id=6L,Name="GOLF",Hashtag="GOLF",isGeneric=false,SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)},
            new Sport{Id=7L,Name="NCAAF",Hashtag="NCAAF",isGeneric=true,SeasonStart=new DateTime(2020,8,31), SeasonEnd=new DateTime(2021,1,15)},
            new Sport{Id=8L,Name="NCAAB",Hashtag="NCAAB",isGeneric=true, SeasonStart=new DateTime(2020,11,25), SeasonEnd=new DateTime(2021,4,15)},
            new Sport{Id=5L,Name="NASCAR",Hashtag="NASCAR",isGeneric=true,SeasonStart=new DateTime(2020,11,25), SeasonEnd=new DateTime(2021,4,15)},
            new Sport{Id=9L,Name="SOCCER",Hashtag="SOCCER",isGeneric=true,SeasonStart=new DateTime(2020,11,25), SeasonEnd=new DateTime(2021,4,15)},
            new Sport{Id=10L,Name="MMA",Hashtag="MMA",isGeneric=true,SeasonStart=new DateTime(2020,11,25), SeasonEnd=new DateTime(2021,4,15)},
            new Sport{Id=300L, Name="OTHER",Hashtag="OTHER",isGeneric=true, SeasonStart=new DateTime(2018,1,1), SeasonEnd=new DateTime(2018,12,31)}
        };

        /// <summary>
        /// Stays empty until fillArcadeSlots runs. When the constructor is given isEveryBet true,
        /// it is never filled there.
        /// </summary>
        public List<LBSlots> arcadeModeSlots = new List<LBSlots>();
        //DFS Cheat Sheets
        public static readonly Sport MMA_SPORT = new Sport { Id = 10, Name = "MMA", Hashtag = "MMA", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        /// <summary>
        /// These static readonly Sport objects are single shared instances. Readonly fixes only the
        /// reference, so a property change on one is seen by every DataManager.
        /// </summary>
        public static readonly Sport NASCAR_SPORT = new Sport { Id = 5, Name = "NASCAR", Hashtag = "NAS", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport LOL_SPORT = new Sport { Id = 111, Name = "LOL", Hashtag = "lol", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        /// <summary>
        /// ESPORTS_SPORT and SPORTS_CARDS_SPORT are instance fields, not static, so each
        /// DataManager builds its own objects. The constructor passes this one to addSport.
        /// </summary>
        public readonly Sport ESPORTS_SPORT = new Sport { Id = 11, Name = "ESPORTS", Hashtag = "ESPORTS", isGeneric = true, SeasonStart = new DateTime(2019, 11, 5), SeasonEnd = new DateTime(2019, 04, 15) };
        /// <summary>
        /// Id 0 is also the default value of an unset int.
        /// </summary>
        public readonly Sport SPORTS_CARDS_SPORT = new Sport { Id = 0, Name = "SPORTS CARDS", Hashtag = "CARD", isGeneric = true, SeasonStart = new DateTime(2019, 11, 5), SeasonEnd = new DateTime(2019, 04, 15) };


        public static readonly Sport CSGO_SPORT = new Sport { Id = 112, Name = "CSGO", Hashtag = "csgo", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport RL_SPORT = new Sport { Id = 113, Name = "RL", Hashtag = "RL", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport COD_SPORT = new Sport { Id = 115, Name = "COD", Hashtag = "COD", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        /// <summary>
        /// GOLF_SPORT shares Id 6 with PGASNG_SPORT below, and with the PGA and GOLF entries of the
        /// static catalogs.
        /// </summary>
        public static readonly Sport GOLF_SPORT = new Sport { Id = 6, Name = "GOLF", Hashtag = "golf", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport SOCCER_SPORT = new Sport { Id = 9, Name = "SOCCER", Hashtag = "SOC", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };

        public static readonly Sport AFL_SPORT = new Sport { Id = 19, Name = "AUSFL", Hashtag = "AFL", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport WNBA_SPORT = new Sport { Id = 13, Name = "WNBA", Hashtag = "WNBA", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport TENNIS_SPORT = new Sport { Id = 18, Name = "TENNIS", Hashtag = "TEN", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport EURO_SPORT = new Sport { Id = 20, Name = "EURO LEAGUE", Hashtag = "EL", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };

        /// <summary>
        /// These three reuse the Ids of the regular NFL (1), PGA or GOLF (6) and NBA (3) entries. A
        /// lookup keyed only on Id cannot tell them apart; Name and Hashtag differ.
        /// </summary>
        public static readonly Sport NFL_MON_THU_SPORT = new Sport { Id = 1, Name = "NFL (M-TH)", Hashtag = "nfl-mon-thu", isGeneric = true, PreseasonStart = new DateTime(2020, 8, 6), SeasonStart = new DateTime(2020, 09, 08), SeasonEnd = new DateTime(2021, 2, 5), CurrentSeason = 2020 };
        public static readonly Sport PGASNG_SPORT = new Sport { Id = 6, Name = "PGA SINGLE", Hashtag = "pgasng", isGeneric = true, PreseasonStart = new DateTime(2020, 8, 6), SeasonStart = new DateTime(2020, 09, 08), SeasonEnd = new DateTime(2021, 2, 5), CurrentSeason = 2020 };
        public static readonly Sport NBAPRE_SPORT = new Sport { Id = 3, Name = "NBA PRESEASON", Hashtag = "nba-pre", isGeneric = true, PreseasonStart = new DateTime(2020, 8, 6), SeasonStart = new DateTime(2020, 09, 08), SeasonEnd = new DateTime(2021, 2, 5), CurrentSeason = 2020 };

	/// <summary>
	/// Null until assigned, and awaiting it while it is null throws NullReferenceException.
	/// </summary>
	public Task<bool> task1;

		/// <summary>
		/// One static settings object is shared by every instance, so changing a property on it
		/// affects all callers. Output is indented, and DateTime values are converted to UTC and
		/// written as ISO 8601 text.
		/// </summary>
		private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings {
			Formatting = Formatting.Indented,
			Converters = { new IsoDateTimeConverter() },
			DateTimeZoneHandling = DateTimeZoneHandling.Utc,
			DateFormatHandling = DateFormatHandling.IsoDateFormat,
		};

        /// <summary>
        /// Matches the sportId of the first _StockSports entry and the Id of the NFL entries in the
        /// static catalogs.
        /// </summary>
        private const int __NFL_SPORT_ID = 1;

        /// <summary>
        /// Settings key string, declared next to _PreferredSite, which starts as null.
        /// </summary>
        private const string __PreferredSiteIdSettingsKey = "DataManager.PreferredSiteId";
        protected ISite _PreferredSite = null;

        /// <summary>
        /// Settings key string, declared next to _PreferredSport, which also starts as null.
        /// </summary>
        private const string __PreferredSportIdSettingsKey = "DataManager.PreferredSportId";
        protected ISport _PreferredSport = null;
        /// <summary>
        /// Each event is null until a handler subscribes, so raising it needs a null-conditional
        /// invoke.
        /// </summary>
        public event LineupNoteUpdated LineupNoteUpdated;
        public event SportSelected SportSelected;

        private void fillArcadeSlots()
        {
            // Clearing first makes repeated calls rebuild the same six slots instead of appending
            // another six.
            this.arcadeModeSlots.Clear();
            LBSlots P = new LBSlots();
            LBSlots H1 = new LBSlots();
            LBSlots H2 = new LBSlots();
            LBSlots H3 = new LBSlots();
            LBSlots H4 = new LBSlots();
            LBSlots H5 = new LBSlots();
            P.posName = "P";
            // The chained assignment sets all five hitter slots to "H" in one statement.
            H1.posName = H2.posName = H3.posName = H4.posName = H5.posName = "H";
            P.posOpts = new List<string>() { "SP" };
            // Each hitter slot gets its own list instance, so changing one slot's options leaves
            // the other four unchanged. A single shared list would link them.
            H1.posOpts = new List<string>() { "C", "1B", "2B", "3B", "SS", "OF" };
            H2.posOpts = new List<string>() { "C", "1B", "2B", "3B", "SS", "OF" };
            H3.posOpts = new List<string>() { "C", "1B", "2B", "3B", "SS", "OF" };
            H4.posOpts = new List<string>() { "C", "1B", "2B", "3B", "SS", "OF" };
            H5.posOpts = new List<string>() { "C", "1B", "2B", "3B", "SS", "OF" };

            // The order of the Add calls fixes the layout: index 0 is the "P" slot with only "SP",
            // and indexes 1–5 are the five "H" slots.
            this.arcadeModeSlots.Add(P);
            this.arcadeModeSlots.Add(H1);
            this.arcadeModeSlots.Add(H2);
            this.arcadeModeSlots.Add(H3);
            this.arcadeModeSlots.Add(H4);
            this.arcadeModeSlots.Add(H5);
        }
    }
}
