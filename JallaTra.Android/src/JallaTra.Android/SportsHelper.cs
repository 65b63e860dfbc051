using Android.Content;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public static class SportsHelper
    {
        // Baseball lineups have a batting order, batters' hands and the opposing pitcher.
        public static bool SportHasPitcher(Context context, int sportId)
        {
            return sportId == (int)Sport.SportTypes.MLB;
        }

        public static bool SportHasHandedness(Context context, int sportId)
        {
            return sportId == (int)Sport.SportTypes.MLB;
        }

        public static bool SportHasOrder(Context context, int sportId)
        {
            return sportId == (int)Sport.SportTypes.MLB;
        }

        // The rows after which a lineup list draws a divider: after the nine batters.
        public static int[] SportDividerPositions(Context context, int sportId)
        {
            // Index 8 is the ninth row when rows count from zero.
            return sportId == (int)Sport.SportTypes.MLB ? new[] { 8 } : new int[0];
        }

        // Games played outdoors show their weather.
        public static bool SportHasWeather(Context context, int sportId)
        {
            return sportId == (int)Sport.SportTypes.NFL || sportId == (int)Sport.SportTypes.MLB;
        }

        // The side menu's icon for a sport's lineups.
        public static int GetDrawableIdForSportId(long sportId)
        {
            // Ids 1, 2, 3, 4 and 6 get a sport icon; any other id, 5 included, gets the trophy.
            // These are plain numbers, not Sport.SportTypes values.
            switch (sportId)
            {
                case 1: return Resource.Drawable.icn_football;
                case 2: return Resource.Drawable.icn_baseball;
                case 3: return Resource.Drawable.icn_basketball;
                case 4: return Resource.Drawable.icn_hockey;
                case 6: return Resource.Drawable.icn_golf;
                default: return Resource.Drawable.icn_trophy;
            }
        }
    }
}
