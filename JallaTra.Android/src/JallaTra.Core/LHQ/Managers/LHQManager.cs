/*
 * A single Android-side manager, built on the core LHQManager for the preferred site and sport,
 * turns a downloaded entries CSV into entered lineups and writes lineups back out in the same CSV
 * layout. parseDKEntries keeps the raw CSV and its header row in fields of the base class, trims
 * each row with cleanResults, makes every data row an Entry with one slot per position column, and
 * groups rows whose player cells give the same key. getManageEntryCSV reuses that stored header
 * and those grouped entries, so it only writes entry rows after a parse has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
	public class LHQManager : JallaTra.Core.Data.LHQManager
	{
        public static bool isMultiBuilder { get; set; }

		/// <summary>
		/// Built once with the preferred site and sport current at type initialisation; it isn't
		/// rebuilt if those preferences change.
		/// </summary>
		public static readonly LHQManager Manager = new LHQManager(DataManager.Manager.PreferredSite.Id, DataManager.Manager.PreferredSport.Id);

        private LHQManager(long site_id, long sport_id) : base( site_id, sport_id)
		{}


        // csv sample 
        // Entry ID,Contest Name,Contest ID,Entry Fee,G,G,U,C,C,UTIL,G,UTIL,UTIL
        // 0,       1,         2,          3,        4,5,6,7,8,9,    10,11,  12,  13

		public void parseDKEntries(string csv)
		{
            try
            {
                // enteredLineups is replaced on every call, so a new parse discards earlier
                // results. Any exception, such as an unparseable fee, ends the loop and keeps only
                // the lineups added so far.
                this.isManage = true;
                this.manageEntriesCsv = csv;
                this.enteredLineups = new List<EnteredLineup>();
                var tempStrings = cleanResults();
                // Row 0 is the header; its cells give each slot's position name, so data rows
                // start at index 1.
                for (int i = 1; i < tempStrings.Count; i++)
                {
                    var entryRow = tempStrings[i];

                    // The fee has its "$" removed before parsing, so "$5" becomes 5.0;
                    // double.Parse uses the current culture.
                    var lineup = new Entry
                    {
                        id = entryRow[0], //id
                        contestName = entryRow[1], //name
                        contestID = entryRow[2], //contest id
                        entryFee = double.Parse(entryRow[3].Replace("$", "")), //$.. 
                    };
                    var thisEntrySlots = new List<EntrySlot>();

                    var entryKey = "";
                    // Cells from column 4 on are players; their ids are joined with ':' into the
                    // lineup key, so ids 11, 22 and 33 give "11:22:33".
                    for (int j = 4; j < entryRow.Count; j++)
                    {
                        var projection = getProjection(entryRow[j]);
                        var nameAndId = matchPlayer(entryRow[j]);
                        if (j > 4)
                        {
                            entryKey += ":";
                        }
                        entryKey += nameAndId;



                        // A slot counts as locked when its cell contains "(locked)" in any letter
                        // case.
                        var thisSlot = new EntrySlot
                        {
                            locked = entryRow[j].ToLower().Contains("(locked)"),
                            positionName = tempStrings[0][j]
                        };
                        // Only the first slot definition whose posName matches is used; with no
                        // match, positionOptions and posUsed stay unset.
                        var slotList = slots.Where(arg => arg.posName.Equals(thisSlot.positionName)).ToList();
                        if (slotList.Count > 0)
                        {
                            thisSlot.positionOptions = slotList[0].posOpts.ToList();
                            // With a projection, posUsed is the first of the player's site
                            // positions that the slot accepts; if none overlap it stays unset.
                            if (projection != null)
                            {
                                //only one pos opp should intersect at one time
                                var ints = projection.schedule.GetPositionArray(currentSite).Intersect(slotList[0].posOpts).ToList();
                                if (ints.Count > 0)
                                {
                                    thisSlot.posUsed = ints[0];
                                }
                            }
                            else
                            {
                                thisSlot.posUsed = null;
                            }



                        }


                        thisSlot.playerId = nameAndId;
                        thisEntrySlots.Add(thisSlot);

                    }


                    var thisEnteredLineup = new EnteredLineup
                    {
                        entries = new List<Entry>()
                    };

                    // Rows with the same key share one lineup: each adds its Entry, and the slots
                    // are overwritten by the latest row's slots.
                    var found = enteredLineups.Where(arg => arg.key.Equals(entryKey)).ToList();
                    if (found.Count > 0)
                    {
                        thisEnteredLineup = found[0];
                    }
                    thisEnteredLineup.key = entryKey;
                    thisEnteredLineup.isRebuildable = true;
                    thisEnteredLineup.entries.Add(lineup);
                    thisEnteredLineup.slots = thisEntrySlots;
                    // The found lineup is already in the list, so only a new one is added.
                    if (!enteredLineups.Contains(thisEnteredLineup))
                    {
                        enteredLineups.Add(thisEnteredLineup);
                    }

                }
            }
            catch (Exception ex)
            {
            }
		}

		private List<List<string>> cleanResults()
		{
			// Empty lines are dropped, the first line is kept as firstEntryRow, and the
			// Instructions column in the header sets where each row is cut.
			var cleanedList = new List<List<string>>();
            var allStrings = manageEntriesCsv.Split(new[]{Environment.NewLine}, System.StringSplitOptions.RemoveEmptyEntries).ToList();
			if (allStrings.Count > 0)
			{
				firstEntryRow = allStrings[0];
				// An exact "Instructions\r" cell is tried first; otherwise the first cell
				// containing "Instructions" is used, and First throws if there is none.
				var instructionsIndex = allStrings[0].Split(new[] { "," }, StringSplitOptions.None).ToList().IndexOf("Instructions\r");
                if (instructionsIndex == -1)
                {
                    var firstPossibleInstruction = allStrings[0].Split(new[] { "," }, StringSplitOptions.None).ToList().First(s => s.Contains("Instructions"));
                    instructionsIndex = allStrings[0].Split(new[] { "," }, StringSplitOptions.None).ToList().IndexOf(firstPossibleInstruction);
                }

                foreach (var item in allStrings.Select(str => str.Split(new[] { "," }, StringSplitOptions.None).ToList()))
                {
					if (item.Count > (instructionsIndex - 1))
					{
						// Each row keeps only its first instructionsIndex - 1 cells; with
						// Instructions at index 14, cells 0 to 12 remain.
						item.RemoveRange(instructionsIndex - 1, item.Count - (instructionsIndex - 1));
					}
					// Rows with an empty first cell are dropped; the header survives because its
					// first cell is "Entry ID".
					if (!item[0].Equals(""))
					{
						cleanedList.Add(item);
					}
				}
			}

			return cleanedList;
		}

		private IProjection ? getProjection(string player)
		{
            // The player id is the text between the first "(" and the next ")", so "John Doe
            // (12345)" gives "12345"; with no "(" the whole cell is searched and the -1 check
            // returns null.
            var first_par = player.IndexOf("(", StringComparison.OrdinalIgnoreCase);
            player = player.Substring(first_par+1);

            var first_cl = player.IndexOf(")", StringComparison.OrdinalIgnoreCase);
            if (first_par == -1 || first_cl == -1)
            {
                return null;
            }
            player = player.Remove(first_cl);
            // The first projection whose id for the current site and slate matches is returned.
            var list = optimalList.Where(arg => player.Equals(arg.schedule.GetPlayerIdForSiteAndSlate(currentSite, currentSlate.importId))).ToList();
            if (list.Count > 0)
            {
                return list[0];
            }
            return null;
		}

		public string getManageEntryCSV(List<List<IProjection>> thisLineupList)
		{
			// Starts from the stored header line as read, including the columns cleanResults cuts,
			// or from "" if no parse has stored one.
			string manageEntryCsv = firstEntryRow??"";
            var lineupStrings = new List<string>();
			for (int i = 0; i < thisLineupList.Count; i++)
			{
                var item = thisLineupList[i];
				string thisLineupString = "";
                for (int j = 0; j < item.Count; j++)
                {
                    var thisItem = item[j];
                    // Each player cell has the form "first last (id)", prefixed with a comma so it
                    // follows the entry's fixed columns.
                    var newCell = thisItem.player.first_name+" "+thisItem.player.last_name+" ("+thisItem.schedule.GetPlayerIdForSiteAndSlate(currentSite, currentSlate.importId)+")";

                    thisLineupString += "," + newCell;
				}
                lineupStrings.Add(thisLineupString);
			}
            // The i-th lineup list pairs with the i-th entered lineup, and anything past the
            // shorter list is left out.
            for (int i = 0; i < enteredLineups.Count && i < lineupStrings.Count; i++)
			{

                foreach(var entry in enteredLineups[i].entries){
                    // Each entry in the lineup gets its own row, the fee written back with a "$",
                    // so 5.0 becomes "$5".
                    string entryString = entry.id + "," + entry.contestName +","+ entry.contestID +",$"+ entry.entryFee.ToString();
                    manageEntryCsv += "\n" + entryString + lineupStrings[i];
                }
			}
			return manageEntryCsv;
		}
	}
}
