/*
 * Adapter for a list of player projections that can be re-sorted by floor, ceiling, projected
 * points, deviation, one season stat or points per salary. sortBy reorders ModelObjects and
 * collapses every expanded row. It also rebuilds currentOrder, a copy of defaultOrder with the
 * chosen label moved to the front. ConfigureCell gives each cell holder a reference back to this
 * adapter and its row position before the base configuration runs.
 */
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;
using System.Linq;
using JallaTra.Core.Data;
using JallaTra.Android;
using Android.OS;


namespace JallaTra.Android
{
    public class PlayerProjectionsListAdapter : BaseModelListAdapter<ILegacyProjection, PlayerProjectionsCellHolder>
    {
        public int sortingStat;
		public PlayerProjectionsListFragment listActivity;
        public float highestPtPerSalary {
            get;set;
        }
        public double highestFloor {
            get;set;
        }
        public double highestCeiling {
            get;set;
        }
        public float highestDeviation {
            get;set;
        }
        public float highestProjPoints {
            get;set;
        }
        public double floorRange {
            get;set;
        }
        public double ceilingRange {
            get;set;
        }
        public float deviationRange {
            get;set;
        }
        public float projPointsRange {
            get;set;
        }
        public float ptsPerSalaryRange {
            get;set;
        }
        public Activity activity {
            get;set;
        }
        public string currentSort = "Proj. Pts";
        private static string floorString = "Floor";
        private static string ceilingString = "Ceiling";
        private static string ptsPerSalaryString = "Pt/$/K";
        private static string projPtsString = "Proj. Pts";
        private static string deviationString = "Deviation";
        private static string statString = "Stat";
        /// <summary>
        /// Label order used when no label is promoted; sortBy always starts from a fresh copy of
        /// this list, so earlier promotions don't accumulate.
        /// </summary>
        public List<string> defaultOrder = new List<string>(new string[]{ ptsPerSalaryString, floorString, ceilingString, projPtsString, deviationString});
        public List<string> currentOrder = new List<string>(new string[] { ptsPerSalaryString, floorString, ceilingString, projPtsString, deviationString });
        /// <summary>
        /// These per-row arrays start empty and are not sized by the constructor.
        /// </summary>
        public bool[] SectionExpanded = new bool[0];
        public bool[] isLocked = new bool[0];
        public bool[] isExcluded = new bool[0];
        public PlayerProjectionsCellHolder[] cellArray = new  PlayerProjectionsCellHolder[0];

        public PlayerProjectionsListAdapter(Context context, int resource) : base(context, resource)
        {

        }

        public void PopulateFromProjections()
        {
        }

        /// <summary>
        /// Labels are matched by exact, case-sensitive equality. Any other string, including the
        /// points-per-salary label, takes the final branch.
        /// </summary>
        public void sortBy (string sortString) {
            currentSort = sortString;
            List<ILegacyProjection> projectionList = this.ModelObjects.ToList();
            // Rows change position after sorting, so every expansion flag is reset to false and
            // the array is resized to the current row count.
            SectionExpanded = Enumerable.Repeat(false, this.ModelObjects.Count).ToArray();
            if (listActivity != null) {
                listActivity.isExpanded = false;
            }

            if (sortString.Equals(floorString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(floorString);
                currentOrder.Insert(0, floorString);
                // Floor and ceiling are looked up for the preferred site's Id, which is read on
                // each comparison key.
                this.ModelObjects = projectionList.OrderByDescending(o => o.getFloor(DataManager.Manager.PreferredSite.Id)).ToList();

            }
            else if (sortString.Equals(ceilingString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(ceilingString);
                currentOrder.Insert(0, ceilingString);
                this.ModelObjects = projectionList.OrderByDescending(o => o.getCeiling(DataManager.Manager.PreferredSite.Id)).ToList();

            }
            else if (sortString.Equals(projPtsString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(projPtsString);
                currentOrder.Insert(0, projPtsString);
                this.ModelObjects = projectionList.OrderByDescending(o => o.projection).ToList();

            }
            else if (sortString.Equals(deviationString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(deviationString);
                currentOrder.Insert(0, deviationString);
                this.ModelObjects = projectionList.OrderByDescending(o => o.deviationFloat).ToList();

            }
            else if (sortString.Equals(statString))
            {
                currentOrder = defaultOrder.ToList();
                // The deviation label is removed and the stat label is put at the front, so the
                // list keeps five entries.
                currentOrder.Remove(deviationString);
                currentOrder.Insert(0, statString);

                // The first projection's stat count decides whether sortingStat points at the last
                // entry. The count check prevents indexing into an empty list.
                if (projectionList.Count > 0 && sortingStat == projectionList[0].last_two_seasons.Count - 1)
                {
                    // Ascending, with "N/A" values mapped to 9999 so they sort to the end. For
                    // example, "3", "N/A" and "1" become 1, 3, N/A.
                    this.ModelObjects = projectionList.OrderBy(o => !o.last_two_seasons[sortingStat].value.Contains("N/A") ? float.Parse(o.last_two_seasons[sortingStat].value) : 9999f).ToList();
                }
                else
                {
                    // Descending. Values that fail invariant-culture parsing get float.MinValue
                    // and sink to the bottom. For example, "12.5", "N/A" and "8" become 12.5, 8,
                    // N/A.
                    this.ModelObjects = projectionList.OrderByDescending(o => float.TryParse(o.last_two_seasons[sortingStat].value, NumberStyles.Float, CultureInfo.InvariantCulture, out float statValue) ? statValue : float.MinValue).ToList();
                }

            }

            else
            {
                // Uses the default label order unchanged and sorts by points per salary, highest
                // first, while currentSort keeps the string that was passed in.
                currentOrder = defaultOrder.ToList();
                this.ModelObjects = projectionList.OrderByDescending(o => o.ptsPerSalary).ToList();
            }
        }

        public override void ConfigureCell (PlayerProjectionsCellHolder cell, ILegacyProjection model, int position)
        {
            // The cell gets a back-reference to this adapter and its row index before
            // base.ConfigureCell runs.
            cell.listAdapter = this;
            cell.listPosition = position;
            base.ConfigureCell(cell, model, position);
        }

    }
}
