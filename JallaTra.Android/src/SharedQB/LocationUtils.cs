/*
 * Turns a full US state or District of Columbia name into its two-letter code, ignoring case.
 */
using System.Linq;

namespace SharedQB
{
    public static class LocationUtils
    {
        /// <summary>
        /// Each entry is a two-letter code, one space, then the full name, so Substring(3) gives
        /// the name and Substring(0, 2) the code.
        /// </summary>
        private static readonly string[] States = ("AL Alabama,AK Alaska,AZ Arizona,AR Arkansas,CA California,CO Colorado,CT Connecticut,DE Delaware," +
            "DC District of Columbia,FL Florida,GA Georgia,HI Hawaii,ID Idaho,IL Illinois,IN Indiana,IA Iowa,KS Kansas,KY Kentucky," +
            "LA Louisiana,ME Maine,MD Maryland,MA Massachusetts,MI Michigan,MN Minnesota,MS Mississippi,MO Missouri,MT Montana," +
            "NE Nebraska,NV Nevada,NH New Hampshire,NJ New Jersey,NM New Mexico,NY New York,NC North Carolina,ND North Dakota," +
            "OH Ohio,OK Oklahoma,OR Oregon,PA Pennsylvania,RI Rhode Island,SC South Carolina,SD South Dakota,TN Tennessee,TX Texas," +
            "UT Utah,VT Vermont,VA Virginia,WA Washington,WV West Virginia,WI Wisconsin,WY Wyoming").Split(',');

        public static string GetStateAbreviation(string state)
        {
            var match = States.FirstOrDefault(s => s.Substring(3).Equals(state, System.StringComparison.OrdinalIgnoreCase));
            // "new york" gives "NY". A name with no match, null included, comes back unchanged, so
            // "Ontario" stays "Ontario".
            return match == null ? state : match.Substring(0, 2);
        }
    }
}
