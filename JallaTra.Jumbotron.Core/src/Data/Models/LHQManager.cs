/*
 * Mutable state contract for lineup building: the full and optimal projection lists, locked and
 * excluded players, filter lists and expanded flags, expert filters, salary total, remaining and
 * average remaining, slot layouts, and the current site and slate.
 */
using System.Collections.Generic;
using JallaTra.Core.Models;


namespace JallaTra.Core.Data
{
    public interface ILHQManager
    {
        List<IProjection> allProjections {get;set;}
        List<IProjection> optimalList { get; set; }
        long currentSite { get; set; }
        ExpertTags expertFilters { get; set; }
        List<bool> expanded { get; set; }
        List<List<IProjection>> filterLists { get; set; }
        List<IProjection> lockedPlayers { get; set; }
        List<IProjection> excludedPlayers { get; set; }
        float salaryTotal {get;set;}
        float salaryRemaining {get;set;}
        float avgRemaining {get;set;}
        IList<LBSlots> slots{get;set;}
        List<LHQSlots> current_slots { get; set; }
        Slate currentSlate { get; set; }
    }
}
