/*
 * Groups one game's line data into four parts (moneyline, spread, total and per-team totals), each
 * with home and visiting values, through nested classes. The constructor sets only those four
 * parts. The three *Maximum values stay 0 unless they are assigned afterwards.
 */
namespace JallaTra.Core.Models
{
    public class GameVegas : IGameVegas
    {
        public IGameVegasMoneyline Moneyline { get; set; }
        public double MoneylineMaximum { get; set; }
        public IGameVegasSpread Spread { get; set; }
        public double SpreadMaximum { get; set; }
        public IGameVegasTotal Total { get; set; }
        public double TotalMaximum { get; set; }
        public IGameVegasTeamTotal TeamTotal { get; set; }

        /// <summary>
        /// If Json.NET builds this object, it calls this constructor and matches parameter names to
        /// JSON keys by name, ignoring case.
        /// </summary>
        public GameVegas(GameVegasMoneyline Moneyline, GameVegasSpread Spread, GameVegasTotal Total, GameVegasTeamTotal TeamTotal)
        {
            this.Moneyline = Moneyline;
            this.Spread = Spread;
            this.Total = Total;
            this.TeamTotal = TeamTotal;
        }

        public class GameVegasMoneyline : IGameVegasMoneyline
        {
            public double MoneylineHome { get; set; }
            public double MoneylineVisiting { get; set; }
        }
        
        public class GameVegasSpread : IGameVegasSpread
        {
            /// <summary>
            /// Adjust values sit beside the raw spread for each side and are stored without any
            /// checking.
            /// </summary>
            public double SpreadAdjustHome { get; set; }
            public double SpreadAdjustVisiting { get; set; }
            public double SpreadHome { get; set; }
            public double SpreadVisiting { get; set; }
        }
        
        public class GameVegasTotal : IGameVegasTotal
        {
            public double OverAdjust { get; set; }
            public double TotalPoints { get; set; }
            public double UnderAdjust { get; set; }
        }
        
        public class GameVegasTeamTotal : IGameVegasTeamTotal
        {
            /// <summary>
            /// Per-team total and delta for each side; the snake_case names are bound to keys of
            /// the same name.
            /// </summary>
            public double team_total_visiting { get; set; }
            public double delta_visiting { get; set; }
            public double team_total_home { get; set; }
            public double delta_home { get; set; }
        }
    }
}
