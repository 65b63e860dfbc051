/*
 * Holders for two responses: EBTokenObject wraps a code and a user with groups, and EBBetData
 * wraps games whose cards, one per stat, hold markets of user picks. SAOOddsPair pairs top and
 * bottom odds with a keyed book for each.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class EBTokenObject
    {
        public EBTokenData data { get; set; }
    }

    public class EBTokenData
    {
        public string code { get; set; }
        public EBUser user { get; set; }
    }

    public class EBUser
    {
        public long id { get; set; }
        public List<Group> groups { get; set; }
    }

    public class EBBetData
    {
        public EBBetDataData data { get; set; }
    }

    public class EBBetDataData
    {
        public List<EBGame> games { get; set; }
    }

    public class EBGame
    {
        public List<EBCard> cards { get; set; }
    }

    public class EBCard
    {
        public string stat { get; set; }
        public List<EBMarket> markets { get; set; }
    }

    public class EBMarket
    {
        public List<EBUserPick> user_picks { get; set; }
    }

    /// <summary>
    /// A pick points back to an EBGame and an EBCard, types that themselves contain picks, so a
    /// graph built from these can nest deeply or loop back on itself.
    /// </summary>
    public class EBUserPick
    {
        public int weight { get; set; }
        public EBGame game { get; set; }
        public EBCard card { get; set; }
    }

    public class SAOOddsPair
    {
        public SAOOdds top { get; set; }
        public SAOOdds bottom { get; set; }
        /// <summary>
        /// KeyValuePair is a struct, so an unset book is never null; it has a null Key and a null
        /// Value instead.
        /// </summary>
        public KeyValuePair<string, SAOBookObject> topBook { get; set; }
        public KeyValuePair<string, SAOBookObject> bottomBook { get; set; }
    }

    public class EBAdviceObject { }
    public class EBLeaderboard { }
    public class EBSportDataObject { }
    public class EBUserRoot { }
    public class GameLogData { }
    public class PlayerNote { }
    public class ShowSharpsideAdsObject { }
}
