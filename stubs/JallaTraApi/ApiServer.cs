// Stand-in for the JallaTra servers: one small ASP.NET Core server that answers every host the app calls.
// The device sends each request here with the original host in `X-Original-Host`; routing is by that host + path.
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JallaTra.Api
{
	public sealed class ApiServer : IDisposable
	{
		readonly WebApplication mApp;
		readonly List<Route> mRoutes = new List<Route>();
		internal readonly Store Data = new Store();

		public string BaseUrl { get; private set; }
		internal WebApplication App => mApp;

		ApiServer(WebApplication app)
		{
			mApp = app;
			mRoutes.AddRange(JallaTraRoutes.All(this));
			mRoutes.AddRange(FeedRoutes.All(this));
			mRoutes.AddRange(GeneratorRoutes.All(this));
		}

		/// <summary>Starts the stand-in; with a state file, what users change (registered users, push devices, subscriptions) is kept in it across starts.</summary>
		public static ApiServer Start(string urls = "http://127.0.0.1:0", string stateFile = null)
		{
			var builder = WebApplication.CreateSlimBuilder(new string[0]);
			builder.WebHost.UseUrls(urls);
			builder.Logging.ClearProviders();
			var app = builder.Build();
			var server = new ApiServer(app);
			server.Data.Keep(stateFile);
			app.Run(server.Handle);
			app.StartAsync().GetAwaiter().GetResult();
			server.BaseUrl = app.Urls.First().TrimEnd('/');
			return server;
		}

		/// <summary>A test's own call: gives the stored user a paid product.</summary>
		public void GrantProduct(string username, long productId)
		{
			lock (Data) Data.User(username)?.Products.Add(productId);
		}

		public void Dispose()
		{
			mApp.StopAsync().GetAwaiter().GetResult();
			((IDisposable)mApp).Dispose();
		}

		async Task Handle(HttpContext ctx)
		{
			var req = await Req.Read(ctx);
			Reply reply = null;
			// first a route of the original host, then (for hosts only known from the app's resources) any route of that path
			foreach (var anyHost in new[] { false, true })
			{
				foreach (var route in mRoutes)
				{
					if (route.Method != req.Method || (!anyHost && !Regex.IsMatch(req.Host, route.Host))) continue;
					var m = route.Path.Match(req.Path);
					if (!m.Success) continue;
					if (route.Keyed && !Data.KeyOk(req)) { reply = Reply.Json(new { errors = new { key = "Invalid API key" } }, 401); break; }
					lock (Data) { reply = route.Handler(req, m); if (req.Method != "GET") Data.Save(); }
					break;
				}
				if (reply != null) break;
			}
			reply ??= Reply.Json(new { errors = new { path = "Not found: " + req.Host + "/" + req.Path } }, 404);
			ctx.Response.StatusCode = reply.Status;
			ctx.Response.ContentType = reply.ContentType;
			await ctx.Response.WriteAsync(reply.Body);
		}
	}

	sealed class Route
	{
		public string Host, Method;
		public Regex Path;
		public bool Keyed;
		public Func<Req, Match, Reply> Handler;

		public Route(string host, string method, string path, Func<Req, Match, Reply> handler, bool keyed = false)
		{
			Host = host; Method = method; Path = new Regex("^" + path + "$", RegexOptions.IgnoreCase); Handler = handler; Keyed = keyed;
		}
	}

	sealed class Req
	{
		public string Host, Method, Path, Body;
		public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public static async Task<Req> Read(HttpContext ctx)
		{
			var r = new Req { Method = ctx.Request.Method.ToUpperInvariant() };
			foreach (var h in ctx.Request.Headers) r.Headers[h.Key] = h.Value.ToString();
			r.Host = (r.Headers.GetValueOrDefault("X-Original-Host") ?? ctx.Request.Host.Host).ToLowerInvariant();
			r.Path = Uri.UnescapeDataString(ctx.Request.Path.Value ?? "").Trim('/');
			while (r.Path.Contains("//")) r.Path = r.Path.Replace("//", "/");
			foreach (var q in ctx.Request.Query) r.Query[q.Key] = q.Value.ToString();
			using (var sr = new StreamReader(ctx.Request.Body, Encoding.UTF8)) r.Body = await sr.ReadToEndAsync();
			return r;
		}

		public string Q(string name, string fallback = null) => Query.TryGetValue(name, out var v) && v != "" ? v : fallback;
		public int QInt(string name, int fallback) => int.TryParse(Q(name), out var v) && v > 0 ? v : fallback;
		public JObject Json() { try { return JObject.Parse(Body); } catch (JsonException) { return new JObject(); } }
	}

	sealed class Reply
	{
		public int Status = 200;
		public string ContentType, Body;

		public static Reply Json(object value, int status = 200) =>
			new Reply { Status = status, ContentType = "application/json", Body = value as string ?? JsonConvert.SerializeObject(value) };
		/// <summary>The JallaTra API envelope: {"data":{"results":…}}</summary>
		public static Reply Model(object results) => Json(new { data = new { results } });
		public static Reply Text(string body, string type) => new Reply { ContentType = type, Body = body };
		public static Reply NotFound(string what) => Json(new { errors = new { id = what + " not found" } }, 404);
	}

	/// <summary>The stand-in's content (data/*.json) and what users change, kept in memory and, when a state file is given, in that file.</summary>
	sealed class Store
	{
		public readonly JObject Slate = Load("slate.json"), Content = Load("content.json");
		string mStateFile;
		public readonly List<User> Users;
		public readonly Dictionary<string, string> Devices = new Dictionary<string, string>();     // device id -> token
		public readonly Dictionary<string, string[]> Subscriptions = new Dictionary<string, string[]>(); // sub id -> device, topic
		public readonly Dictionary<string, JObject> AlertSubscriptions = new Dictionary<string, JObject>();

		public Store()
		{
			Users = Content["users"].Select(u => new User
			{
				Id = (int)u["id"], Username = (string)u["username"], Email = (string)u["email"], Password = (string)u["password"],
				Name = (string)u["name"], CreatedAt = DateTime.UtcNow.AddDays(-(int)u["days_ago"])
			}).ToList();
		}

		/// <summary>Reads what an earlier start kept in the state file (if any) and keeps the changes there from now on.</summary>
		public void Keep(string stateFile)
		{
			mStateFile = stateFile;
			if (stateFile == null || !File.Exists(stateFile)) return;
			var state = JObject.Parse(File.ReadAllText(stateFile));
			Users.AddRange(state["users"].ToObject<List<User>>().Where(u => User(u.Username) == null));
			foreach (var p in state["devices"].ToObject<Dictionary<string, string>>()) Devices[p.Key] = p.Value;
			foreach (var p in state["subscriptions"].ToObject<Dictionary<string, string[]>>()) Subscriptions[p.Key] = p.Value;
			foreach (var p in state["alert_subscriptions"].ToObject<Dictionary<string, JObject>>()) AlertSubscriptions[p.Key] = p.Value;
		}

		public void Save()
		{
			if (mStateFile == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(mStateFile)));
			var stored = Content["users"].Select(u => (int)u["id"]).ToList();
			File.WriteAllText(mStateFile, JsonConvert.SerializeObject(new
			{
				users = Users.Where(u => !stored.Contains(u.Id)).Select(u => new { u.Id, u.Username, u.Email, u.Password, u.Name, u.CreatedAt }),
				devices = Devices, subscriptions = Subscriptions, alert_subscriptions = AlertSubscriptions
			}, Formatting.Indented));
		}

		static JObject Load(string name)
		{
			using var s = typeof(Store).Assembly.GetManifestResourceStream("data/" + name);
			using var sr = new StreamReader(s);
			return JObject.Parse(sr.ReadToEnd());
		}

		public static string Stamp(DateTime utc) => utc.ToString("yyyy-MM-dd HH:mm:ss");
		public static DateTime HoursAgo(JToken item) => DateTime.UtcNow.AddHours(-(double)item["hours_ago"]);

		public User User(string username) => Users.FirstOrDefault(u => string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase)
			|| string.Equals(u.Email, username, StringComparison.OrdinalIgnoreCase));

		public bool KeyOk(Req r)
		{
			var key = r.Q("api_key") ?? r.Q("key") ?? r.Headers.GetValueOrDefault("X-Api-Key") ?? r.Headers.GetValueOrDefault("api_key")
				?? (string)r.Json()["key"];
			return key != null && Content["api_keys"].Any(k => (string)k == key);
		}

		public IEnumerable<JToken> Sports => Slate["sports"];
		public JToken Sport(string idOrName) => Sports.FirstOrDefault(s => (string)s["id"] == idOrName
			|| string.Equals((string)s["name"], idOrName, StringComparison.OrdinalIgnoreCase));
		public JToken Site(string idOrName) => Slate["sites"].FirstOrDefault(s => (string)s["id"] == idOrName
			|| string.Equals((string)s["name"], idOrName, StringComparison.OrdinalIgnoreCase));
		public JToken Team(long id) => Slate["teams"].First(t => (long)t["id"] == id);
		public JToken Player(long id) => Slate["players"].FirstOrDefault(p => (long)p["id"] == id);
		public long SportOfTeam(long teamId) => (long)Team(teamId)["sport"];

		/// <summary>Start time of a game: its `hours` after the current hour (`day` days ahead when given), so it is always ahead of the clock.</summary>
		public DateTime GameStart(JToken game)
		{
			var now = DateTime.UtcNow;
			return new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, DateTimeKind.Utc).AddDays((int?)game["day"] ?? 0).AddHours((int)game["hours"]);
		}

		/// <summary>The day whose slate a game belongs to: today (local), `day` days ahead when given, also when it starts after midnight.</summary>
		public static DateTime GameDay(JToken game) => DateTime.Today.AddDays((int?)game["day"] ?? 0);

		/// <summary>Games of a sport on a date (null = the next slate of that sport).</summary>
		public IEnumerable<JToken> Games(long sportId, DateTime? date)
		{
			var games = Slate["games"].Where(g => (long)g["sport"] == sportId).ToList();
			if (date == null) return games.Where(g => GameDay(g) == games.Min(GameDay));
			return games.Where(g => GameDay(g) == date.Value.Date);
		}

		/// <summary>A date or week in a request: a date → that day; a week number or nothing → the sport's next slate.</summary>
		public static DateTime? RequestDate(string value) =>
			value != null && !Regex.IsMatch(value, "^\\d{1,2}$") && DateTime.TryParse(value, out var d) ? d : (DateTime?)null;
	}

	sealed class User
	{
		public int Id;
		public string Username, Email, Password, Name;
		public DateTime CreatedAt;
		public readonly List<long> Products = new List<long>();
	}
}
