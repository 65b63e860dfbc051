using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Threading.Tasks;

using System.Net.Http;

using Newtonsoft.Json.Linq;
using JallaTra.Core.Networking.Requests;
using JallaTra.Core.Networking;
using JallaTra.Core.Interfaces;
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Interfaces;
using JallaTra.Core.Networking.Responses;
using WebSocketSharp;
using Newtonsoft.Json.Converters;

namespace JallaTra.Core.Data
{
    public delegate void LineupNoteUpdated(string newNote);

    public delegate void SportSelected(ISport sport);

    public abstract partial class DataManager : IDataManager
    {
        #region Image repository
        public string baseImageUrl;
        #endregion

        #region RESTful Repositories
        private readonly IModelRepository<ISite> SitesRepository;
        private readonly IModelRepository<ISite> PromoRepository;
        private readonly IModelRepository<ISite> LHQXRepository;
        private readonly IModelRepository<ISport> SportsRepository;
        private readonly IModelRepository<ISport> PremiumSportsRepository;
        #endregion

        public string optimalUrl;
        public string generateUrl;
        public string csvUrl;

        public IHttpClient SlateClient;
        public IHttpClient CylenorClient;
        public IHttpClient RgClient;
        private readonly IHttpClient JallaTraApiClient;
        private readonly IHttpClient S3Client;
        private readonly IHttpClient ProjectionsClient;
        private readonly IHttpClient ProjectionsTestClient;

        public readonly IHttpClient CVRClient;
        protected readonly ISettingsManager SettingsManager;

        public List<Slate>[] allSlates;
        public List<ILegacyProjection>[] allProjections;
        public Slate currentSlate;

        public List<SAOPickType> SAOPickTypes;
        public Dictionary<string, string> affiliateCodes;
        public string[] iOS_Products;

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

        private int[] PRODUCT_FANDUEL_ALL_ARRAY;
        private int[] PRODUCT_DRAFTDAY_ALL_ARRAY;
        private int[] PRODUCT_DRAFTKINGS_ALL_ARRAY;
        private int[] PRODUCT_FANTASYACES_ALL_ARRAY;
        private int[] PRODUCT_DRAFTPOT_ALL_ARRAY;
        private int[] PRODUCT_YAHOO_ALL_ARRAY;
        private int[] PRODUCT_ROSTERS_ALL_ARRAY;

        private int[] PRODUCT_FANTASYDRAFT_ALL_ARRAY = { PRODUCT_FANTASYDRAFT_ALL, PRODUCT_MAIN_ALL_ACCESS, PRODUCT_MAIN_ALL_ACCESS, PRODUCT_NFL_ALL_ACCESS, PRODUCT_MLB_ALL_ACCESS, PRODUCT_NBA_ALL_ACCESS };

        private int[] PRODUCT_DRAFT_ALL_ARRAY = { PRODUCT_DRAFT_ALL, PRODUCT_MAIN_ALL_ACCESS, PRODUCT_MAIN_ALL_ACCESS, PRODUCT_NFL_ALL_ACCESS, PRODUCT_MLB_ALL_ACCESS, PRODUCT_NBA_ALL_ACCESS };

		//Any Premium Product
		public const int PRODUCT_ANY_PREMIUM = 499;

		//Scoreboard and Fantasy Core Products
		public const int PRODUCT_MAIN_ALL_ACCESS = 500;
		public const int PRODUCT_NFL_ALL_ACCESS = 501;
		public const int PRODUCT_MLB_ALL_ACCESS = 502;
		public const int PRODUCT_NBA_ALL_ACCESS = 503;
		public const int PRODUCT_NHL_ALL_ACCESS = 504;
		public const int PRODUCT_PGA_ALL_ACCESS = 506;
		private int[] PRODUCT_MAIN_ALL_ACCESS_ARRAY = { PRODUCT_MAIN_ALL_ACCESS, PRODUCT_NFL_ALL_ACCESS, PRODUCT_MLB_ALL_ACCESS, PRODUCT_NBA_ALL_ACCESS, PRODUCT_NHL_ALL_ACCESS, PRODUCT_PGA_ALL_ACCESS };
        private int[] PRODUCT_CURRENT_INCENTIVES_ACCESS_ARRAY = { PRODUCT_MAIN_ALL_ACCESS, PRODUCT_NFL_ALL_ACCESS, PRODUCT_MLB_ALL_ACCESS, PRODUCT_NBA_ALL_ACCESS };
        private int[] PRODUCT_ROTOPASS_ARRAY = { PRODUCT_ROTOPASS, PRODUCT_MLB_ALL_ACCESS, PRODUCT_NBA_ALL_ACCESS, PRODUCT_NFL_ALL_ACCESS, PRODUCT_NHL_ALL_ACCESS, PRODUCT_MAIN_ALL_ACCESS, PRODUCT_MAIN_ALL_ACCESS, PRODUCT_NFL_ALL_ACCESS, PRODUCT_MLB_ALL_ACCESS, PRODUCT_NBA_ALL_ACCESS }; 
        //Scoreboard and Fantasy Core + SAO Trends Products

