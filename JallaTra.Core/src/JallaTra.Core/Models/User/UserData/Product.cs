/*
 * A purchasable product record with its site and sport attached. Most ids, prices and timestamps
 * are kept as strings or loose objects.
 */
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class Product : ModelObject, IProduct
    {
        /// <summary>
        /// This lower-case id is a separate property from the inherited Id; the two hold separate
        /// values.
        /// </summary>
        public long? id { get; set; }
        public object parent_id { get; set; }
        public string site_id { get; set; }
        public string sport_id { get; set; }
        public object author_id { get; set; }
        public object vendor_user_id { get; set; }
        public string name { get; set; }
        public string metadata { get; set; }
        public string is_bundle { get; set; }
        /// <summary>
        /// The price is text, and full_price is an untyped object, so comparing them needs explicit
        /// conversion.
        /// </summary>
        public string price { get; set; }
        public object full_price { get; set; }
        public object max_purchases { get; set; }
        public object remaining_purchases { get; set; }
        public object created_at { get; set; }
        public string updated_at { get; set; }
        public object featured_at { get; set; }
        public LoginSite site { get; set; }
        public LoginSport sport { get; set; }
        public string slug { get; set; }
        public string slug_legacy { get; set; }
        public string description { get; set; }
        public string parsed_description { get; set; }
        /// <summary>
        /// The only boolean here; the other flag-like fields are strings.
        /// </summary>
        public bool is_expired { get; set; }
    }
}
