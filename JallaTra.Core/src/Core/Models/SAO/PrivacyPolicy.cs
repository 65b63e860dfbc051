/*
 * Classes for a privacy policy page response. The root wraps one data object with id, slug,
 * category ids, dates, title and content, plus a meta block with title, author, publish numbers
 * and a noindex flag.
 */
using System;
using System.Collections.Generic;

namespace JallaTra.Core.Models {
    public class SAOPrivacyMeta {
        public string title { get; set; }
        public object description { get; set; }
        public string author { get; set; }
        public object image { get; set; }
        /// <summary>
        /// published and modified here are ints, whereas the data object's date and modified are
        /// DateTime.
        /// </summary>
        public int published { get; set; }
        public int modified { get; set; }
        public string structured { get; set; }
        public bool noindex { get; set; }
    }

    public class SAOPrivacyData {
        public int id { get; set; }
        public string slug { get; set; }
        public List<int> categories { get; set; }
        public DateTime date { get; set; }
        public DateTime modified { get; set; }
        public SAOPrivacyMeta meta { get; set; }
        public string title { get; set; }
        public string content { get; set; }
    }

    public class SAOPrivacyRoot {
        public SAOPrivacyData data { get; set; }
    }
}
