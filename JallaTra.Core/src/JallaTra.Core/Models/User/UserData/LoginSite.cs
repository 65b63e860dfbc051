/*
 * Site data returned at login. Positions holds per-sport position data typed loosely as object,
 * except cbb, which is a list of objects, and pga, which is a list of strings. SalaryCaps gives
 * one numeric cap per sport. LoginSite carries the site's identity, many flag-like fields stored
 * as strings, a description and both nested objects.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class Positions
    {
        /// <summary>
        /// These are object because their shapes are not fixed here, so callers must inspect the
        /// runtime type before use.
        /// </summary>
        public object nfl { get; set; }
        public object mlb { get; set; }
        public object nba { get; set; }
        public object nhl { get; set; }
        public object cfb { get; set; }
        public List<object> cbb { get; set; }
        public List<string> pga { get; set; }
    }

    public class SalaryCaps
    {
        /// <summary>
        /// Each sport's cap defaults to 0 when the key is absent.
        /// </summary>
        public long mlb { get; set; }
        public long nba { get; set; }
        public long nfl { get; set; }
        public long nhl { get; set; }
        public long cfb { get; set; }
        public long pga { get; set; }
    }

    public class LoginSite
    {
        public long id { get; set; }
        public string name { get; set; }
        public string url { get; set; }
        public string review_id { get; set; }
        public string keywords { get; set; }
        /// <summary>
        /// The flag-like values from here down are kept as raw strings; nothing here parses them
        /// into booleans or numbers.
        /// </summary>
        public string lineups { get; set; }
        public string order { get; set; }
        public string advertised { get; set; }
        public string purchasable { get; set; }
        public string active { get; set; }
        public string taggable { get; set; }
        public string linkable { get; set; }
        public string incentives { get; set; }
        public string featured { get; set; }
        public string promotional { get; set; }
        public string aliased { get; set; }
        public string alert { get; set; }
        public string description { get; set; }
        public string abbreviation { get; set; }
        public string deposit_match { get; set; }
        public string highlight_value { get; set; }
        public string slug { get; set; }
        public string slug_legacy { get; set; }
        /// <summary>
        /// Either nested object may be null if the payload omits it.
        /// </summary>
        public Positions positions { get; set; }
        public SalaryCaps salary_caps { get; set; }
        public string parsed_description { get; set; }
    }
}
