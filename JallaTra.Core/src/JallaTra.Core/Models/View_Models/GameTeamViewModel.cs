/*
 * Derives one team's view of a game: whether it is home, its Vegas run figure, the opposing team,
 * the opposing pitcher and a short name for that pitcher. The constructor stores the game and team
 * and computes everything once, so later changes to the game are not reflected. All values are
 * exposed through read-only properties.
 */
using Newtonsoft.Json;
using JallaTra.Core.Models;

namespace JallaTra.Core.Models
{
    public class GameTeamViewModel : ViewModel, IGameTeamViewModel
    {
        protected IGame _Game;
        protected ITeam _Team;
        protected long _SportId;
        protected double? _RunTotal;
        protected ITeam _OpposingTeam;
        protected ILineupPlayer _OpposingPitcher;
        protected string _OpposingPitcherShortName;
        protected bool _IsHomeTeam;

        public IGame Game { get { return _Game; } }
        public ITeam Team { get { return _Team; } }
        public long SportId { get { return _SportId; } }
        public double? RunTotal { get { return _RunTotal; } }
        public ITeam OpposingTeam { get { return _OpposingTeam; } }
        public ILineupPlayer OpposingPitcher { get { return _OpposingPitcher; } }
        public string OpposingPitcherShortName { get { return _OpposingPitcherShortName; } }
        public bool IsHomeTeam { get { return _IsHomeTeam; } }

        public GameTeamViewModel(IGame game, ITeam team)
        {
            _Game = game;
            _Team = team;

            CommonInitialize();
        }

        private void CommonInitialize()
        {
            // With a missing game or team, every derived field keeps its default and
            // HasInitialized stays false.
            if (_Game == null || _Team == null)
            {
                return;
            }

            _SportId = Team.SportId;
            // This is a reference comparison on the interface, so the team must be the same
            // instance as Game.TeamHome; an equal copy counts as away.
            _IsHomeTeam = Team == Game.TeamHome;
            // This must follow the line above, because it reads IsHomeTeam; for example, home with
            // HomeVegas 4.5 gives 4.5.
            _RunTotal = (IsHomeTeam ? Game.HomeVegas : Game.AwayVegas);
            _OpposingTeam = (IsHomeTeam ? Game.TeamAway : Game.TeamHome);
            _OpposingPitcher = OpposingTeam?.Pitcher;

            // The short name stays null when there is no pitcher or the pitcher has no Player.
            if (OpposingPitcher?.Player != null)
            {
                _OpposingPitcherShortName = ShortName(OpposingPitcher.Player.FirstName, OpposingPitcher.Player.LastName);
            }

            HasInitialized = true;
        }

        private static string ShortName(string firstName, string lastName)
        {
            // "Jacob", "deGrom" gives "J. deGrom"; an empty first name gives just the last name.
            return string.IsNullOrEmpty(firstName) ? lastName : $"{firstName[0]}. {lastName}";
        }
    }
}
