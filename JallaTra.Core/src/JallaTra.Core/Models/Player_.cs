/*
 * A player with names, hand, position and a list of per-site salary entries. The salary list is
 * copied as ISalary when the object is built. Site-based lookups take the first salary entry for a
 * site id. The position, salary text and pitcher check all go through that lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class Player<TSalary> : ModelObject, IPlayer
        where TSalary : ISalary
    {
        /// <summary>
        /// Shared by all instances; it is used for the "${0:K}" salary format below.
        /// </summary>
        private static readonly KiloFormatter _KiloFormatter = new KiloFormatter("0.0K");
        /// <summary>
        /// The position codes used for the substring check in GetIsPitcher.
        /// </summary>
        private static readonly IEnumerable<string> __PitcherPositions = new List<string> { "P", "SP" };

        public string FirstName { set; get; }
        public string LastName { set; get; }
        public string Hand { get; set; }
        public string Position { get; set; }
        public IList<ISalary> Salaries { get; set; }

        public Player(List<TSalary> salaries)
        {
            // Copies into a new list, so later changes to the caller's list do not show here.
            Salaries = salaries.Cast<ISalary>().ToList();
        }

        public ISalary GetSalary(long siteId)
        {
            // If the same site appears more than once, the first entry wins; null when there is no
            // match.
            return Salaries.FirstOrDefault(salary => salary.SiteId == siteId);
        }

        public string GetPositionString(long siteId)
        {
            // Falls back to the player's own Position when the site has no entry or the entry's
            // position is null.
            return GetSalary(siteId)?.Position ?? this.Position;
        }

        public string GetSalaryString(long siteId)
        {
            var salary = GetSalary(siteId)?.CurrentSalary;
            // Returns an empty string when the site has no entry or its salary is null.
            return salary != null ? String.Format(_KiloFormatter, "${0:K}", salary.Value) : "";
        }

        public bool GetIsPitcher(long siteId)
        {
            var position = GetPositionString(siteId);
            // Substring match, so "RP" or "SP/RP" count as pitchers and "C" does not.
            return __PitcherPositions.Any(position.Contains);
        }

        public string ProfileSlug
        {
            get
            {
                // The name is slugged first, then the Id is appended and the whole string is
                // slugged again.
                var nameString = ($"{FirstName}-{LastName}").ToSlug(false);
                return ($"{nameString}-{Id}").ToSlug(false);
            }
        }
    }
}
