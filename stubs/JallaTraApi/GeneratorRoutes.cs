// Stand-in for the JallaTra servers: the lineup generator (generator.example/generator/optimal and /generate).
// It builds the highest-projected lineups from the request's pool and rules (slots, salary cap, locks, exposures, randomness)
// by an exact search (the pools are small).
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

		sealed class PoolPlayer { public JToken Src; public string Id; public double Fpts, Score, Salary; public string[] Pos; public bool Locked; public int LineupsLeft; }

		/// <summary>The top-level rules (LBObject: slots, salaryCap, outputCount; a run of `total` lineups comes back whole) or the multiple-lineups form (LBGenObject: the rules in
		/// `data`, its slots in data.lineup.positions, each lineup's players given whole).</summary>
		static Reply Build(JObject request)
		{
			var gen = request["data"] as JObject;
			var rules = gen ?? request;
			var slots = (rules["slots"] as JArray ?? rules["lineup"]?["positions"] as JArray ?? new JArray()).Select(s => (name: (string)s["posName"],
				opts: (s["posOpts"]?.Select(o => (string)o).ToArray() ?? new[] { (string)s["posName"] }).SelectMany(Options).Distinct().ToArray())).ToList();
			double cap = (double?)rules["salaryCap"] ?? 0;
			int randomness = (int?)rules["randomness"] ?? 0, count = Math.Max(1, Math.Max((int?)rules["outputCount"] ?? 1, (int?)rules["total"] ?? 0)), maxExposure = (int?)rules["maxExposure"] ?? 0;
			// exposure limits (percent of the lineups): a player at maxLiked 0 is left out, unless no player carries a limit (QuickBuild sends none: all 0)
			var raw = request["pool"] as JArray ?? new JArray();
			bool limits = raw.Any(p => ((int?)p["maxLiked"] ?? 0) > 0);
			var random = new Random(raw.Count * 31 + randomness);
			var pool = raw.Where(p => !limits || ((int?)p["maxLiked"] ?? 100) > 0).Select(p => new PoolPlayer
			{
				Src = p, Id = (string)p["id"], Fpts = (double?)p["fpts"] ?? 0, Salary = (double?)p["salary"] ?? 0, Locked = (bool?)p["locked"] ?? false,
				Pos = p["pos"]?.Select(x => (string)x).ToArray() ?? new string[0],
				LineupsLeft = (int)Math.Ceiling(count * Math.Min(limits ? (int?)p["maxLiked"] ?? 100 : 100, maxExposure > 0 ? maxExposure : 100) / 100.0)
			}).ToList();
			foreach (var p in pool) p.Score = p.Fpts * (1 + (random.NextDouble() * 2 - 1) * randomness / 200.0);
			var lineups = new List<object>();
			var seen = new List<string>();
			while (lineups.Count < count)
			{
				// the best lineup not given yet among the players still under their exposure
				var picked = Best(slots, pool.Where(p => p.LineupsLeft > 0).ToList(), cap, seen.Count + 1).FirstOrDefault(l => !seen.Contains(Key(l)));
				// allowRelaxedExposures: when the limits leave no new lineup, the best new one with the fewest players past their limit
				for (int over = 1; picked == null && ((bool?)rules["allowRelaxedExposures"] ?? false) && over <= slots.Count; over++)
					picked = Best(slots, pool, cap, seen.Count + 1, over).FirstOrDefault(l => !seen.Contains(Key(l)));
				if (picked == null) break;
				seen.Add(Key(picked));
				foreach (var p in picked) p.LineupsLeft--;
				lineups.Add(new
				{
					positions = picked.Select((p, i) => new { player = gen != null ? p.Src : (object)p.Id, posName = slots[i].name, posOpts = slots[i].opts }),
					salary = (long)picked.Sum(p => p.Salary), projPts = Math.Round(picked.Sum(p => p.Fpts), 2), numLiked = 0,
					date = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), totalProjOwn = 0
				});
			}
			return Reply.Json(new { status = lineups.Count > 0 ? "success" : "failed", lineups });
		}

		static string Key(PoolPlayer[] lineup) => string.Join(",", lineup.Select(p => p.Id).OrderBy(x => x));

		/// <summary>The `top` highest-scoring distinct lineups (one player per slot, same order as the slots) within the cap that hold
		/// every locked player and at most `over` players past their exposure, best first: an exact search over the pool, bounded by
		/// the best score each open slot could still add.</summary>
		static List<PoolPlayer[]> Best(List<(string name, string[] opts)> slots, List<PoolPlayer> pool, double cap, int top, int over = 0)
		{
			var fits = slots.Select(s => pool.Where(p => p.Pos.Any(s.opts.Contains)).OrderByDescending(p => p.Score).ToList()).ToList();
			// scarcest slots first; slots alike stand next to each other and take their players in pool order, so a set is tried once per arrangement
			var order = Enumerable.Range(0, slots.Count).OrderBy(i => fits[i].Count).ThenBy(i => string.Join("/", slots[i].opts)).ToArray();
			var bestAfter = new double[order.Length + 1];
			var cheapestAfter = new double[order.Length + 1];
			for (int k = order.Length - 1; k >= 0; k--)
			{
				bestAfter[k] = bestAfter[k + 1] + (fits[order[k]].Count > 0 ? fits[order[k]].Max(p => p.Score) : 0);
				cheapestAfter[k] = cheapestAfter[k + 1] + (fits[order[k]].Count > 0 ? fits[order[k]].Min(p => p.Salary) : 0);
			}
			int locks = pool.Count(p => p.Locked);
			var found = new List<(double score, PoolPlayer[] lineup)>();
			var lineup = new PoolPlayer[slots.Count];
			var used = new HashSet<PoolPlayer>();
			void Search(int k, double score, double salary, int locked, int past)
			{
				if (past > over) return;
				if (found.Count >= top && score + bestAfter[k] <= found[found.Count - 1].score) return;
				if (salary + cheapestAfter[k] > cap || locks - locked > order.Length - k) return;
				if (k == order.Length)
				{
					var key = Key(lineup);
					if (found.Any(f => Key(f.lineup) == key)) return;
					found.Insert(found.Count(f => f.score >= score), (score, (PoolPlayer[])lineup.Clone()));
					if (found.Count > top) found.RemoveAt(top);
					return;
				}
				int slot = order[k];
				bool alike = k > 0 && fits[order[k - 1]].Count == fits[slot].Count && slots[order[k - 1]].opts.SequenceEqual(slots[slot].opts);
				foreach (var p in fits[slot])
				{
					if (used.Contains(p) || (alike && fits[slot].IndexOf(p) < fits[slot].IndexOf(lineup[order[k - 1]]))) continue;
					lineup[slot] = p; used.Add(p);
					Search(k + 1, score + p.Score, salary + p.Salary, locked + (p.Locked ? 1 : 0), past + (p.LineupsLeft > 0 ? 0 : 1));
					used.Remove(p); lineup[slot] = null;
				}
			}
			if (slots.Count > 0) Search(0, 0, 0, 0, 0);
			return found.Select(f => f.lineup).ToList();
		}
	}
}
