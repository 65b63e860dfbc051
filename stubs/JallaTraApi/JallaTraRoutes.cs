// Stand-in for the JallaTra servers: the JallaTra API (api.jallatra.example, api-p.jallatra.example, api.example …:
// sites, incentives, posts, alerts, games, login, register, free offers), the push API (push/…) and the alerts API
// (api.alerts.example topic lists, api-p.alerts.example subscriptions).
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace JallaTra.Api
{
	static class JallaTraRoutes
	{
		const string Api = @"^api(-p)?\.(?!alerts|sports-data)", Alerts = @"alerts\.example$", Any = ".*";
		static readonly string[] Priorities = { "urgent", "important", "noteworthy" };

		public static IEnumerable<Route> All(ApiServer server)
		{
			var d = server.Data;
			yield return new Route(Api, "GET", "sites/all/active", (r, m) => Reply.Model(d.Slate["sites"].Select(s => Site(d, s))), true);
			yield return new Route(Api, "GET", "products/all/incentives", (r, m) => Reply.Model(d.Slate["products"].Select(Product)), true);
			yield return new Route(Api, "GET", @"posts/(\d+)", (r, m) =>
			{
				var post = d.Content["posts"].FirstOrDefault(p => (string)p["id"] == m.Groups[1].Value);
				return post == null ? Reply.NotFound("post") : Reply.Model(Post(post));
			}, true);
			yield return new Route(Api, "GET", @"tags/([\w-]+)/alerts", (r, m) => Alerts_(d, r, m.Groups[1].Value), true);
			yield return new Route(Api, "GET", @"alerts/search", (r, m) => Search(d, r), true);
			yield return new Route(Api, "GET", @"(.+/)?(daily-)?lineups", (r, m) => Games(d, r), true);
			yield return new Route(Api, "POST", "auth-external", (r, m) => Login(d, r));
			yield return new Route(Api, "POST", "users", (r, m) => Register(d, r), true);
			yield return new Route(Api, "GET", "free-premium-offers", (r, m) => FreeOffers(d, r));

			yield return new Route(Any, "POST", "push/register-push-device", (r, m) =>
			{
				var token = (string)r.Json()["deviceToken"];
				if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty((string)r.Json()["applicationIdentifier"]))
					return Reply.Json(new { deviceIdentifier = (string)null }, 400);
				var id = d.Devices.FirstOrDefault(p => p.Value == token).Key ?? "device-" + (d.Devices.Count + 1);
				d.Devices[id] = token;
				return Reply.Json(new { deviceIdentifier = id });
			});
			yield return new Route(Any, "GET", "push/get-topics", (r, m) => Reply.Json(new { topics = Topics(d, t => t["premium"] == null && t["location"] == null) }));
			yield return new Route(Any, "GET", "push/get-topics-with-premium", (r, m) => Reply.Json(new { topics = Topics(d, t => t["location"] == null) }));
			yield return new Route(Any, "GET", "push/get-default-topic-identifiers", (r, m) =>
				Reply.Json(new { defaultTopicIdentifiers = d.Content["topics"].Where(t => (bool?)t["default"] == true).Select(t => (string)t["identifier"]) }));
			yield return new Route(Any, "POST", "push/subscribe-push-device", (r, m) =>
			{
				string device = (string)r.Json()["deviceIdentifier"], topic = (string)r.Json()["topicIdentifier"];
				if (device == null || !d.Devices.ContainsKey(device) || string.IsNullOrEmpty(topic))
					return Reply.Json(new { subscriptionIdentifier = (string)null }, 400);
				var id = d.Subscriptions.FirstOrDefault(s => s.Value[0] == device && s.Value[1] == topic).Key ?? "sub-" + Guid.NewGuid().ToString("N")[..12];
				d.Subscriptions[id] = new[] { device, topic };
				return Reply.Json(new { subscriptionIdentifier = id });
			});
			yield return new Route(Any, "POST", "push/unsubscribe-push-device", (r, m) =>
				Reply.Json(new { success = d.Subscriptions.Remove((string)r.Json()["subscriptionIdentifier"] ?? "") }));

			yield return new Route(Alerts, "GET", "pushcategorytopics", (r, m) => Categories(d, t => t["location"] == null));
			yield return new Route(Alerts, "GET", "pushlocationtopics", (r, m) => Categories(d, t => t["location"] != null));
			yield return new Route(Alerts, "POST", "subscriptions", (r, m) =>
			{
				var payload = r.Json()["payload"] as JObject;
				var token = (string)payload?["subscription_token"];
				if (string.IsNullOrEmpty(token)) return Reply.Json(new { errors = new { subscription_token = "The subscription token is required." } }, 422);
				d.AlertSubscriptions[token] = payload;
				return Reply.Model(payload);
			}, true);
			yield return new Route(Alerts, "DELETE", @"subscriptions/([^/]+)", (r, m) =>
				d.AlertSubscriptions.Remove(m.Groups[1].Value) ? Reply.Model(new { subscription_token = m.Groups[1].Value, deleted = true }) : Reply.NotFound("subscription"), true);
		}

		// the app reads a site's positions and salary caps by the sport's lowercase hashtag ("nfl"); the data keys them by sport id
		static object Site(Store d, JToken s) => new
		{
			id = (long)s["id"], name = (string)s["name"], icon_name = (string)s["icon_name"], lineups = (string)s["lineups"],
			promotional = (string)s["promotional"], lhqx = (string)s["lhqx"], positions = BySport(d, s["positions"]), salary_caps = BySport(d, s["salary_caps"])
		};

		static JObject BySport(Store d, JToken byId) => new JObject(((JObject)byId).Properties()
			.Select(p => new JProperty(((string)d.Sport(p.Name)?["hashtag"] ?? p.Name).ToLowerInvariant(), p.Value)));

		static object Product(JToken p) => new
		{
			id = (long)p["id"], parent_id = (object)null, site_id = (string)p["site_id"], sport_id = (string)p["sport_id"], name = (string)p["name"],
			metadata = "{}", is_bundle = (string)p["is_bundle"], price = (string)p["price"], description = (string)p["description"],
			parsed_description = "<p>" + p["description"] + "</p>", slug = (string)p["slug"], updated_at = Store.Stamp(DateTime.UtcNow.Date), is_expired = false
		};

		public static object Post(JToken p)
		{
			var at = Store.Stamp(Store.HoursAgo(p));
			return new
			{
				id = (long)p["id"], title = (string)p["title"], parsed_text = (string)p["text"], parsed_teaser = (string)p["teaser"],
				product_id = (string)p["product_id"], post_type_id = (string)p["post_type"], author_id = (string)p["author_id"], author_name = (string)p["author"],
				created_at = at, updated_at = at, published_at = at, link = (string)p["link"] ?? "https://jallatra.com/articles/" + p["id"], metadata = "{}",
				user = new { id = (long)p["author_id"], username = (string)p["author"], name = (string)p["author_name"], twitter_username = (string)p["author"] }
			};
		}

		static Reply Alerts_(Store d, Req r, string sport)
		{
			var tag = r.Q("tags")?.ToLowerInvariant();
			var text = r.Q("search") ?? r.Q("q") ?? r.Q("query");
			var list = d.Content["alerts"]
				.Where(a => sport == "all" || (string)a["sport"] == sport)
				.Where(a => tag == null || (string)a["priority"] == tag || (string)a["sport"] == tag || tag == "all")
				.Where(a => text == null || Matches(d, a, text))
				.OrderBy(a => (double)a["hours_ago"]).ToList();
			int limit = r.QInt("limit", 20), page = r.QInt("page", 1);
			return Reply.Json(new
			{
				data = new
				{
					results = list.Skip((page - 1) * limit).Take(limit).Select(a => Alert(d, a)),
					current_page = page, per_page = limit, total = list.Count, last_page = Math.Max(1, (list.Count + limit - 1) / limit)
				}
			});
		}

		static bool Matches(Store d, JToken a, string text) =>
			((string)a["title"] + " " + a["analysis"] + " " + string.Join(" ", a["players"].Select(id => d.Player((long)id)).Select(p => p["first"] + " " + p["last"])))
				.Contains(text, StringComparison.OrdinalIgnoreCase);

		static object Alert(Store d, JToken a)
		{
			var at = Store.Stamp(Store.HoursAgo(a));
			return new
			{
				id = (long)a["id"], title = (string)a["title"], analysis = (string)a["analysis"], parsed_analysis = "<p>" + a["analysis"] + "</p>",
				priority_tag_id = (55 + Array.IndexOf(Priorities, (string)a["priority"])).ToString(), created_at = at, updated_at = at,
				source_name = (string)a["source_name"], source_url = (string)a["source_url"], product_id = (string)a["product_id"],
				user = new { id = (long)a["author_id"], username = (string)a["author"], name = (string)a["author_name"] },
				players = a["players"].Select(id => d.Player((long)id)).Select(p => new
				{
					id = (long)p["id"], first_name = (string)p["first"], last_name = (string)p["last"], xml_id = "p" + p["id"],
					sport_id = d.SportOfTeam((long)p["team"]).ToString(), slug = (p["first"] + "-" + p["last"]).ToLowerInvariant().Replace(' ', '-'),
					team = new { id = (long)p["team"], name = (string)d.Team((long)p["team"])["name"] }, pivot = new { player_id = p["id"].ToString() },
					projected_stats = ((JObject)p["sal"]).Properties().Select(x => new { site_id = long.Parse(x.Name), fpts = (double?)p["fpts"]?[x.Name] ?? 0, salary = (double)x.Value })
				})
			};
		}

		static Reply Search(Store d, Req r)
		{
			var text = r.Q("q") ?? r.Q("query") ?? r.Q("search") ?? "";
			var hits = d.Content["alerts"].Where(a => Matches(d, a, text)).OrderBy(a => (double)a["hours_ago"]).Take(r.QInt("limit", 20)).Select(a =>
			{
				var players = a["players"].Select(id => d.Player((long)id)).Select(p => new
				{
					first_name = (string)p["first"], last_name = (string)p["last"], player_xml_id = "p" + p["id"], team_name = (string)d.Team((long)p["team"])["name"]
				}).ToList();
				var at = Store.Stamp(Store.HoursAgo(a));
				return new
				{
					priority = (string)a["priority"], created_at = at, updated_at = at, title = (string)a["title"], analysis = (string)a["analysis"],
					source_name = (string)a["source_name"], source_url = (string)a["source_url"], sport_name = ((string)a["sport"]).ToUpperInvariant(),
					players = new { primary = players[0], secondaries = players.Skip(1) }
				};
			}).ToList();
			return Reply.Json(new { hits, nbHits = hits.Count, query = text });
		}

		static Reply Games(Store d, Req r)
		{
			var sports = r.Q("sport_id") is string s ? new[] { long.Parse(s) } : d.Sports.Select(x => (long)x["id"]).ToArray();
			var date = Store.RequestDate(r.Q("date"));
			return Reply.Model(sports.SelectMany(id => d.Games(id, date)).Select(g => Game(d, g, r.Q("site_id"))));
		}

		static object Game(Store d, JToken g, string siteId)
		{
			var start = d.GameStart(g);
			object Team(string side) { var t = d.Team((long)g[side]); return new
			{
				id = (long)t["id"], name = (string)t["name"], hashtag = (string)t["hashtag"], zip_code = (string)t["zip"], city = (string)t["city"],
				mascot = (string)t["mascot"], sport_id = (long)t["sport"],
				lineups = d.Slate["players"].Where(p => (long)p["team"] == (long)t["id"]).Select((p, i) => new
				{
					id = (long)p["id"], position = (string)p["pos"], order = i + 1, status = "C", player_id = (long)p["id"],
					player = new
					{
						id = (long)p["id"], first_name = (string)p["first"], last_name = (string)p["last"], position = (string)p["pos"],
						salaries = ((JObject)p["sal"]).Properties().Where(s => siteId == null || s.Name == siteId)
							.Select(s => new { site_id = long.Parse(s.Name), position = (string)p["pos"], salary = (float)s.Value })
					}
				})
			}; }
			var weather = g["temp"] == null ? null : Enumerable.Range(-1, 4).ToDictionary(h => new DateTimeOffset(start.AddHours(h)).ToUnixTimeSeconds().ToString(), h => new
			{
				temp = (double)g["temp"] - h, phrase = (string)g["phrase"], feels_like = (double)g["temp"] - h - (double)g["wind"] / 3, humidity = (double)g["humidity"],
				precipitation = (double)g["precip"], wind = new { direction = (string)g["wind_dir"], speed = (double)g["wind"] }
			});
			double home = (double)g["home_vegas"], away = (double)g["away_vegas"], spread = (double)g["spread"];
			return new
			{
				id = (long)g["id"], sport_id = (long)g["sport"], date = start, time = start.ToLocalTime().ToString("h:mm tt"),
				team_home = Team("home"), team_away = Team("away"), home_vegas = home, away_vegas = away,
				forecast = (string)g["phrase"] ?? "Dome", weather,
				vegas = new Dictionary<string, object>
				{
					["consensus"] = new
					{
						moneyline = new { moneyline_home = spread < 0 ? -150 : 130, moneyline_visiting = spread < 0 ? 130 : -150 }, moneyline_maximum = 150,
						spread = new { spread_home = spread, spread_visiting = -spread, spread_adjust_home = -110, spread_adjust_visiting = -110 }, spread_maximum = 10,
						total = new { total_points = home + away, over_adjust = -110, under_adjust = -110 }, total_maximum = home + away,
						team_total = new { team_total_home = home, team_total_visiting = away, delta_home = 0, delta_visiting = 0 }
					}
				}
			};
		}

		static object UserObject(Store d, User u) => new
		{
			data = new
			{
				results = new
				{
					id = u.Id, username = u.Username, email = u.Email, name = u.Name, metadata = "{}", created_at = Store.Stamp(u.CreatedAt),
					last_login = Store.Stamp(DateTime.UtcNow), has_picture = "0", has_headshot = "0", promotional_emails = "1", strategy_emails = "1",
					groups = new[] { new { id = 1, name = "Members", pivot = new { user_id = u.Id.ToString(), group_id = "1" }, slug = "members" } },
					user_products = u.Products.Select((p, i) => new
					{
						id = u.Id * 100 + i, user_id = u.Id.ToString(), product_id = p.ToString(), start = Store.Stamp(DateTime.UtcNow.Date.AddDays(-1)),
						end = Store.Stamp(DateTime.UtcNow.Date.AddMonths(1)), status = "active",
						product = d.Slate["products"].FirstOrDefault(x => (long)x["id"] == p) is JToken x ? Product(x) : new { id = p }
					})
				}
			}
		};

		static Reply Login(Store d, Req r)
		{
			var body = r.Json();
			var u = d.User((string)body["username"] ?? "");
			if (r.Q("key") != null && !d.KeyOk(r)) return Reply.Json(new { errors = new { key = "Invalid API key" } }, 401);
			if (u == null || u.Password != (string)body["password"])
				return Reply.Json(new { errors = new { password = "The username or password you entered is incorrect." } }, 401);
			return Reply.Json(UserObject(d, u));
		}

		static Reply Register(Store d, Req r)
		{
			var p = r.Json()["payload"] ?? new JObject();
			string name = (string)p["username"], email = (string)p["email"], password = (string)p["password"];
			var errors = new Dictionary<string, string>();
			if (string.IsNullOrEmpty(name) || !Regex.IsMatch(name, "^\\w+$")) errors["username"] = "The username may only contain letters, numbers, and underscores.";
			else if (d.User(name) != null) errors["username"] = "The username has already been taken.";
			if (string.IsNullOrEmpty(email) || !email.Contains('@')) errors["email"] = "The email must be a valid email address.";
			else if (d.User(email) != null) errors["email"] = "The email has already been taken.";
			if (string.IsNullOrEmpty(password) || password.Length < 6) errors["password"] = "The password must be at least 6 characters.";
			else if (password != (string)p["password_repeat"]) errors["password_repeat"] = "The passwords do not match.";
			if (errors.Count > 0) return Reply.Json(new { errors }, 422);
			var u = new User { Id = d.Users.Max(x => x.Id) + 1, Username = name, Email = email, Password = password, Name = name, CreatedAt = DateTime.UtcNow };
			d.Users.Add(u);
			return Reply.Json(UserObject(d, u));
		}

		static Reply FreeOffers(Store d, Req r) => Reply.Json(new
		{
			stateOffers = d.Content["free_offers"].Where(o => r.Q("state") == null || string.Equals((string)o["state"], r.Q("state"), StringComparison.OrdinalIgnoreCase))
				.GroupBy(o => (string)o["state"]).Select(g => new
				{
					state = g.Key,
					offers = g.Select(o => new
					{
						offerTitle = (string)o["title"], offerDescription = (string)o["description"],
						sites = o["sites"].Select(s => new { imageLink = (string)s["image"], offerLink = (string)s["link"], bgGradient = (string)s["gradient"] })
					})
				})
		});

		static IEnumerable<object> Topics(Store d, Func<JToken, bool> which) =>
			d.Content["topics"].Where(which).Select(t => new { identifier = (string)t["identifier"], title = (string)t["title"] });

		static Reply Categories(Store d, Func<JToken, bool> which) => Reply.Json(new
		{
			categories = d.Content["topics"].Where(which).GroupBy(t => (string)t["category"]).Select(g => new
			{
				title = g.Key, topics = g.Select(t => new { identifier = (string)t["identifier"], title = (string)t["title"] })
			})
		});
	}
}
