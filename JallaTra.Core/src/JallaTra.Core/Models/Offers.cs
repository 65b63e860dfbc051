/*
 * Offer lists: OfferRoot groups SiteOffers, each naming a site and sport with its offers, and
 * PushOffersObject carries a list of offers under message together with a type string.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class Offer : ModelObject
    {
        public string name { get; set; }
        public string description { get; set; }
        public string icon { get; set; }
        public string incentives { get; set; }
        public string route { get; set; }
        /// <summary>
        /// post_id is optional and can be null.
        /// </summary>
        public long? post_id { get; set; }
    }

    public class SiteOffers
    {
        public string site { get; set; }
        public string sport { get; set; }
        public List<Offer> offers { get; set; }
    }

    public class OfferRoot
    {
        public List<SiteOffers> offers { get; set; }
    }

    public class PushOffersObject
    {
        public string type { get; set; }
        public List<Offer> message { get; set; }
    }
}
