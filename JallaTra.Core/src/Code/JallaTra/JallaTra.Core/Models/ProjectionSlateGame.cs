/*
 * Describes one game by id, sport id and date, with away and home teams typed as IProjectionTeam.
 */
namespace JallaTra.Core.Models {
    public class ProjectionSlateGame {
        public string id { get; set; }
        public string sport_id { get; set; }
        public string date { get; set; }
        public IProjectionTeam team_away { get; set; }
        public IProjectionTeam team_home { get; set; }
    }
}
