/*
 * The link between a user and a purchased product, with start and end, status and the embedded
 * Product.
 */
namespace JallaTra.Core.Models
{
    public class UserProduct
    {
        public int? id { get; set; }
        public string user_id { get; set; }
        public string product_id { get; set; }
        public object charge_id { get; set; }
        /// <summary>
        /// Start and end stay as strings, and lapsed is untyped.
        /// </summary>
        public string start { get; set; }
        public string end { get; set; }
        public object lapsed { get; set; }
        public string status { get; set; }
        public Product product { get; set; }
        public object slug { get; set; }
        public object slug_legacy { get; set; }
    }
}