        public const int PRODUCT_SAO_ALL_ACCESS = 1000;
        public const int PRODUCT_CORE4_SPECIALIST_ALL_ACCESS = 900;
        public const int PRODUCT_SPECIALIST_ALL_ACCESS = 400;
        public const int PRODUCT_CORE4_ACCESS = 500;
        private int[] PRODUCT_CORE_PREMIUM_ACCESS_ARRAY = { PRODUCT_SAO_ALL_ACCESS, PRODUCT_MAIN_ALL_ACCESS, PRODUCT_NFL_ALL_ACCESS, PRODUCT_MLB_ALL_ACCESS, PRODUCT_NBA_ALL_ACCESS, PRODUCT_NHL_ALL_ACCESS, PRODUCT_PGA_ALL_ACCESS };
        private int[] PRODUCT_CORE_PLUS_SPECIALIST_ACCESS_ARRAY = { PRODUCT_CORE4_SPECIALIST_ALL_ACCESS, PRODUCT_MAIN_ALL_ACCESS, PRODUCT_NFL_ALL_ACCESS, PRODUCT_MLB_ALL_ACCESS, PRODUCT_NBA_ALL_ACCESS, PRODUCT_NHL_ALL_ACCESS, PRODUCT_PGA_ALL_ACCESS };
        private int[] PRODUCT_SPECIALIST_ACCESS_ARRAY = { PRODUCT_SPECIALIST_ALL_ACCESS, PRODUCT_THE_BAT, PRODUCT_LUCROR, PRODUCT_THESEIGE, PRODUCT_THE_BLITZ, PRODUCT_NUMBERBALL, PRODUCT_NASCAR, PRODUCT_AFL_PREMIUM
        , PRODUCT_EL_PREMIUM, PRODUCT_ESPORTS_PREMIUM, PRODUCT_MLB_PREMIUM, PRODUCT_MMA_PREMIUM, PRODUCT_NBA_PREMIUM, PRODUCT_NCAAB_PREMIUM, PRODUCT_NCAAF_PREMIUM
        , PRODUCT_NFL_PREMIUM, PRODUCT_NHL_PREMIUM, PRODUCT_PGA_PREMIUM, PRODUCT_RUNPURE_PROJECTIONS, PRODUCT_SOCCER_PREMIUM, PRODUCT_SPECIALIST_PREMIUM
        , PRODUCT_STEVIES_NASCAR_PACKAGE, PRODUCT_TENNIS_PREMIUM, PRODUCT_WNBA_PREMIUM, PRODUCT_XFL_PREMIUM};
        private int[] PRODUCT_ANY_COMBO_ACCESS_ARRAY = {PRODUCT_SAO_ALL_ACCESS, PRODUCT_MAIN_ALL_ACCESS, PRODUCT_NFL_ALL_ACCESS, PRODUCT_MLB_ALL_ACCESS, PRODUCT_NBA_ALL_ACCESS, PRODUCT_NHL_ALL_ACCESS, PRODUCT_PGA_ALL_ACCESS
        , PRODUCT_CORE4_SPECIALIST_ALL_ACCESS, PRODUCT_SPECIALIST_ALL_ACCESS, PRODUCT_THE_BAT, PRODUCT_LUCROR, PRODUCT_THESEIGE, PRODUCT_THE_BLITZ, PRODUCT_NUMBERBALL, PRODUCT_NASCAR, PRODUCT_AFL_PREMIUM
        , PRODUCT_EL_PREMIUM, PRODUCT_ESPORTS_PREMIUM, PRODUCT_MLB_PREMIUM, PRODUCT_MMA_PREMIUM, PRODUCT_NBA_PREMIUM, PRODUCT_NCAAB_PREMIUM, PRODUCT_NCAAF_PREMIUM
        , PRODUCT_NFL_PREMIUM, PRODUCT_NHL_PREMIUM, PRODUCT_PGA_PREMIUM, PRODUCT_RUNPURE_PROJECTIONS, PRODUCT_SOCCER_PREMIUM, PRODUCT_SPECIALIST_PREMIUM
        , PRODUCT_STEVIES_NASCAR_PACKAGE, PRODUCT_TENNIS_PREMIUM, PRODUCT_WNBA_PREMIUM, PRODUCT_XFL_PREMIUM };

