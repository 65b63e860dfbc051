/*
 * Plain data classes for free premium offers grouped by state. The root lists per-state entries,
 * each state lists offers with a title and description, and each offer lists sites with an image
 * link, an offer link and a bgGradient string.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class FreePremiumRootObject
    {
        public List<FreePremiumStateObject> stateOffers { get; set; }
    }

    public class FreePremiumStateObject
    {
        public string state { get; set; }
        public List<FreePremiumOffer> offers { get; set; }
    }

    public class FreePremiumOffer
    {
        public string offerTitle { get; set; }
        public string offerDescription { get; set; }
        public List<FreePremiumSite> sites { get; set; }
    }

    public class FreePremiumSite
    {
        public string imageLink { get; set; }
        public string offerLink { get; set; }
        public string bgGradient { get; set; }
    }
}
