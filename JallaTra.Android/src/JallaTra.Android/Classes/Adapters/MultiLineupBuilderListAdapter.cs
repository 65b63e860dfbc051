/*
 * Holds a list of projections for the multi-lineup builder and reorders it by one chosen column.
 * ConfigureCell gives each cell a reference back to this adapter and its row position. sortBy
 * records the chosen column and collapses every row. It then moves that column's label to the
 * front of currentOrder and replaces ModelObjects with a sorted copy. The highest/range values and
 * the isLocked, isExcluded and cellArray arrays are public state that the adapter itself never
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Views;
using JallaTra.Core.Models;
using System.Linq;
using Android.App;

namespace JallaTra.Android
{
    public class MultiLineupBuilderListAdapter : BaseModelListAdapter<ILegacyProjection, MultiLineupBuilderCellHolder>
    {

        /// <summary>
        /// Index into each projection's last_two_seasons list, used only by the "Stat" sort; it
        /// must be in range for every item, or indexing throws.
        /// </summary>
        public int sortingStat = 0;

        public MultiLineupBuilderFragment listActivity;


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
        /// These labels double as sort keys; sortBy matches them with exact, case-sensitive Equals,
        /// so any other string falls through to the Pt/$/K sort.
        /// </summary>
        private static string floorString = "Floor";
        private static string ceilingString = "Ceiling";
        private static string ptsPerSalaryString = "Pt/$/K";
        private static string projPtsString = "Proj. Pts";
        private static string deviationString = "Deviation";
        private static string statString = "Stat";

        /// <summary>
        /// Starts as Pt/$/K, which is the same sort the final else branch applies.
        /// </summary>
        public String currentSort = ptsPerSalaryString;
        /// <summary>
        /// currentOrder is rebuilt from this template on every sort, so earlier reorderings never
        /// build up.
        /// </summary>
        public List<String> defaultOrder = new List<String>
        {
            ptsPerSalaryString,
            floorString,
            ceilingString,
            projPtsString,
            deviationString
        };

        public List<String> currentOrder = new List<String>
        {
            ptsPerSalaryString,
            floorString,
            ceilingString,
            projPtsString,
            deviationString
        };

        /// <summary>
        /// sortBy refills SectionExpanded with one false per model; the other two arrays start
        /// empty and are not resized or reordered here.
        /// </summary>
        public bool[] SectionExpanded = new bool[] { };
        public bool[] isLocked = new bool[] { };
        public bool[] isExcluded = new bool[] { };

        public MultiLineupBuilderCellHolder[] cellArray = new MultiLineupBuilderCellHolder[] { };

        public Activity activity { get; set; }

        public MultiLineupBuilderListAdapter(Context context, int resource) : base(context, resource)
        {

        }

        /// <summary>
        /// Back-reference and position are set before base.ConfigureCell so they are already in
        /// place while the base class configures the cell.
        /// </summary>
        public override void ConfigureCell(MultiLineupBuilderCellHolder cell, ILegacyProjection model, int position)
        {
            cell.listAdapter = this;
            cell.listPosition = position;
            base.ConfigureCell(cell, model, position);
        }

        public void PopulateFromProjections()
        {

        }

        public void sortBy(String sortString)
        {
            this.currentSort = sortString;
            // Sorting works on a snapshot copy, and ModelObjects is then replaced with a new list
            // rather than sorted in place.
            List<ILegacyProjection> tempModelObject = ModelObjects.ToList();
            // Every row is collapsed because the old expansion flags would point at the wrong
            // items after reordering.
            SectionExpanded = Enumerable.Repeat(false, ModelObjects.Count).ToArray();
            if(listActivity != null)
            {
                listActivity.isExpanded = false;
            }
            // Each branch copies defaultOrder and moves its key to index 0; for example, Ceiling
            // gives [Ceiling, Pt/$/K, Floor, Proj. Pts, Deviation].
            if (sortString.Equals(floorString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(floorString);
                currentOrder.Insert(0, floorString);
                // Floor is read for the preferred site's id, so the order depends on the site
                // selected at sort time.
                ModelObjects = tempModelObject.OrderByDescending(o => o.getFloor(DataManager.Manager.PreferredSite.Id)).ToList();
            }
            else if(sortString.Equals(ceilingString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(ceilingString);
                currentOrder.Insert(0, ceilingString);
                ModelObjects = tempModelObject.OrderByDescending(o => o.getCeiling(DataManager.Manager.PreferredSite.Id)).ToList();
            }
            else if (sortString.Equals(projPtsString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(projPtsString);
                currentOrder.Insert(0, projPtsString);
                ModelObjects = tempModelObject.OrderByDescending(o => o.projection).ToList();
            }
            else if (sortString.Equals(deviationString))
            {
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(deviationString);
                currentOrder.Insert(0, deviationString);
                ModelObjects = tempModelObject.OrderByDescending(o => o.deviationFloat).ToList();
            }
            else if (sortString.Equals(statString))
            {
                // Stat is not in defaultOrder, so removing Deviation and inserting Stat keeps five
                // entries: [Stat, Pt/$/K, Floor, Ceiling, Proj. Pts].
                currentOrder = defaultOrder.ToList();
                currentOrder.Remove(deviationString);
                currentOrder.Insert(0, statString);
                // When sortingStat is the last index of the first item's list, the sort is
                // ascending and "N/A" maps to 9999 so it sinks to the end. float.Parse uses the
                // current culture and throws on any other non-numeric value.
                if (tempModelObject.Count > 0 && sortingStat == tempModelObject[0].last_two_seasons.Count - 1)
                {
                    ModelObjects = tempModelObject.OrderBy(o => o.last_two_seasons[sortingStat].value.Contains("N/A") ? 9999f : float.Parse(o.last_two_seasons[sortingStat].value)).ToList();
                }
                else
                {
                    // Other stats sort descending with invariant-culture parsing; unparseable
                    // values become float.MinValue and land at the end.
                    ModelObjects = tempModelObject.OrderByDescending(o => float.TryParse(o.last_two_seasons[sortingStat].value, NumberStyles.Float, CultureInfo.InvariantCulture, out float statValue) ? statValue : float.MinValue).ToList();
                }
            }
            else
            {
                currentOrder = defaultOrder.ToList();
                ModelObjects = tempModelObject.OrderByDescending(o => o.ptsPerSalary).ToList();
            }
        }
    }
}
