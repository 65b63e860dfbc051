/*
 * Holds batting figures as nullable counts and preformatted strings, and loadStats turns them into
 * a list of named Stat entries in last_two_seasons. String figures are copied as given and skipped
 * when null. Present counts drive the derived K% and BB% rates, plus default entries for missing
 * HR and RBI. The list is only appended to, so each call to loadStats adds a full new set and
 * calling it twice duplicates every entry.
 */
using System;
using System.Collections.Generic;

namespace JallaTra.Core.Models {

    public class ProjectionStats : ModelObject, IProjectionStats, IModelObject, IEquatable<IModelObject> {
		#region Constructors
		/// <summary>
		/// Starts last_two_seasons empty so loadStats can append to it without a null check.
		/// </summary>
		public ProjectionStats() {
            last_two_seasons = new List<IStat>();
        }
		#endregion

        #region Properties

        public Dictionary<string, double> fpts { get; set; }
        public IList<IStat> last_two_seasons { get; set; }
        
        public string woba { get; set; }
        public string iso { get; set; }
        public long? hr { get; set; }
        public long? ab { get; set; }
        public string kbb { get; set; }
        public string obp { get; set; }
        public string ops { get; set; }
        public long? rbi { get; set; }
        public string babip { get; set; }
        public string slg { get; set; }
        public long? so { get; set; }
        public long? bb { get; set; }

        public string k_percent { get; set; }
        public string bb_percent { get; set; }

		#endregion

        #region Methods

        /// <summary>
        /// Appends in a fixed order: At Bats, wOBA, ISO, OBP, OPS, K%, BB%, BABIP, SLG, HR, RBI.
        /// Each entry appears when its source value is present, and K%, BB%, HR and RBI also appear
        /// whenever ab is present.
        /// </summary>
        public void loadStats() {
            if (ab.HasValue) {
                var stat = new Stat();
                stat.name = "At Bats";
                stat.value = ab.ToString();
                last_two_seasons.Add(stat);
            }
            if (woba != null) {
                var stat = new Stat();
                stat.name = "wOBA";
                stat.value = woba;
                last_two_seasons.Add(stat);
            }
            if (iso != null) {
                var stat = new Stat();
                stat.name = "ISO";
                stat.value = iso;
                last_two_seasons.Add(stat);
            }
            if (obp != null) {
                var stat = new Stat();
                stat.name = "OBP";
                stat.value = obp;
                last_two_seasons.Add(stat);
            }
            if (ops != null) {
                var stat = new Stat();
                stat.name = "OPS";
                stat.value = ops;
                last_two_seasons.Add(stat);
            }

            // K% is so divided by ab in float, to three places: so 30 and ab 120 give "0.250".
            // Without so but with ab it reads "0.000", and without ab it is left out. Float
            // division means an ab of 0 gives a non-finite value, not an exception.
            if (so.HasValue && ab.HasValue) {
                var stat = new Stat();
                stat.name = "K%";
                stat.value = ((float)so.Value / (float)ab.Value).ToString("0.000");
                last_two_seasons.Add(stat);
            } else if (ab.HasValue) {
                var stat = new Stat();
                stat.name = "K%";
                stat.value = "0.000";
                last_two_seasons.Add(stat);
            }
            // BB% follows the same rule with bb, e.g. bb 12 and ab 120 give "0.100".
            if (bb.HasValue && ab.HasValue) {
                var stat = new Stat();
                stat.name = "BB%";
                stat.value = ((float)bb.Value / (float)ab.Value).ToString("0.000");
                last_two_seasons.Add(stat);
            } else if (ab.HasValue) {
                var stat = new Stat();
                stat.name = "BB%";
                stat.value = "0.000";
                last_two_seasons.Add(stat);
            }
            if (babip != null) {
                var stat = new Stat();
                stat.name = "BABIP";
                stat.value = babip;
                last_two_seasons.Add(stat);
            }
            if (slg != null) {
                var stat = new Stat();
                stat.name = "SLG";
                stat.value = slg;
                last_two_seasons.Add(stat);
            }

            // HR and RBI fall back to "0" when their count is missing but ab is present, so any
            // entry with ab shows both.
            if (hr.HasValue) {
                var stat = new Stat();
                stat.name = "HR";
                stat.value = hr.ToString();
                last_two_seasons.Add(stat);
            } else if (ab.HasValue) {
                var stat = new Stat();
                stat.name = "HR";
                stat.value = "0";
                last_two_seasons.Add(stat);
            }
            if (rbi.HasValue) {
                var stat = new Stat();
                stat.name = "RBI";
                stat.value = rbi.ToString();
                last_two_seasons.Add(stat);
            } else if (ab.HasValue) {
                var stat = new Stat();
                stat.name = "RBI";
                stat.value = "0";
                last_two_seasons.Add(stat);
            }    
        }
		#endregion
    }
}