        private int[] PRODUCT_MAIN_ANY_NFL = {PRODUCT_MAIN_ALL_ACCESS, PRODUCT_NFL_ALL_ACCESS};
        private int[] PRODUCT_MAIN_ANY_MLB = {PRODUCT_MAIN_ALL_ACCESS, PRODUCT_MLB_ALL_ACCESS};
        private int[] PRODUCT_MAIN_ANY_NBA = {PRODUCT_MAIN_ALL_ACCESS, PRODUCT_NBA_ALL_ACCESS};
        private int[] PRODUCT_MAIN_ANY_NHL = {PRODUCT_MAIN_ALL_ACCESS, PRODUCT_NHL_ALL_ACCESS};
        private int[] PRODUCT_MAIN_ANY_PGA = {PRODUCT_MAIN_ALL_ACCESS, PRODUCT_PGA_ALL_ACCESS};
        public int[] PRODUCT_MAIN_ANY_ESPORTS = new[] {PRODUCT_MAIN_ALL_ACCESS, PRODUCT_MAIN_ALL_ACCESS};

        //Specialist Products
		public const int PRODUCT_SPECIALIST_PREMIUM = 400;
		public const int PRODUCT_THE_BAT = 300;
		public const int PRODUCT_LUCROR = 353;
		public const int PRODUCT_THESEIGE = 356;
		public const int PRODUCT_THESEIGE_NFL = 378;
		public const int PRODUCT_THE_BLITZ = 380;
		public const int PRODUCT_NUMBERBALL = 636;
        public const int PRODUCT_NASCAR = 336;
        public const int PRODUCT_AFL_PREMIUM = 520;
        public const int PRODUCT_EL_PREMIUM = 521;
        public const int PRODUCT_ESPORTS_PREMIUM = 655;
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

        public const int PRODUCT_ESPORTS = 655;

        //LHQ Products
        public const int PRODUCT_LHQ_YAHOO = 596;
		public const int PRODUCT_LHQ_FANTASYDRAFT = 597;
		public const int PRODUCT_LHQ_DRAFTKINGS = 598;
		public const int PRODUCT_LHQ_FANDUEL = 599;
		public const int PRODUCT_LHQ_NFL = 601;
		public const int PRODUCT_LHQ_MLB = 602;
		public const int PRODUCT_LHQ_NBA = 603;
		public const int PRODUCT_LHQ_NHL = 604;
		public const int PRODUCT_LHQ_PGA = 606;

        //Specialist Trends
        public const int BAT_ID = 3372516;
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

        
        public List<GridJsonPlayerObject> theBatList;
        public List<string> LucrorList;
        public List<string> theSeigeListFD, theSeigeListDK;
        public List<GridJsonPlayerObject> theBlitzList;
        public List<string> theSeigeListFD_NFL, theSeigeListDK_NFL;
        public List<string> numberBallList;
        public List<string> LOLList, LOLFDList;
        public List<string> CSGOList, CSGOFDList;
        public List<string> NASCARList, NASCARFDList;
        public List<string> MMADKList, MMAFDList;
        public List<string> RLDKList, RLFDList;
        public List<string> KBODKList, KBOFDList;
        public List<string> SOCDKList, SOCFDList;
	    public List<string> GOLFDKList, GOLFFDList;

        public int[] playerIDSlot;
        public int[] fdProjSlot;
        public int[] dkProjSlot;
        public int[] fdraftProjSlot;
        public int[] yahooProjSlot;
        public int[] superdraftProjSlot;
        public bool sharpPicks;

        public LineupNote LineupNote { get; private set; }

        public UserObject thisUser { get; set; }
        public EBTokenObject everyBetUser { get; set; }
        public EBBetData myUnresolved;

        public List<Product> IncentivesList;
        public List<Product> MainIncentivesList;
        public List<SiteOffers> SiteOfferList;
        public Offer WrCbOffer;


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

		public EBUserPick currentSharpBet { get; private set; }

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
		public List<Sport> SAOPropSports = new List<Sport>
        {
	        new Sport { sportId = 105, sportLongName = "Major League Baseball", sportShortName = "MLB", sportFeedName = "MLB" },
            new Sport { sportId = 106, sportLongName = "Major League Baseball", sportShortName = "MLB", sportFeedName = "MLB" },
	        new Sport { sportId = 109, sportLongName = "National Football League", sportShortName = "NFL", sportFeedName = "NFL" }
        };
        //Premium Sports
		public List<Sport> RGPremiumSports = new List<Sport>
        {
	        new Sport { sportId = 109, sportLongName = "National Football League", sportShortName = "NFL", sportFeedName = "NFL" },
            new Sport { sportId = 106, sportLongName = "Major League Baseball", sportShortName = "MLB", sportFeedName = "MLB" },
	        new Sport { sportId = 108, sportLongName = "National Basketball Association", sportShortName = "NBA", sportFeedName = "NBA" },
	        new Sport { sportId = 111, sportLongName = "National Hockey League", sportShortName = "NHL", sportFeedName = "NHL" },
	        new Sport { sportId = 416, sportLongName = "Professional Golf Association", sportShortName = "PGA", sportFeedName = "PGA" }
        };

