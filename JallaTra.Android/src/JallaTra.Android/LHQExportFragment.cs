/*
 * Shows a list of lineups as text for export. NewInstance takes two JSON strings: the lineups as
 * lists of projections, and the position names laid out in the same shape. The view parses both
 * and writes one comma-separated row per lineup, each entry the slot's position, the player's name
 * and the player's id on the current site and slate.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using JallaTra.Core.Models;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android
{
    // The DraftKings export: each lineup as its slots with the site's player ids.
    public class LHQExportFragment : Fragment
    {
        /// <summary>
        /// Parallel to positionListJson: positions[i][j] names the slot of player j in lineup i.
        /// </summary>
        string lineupListJson;
        string positionListJson;

        public static LHQExportFragment NewInstance(string lineupListJson, string positionListJson)
        {
            // Returns null rather than a fragment when either string is missing, so callers must
            // check the result.
            if (lineupListJson == null || positionListJson == null)
            {
                return null;
            }
            return new LHQExportFragment { lineupListJson = lineupListJson, positionListJson = positionListJson };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var lhq = LHQManager.Manager;
            // Parsed again each time the view is created, from the strings kept in the fields.
            var lineups = JsonConvert.DeserializeObject<List<List<Projection>>>(lineupListJson);
            var positions = JsonConvert.DeserializeObject<List<List<string>>>(positionListJson);
            // A lineup of two players gives "QB NameA (idA),RB NameB (idB)"; the lineups are
            // joined by newlines below.
            var lines = lineups.Select((lineup, i) => string.Join(",", lineup.Select((proj, j) => positions[i][j] + " " + SharedQB.ProjectionUtils.GetNameFromProjection(proj)
                + " (" + proj.schedule.GetPlayerIdForSiteAndSlate(lhq.currentSite, lhq.currentSlate.importId) + ")")));
            return new TextView(Activity) { Text = "Export to DraftKings:\n" + string.Join("\n", lines) };
        }
    }
}
