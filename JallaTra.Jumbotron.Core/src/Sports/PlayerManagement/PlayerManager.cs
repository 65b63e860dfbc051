/*
 * Delegate types for callbacks that receive the data manager with an updated lineup note or a
 * selected sport.
 */
using JallaTra.Core.Networking;
using JallaTra.Core.Models;

using Newtonsoft.Json;


namespace JallaTra.Core.Data
{
    public delegate void LineupNoteUpdated(IDataManager dataManager, LineupNote lineupNote);
    public delegate void SportSelected(IDataManager dataManager, ISport sport);
}
