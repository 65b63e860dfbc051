/*
 * Plain property holders with no behavior, where SAOTrends and SAOOddsComparison nest the other
 * types as members.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class SAOTotal
    {
        public string edge { get; set; }
        public double value { get; set; }
        public long over { get; set; }
        public long under { get; set; }
    }

    public class SAOTotalTrendData
    {
        public double over { get; set; }

        public double under { get; set; }
    }

    public class SAOTrends
    {
        public SAOTrendData moneyline { get; set; }
        public SAOTrendData spread { get; set; }
        /// <summary>
        /// Unlike moneyline and spread, total uses the over/under shape of SAOTotalTrendData.
        /// </summary>
        public SAOTotalTrendData total { get; set; }
    }

    public class SAOOddsComparison
    {
        /// <summary>
        /// No dictionary is initialized here, so either property is null until assigned.
        /// </summary>
        public Dictionary<string, SAOSet> current { get; set; }
        public Dictionary<string, SAOSet> live { get; set; }
    }
}
