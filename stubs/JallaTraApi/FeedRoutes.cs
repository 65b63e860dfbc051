// Stand-in for the JallaTra servers: the JSON and S3 feeds (json.sports-data.example projections, slate definitions,
// CVR, expert tags, ads; s3.amazonaws.com/<bucket>/… offers, notes, CSV) and the web feeds (jallatra.com / news.example /
// podcasts.example RSS, live-status.json) and images.example (every picture the feeds name: a blank placeholder).
using System.Security;
using System.Text;
using Newtonsoft.Json.Linq;

namespace JallaTra.Api
{
	static class FeedRoutes
	{
		const string Feeds = @"sports-data\.example$", S3 = @"s3\.amazonaws\.com$", Any = ".*";
		const string Web = @"(^|\.)(jallatra\.com|jallatra\.example|news\.example|podcasts\.example)$";

		public static IEnumerable<Route> All(ApiServer server)
		{
			var d = server.Data;
			// Every .jpg or .png path gets the same SVG text served as image/svg+xml, so a decoder
			// that expects real JPEG or PNG bytes gets none.
			yield return new Route(@"^images\.example$", "GET", @".+\.(jpg|png)", (r, m) => Reply.Text("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"1\" height=\"1\"/>", "image/svg+xml"));
			yield return new Route(Feeds, "GET", @"v2\.00/projected-stats/all/daily/([^/]+)/(\d+)(?:/([\w-]+)\.json)?", (r, m) =>
				Reply.Model(Projections(d, long.Parse(m.Groups[2].Value), Store.RequestDate(m.Groups[1].Value), m.Groups[3].Success ? m.Groups[3].Value : null)));
			yield return new Route(Feeds, "GET", @"lineuphq/slate-definitions-v1\.json", (r, m) => Reply.Json(new
			{
				slateoptions = d.Slate["sites"].SelectMany(s => ((JObject)s["positions"]).Properties().Select(p => new
				{
					site_id = (int)s["id"], sport_id = int.Parse(p.Name),
					slates = new[] { new { type = "classic", slots = p.Value.Select(x => new { posName = (string)x, posOpts = GeneratorRoutes.Options((string)x) }) } }
				})),
				// the same definitions keyed site -> sport -> slate type, with the salary cap (LBSlateDefinitionsObject, read by LineupHQ)
				sites = d.Slate["sites"].ToDictionary(s => s["id"].ToString(), s => ((JObject)s["positions"]).Properties().ToDictionary(p => p.Name, p => new
				{
					id = int.Parse(p.Name), types = new Dictionary<string, object> { ["classic"] = new
					{
						salaryCap = (long?)s["salary_caps"]?[p.Name] ?? 0, slots = p.Value.Select(x => new { posName = (string)x, posOpts = GeneratorRoutes.Options((string)x) })
					} }
				}))
			}));
			yield return new Route(Feeds, "GET", @"v1\.00/cvr/([^/]+)/(\w+)/(\w+)/tier(\d+)\.json", (r, m) => Cvr(d, m.Groups[2].Value, m.Groups[3].Value, int.Parse(m.Groups[4].Value)));
			yield return new Route(Feeds, "GET", @"(v2\.00/slates/\w+/(\w+)(?:/[\w-]+)?-tags|expert-tags/(\w+))\.json", (r, m) =>
				ExpertTags(d, m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : null));
			yield return new Route(Feeds, "GET", @"(showAdsAndroid|homePageBannerAndroid|showSharpsideAds|showSharpsideAdsAndroid)\.json", (r, m) => Ads(d));
			yield return new Route(Any, "GET", @"(.+/)?live-status\.json", (r, m) => LiveStatus(d));

			yield return new Route(S3, "GET", @"ecr-backup/ecr-backup/offers-([\d-]+)\.json", (r, m) => Reply.Json(new { offers = d.Content["site_offers"] }));
			yield return new Route(S3, "GET", @"ecr-backup/ecr-backup/([\d-]+)\.json", (r, m) => Reply.Json(new
			{
				date = m.Groups[1].Value, sports = d.Sports.ToDictionary(s => ((string)s["name"]).ToLowerInvariant(), s => Ranked(d, (long)s["id"], "20")),
				// consensus value rankings (CVRListFragment): each expert ranks every site's players by position, "gpp" experts by points, others by points per $
				rankings = from e in d.Content["experts"] from st in d.Slate["sites"] from sp in d.Sports
					let players = Ranked(d, (long)sp["id"], st["id"].ToString()) where players.Count > 0
					select new
					{
						expert = (string)e["name"], site = ((string)st["name"]).ToLowerInvariant(), sport = ((string)sp["name"]).ToLowerInvariant(), last_updated = m.Groups[1].Value,
						rankings = ((string)e["tagName"] == "gpp" ? players.OrderByDescending(p => (double)p["fpts"]).ToList() : players).GroupBy(p => (string)p["position"])
							.SelectMany(g => g.Select((p, i) => new { id = (string)p["player_id"], player = (string)p["name"], position = g.Key, team = (string)p["team"], salary = p["salary"].ToString(), tier = 1, ranking = (i + 1).ToString(), average = i + 1 }))
					}
			}));
			yield return new Route(S3, "GET", @"ecr-backup/rical-data/json-notes/jallatra\.com/note_offers_all\.json", (r, m) => Reply.Json(new { type = "offers", message = d.Content["push_offers"] }));
			yield return new Route(S3, "GET", @"[\w-]+/numberball\.csv", (r, m) => Reply.Text("player_id,name,FD,DK\n" + string.Join("\n",
				d.Slate["players"].Select(p => $"{p["id"]},{p["first"]} {p["last"]},{p["fpts"]["2"]},{p["fpts"]["20"]}")) + "\n", "text/csv"));
			yield return new Route(Any, "GET", @"(.+/)?lineup[-_]?note(\.json)?", (r, m) => Reply.Json(new
			{
				created_at = DateTime.UtcNow.Date, expires_at = DateTime.UtcNow.Date.AddDays(1), message = (string)d.Content["app"]["lineup_note"]
			}));
			yield return new Route(Feeds, "GET", @"androidVersion\.json", (r, m) => Reply.Json(new
			{
				currentVersion = (string)d.Content["app"]["current_version"], forceUpdate = (bool)d.Content["app"]["force_update"]
			}));

			yield return new Route(Any, "GET", @"notes/note_slate_(\d+)_(\d+)", (r, m) =>
			{
				var slate = Slate(d, m.Groups[1].Value, long.Parse(m.Groups[2].Value));
				return Reply.Json(slate == null ? "{\"data\":null}" : (object)new { data = new { message = new Dictionary<string, object> { [slate.importId] = slate } } });
			});
			yield return new Route(Web, "GET", @"slates/(\w+)\.json", (r, m) =>
			{
				var site = d.Site(r.Q("site") ?? "draftkings"); var sport = d.Sport(m.Groups[1].Value);
				return Reply.Json(new[] { site == null || sport == null ? null : Slate(d, site["id"].ToString(), (long)sport["id"]) }.Where(x => x != null));
			});
			// an expert source's grid (a post id): each player's points on the site, moved by that source's own difference in the data
			yield return new Route(Feeds, "GET", @"grids/(\d+)\.json", (r, m) =>
			{
				var site = d.Site(r.Q("site") ?? "draftkings")?["id"]?.ToString() ?? "20";
				return Reply.Json(d.Slate["players"].Where(p => p["fpts"][site] != null).Select(p => new
				{
					partner_id = p["id"].ToString(), rg_id = p["id"].ToString(), ownership = p["own"],
					fpts = Math.Round((double)p["fpts"][site] + ((double?)p["src"]?[m.Groups[1].Value] ?? 0), 1).ToString(System.Globalization.CultureInfo.InvariantCulture)
				}));
			});
			yield return new Route(Web, "GET", @"featured/category/([\w-]+)\.rss", (r, m) => Articles(d, r, m.Groups[1].Value));
			yield return new Route(Web, "GET", @"podcasts\.rss", (r, m) => Podcasts(d, r));
			yield return new Route(Web, "GET", @"audio/(\d+)\.mp3", (r, m) =>
			{
				var p = d.Content["podcasts"].FirstOrDefault(x => x["id"].ToString() == m.Groups[1].Value);
				// The body is one text line, "ID3 " and the title, with an audio/mpeg type; unlike
				// a real MP3 it holds no audio frames, so nothing can be played from it.
				return p == null ? Reply.NotFound("episode") : Reply.Text("ID3 " + p["title"] + "\n", "audio/mpeg");
			});
			yield return new Route(Any, "GET", @"notes/note_live_schedule", (r, m) => Reply.Json(new
			{
				data = new { message = d.Content["shows"].ToDictionary(s => (string)s["key"], s => new
				{
					site = "jallatra", sport = "all", premium = s["product_id"] != null ? "1" : "0", podcast = (string)s["title"], hosts = (string)s["hosts"],
					time = NextAiring(s).ToString("ddd h tt", System.Globalization.CultureInfo.InvariantCulture)
				}) }
			}));
		}

