using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    /// <summary>Data model for a JallaTra UpcomingShow Item</summary>
    public class UpcomingShowRoot: ModelObject, IUpcomingShowRoot
    {
        /// <summary>
        /// Dictionary enumeration order is not guaranteed, so sort shows before display.
        /// </summary>
        public Dictionary<string, UpcomingShow> root { get; set; }
    }
}
