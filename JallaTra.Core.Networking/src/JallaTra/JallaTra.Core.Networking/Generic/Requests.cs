/*
 * HttpRequest pairs an API path with a query dictionary, and each subclass fixes the path and
 * fills the query. DailyLineupsRequest builds a sport query keyed by week or by date through
 * SportQuery. PlayerProjectionsRequest reuses that builder for its own path and then appends
 * stat_group.
 */
using System;
using System.Collections.Generic;
using JallaTra.Core.Networking.Interfaces;

namespace JallaTra.Core.Networking.Generic
{
    public class HttpRequest : IHttpRequest
    {
        public HttpRequest(string path, Dictionary<string, string> queryParameters = null)
        {
            this.Path = path;
            // A null argument becomes a fresh empty dictionary, so subclasses and callers can Add
            // to it without a null check.
            this.QueryParameters = queryParameters ?? new Dictionary<string, string>();
        }

        public string Path { get; }

        /// <summary>
        /// Unlike Path, the query can be replaced after construction.
        /// </summary>
        public Dictionary<string, string> QueryParameters { get; set; }
    }

    public class DailyLineupsRequest : HttpRequest
    {
        /// <summary>
        /// The week and date forms both pass through the private constructor and differ only in the
        /// query key and value text.
        /// </summary>
        public DailyLineupsRequest(long sportId, int week, long? siteId)
            : this(sportId, "week", week.ToString(), siteId)
        {
        }

        public DailyLineupsRequest(long sportId, DateTime date, long? siteId)
            : this(sportId, "date", date.ToString("yyyy-MM-dd"), siteId)
        {
        }

        private DailyLineupsRequest(long sportId, string when, string value, long? siteId)
            : base("games/daily-lineups", SportQuery(sportId, when, value, siteId))
        {
        }

        internal static Dictionary<string, string> SportQuery(long sportId, string when, string value, long? siteId)
        {
            // Sport 2, week 5 and no site give {"week": "5", "sport_id": "2"}; site 1 adds
            // "site_id": "1". Add throws on a repeated key, so when must not be "sport_id" or
            // "site_id".
            var query = new Dictionary<string, string> { { when, value }, { "sport_id", sportId.ToString() } };
            if (siteId != null)
            {
                query.Add("site_id", siteId.ToString());
            }
            return query;
        }
    }

    public class PlayerProjectionsRequest : HttpRequest
    {
        public PlayerProjectionsRequest(long sportId, int week, string stat_group, long? siteId)
            : base("projections", DailyLineupsRequest.SportQuery(sportId, "week", week.ToString(), siteId))
        {
            // A null stat_group is left out of the query.
            if (stat_group != null)
            {
                QueryParameters.Add("stat_group", stat_group);
            }
        }

        /// <summary>
        /// Same query as the week form but keyed by date; stat_group comes before the date in this
        /// form's parameters.
        /// </summary>
        public PlayerProjectionsRequest(long sportId, string stat_group, DateTime date, long? siteId)
            : base("projections", DailyLineupsRequest.SportQuery(sportId, "date", date.ToString("yyyy-MM-dd"), siteId))
        {
            if (stat_group != null)
            {
                QueryParameters.Add("stat_group", stat_group);
            }
        }
    }

    public class LineupNoteRequest : HttpRequest
    {
        /// <summary>
        /// A fixed JSON path with an empty query.
        /// </summary>
        public LineupNoteRequest()
            : base("notes/lineup-note.json")
        {
        }
    }
}