		/// <summary>The one classic slate of a site and sport: the sport's next games; its id is site * 100 + sport.</summary>
		static dynamic Slate(Store d, string siteId, long sportId)
		{
			var games = d.Games(sportId, null).ToList();
			if (games.Count == 0 || d.Site(siteId) == null) return null;
			return new
			{
				importId = (long.Parse(siteId) * 100 + sportId).ToString(), name = "Main", type = "classic", sport = ((string)d.Sport(sportId.ToString())["name"]).ToLowerInvariant(),
				date = Store.GameDay(games[0]).ToString("yyyy-MM-dd"), source = ((string)d.Site(siteId)["name"]).ToLowerInvariant(),
				slate_path = $"https://jallatra.com/slates/{d.Sport(sportId.ToString())["name"].ToString().ToLowerInvariant()}.json?site={d.Site(siteId)["name"].ToString().ToLowerInvariant()}",
				hidden = false, @default = true, isFirst = true,
				games = games.Select(g => new { scheduleId = g["id"].ToString(), teamAwayId = g["away"].ToString(), teamHomeId = g["home"].ToString() })
			};
		}

		static IEnumerable<object> Projections(Store d, long sportId, DateTime? date, string group)
		{
			var games = d.Games(sportId, date).ToList();
			return d.Slate["players"].Where(p => group == null || (string)p["group"] == group).Select(p => (p, g: games.FirstOrDefault(g => (long)g["home"] == (long)p["team"] || (long)g["away"] == (long)p["team"])))
				.Where(x => x.g != null).Select(x =>
				{
					var (p, g) = x;
					object Team(string side) { var t = d.Team((long)g[side]); return new { id = (long)t["id"], hashtag = (string)t["hashtag"], isHome = side == "home" }; }
					var fpts = ((JObject)p["fpts"]).Properties().ToDictionary(f => f.Name, f => (double)f.Value);
					return (object)new
					{
						id = (long)p["id"] * 10 + 1, schedule_id = g["id"].ToString(), player_id = p["id"].ToString(), deviation = (string)p["dev"],
						player = new { id = (long)p["id"], first_name = (string)p["first"], last_name = (string)p["last"], team_id = p["team"].ToString(),
							sport_id = sportId.ToString(), hand = (string)p["hand"], position = (string)p["pos"], xml_id = "p" + p["id"] },
						schedule = new
						{
							id = (long)g["id"], sport_id = sportId.ToString(), date = Store.Stamp(d.GameStart(g)), team_home = Team("home"), team_away = Team("away"),
							salaries = ((JObject)p["sal"]).Properties().Select(s => new
							{
								site_id = long.Parse(s.Name), position = s.Name == "2" ? (string)p["fdpos"] ?? (string)p["pos"] : (string)p["pos"],
								salary = s.Value.ToString(), player_id = p["id"].ToString(), multiplier = 1.0,
								import_id = new[] { new { slate_id = long.Parse(s.Name) * 100 + sportId, salary = s.Value.ToString(), player_id = $"{long.Parse(s.Name) * 100 + sportId}-{p["id"]}" } }
							})
						},
						fpts, ownership = p["own"], ecr = new { }, vegas = new { }, stats = new { },
						floor = (double)p["floor"], ceiling = (double)p["ceil"] /* fractions of the projection: the app shows floor*proj and proj+ceiling*proj */
					};
				}).ToList();
		}

