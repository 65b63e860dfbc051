/*
 * The account payload from login, nested as data.results. UserObject wraps Data, which wraps the
 * UserData record. UserData holds profile fields, email preferences, tokens, group memberships,
 * owned products and a private-bin entry. Many fields are typed object because their shapes vary,
 * and counts, flags and timestamps are kept as strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class UserObject
    {
        public Data data { get; set; }
    }

    public class Data
    {
        /// <summary>
        /// The user record sits under the key "results".
        /// </summary>
        public UserData results { get; set; }
    }

    public class UserData
    {
        /// <summary>
        /// A 32-bit int here, unlike the long ids used by Group and LoginSite.
        /// </summary>
        public int id { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string email { get; set; }
        public object name { get; set; }
        public string metadata { get; set; }
        public string source_id { get; set; }
        public object birthdate { get; set; }
        public string auto_location_id { get; set; }
        public object user_location_id { get; set; }
        /// <summary>
        /// The count is text and must be parsed before any arithmetic.
        /// </summary>
        public string post_count { get; set; }
        public string created_at { get; set; }
        public object referrer { get; set; }
        public string last_login { get; set; }
        public string ip_address { get; set; }
        public object facebook_id { get; set; }
        public string has_picture { get; set; }
        public object undertitle { get; set; }
        public object biography { get; set; }
        public object scouting_report { get; set; }
        public object twitter_username { get; set; }
        public object notes { get; set; }
        public string has_headshot { get; set; }
        public object lastactivity { get; set; }
        public object access_chat { get; set; }
        /// <summary>
        /// The email preference flags are strings, not booleans.
        /// </summary>
        public string promotional_emails { get; set; }
        public string strategy_emails { get; set; }
        public string nba_lineup_emails { get; set; }
        public string mlb_lineup_emails { get; set; }
        public string payment_token { get; set; }
        public string remember_token { get; set; }
        public object rank_index { get; set; }
        public object last_email_synced_at { get; set; }
        /// <summary>
        /// Each entry is a Group with its Pivot, and each user product embeds its full Product.
        /// </summary>
        public List<Group> groups { get; set; }
        public List<UserProduct> user_products { get; set; }
        public object slug { get; set; }
        public object slug_legacy { get; set; }
        public object blog { get; set; }
        public PrivateBin private_bin { get; set; }
    }
}
