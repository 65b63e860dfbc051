/*
 * Filters lineup players by a site's salary range and positions, and feeds its checks to the base
 * FilterCriteria, which passes an item only if every check passes. Setting a salary bound or
 * changing the position list raises Changed through DidChange. Changing SiteId calls Reset first,
 * because salaries and position strings are looked up per site. With no SiteId, no checks are
 * produced and every player passes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JallaTra.Core.Models;

namespace JallaTra.Core.Data
{
    public class LineupPlayersFilterCriteria : FilterCriteria<ILineupPlayer>, IFilterCriteria<ILineupPlayer>
    {
        private List<string> _Positions = new List<string>();
        private long? _SiteId;
        private float? _SalaryMinimum;
        private float? _SalaryMaximum;

        public long? SiteId
        {
            get { return _SiteId; }
            set
            {
                if (value == _SiteId) return;
                _SiteId = value;
                // Reset raises Changed, so a new site raises it exactly once.
                Reset();
            }
        }

        public float? SalaryMinimum
        {
            get { return _SalaryMinimum; }
            set
            {
                if (value == _SalaryMinimum) return;
                _SalaryMinimum = value;
                DidChange();
            }
        }

        public float? SalaryMaximum
        {
            get { return _SalaryMaximum; }
            set
            {
                if (value == _SalaryMaximum) return;
                _SalaryMaximum = value;
                DidChange();
            }
        }

        /// <summary>
        /// The list of positions that any player must have among their position array to get through the
        /// filter. Only set whatever positions should be filtered on. For instance, if you wanted players
        /// that were listed in the "OF" positions (which consist of "OF", "LF", "CF" and "RF"), you would
        /// need to add "OF", "LF", "CF" and "RF" to this list.
        /// </summary>
        public IReadOnlyCollection<string> Positions => new ReadOnlyCollection<string>(_Positions);

        public void AddPositions(ICollection<string> positions)
        {
            // Duplicates are kept; nothing here checks for positions already present.
            _Positions.AddRange(positions);
            DidChange();
        }

        public void RemovePositions(ICollection<string> positions)
        {
            // RemoveAll drops every copy of a matching position, including duplicates added
            // earlier.
            _Positions.RemoveAll(positions.Contains);
            DidChange();
        }

        public void Reset()
        {
            _Positions.Clear();
            _SalaryMinimum = null;
            _SalaryMaximum = null;
            DidChange();
        }

        public override bool HasAnySetValues => Positions != null && Positions.Count > 0 ||
                                       SalaryMinimum.HasValue ||
                                       SalaryMaximum.HasValue;

        protected override Func<ILineupPlayer, bool>[] Predicates
        {
            get
            {
                var predicates = new List<Func<ILineupPlayer, bool>>();
                // Salary and position data need a site, so set values are ignored until SiteId is
                // set.
                if (!SiteId.HasValue)
                    return predicates.ToArray();

                var siteId = SiteId.Value;

                if (SalaryMinimum.HasValue)
                    predicates.Add(lineupPlayer => lineupPlayer?.Player?.GetSalary(siteId)?.CurrentSalary >= SalaryMinimum);

                if (SalaryMaximum.HasValue)
                    predicates.Add(lineupPlayer => lineupPlayer?.Player?.GetSalary(siteId)?.CurrentSalary <= SalaryMaximum);

                if (Positions != null && Positions.Count > 0)
                    predicates.Add(lineupPlayer =>
                    {
                        var playerPositions = lineupPlayer?.Player?.GetPositionString(siteId);
                        // The player's string is split on whatever non-letter, non-digit
                        // characters it contains, so "1B/OF" gives "1B" and "OF". The player
                        // passes if any filter position equals one token exactly.
                        return playerPositions != null && Positions.Any(playerPositions.Split(playerPositions.Where(c => !char.IsLetterOrDigit(c)).ToArray(), StringSplitOptions.RemoveEmptyEntries).Contains);
                    });

                return predicates.ToArray();
            }
        }
    }
}
