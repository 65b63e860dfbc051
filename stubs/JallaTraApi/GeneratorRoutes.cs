// Stand-in for the JallaTra servers: the lineup generator (generator.example/generator/optimal and /generate).
// It builds lineups from the request's pool and rules (slots, salary cap, locks, likes, randomness) by a
// cheapest-lineup start followed by upgrade swaps within the cap.
using Newtonsoft.Json.Linq;

namespace JallaTra.Api
{
	static class GeneratorRoutes
	{
		const string Generator = @"generator\.example$";

		public static IEnumerable<Route> All(ApiServer server)
		{
			yield return new Route(Generator, "POST", "generator/(optimal|generate)", (r, m) => Build(r.Json()));
		}

		/// <summary>Which positions fill a slot (a slot option may itself be a flex name, e.g. a site's ["FLEX"]).</summary>
		public static string[] Options(string slot) => slot switch
		{
			"FLEX" => new[] { "RB", "WR", "TE" },
			"UTIL" => new[] { "PG", "SG", "SF", "PF", "C" },
			"G" => new[] { "PG", "SG" },
			"F" => new[] { "SF", "PF" },
			_ => new[] { slot }
		};

		sealed class P { public string Id; public double Fpts, Score, Salary; public string[] Pos; public bool Locked; }

		static Reply Build(JObject rules)
		{
			var slots = (rules["slots"] as JArray ?? new JArray()).Select(s => (name: (string)s["posName"],
				opts: (s["posOpts"]?.Select(o => (string)o).ToArray() ?? new[] { (string)s["posName"] }).SelectMany(Options).Distinct().ToArray())).ToList();
			double cap = (double?)rules["salaryCap"] ?? 0;
			int randomness = (int?)rules["randomness"] ?? 0, count = Math.Max(1, (int?)rules["outputCount"] ?? 1);
			// exposure limits: a player at maxLiked 0 is left out, unless no player carries a limit (QuickBuild sends none: all 0)
			var raw = rules["pool"] as JArray ?? new JArray();
			bool limits = raw.Any(p => ((int?)p["maxLiked"] ?? 0) > 0);
			var pool = raw.Where(p => !limits || ((int?)p["maxLiked"] ?? 100) > 0).Select(p => new P
			{
				Id = (string)p["id"], Fpts = (double?)p["fpts"] ?? 0, Salary = (double?)p["salary"] ?? 0, Locked = (bool?)p["locked"] ?? false,
				Pos = p["pos"]?.Select(x => (string)x).ToArray() ?? new string[0]
			}).ToList();
			var random = new Random(pool.Count * 31 + randomness);
			var lineups = new List<object>();
			var seen = new HashSet<string>();
			for (int attempt = 0; lineups.Count < count && attempt < count * 5; attempt++)
			{
				foreach (var p in pool) p.Score = p.Fpts * (1 + (random.NextDouble() * 2 - 1) * (randomness + (attempt > 0 ? 15 : 0)) / 200.0);
				var picked = Fill(slots, pool, cap);
				if (picked == null || !seen.Add(string.Join(",", picked.Select(p => p.Id).OrderBy(x => x)))) continue;
				lineups.Add(new
				{
					positions = picked.Select((p, i) => new { player = p.Id, posName = slots[i].name, posOpts = slots[i].opts }),
					salary = (long)picked.Sum(p => p.Salary), projPts = Math.Round(picked.Sum(p => p.Fpts), 2), numLiked = 0,
					date = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), totalProjOwn = 0
				});
			}
			return Reply.Json(new { status = lineups.Count > 0 ? "success" : "failed", lineups });
		}

		/// <summary>One player per slot (same order as the slots) within the cap, or null.</summary>
		static P[] Fill(List<(string name, string[] opts)> slots, List<P> pool, double cap)
		{
			bool Fits(P p, int slot) => p.Pos.Any(slots[slot].opts.Contains);
			var lineup = new P[slots.Count];
			foreach (var p in pool.Where(p => p.Locked))
			{
				var slot = Enumerable.Range(0, slots.Count).Where(i => lineup[i] == null && Fits(p, i)).OrderBy(i => slots[i].opts.Length).DefaultIfEmpty(-1).First();
				if (slot < 0) return null;
				lineup[slot] = p;
			}
			// the cheapest lineup first (scarcest slots first), then the best-gain swap that fits under the cap, until none is left
			foreach (var slot in Enumerable.Range(0, slots.Count).Where(i => lineup[i] == null).OrderBy(i => pool.Count(p => Fits(p, i))).ToList())
			{
				lineup[slot] = pool.Where(p => !lineup.Contains(p) && Fits(p, slot)).OrderBy(p => p.Salary).FirstOrDefault();
				if (lineup[slot] == null) return null;
			}
			if (lineup.Sum(p => p.Salary) > cap) return null;
			while (true)
			{
				var swaps = Enumerable.Range(0, slots.Count).Where(i => !lineup[i].Locked).SelectMany(i => pool
					.Where(p => !lineup.Contains(p) && Fits(p, i) && p.Score > lineup[i].Score && lineup.Sum(x => x.Salary) - lineup[i].Salary + p.Salary <= cap)
					.Select(p => (slot: i, player: p, gain: p.Score - lineup[i].Score)));
				var best = swaps.OrderByDescending(x => x.gain).FirstOrDefault();
				if (best.player == null) break;
				lineup[best.slot] = best.player;
			}
			return lineup;
		}
	}
}
