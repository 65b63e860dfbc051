/*
 * Converts between the position items shown in the UI and the position values used by the filter.
 * The four outfield codes collapse into one "OF" item, and that item expands back into all four.
 * Every other position maps to itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JallaTra.Core.Data
{
    public static class LineupPlayerPositionFilterTransformer
    {
        // What item names look like when displayed in the UI.
        public static List<string> PositionItemTitles = new List<string>
        {
            "C", "1B", "2B", "3B", "SS", "OF"
        };

        // What individual positions look like after they've been collected
        public static List<string> OutfieldPositions = new List<string>
        {
            "OF", "LF", "CF", "RF"
        };

        public static int GetItemIndexForPosition(string position)
        {
            // A position with no item, such as "DH", gives -1.
            return PositionItemTitles.IndexOf(GetItemTitleForPosition(position));
        }

        public static string GetItemTitleForPosition(string position)
        {
            return OutfieldPositions.Contains(position) ? "OF" : position;
        }

        public static List<string> GetPositionValuesForItemTitle(string itemTitle)
        {
            // For "OF" this returns the shared static list itself, so changing the result changes
            // OutfieldPositions.
            return itemTitle == "OF" ? OutfieldPositions : new List<string> { itemTitle };
        }

        public static string GetItemTitle(int index)
        {
            // An index outside 0 to 5 throws ArgumentOutOfRangeException.
            return PositionItemTitles[index];
        }

        public static List<string> GetPositionValues(int index)
        {
            return GetPositionValuesForItemTitle(GetItemTitle(index));
        }
    }
}
