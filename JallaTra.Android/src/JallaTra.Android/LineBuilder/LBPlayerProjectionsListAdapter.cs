/*
 * Adapts a list of ILegacyProjection models into LBPlayerProjectionsCellHolder cells and reorders
 * them on request. sortBy replaces ModelObjects with a newly sorted list, collapses every section
 * by resetting SectionExpanded and the fragment's isExpanded flag, and rebuilds currentOrder so
 * the chosen column name comes first. Salary, floor and ceiling sorts read per-site values keyed
 * by DataManager.Manager.PreferredSite.Id. ConfigureCell links each cell back to this adapter and
 * its row position before the base class configures it.
 */
using Android.App;
using Android.Content;
using Android.Views;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace JallaTra.Android
{
    public class LBPlayerProjectionsListAdapter : BaseModelListAdapter<ILegacyProjection, LBPlayerProjectionsCellHolder>
    {
        public float highestPtPerSalary { get; set; }
        public double highestFloor { get; set; }
        public double highestCeiling { get; set; }
        public float highestDeviation { get; set; }
        public float highestProjPoints { get; set; }

        public double floorRange { get; set; }
        public double ceilingRange { get; set; }
        public float deviationRange { get; set; }
        public float projPointsRange { get; set; }
        public float ptsPerSalaryRange { get; set; }
        /// <summary>
        /// Index into each projection's last_two_seasons list, read only by the Stat sort.
        /// </summary>
        public int sortingStat;

        public string currentSort = "Salary";

        private static string floorString = "Floor";
        private static string ceilingString = "Ceiling";
        public static string ptsPerSalaryString = "Pt/$/K";
        private static string projPtsString = "Proj. Pts";
        private static string deviationString = "Deviation";
        private static string statString = "Stat";
        private static string salaryString = "Salary";

        /// <summary>
        /// Column names in display order; sortBy replaces it with a reordered copy of defaultOrder.
        /// </summary>
        public List<string> currentOrder = new List<string> {salaryString, projPtsString, ptsPerSalaryString, floorString, ceilingString, deviationString};
        /// <summary>
        /// Static and shared across adapters; sortBy copies it with ToList before reordering, so
        /// these sorts leave it unchanged.
        /// </summary>
        public static List<string> defaultOrder = new List<string>{salaryString, projPtsString, ptsPerSalaryString, floorString, ceilingString, deviationString};

        public bool[] SectionExpanded = new bool[] { };
        public bool[] isLocked = new bool[] { };
        public bool[] isExcluded = new bool[] { };

        public LBPlayerProjectionsListFragment listActivity;

        public LBPlayerProjectionsCellHolder[] cellArray = new LBPlayerProjectionsCellHolder[] {  };

        public Activity activity { get; set; }

        public LBPlayerProjectionsListAdapter(Context context, int resource) : base(context, resource)
        {

        }

        public void PopulateFromProjections()
        {
        
        }

        public void sortBy(string sortString) {
            currentSort = sortString;
            List<ILegacyProjection> playerProjections = ModelObjects.ToList();
            // One false flag per model, so every section starts collapsed after a re-sort.
            SectionExpanded = Enumerable.Repeat(false, ModelObjects.Count).ToArray();
            if (listActivity != null)
            {
                listActivity.isExpanded = false;
            }

            // Each branch copies defaultOrder and moves the sorted column to index 0, e.g. Floor
            // gives Floor, Salary, Proj. Pts, Pt/$/K, Ceiling, Deviation; models then sort highest
            // value first.
            if (sortString.Equals(floorString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(floorString);
                currentOrder.Insert(0, floorString);
                ModelObjects = playerProjections.OrderByDescending(o => o.getFloor(DataManager.Manager.PreferredSite.Id)).ToList();
            }
            else if (sortString.Equals(ceilingString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(ceilingString);
                currentOrder.Insert(0, ceilingString);
                ModelObjects = playerProjections.OrderByDescending(o => o.getCeiling(DataManager.Manager.PreferredSite.Id)).ToList();
            }
            else if (sortString.Equals(projPtsString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(projPtsString);
                currentOrder.Insert(0, projPtsString);
                ModelObjects = playerProjections.OrderByDescending(o => o.projection).ToList();
            }
            else if (sortString.Equals(deviationString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(deviationString);
                currentOrder.Insert(0, deviationString);
                ModelObjects = playerProjections.OrderByDescending(o => o.deviationFloat).ToList();
            }
            else if (sortString.Equals(statString))
            {
                // Stat is not in defaultOrder, so Remove finds nothing and Insert prepends it,
                // leaving seven entries instead of six.
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(statString);
                currentOrder.Insert(0, statString);
                // When sortingStat is the last index of the first projection's stats, values sort
                // ascending and any value containing N/A is mapped to 9999 so it lands at the end.
                if (playerProjections.Count > 0 && sortingStat == playerProjections[0].last_two_seasons.Count-1) {
                    ModelObjects = playerProjections.OrderBy(o => !o.last_two_seasons[sortingStat].value.Contains("N/A") ? float.Parse(o.last_two_seasons[sortingStat].value) : 9999).ToList();
                }
                else
                {
                    // Other stats sort descending; values that fail invariant-culture parsing
                    // become float.MinValue and fall last, e.g. 12.5, 8, N/A.
                    ModelObjects = playerProjections.OrderByDescending(o => float.TryParse(o.last_two_seasons[sortingStat].value, NumberStyles.Float, CultureInfo.InvariantCulture, out float statValue) ? statValue : float.MinValue).ToList();
                }

            }
            else if (sortString.Equals(salaryString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(salaryString);
                currentOrder.Insert(0, salaryString);
                ModelObjects = playerProjections.OrderByDescending(o => o.schedule.GetSalaryFloat(DataManager.Manager.PreferredSite.Id)).ToList();
            }
            else
            {
                // Any other string, including Pt/$/K, falls through to the points-per-salary sort.
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(ptsPerSalaryString);
                currentOrder.Insert(0, ptsPerSalaryString);
                ModelObjects = playerProjections.OrderByDescending(o => o.ptsPerSalary).ToList();
            }

        }

        public override void ConfigureCell(LBPlayerProjectionsCellHolder cell, ILegacyProjection model, int position)
        {
            // The cell gets a back-reference to this adapter and its row index before the base
            // class configures it with the model.
            cell.listAdapter = this;
            cell.listPosition = position;
            base.ConfigureCell(cell, model, position);
        }
    }
}