        //LHQ Sports
        public List<ISport> LHQXSports = new List<ISport>
        {
            new Sport { sportId = 614, sportLongName = "Money Line", sportShortName = "Money-Line", sportFeedName = "MoneyLine" },
            new Sport { sportId = 613, sportLongName = "MMA Sports", sportShortName = "MMA", sportFeedName = "MMA" },
            new Sport { sportId = 109, sportLongName = "National Football League", sportShortName = "NFL", sportFeedName = "NFL" },
            new Sport { sportId = 106, sportLongName = "Major League Baseball", sportShortName = "MLB", sportFeedName = "MLB" },
            new Sport { sportId = 108, sportLongName = "National Basketball Association", sportShortName = "NBA", sportFeedName = "NBA" },
            new Sport { sportId = 111, sportLongName = "National Hockey League", sportShortName = "NHL", sportFeedName = "NHL" },
            new Sport { sportId = 416, sportLongName = "Professional Golf Association", sportShortName = "PGA", sportFeedName = "PGA" }
        };
        
        //SAO Premium Sports
	    public List<Sport> SAOPremiumSports = new List<Sport>
        {
        };

	    public IList<LBSlots> arcadeModeSlots;
        //DFS Cheat Sheets
        public Sport MMA_SPORT;
        public Sport NASCAR_SPORT;
        public Sport LOL_SPORT;
        public Sport ESPORTS_SPORT;
        public Sport SPORTS_CARDS_SPORT;


        public Sport CSGO_SPORT;
        public Sport RL_SPORT;
        public Sport COD_SPORT;
        public Sport GOLF_SPORT;
        public Sport SOCCER_SPORT;

        public Sport AFL_SPORT;
        public Sport WNBA_SPORT;
        public Sport TENNIS_SPORT;
        public Sport EURO_SPORT;

        public Sport NFL_MON_THU_SPORT;
        public Sport PGASNG_SPORT;
        public Sport NBAPRE_SPORT;

	public Task<bool> task1;

		private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings {
			Formatting = Formatting.Indented,
			Converters = { new IsoDateTimeConverter() },
			DateTimeZoneHandling = DateTimeZoneHandling.Utc,
			DateFormatHandling = DateFormatHandling.IsoDateFormat,
		};

        private const int __NFL_SPORT_ID = 1;

        private const string __PreferredSiteIdSettingsKey = "DataManager.PreferredSiteId";
        protected ISite _PreferredSite = null;

        private const string __PreferredSportIdSettingsKey = "DataManager.PreferredSportId";
        protected ISport _PreferredSport = null;
        public event LineupNoteUpdated LineupNoteUpdated;
        public event SportSelected SportSelected;

        private void fillArcadeSlots()
        {
            this.arcadeModeSlots.Clear();
            LBSlots P = new LBSlots();
            LBSlots H1 = new LBSlots();
            LBSlots H2 = new LBSlots();
            LBSlots H3 = new LBSlots();
            LBSlots H4 = new LBSlots();
            LBSlots H5 = new LBSlots();
            P.posName = "P";
            H1.posName = H2.posName = H3.posName = H4.posName = H5.posName = "H";
            P.posOpts = new List<string>() { "SP" };
            H1.posOpts = new List<string>() { "C", "1B", "2B", "3B", "SS", "OF" };
            H2.posOpts = new List<string>() { "C", "1B", "2B", "3B", "SS", "OF" };
            H3.posOpts = new List<string>() { "C", "1B", "2B", "3B", "SS", "OF" };
            H4.posOpts = new List<string>() { "C", "1B", "2B", "3B", "SS", "OF" };
            H5.posOpts = new List<string>() { "C", "1B", "2B", "3B", "SS", "OF" };

            this.arcadeModeSlots.Add(P);
            this.arcadeModeSlots.Add(H1);
            this.arcadeModeSlots.Add(H2);
            this.arcadeModeSlots.Add(H3);
            this.arcadeModeSlots.Add(H4);
            this.arcadeModeSlots.Add(H5);
        }
    }
}
