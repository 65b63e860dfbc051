/*
 * Shapes for alert feeds: AlertData wraps AlertResults, whose Result items each carry a title,
 * source, user and PlayerAlert players. AlertSearch, Hit, Players and PlayerObject form a
 * separate, flatter shape in which each hit names one primary player and any secondaries. IResult
 * exposes Result without its analysis and updated_at. Only PlayerAlert has logic: it finds the
 * projected stat for a site id and derives projection, points per salary and a salary label from
 * it.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class AlertData
    {
        public AlertResults data { get; set; }
    }

    public class AlertResults
    {
        public List<Result> results { get; set; }
    }

    public interface IResult
    {
        string priority_tag_id { get; set; }
        string created_at { get; set; }
        string title { get; set; }
        string source_name { get; set; }
        string source_url { get; set; }
        List<PlayerAlert> players { get; set; }
        bool isSearch { get; set; }
        string product_id { get; set; }
        string parsed_analysis { get; set; }
        AlertUser user { get; set; }
    }

    public class Result : IResult
    {
        public string priority_tag_id { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }
        public string title { get; set; }
        public string analysis { get; set; }
        public string source_name { get; set; }
        public string source_url { get; set; }
        public List<PlayerAlert> players { get; set; }
        public bool isSearch { get; set; }
        public string product_id { get; set; }
        public string parsed_analysis { get; set; }
        public AlertUser user { get; set; }
    }

    public class AlertUser
    {
        public long id { get; set; }
        public string username { get; set; }
        public string name { get; set; }
    }

    public class PlayerAlert
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string xml_id { get; set; }
        public string sport_id { get; set; }
        public TeamInfo team { get; set; }
        public long id { get; set; }
        public string slug { get; set; }
        public AlertPlayerPivot pivot { get; set; }
        public List<AlertProjectedStat> projected_stats { get; set; }

        /// <summary>
        /// Returns the first stat whose site_id matches, or null when none matches or
        /// projected_stats is null. Every method below goes through it, so a duplicate site entry
        /// after the first is never read.
        /// </summary>
        AlertProjectedStat GetStat(long site_id)
        {
            return projected_stats?.Find(s => s.site_id == site_id);
        }

        public float getProjection(long site_id)
        {
            // A missing stat gives 0 rather than null; fpts is narrowed from double to float.
            return (float)(GetStat(site_id)?.fpts ?? 0);
        }

        public float getPtsPerSalary(long site_id)
        {
            var salary = GetStat(site_id)?.salary ?? 0;
            // A missing stat, or a salary of zero or less, returns 0 before the division, so the
            // ratio never divides by zero.
            if (salary <= 0)
                return 0;
            // Site 50 divides by the raw salary and any other site by salary in thousands: fpts 30
            // with salary 6000 gives 30 / 6 = 5, while on site 50 a salary of 15 gives 2.
            return (float)(getProjection(site_id) / (site_id == 50 ? salary : salary / 1000f));
        }

        public string GetSalaryString(long site_id)
        {
            var salary = GetStat(site_id)?.salary;
            // Salary in thousands with at most one decimal: 7500 gives $7.5K and 7000 gives $7K,
            // while no matching stat gives an empty string.
            return salary != null ? "$" + (salary.Value / 1000).ToString("0.#") + "K" : "";
        }
    }

    public class AlertPlayerPivot
    {
        public string player_id { get; set; }
    }

    public class AlertProjectedStat
    {
        public long site_id { get; set; }
        public double fpts { get; set; }
        public double salary { get; set; }
    }

    public class TeamInfo
    {
        public string name { get; set; }
    }

    public class AlertSearch
    {
        public List<Hit> hits { get; set; }
    }

    public class Hit
    {
        public string priority { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }
        public string title { get; set; }
        public string analysis { get; set; }
        public string source_name { get; set; }
        public string source_url { get; set; }
        public string sport_name { get; set; }
        public Players players { get; set; }
    }

    public class Players
    {
        public PlayerObject primary { get; set; }
        public List<PlayerObject> secondaries { get; set; }
    }

    public class PlayerObject
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string player_xml_id { get; set; }
        public string team_name { get; set; }
    }

    public class AlertPost { }
    public class AlertPlayer { }
}
