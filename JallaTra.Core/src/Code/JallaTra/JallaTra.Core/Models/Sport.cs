/*
 * Holds a sport's name, hashtag, season dates, current season and bet count, plus alias properties
 * that map older initialiser names onto Id and Name.
 */
using System;

namespace JallaTra.Core.Models {
    public class Sport : ModelObject, ISport, IModelObject, IEquatable<IModelObject> {

        #region Properties

        public string Name { get; set; }
        public string Hashtag { get; set; }
        public DateTime PreseasonStart { get; set; }
        public DateTime SeasonStart { get; set; }
        public DateTime OverrideDate { get; set; }
        public DateTime SeasonEnd { get; set; }
        public long CurrentSeason { get; set; }
        public long Bets { get; set; }
        public bool isGeneric { get; set; }
        #endregion

        // the older initialiser names
        public long sportId { get => Id; set => Id = value; }
        /// <summary>
        /// Shares its value with Name, while sportShortName and sportLongName below are separate
        /// fields.
        /// </summary>
        public string sportFeedName { get => Name; set => Name = value; }
        public string sportShortName { get; set; }
        public string sportLongName { get; set; }

        public enum SportTypes { NFL = 1, MLB = 2, NBA = 3, NHL = 4, NASCAR = 5, PGA = 6, CFB = 7, CBB = 8, Soccer = 9, MMA = 10 }
    }
}