		/// <summary>Players of a sport ranked by points per $1000 on a site.</summary>
		static List<JObject> Ranked(Store d, long sportId, string siteId) => d.Slate["players"]
			.Where(p => d.SportOfTeam((long)p["team"]) == sportId && p["sal"][siteId] != null)
			.OrderByDescending(p => (double)p["fpts"][siteId] / (double)p["sal"][siteId])
			.Select((p, i) => new JObject
			{
				["player_id"] = p["id"].ToString(), ["name"] = p["first"] + " " + p["last"], ["position"] = p["pos"],
				["team"] = d.Team((long)p["team"])["hashtag"], ["salary"] = p["sal"][siteId], ["fpts"] = p["fpts"][siteId],
				["value"] = Math.Round((double)p["fpts"][siteId] * 1000 / (double)p["sal"][siteId], 2), ["rank"] = i + 1, ["tier"] = i / 5 + 1
			}).ToList();

		static Reply Cvr(Store d, string sport, string site, int tier)
		{
			var sp = d.Sport(sport); var st = d.Site(site);
			if (sp == null || st == null) return Reply.NotFound("slate");
			return Reply.Json(new { sport, site, tier, players = Ranked(d, (long)sp["id"], st["id"].ToString()).Where(p => (int)p["tier"] == tier) });
		}

