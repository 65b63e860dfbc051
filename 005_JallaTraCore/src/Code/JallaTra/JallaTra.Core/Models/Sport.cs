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
    }
}
