/*
 * Holds one team's side of a game: nullable id, hashtag, home flag, date, opponent and rg_id, with
 * no logic of its own.
 */
using System;

namespace JallaTra.Core.Models {
    public class ProjectionTeam: ModelObject, IProjectionTeam, IModelObject, IEquatable<IModelObject> {
        #region Properties
        
        public long? id { get; set; }
        public string hashtag { get; set; }
        public Boolean isHome { get; set; }
        public string date { get; set; }
        public string opponent { get; set; }
        public string rg_id { get; set; }
        #endregion
    }
}