		static Reply ExpertTags(Store d, string sport)
		{
			var sportId = sport == null ? (long?)null : (long?)d.Sport(sport)?["id"];
			var tags = new Dictionary<string, object>();
			foreach (var p in d.Slate["players"].Where(p => sportId == null || d.SportOfTeam((long)p["team"]) == sportId))
			{
				var bySite = new Dictionary<string, Dictionary<string, List<long>>>();
				foreach (var e in d.Content["experts"])
					foreach (var site in ((JObject)e["tags"]).Properties().Where(s => s.Value.Any(id => (long)id == (long)p["id"])))
					{
						if (!bySite.ContainsKey(site.Name)) bySite[site.Name] = new Dictionary<string, List<long>>();
						bySite[site.Name][(string)e["tagName"]] = new List<long> { (long)e["id"] };
					}
				if (bySite.Count > 0) tags[p["id"].ToString()] = new { tags = bySite };
			}
			return Reply.Json(new
			{
				experts = d.Content["experts"].Select(e => new { id = (long)e["id"], title = (string)e["title"], tagName = (string)e["tagName"], expert = (string)e["name"], imageClass = "expert-" + e["id"] }),
				tags, writeups = new object[0], blurbs = new { }
			});
		}

		static Reply Ads(Store d)
		{
			var app = d.Content["app"];
			return Reply.Json(new
			{
				showAds = (bool)app["show_ads"],
				ads = app["ads"].Select(a => new
				{
					ad_image_url = (string)a["ad_image_url"], destination = (string)a["destination"], url = (string)a["url"], post_id = (string)a["post_id"],
					is_interstitial = (bool)a["is_interstitial"], interstitial_id = (int)a["interstitial_id"], has_premium = false,
					does_not_have_premium = (bool)a["does_not_have_premium"], account_creation = false,
					start_date = Store.Stamp(DateTime.Today.AddDays(-1)), end_date = Store.Stamp(DateTime.Today.AddDays((int)a["days"]))
				})
			});
		}

		static Reply LiveStatus(Store d)
		{
			var now = DateTime.Now;
			JToken Show(string key) => d.Content["shows"].First(s => (string)s["key"] == key);
			string Live(JToken s) => (s["days"].Any(x => (int)x == (int)now.DayOfWeek) && now.Hour >= (int)s["from"] && now.Hour < (int)s["to"]) ? "true" : "false";
			JToken crunch = Show("crunchTime"), grinders = Show("grindersLive");
			return Reply.Json(new
			{
				crunchTime = new { url = "http://edge.mixlr.com/channel/dgdlh", title = (string)crunch["title"], description = (string)crunch["description"], live = Live(crunch), product_id = (int?)crunch["product_id"] },
				courtReport = new { live = "false" },
				grindersLive = new { live = Live(grinders), url = "http://edge.mixlr.com/channel/dgdlh", title = (string)grinders["title"], description = (string)grinders["description"], video_type = "audio", produced = Live(grinders) }
			});
		}

