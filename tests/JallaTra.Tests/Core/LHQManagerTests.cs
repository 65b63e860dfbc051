/*
 * Runs a small slate through the manager in each test. Slate builds a manager with two slots, a
 * 50000 cap, one game and four projections, and each test starts from a new one. The optimizer
 * request is checked: which players go into the pool, their salaries, their team hashtags, the cap
 * and the site name. The optimizer's JSON answer is turned back into filled slots, with the salary
 * left over. A slot check shows that a player with no salary for the manager's site fits no slot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JallaTra.Tests.Core
{
    // LHQManager: a slate's projections -> the optimizer request (formatOptimal) -> its answer as a lineup (parseLineup).
    public class LHQManagerTests
    {
        class TestLHQManager : LHQManager
        {
            /// <summary>
            /// The 20 here equals the site_id in every salary built by Proj, and the 3 equals the
            /// schedule's sport_id.
            /// </summary>
            public TestLHQManager() : base(20, 3) { }
        }

        static Projection Proj(string id, string last, string pos, string salary, double fpts, string teamId, ProjectionTeam home, ProjectionTeam away) =>
            new Projection
            {
                fpts = fpts, maxLiked = 100,
                player = new ProjectionPlayer { id = id, first_name = "P", last_name = last, team_id = teamId },
                schedule = new ProjectionSchedule
                {
                    id = "900", date = "2026-01-05T19:00:00Z", sport_id = "3", team_home = home, team_away = away,
                    salaries = new List<ProjectionSalary> { new ProjectionSalary { site_id = 20, position = pos, salary = salary } }
                }
            };

        static TestLHQManager Slate()
        {
            // Set before the manager is built, so the test data points to a folder under the temp
            // path.
            Environment.SetEnvironmentVariable("JALLATRA_DATA", Path.Combine(Path.GetTempPath(), "jallatra-tests"));
            var m = new TestLHQManager();
            m.currentSlate = new Slate { importId = "77", games = new List<SlateGame> { new SlateGame { scheduleId = "900", teamHomeId = "1", teamAwayId = "2" } } };
            // G takes PG or SG and F takes SF or PF. A PG can only go in G.
            m.setupSlots(new LBTypes { slots = new List<LBSlots> {
                new LBSlots { posName = "G", posOpts = new List<string> { "PG", "SG" } },
                new LBSlots { posName = "F", posOpts = new List<string> { "SF", "PF" } } } }, 50000);
            var home = new ProjectionTeam { id = 1, hashtag = "BOS" };
            var away = new ProjectionTeam { id = 2, hashtag = "NYK" };
            m.allProjections = new List<IProjection>
            {
                Proj("11", "Guard", "PG", "9000", 40, "1", home, away),
                Proj("12", "Wing", "SF", "8000", 35, "2", home, away),
                Proj("13", "Big", "PF", "7000", 30, "1", home, away),
                Proj("14", "Unpriced", "SG", "0", 20, "2", home, away),
            };
            return m;
        }

        [Fact]
        public void FormatOptimalSendsThePricedPlayersOfTheSlate()
        {
            var m = Slate();
            var json = JObject.Parse(m.formatOptimal(new Sport { Id = 3, Name = "NBA", Hashtag = "NBA" }, new Site { Id = 20, Name = "DraftKings" }, 25));
            // Only 11, 12 and 13 are sent, in list order. Player 14 is left out, since its salary
            // is 0.
            Assert.Equal(new[] { "11", "12", "13" }, json["pool"].Select(p => (string)p["id"]).ToArray());
            Assert.Equal(new[] { 9000.0, 8000.0, 7000.0 }, json["pool"].Select(p => (double)p["salary"]).ToArray());
            // Pool entry 1 is player 12, whose team_id "2" is the away team's id. Its hashtag is
            // therefore NYK.
            Assert.Equal("NYK", (string)json["pool"][1]["team_hash"]);
            Assert.Equal(50000.0, (double)json["salaryCap"]);
            Assert.Equal("draftkings", (string)json["site"]);
        }

        [Fact]
        public void ParseLineupFillsTheSlotsWithTheOptimizersPlayers()
        {
            var m = Slate();
            Assert.True(m.parseLineup("{\"lineups\":[{\"positions\":[{\"player\":\"11\",\"posName\":\"G\"},{\"player\":\"13\",\"posName\":\"F\"}]}]}"));
            Assert.Equal(new[] { "11", "13" }, m.current_slots.Select(s => s.proj.player.id).ToArray());
            // The cap of 50000 minus the 9000 salary of player 11 and the 7000 salary of player 13
            // leaves 34000.
            Assert.Equal(34000f, m.salaryRemaining);
            // An answer with an empty lineups array fills nothing and returns false.
            Assert.False(m.parseLineup("{\"lineups\":[]}"));
        }

        [Fact]
        public void APlayerWithoutASalaryOnTheSiteFitsNoSlot()
        {
            var m = Slate();
            var fanDuelOnly = Proj("15", "Elsewhere", "PG", "6000", 25, "1", null, null);
            // The only salary moves to site 2, so there is none for site 20.
            fanDuelOnly.schedule.salaries[0].site_id = 2;
            Assert.False(m.checkForSlotForPlayer(fanDuelOnly));
            // Player 11, a PG priced for site 20, fits the G slot.
            Assert.True(m.checkForSlotForPlayer(m.allProjections[0]));
        }
    }
}
