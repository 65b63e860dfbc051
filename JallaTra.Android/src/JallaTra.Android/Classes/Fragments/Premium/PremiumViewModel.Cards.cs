/*
 * Holds the LiveData the premium dashboard observes and builds CVR rankings from LHQManager:
 * positions gets the position keys, topExpertRankings one ranking per key in the same order, read
 * back by index.
 */
using System.Collections.Generic;
using System.Linq;
using AndroidX.Lifecycle;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Fragments.Premium
{
    // What the premium dashboard cards observe.
    public partial class PremiumViewModel
    {
        public MutableLiveData alerts = new MutableLiveData();
        public MutableLiveData articles = new MutableLiveData();
        public MutableLiveData filters = new MutableLiveData();
        public MutableLiveData positions = new MutableLiveData();
        public MutableLiveData topExpertRankings = new MutableLiveData();
        public MutableLiveData topProjectedOwnership = new MutableLiveData();
        public MutableLiveData topProjectedPoints = new MutableLiveData();
        public MutableLiveData topSmash = new MutableLiveData();
        public MutableLiveData weatherReport = new MutableLiveData();

        // The CVR rankings of each position, from the CVR filters LHQManager.parseCVR made ("CVR - <POSITION>").
        public void SetupRankings()
        {
            var lhq = LHQManager.Manager;
            var keys = lhq.my_cvr_obj?.my_players?.Keys.ToList() ?? new List<string>();
            // Maps each position key to its expert filter's index, whose filterLists entry is the
            // ranking; e.g. key "qb" finds "CVR - QB" at index 3 and takes filterLists[3]. A
            // missing filter or out-of-range index gives an empty list, keeping the two lists
            // aligned.
            var rankings = keys.Select(key => lhq.expertFilters?.experts?.FindIndex(e => e.tagName == "CVR - " + key.ToUpper()) ?? -1)
                .Select(i => i >= 0 && i < lhq.filterLists.Count ? lhq.filterLists[i] : new List<IProjection>()).ToList();
            positions.SetValue(new global::Android.Runtime.JavaList<string>(keys));
            topExpertRankings.SetValue(new PremiumObjectWrappers.ConsensusValueRanking { rankings = rankings });
        }

        public List<IProjection> GetExpertRankingsForPosition(int position)
        {
            var rankings = (topExpertRankings.Value as PremiumObjectWrappers.ConsensusValueRanking)?.rankings;
            // Out of range, or before SetupRankings has run, this returns an empty list.
            return rankings != null && position >= 0 && position < rankings.Count ? rankings[position] : new List<IProjection>();
        }
    }
}