		/// <summary>The next start of a live show from its week days and start hour (local time).</summary>
		static DateTime NextAiring(JToken show)
		{
			var t = DateTime.Today.AddHours((int)show["from"]);
			while (t.AddHours((int)show["to"] - (int)show["from"]) <= DateTime.Now || !show["days"].Any(x => (int)x == (int)t.DayOfWeek)) t = t.AddDays(1);
			return t;
		}

		static string Slug(object title) => System.Text.RegularExpressions.Regex.Replace(title.ToString().ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');

		static string X(object s) => SecurityElement.Escape(s?.ToString() ?? "");

		static Reply Rss(string title, IEnumerable<string> items) => Reply.Text(
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<rss version=\"2.0\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\" xmlns:content=\"http://purl.org/rss/1.0/modules/content/\"" +
			" xmlns:itunes=\"http://www.itunes.com/dtds/podcast-1.0.dtd\" xmlns:jallatra=\"https://jallatra.com/rss\">\n<channel><title>" + X(title) +
			"</title><link>https://jallatra.com/</link>\n" + string.Concat(items) + "</channel></rss>\n", "application/rss+xml");

		static IEnumerable<JToken> Page(Req r, IEnumerable<JToken> items, int size = 10) => items.Skip((r.QInt("page", 1) - 1) * size).Take(size);

		static Reply Articles(Store d, Req r, string category) => Rss("JallaTra " + category,
			Page(r, d.Content["posts"].Where(p => category == "all" || (string)p["sport"] == category.ToLowerInvariant()).OrderBy(p => (double)p["hours_ago"])).Select(p =>
				$"<item><title>{X(p["title"])}</title><link>https://jallatra.com/articles/{p["id"]}</link><pubDate>{Store.HoursAgo(p):R}</pubDate>" +
				$"<description>{X(p["teaser"] ?? p["text"])}</description><dc:creator>{X(p["author_name"])}</dc:creator><jallatra:id>{p["id"]}</jallatra:id>" +
				$"<jallatra:post_type>{p["post_type"]}</jallatra:post_type>" + (p["core"] != null ? $"<jallatra:core>{((bool)p["core"] ? "true" : "false")}</jallatra:core>" : "") +
				(p["product_id"] != null ? $"<jallatra:product_id>{p["product_id"]}</jallatra:product_id>" : "") +
				$"<image><url>https://images.example/articles/{p["id"]}.jpg</url><link>https://jallatra.com/articles/{p["id"]}</link></image></item>\n"));

		static Reply Podcasts(Store d, Req r)
		{
			var premium = r.Q("premium") == "1";
			return Rss(premium ? "JallaTra Premium Podcasts" : "JallaTra Podcasts",
				Page(r, d.Content["podcasts"].Where(p => (p["product_id"] != null) == premium).OrderBy(p => (double)p["hours_ago"])).Select(p =>
					$"<item><title>{X(p["title"])}</title><link>https://podcasts.example/episodes/{Slug(p["title"])}-{p["id"]}</link><pubDate>{Store.HoursAgo(p):R}</pubDate>" +
					$"<description>{X(p["description"])}</description><jallatra:id>{p["id"]}</jallatra:id><itunes:duration>{p["duration"]}</itunes:duration>" +
					(p["core"] != null ? $"<jallatra:core>{((bool)p["core"] ? "true" : "false")}</jallatra:core>" : "") +
					(p["product_id"] != null ? $"<jallatra:product_id>{p["product_id"]}</jallatra:product_id>" : "") +
					$"<enclosure url=\"{X(p["audio"])}\" type=\"audio/mpeg\" length=\"0\"/>" +
					$"<image><url>https://images.example/podcasts/{p["id"]}.jpg</url></image></item>\n"));
		}
	}
}
