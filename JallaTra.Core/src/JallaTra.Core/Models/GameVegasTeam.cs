/*
 * A flat record of one team's line for a game: opponent, time, spread, moneyline, over/under,
 * projected points and delta, with is_home marking the side.
 */
namespace JallaTra.Core.Models
{
    public class TeamVegas
    {
        public string team { get; set; }
        public string opponent { get; set; }
        public string time { get; set; }
        public double spread { get; set; }
        public double moneyline { get; set; }
        public double over_under { get; set; }
        public double proj_pts { get; set; }
        public double delta { get; set; }
        public bool is_home { get; set; }
    }
}
