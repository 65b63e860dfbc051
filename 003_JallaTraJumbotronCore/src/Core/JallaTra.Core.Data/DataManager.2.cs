namespace JallaTra.Core.Data
{
    #region Usings

    using JallaTra.Core.Models;
    using JallaTra.Core.Networking.Interfaces;
    using JallaTra.Core.Networking.Models;
    using System;
    using System.Collections.Generic;
   
    #endregion

    public abstract partial class DataManager : IDataManager
    {
        #region Init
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
            JallaTraApiClient = jallaTraApiClient;
            S3Client = s3Client;
            ProjectionsClient = projClient;
            ProjectionsTestClient = projTestClient;
            CVRClient = cvrClient;
            SlateClient = slateClient;
            ClaytonClient = claytonClient;
            RgClient = rgClient;

            SettingsManager = settingsManager;

            SitesRepository.Add(sitesList);
            PromoRepository.Add(_StockPromoSites);
            LHQXRepository.Add(_StockLHQXSites);
            SportsRepository.Add(sportsList);
            PremiumSportsRepository.Add(RGPremiumSports);
            if (!isEveryBet)
            {
                addSport(ESPORTS_SPORT);
                getDynamicSites();
                getIncentives();
                fillArcadeSlots();
                getExpertPlatform();
            }
        }
        #endregion
        #region Fields
        public const string baseImageUrl = "https://s3.amazonaws.com/example-misc/";
        public ModelRepository<ISite> SitesRepository { get; } = new ModelRepository<ISite>();
        public ModelRepository<ISite> PromoRepository { get; } = new ModelRepository<ISite>();
        public ModelRepository<ISite> LHQXRepository { get; } = new ModelRepository<ISite>();
        public ModelRepository<ISport> SportsRepository { get; } = new ModelRepository<ISport>();
        public ModelRepository<ISport> PremiumSportsRepository { get; } = new ModelRepository<ISport>();

        public string optimalUrl = "https://generator.example/generator/optimal";
        public string generateUrl = "https://generator.example/generator/generate";
        public string csvUrl = "https://generator.example/generator/generate-csv";

        public List<Slate>[] allSlates = new List<Slate>[5];
        public List<ILegacyProjection>[] allProjections = new List<ILegacyProjection>[6];

        #region SAO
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

        public int[] playerIDSlot = new int[22];
        public int[] fdProjSlot = new int[22];
        public int[] dkProjSlot = new int[22];
        public int[] fdraftProjSlot = new int[22];
        public int[] yahooProjSlot = new int[22];
        public int[] superdraftProjSlot = new int[22];

        #endregion
        #region Products
        public int[] PRODUCT_FANDUEL_ALL_ARRAY =
            new int[] { 1, 2, 3, 4, 7, 8, PRODUCT_FANDUEL_ALL, 357 };
        public int[] PRODUCT_DRAFTDAY_ALL_ARRAY =
            new int[] { 28, 29, 30, 31, 34, 35, PRODUCT_DRAFTDAY_ALL };
        public int[] PRODUCT_DRAFTKINGS_ALL_ARRAY =
            new int[] { 55, 56, 57, 58, 87, 61, 62, PRODUCT_DRAFTKINGS_ALL };
        public int[] PRODUCT_FANTASYACES_ALL_ARRAY =
            new int[] { 70, 81, 71, PRODUCT_FANTASYACES_ALL, 137 };
        public int[] PRODUCT_DRAFTPOT_ALL_ARRAY =
            new int[] { PRODUCT_DRAFTPOT_ALL, 169, 172, 231 };
        public int[] PRODUCT_YAHOO_ALL_ARRAY =
            new int[] { PRODUCT_YAHOO_ALL, 185, 186, 187, 640 };
        public int[] PRODUCT_FANTASYDRAFT_ALL_ARRAY =
            new int[] { 197, 198, PRODUCT_FANTASYDRAFT_ALL, 201, 202, 369 };
        public int[] PRODUCT_ROSTERS_ALL_ARRAY =
            new int[] { 326, PRODUCT_ROSTERS_ALL, 328 };
        public int[] PRODUCT_ROTOPASS_ARRAY =
            new int[] { 56 };
        public int[] PRODUCT_DRAFT_ALL_ARRAY =
            new int[] { 372, 373, 374, PRODUCT_DRAFT_ALL };

        public int[] PRODUCT_MAIN_ALL_ACCESS_ARRAY =
            new int[] { PRODUCT_FANDUEL_ALL, PRODUCT_DRAFTKINGS_ALL, PRODUCT_YAHOO_ALL, PRODUCT_FANTASYDRAFT_ALL, PRODUCT_DRAFT_ALL, 500 };
        public int[] PRODUCT_CURRENT_INCENTIVES_ACCESS_ARRAY =
            new int[] { 400, 500, PRODUCT_CORE4_SPECIALIST_ALL_ACCESS };

        public int[] PRODUCT_CORE_PREMIUM_ACCESS_ARRAY =
           new int[] { 501, 502, 503, 506 };
        public int[] PRODUCT_CORE_PLUS_SPECIALIST_ACCESS_ARRAY =
           new int[] { 400, 500, 501, 502, 503, 506, PRODUCT_AFL_PREMIUM, PRODUCT_EL_PREMIUM, 655, PRODUCT_MMA_PREMIUM, PRODUCT_NCAAB_PREMIUM, PRODUCT_NCAAF_PREMIUM, 504, PRODUCT_SOCCER_PREMIUM, PRODUCT_TENNIS_PREMIUM, PRODUCT_WNBA_PREMIUM };
        public int[] PRODUCT_SPECIALIST_ACCESS_ARRAY =
           new int[] { PRODUCT_AFL_PREMIUM, PRODUCT_EL_PREMIUM, 655, PRODUCT_MMA_PREMIUM, PRODUCT_NCAAB_PREMIUM, PRODUCT_NCAAF_PREMIUM, 504, PRODUCT_SOCCER_PREMIUM, PRODUCT_TENNIS_PREMIUM, PRODUCT_WNBA_PREMIUM };

        public int[] PRODUCT_ANY_COMBO_ACCESS_ARRAY =
           new int[] { 500, 501, 502, 503, 504, 506, PRODUCT_CORE4_SPECIALIST_ALL_ACCESS };
        public int[] PRODUCT_MAIN_ANY_NFL =
            new int[] { 1, 55, 185, 197, 372, 501 };
        public int[] PRODUCT_MAIN_ANY_MLB =
            new int[] { 2, 56, 187, 202, 502 };
        public int[] PRODUCT_MAIN_ANY_NBA =
            new int[] { 3, 57, 186, 198, 503 };
        public int[] PRODUCT_MAIN_ANY_NHL =
            new int[] { 4, 58, 201, 504 };
        public int[] PRODUCT_MAIN_ANY_PGA =
            new int[] { 87, 357, 369, 506, 640 };
        public int[] PRODUCT_MAIN_ANY_ESPORTS =
            new int[] { 11, 111, 112, 113, 115 };

        public List<Product> IncentivesList = new List<Product>();
        public List<Product> MainIncentivesList = new List<Product>();
        public List<SiteOffers> SiteOfferList = new List<SiteOffers>();
        public Offer WrCbOffer = new Offer();

        #endregion
        #region FixedSportModels
        static public List<ISport> SAOPropSports = new List<ISport>
        {
            new Sport{Id=1L,Name="NFL",Hashtag="NFL",isGeneric=false, PreseasonStart=new DateTime(2019, 8, 6),SeasonStart=new DateTime(2021, 09, 07),SeasonEnd=new DateTime(2022, 02, 05), CurrentSeason = 2021},
            new Sport{Id=2L,Name="MLB",Hashtag="MLB",isGeneric=false, SeasonStart=new DateTime(2018,03,29), SeasonEnd=new DateTime(2019,10,05)},
            new Sport{Id=3L,Name="NBA",Hashtag="NBA",isGeneric=false,SeasonStart=new DateTime(2019,10,22), SeasonEnd=new DateTime(2020,04,11)},
        };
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
        public List<LBSlots> arcadeModeSlots = new List<LBSlots>();
        public static readonly Sport MMA_SPORT = new Sport { Id = 10, Name = "MMA", Hashtag = "MMA", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport NASCAR_SPORT = new Sport { Id = 5, Name = "NASCAR", Hashtag = "NAS", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport LOL_SPORT = new Sport { Id = 111, Name = "LOL", Hashtag = "lol", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport ESPORTS_SPORT = new Sport { Id = 11, Name = "ESPORTS", Hashtag = "ESPORTS", isGeneric = true, SeasonStart = new DateTime(2019, 11, 5), SeasonEnd = new DateTime(2019, 04, 15) };
        public static readonly Sport SPORTS_CARDS_SPORT = new Sport { Id = 0, Name = "SPORTS CARDS", Hashtag = "CARD", isGeneric = true, SeasonStart = new DateTime(2019, 11, 5), SeasonEnd = new DateTime(2019, 04, 15) };
        public static readonly Sport CSGO_SPORT = new Sport { Id = 112, Name = "CSGO", Hashtag = "csgo", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport RL_SPORT = new Sport { Id = 113, Name = "RL", Hashtag = "RL", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport COD_SPORT = new Sport { Id = 115, Name = "COD", Hashtag = "COD", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport GOLF_SPORT = new Sport { Id = 6, Name = "GOLF", Hashtag = "golf", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport SOCCER_SPORT = new Sport { Id = 9, Name = "SOCCER", Hashtag = "SOC", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport AFL_SPORT = new Sport { Id = 19, Name = "AUSFL", Hashtag = "AFL", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport WNBA_SPORT = new Sport { Id = 13, Name = "WNBA", Hashtag = "WNBA", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport TENNIS_SPORT = new Sport { Id = 18, Name = "TENNIS", Hashtag = "TEN", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport EURO_SPORT = new Sport { Id = 20, Name = "EURO LEAGUE", Hashtag = "EL", isGeneric = true, SeasonStart = new DateTime(2018, 1, 1), SeasonEnd = new DateTime(2018, 12, 31) };
        public static readonly Sport NFL_MON_THU_SPORT = new Sport { Id = 1, Name = "NFL (M-TH)", Hashtag = "nfl-mon-thu", isGeneric = true, PreseasonStart = new DateTime(2020, 8, 6), SeasonStart = new DateTime(2020, 09, 08), SeasonEnd = new DateTime(2021, 2, 5), CurrentSeason = 2020 };
        public static readonly Sport PGASNG_SPORT = new Sport { Id = 6, Name = "PGA SINGLE", Hashtag = "pgasng", isGeneric = true, PreseasonStart = new DateTime(2020, 8, 6), SeasonStart = new DateTime(2020, 09, 08), SeasonEnd = new DateTime(2021, 2, 5), CurrentSeason = 2020 };
        public static readonly Sport NBAPRE_SPORT = new Sport { Id = 3, Name = "NBA PRESEASON", Hashtag = "nba-pre", isGeneric = true, PreseasonStart = new DateTime(2020, 8, 6), SeasonStart = new DateTime(2020, 09, 08), SeasonEnd = new DateTime(2021, 2, 5), CurrentSeason = 2020 };
        #endregion
        #endregion
    }
}
