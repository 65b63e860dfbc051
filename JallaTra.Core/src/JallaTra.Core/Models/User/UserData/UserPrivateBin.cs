/*
 * A single post-like entry tied to the user: author, timestamps, reply counts, score, flags and
 * optional links to a parent and a product.
 */
namespace JallaTra.Core.Models
{
    public class PrivateBin
    {
        public int id { get; set; }
        public string author_id { get; set; }
        public string author_name { get; set; }
        /// <summary>
        /// All timestamps are raw strings, and any of them may be null.
        /// </summary>
        public string created_at { get; set; }
        public string updated_at { get; set; }
        public string published_at { get; set; }
        public string featured_at { get; set; }
        public string for_review_at { get; set; }
        /// <summary>
        /// parent_id and product_id are untyped objects, so they may be null or of mixed type.
        /// </summary>
        public object parent_id { get; set; }
        public string post_type_id { get; set; }
        public string locked { get; set; }
        public string last_reply_by { get; set; }
        public string last_reply_date { get; set; }
        /// <summary>
        /// Counts and scores are strings here, so numeric use needs parsing.
        /// </summary>
        public string reply_count { get; set; }
        public string reply_score { get; set; }
        public string metadata { get; set; }
        public string score { get; set; }
        public object product_id { get; set; }
        public string sticky { get; set; }
        public string is_deleted { get; set; }
        public object slug { get; set; }
        public object slug_legacy { get; set; }
    }
}
