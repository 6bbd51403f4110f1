// Stand-in of the game server, the IAP/coupon server and the Slack webhook: plain HTTP on 127.0.0.1, state in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Text.Json.Nodes;

namespace GameServer
{
	class Player
	{
		public int Uid;
		public string Uuid, Nick, Token;
		public int ActionCount;
		public string Info = "{}";                                         // the last "info" JSON the player sent with a score
		public Dictionary<string, int> Best = new Dictionary<string, int>();   // RankingType name -> best score
		public Dictionary<string, long> BestSeq = new Dictionary<string, long>(); // when the best was reached (ties: earlier first)
	}

	class CloudSlot
	{
		public string Bytes, Uuid;
		public int AppVersion;
	}

	class CouponReward
	{
		public int CatCoin, ACat = -1, CatGacha;
		public string OnlyFor;                                             // daily coupons belong to one uuid
	}

	static class Program
	{
		// Defines.RankingType without CountOf
		static readonly string[] RankingTypes = { "Cat2048Score", "CatCollectionRanking" };
		const int TopCount = 100;

		static readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
		static readonly Dictionary<string, CloudSlot> cloud = new Dictionary<string, CloudSlot>();
		static readonly Dictionary<string, CouponReward> coupons = new Dictionary<string, CouponReward> {
			{ "WELCOME2048", new CouponReward { CatCoin = 1000 } },
			{ "FREECAT", new CouponReward { ACat = 1 } },
			{ "GACHA3", new CouponReward { CatGacha = 3 } },
			{ "CATLOVER", new CouponReward { CatCoin = 500, CatGacha = 1 } },
		};
		static readonly HashSet<string> usedCoupons = new HashSet<string>();     // uuid + "|" + code
		static readonly Dictionary<string, string> dailyGiven = new Dictionary<string, string>(); // uuid -> day handed out
		static readonly HashSet<string> blocked = new HashSet<string>();         // uuids answered -10 (blocked), from --blocked
		// plain \" escapes and UTF-8 text (a nick stays readable), rather than \u0022 everywhere
		static readonly JsonSerializerOptions jsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static int nextUid = 1;
		static long seq;

		static int Main(string[] args)
		{
			int port;
			if (args.Length < 1 || !int.TryParse(args[0], out port) || (args.Length > 1 && (args.Length != 3 || args[1] != "--blocked"))) {
				Console.Error.WriteLine("usage: GameServer PORT [--blocked UUID[,UUID...]]");
				return 2;
			}
			if (args.Length == 3)
				blocked.UnionWith(args[2].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
			while (true) {
				var ctx = listener.GetContext();
				try {
					Handle(ctx);
				}
				catch (Exception e) {
					Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " -> error " + e.Message);
					try { ctx.Response.Abort(); } catch (Exception) { }
				}
			}
		}

		static void Handle(HttpListenerContext ctx)
		{
			var rq = ctx.Request;
			string method = rq.HttpMethod, path = rq.Url.AbsolutePath;
			string body = "";
			if (rq.HasEntityBody) {
				using (var sr = new StreamReader(rq.InputStream, Encoding.UTF8))
					body = sr.ReadToEnd();
			}

			if (path.TrimEnd('/') == "/slack") {
				Console.WriteLine(method + " " + path + " -> ok");
				Console.WriteLine("slack: " + SlackText(body));
				Send(ctx, 200, "text/plain", "ok");
				return;
			}

			var p = ParseQuery(rq.RawUrl);
			JsonObject res;
			int status = 200;
			if (method == "POST" && !ParseBody(body, p)) {
				res = Result(-1);
			}
			else {
				try {
					res = Route(method + " " + path.Trim('/'), p);
				}
				catch (Exception) {
					res = Result(-1);
				}
				if (res == null) {
					status = 404;
					res = Result(-1);
				}
			}
			Console.WriteLine(method + " " + path + " -> result " + res["result"] + (status != 200 ? " (" + status + ")" : ""));
			Send(ctx, status, "application/json; charset=utf-8", res.ToJsonString(jsonOut));
		}

		// null for a route the clients do not use
		static JsonObject Route(string key, Dictionary<string, string> p)
		{
			switch (key) {
				case "GET game/sign": return GameSign(p);
				case "GET game/sign/time": return Ok().With("time", Now());
				case "GET game/profiles/action": return ActionCheck(p);
				case "POST game/profiles/action": return ActionConfirm(p);
				case "POST game/profiles/nick": return Nick(p);
				case "POST game/ranking": return RankingPost(p);
				case "GET game/ranking/top": return RankingTop(p);
				case "GET game/ranking/stat": return RankingStat(p);
				case "GET game/cloudsave": return CloudLoad(p);
				case "POST game/cloudsave": return CloudSave(p);
				case "POST iap/sign/sign": return IapSign(p);
				case "POST iap/sign/coupon": return Coupon(p);
				case "POST iap/sign/autoreward": return AutoReward(p);
				case "POST iap/sign/hasautoreward": return HasAutoReward(p);
			}
			return null;
		}

		// ---- game server ----

		static JsonObject GameSign(Dictionary<string, string> p)
		{
			string uuid = Str(p, "uuid");
			if (uuid == "") return Result(-1);
			if (blocked.Contains(uuid)) return Result(-10);
			int sentCount;
			bool hasCount = int.TryParse(Str(p, "action_count"), out sentCount);
			Player pl;
			int result = 0;
			if (!players.TryGetValue(uuid, out pl)) {
				// a new player (or one this server has not seen since it started): adopts the client's token and count
				pl = new Player { Uid = nextUid++, Uuid = uuid, Token = Str(p, "token"), ActionCount = hasCount ? sentCount : 0 };
				pl.Nick = "Player" + pl.Uid;
				if (pl.Token == "") pl.Token = NewToken();
				players[uuid] = pl;
			}
			else if (hasCount && sentCount != pl.ActionCount) {
				result = -2; // the client counts the mismatch and carries on
			}
			return Result(result).With("uid", pl.Uid).With("nick", pl.Nick).With("token", pl.Token).With("time", Now());
		}

		static JsonObject ActionCheck(Dictionary<string, string> p)
		{
			if (blocked.Contains(Str(p, "uuid"))) return Result(-10);
			Player pl = Find(p);
			int sent;
			if (pl == null || !int.TryParse(Str(p, "action_count"), out sent)) return Result(-1);
			return Result(sent == pl.ActionCount ? 0 : -2);
		}

		static JsonObject ActionConfirm(Dictionary<string, string> p)
		{
			Player pl = Find(p);
			if (pl == null) return Result(-1);
			pl.ActionCount++;
			return Ok().With("action_count", pl.ActionCount);
		}

		static JsonObject Nick(Dictionary<string, string> p)
		{
			Player pl = Find(p);
			string nick = Str(p, "nick").Trim();
			if (pl == null || nick == "") return Result(-1);
			pl.Nick = nick;
			return Ok();
		}

		static JsonObject RankingPost(Dictionary<string, string> p)
		{
			Player pl = Find(p);
			if (pl == null) return Result(-1);
			var sent = new List<string>();
			try {
				using (var doc = JsonDocument.Parse(Str(p, "score"))) {
					foreach (var prop in doc.RootElement.EnumerateObject()) {
						int score;
						if (!RankingTypes.Contains(prop.Name) || prop.Value.ValueKind != JsonValueKind.Number || !prop.Value.TryGetInt32(out score))
							continue;
						sent.Add(prop.Name);
						int best;
						if (score > 0 && (!pl.Best.TryGetValue(prop.Name, out best) || score > best)) {
							pl.Best[prop.Name] = score;
							pl.BestSeq[prop.Name] = ++seq;
						}
					}
				}
			}
			catch (Exception) {
				return Result(-1); // no "score" or not a JSON object
			}
			string info = Str(p, "info");
			if (IsJsonObject(info) && info != "{}") pl.Info = info;

			var ranking = new JsonObject();
			var ratio = new JsonObject();
			foreach (string rt in RankingTypes) {
				if (!sent.Contains(rt) && !pl.Best.ContainsKey(rt)) continue;
				var list = Sorted(rt);
				int rank = 0;
				double r = 0;
				if (pl.Best.ContainsKey(rt)) {
					rank = RankOf(list, rt, pl.Best[rt]);
					r = Math.Round(100.0 * rank / list.Count, 2);
				}
				ranking[rt] = rank;
				ratio[rt] = r;
			}
			return Ok().With("ranking", ranking).With("ratio", ratio);
		}

		static JsonObject RankingTop(Dictionary<string, string> p)
		{
			var rankers = new JsonObject();
			foreach (string rt in RankingTypes) {
				var list = Sorted(rt);
				if (list.Count == 0) continue;
				var arr = new JsonArray();
				foreach (var pl in list.Take(TopCount))
					arr.Add(new JsonObject { ["s"] = pl.Best[rt], ["r"] = RankOf(list, rt, pl.Best[rt]), ["u"] = pl.Uid, ["n"] = pl.Nick, ["info"] = pl.Info });
				rankers[rt] = arr;
			}
			return Ok().With("rankers", rankers);
		}

		static JsonObject RankingStat(Dictionary<string, string> p)
		{
			int target;
			if (!int.TryParse(Str(p, "target"), out target)) return Result(-1);
			Player pl = players.Values.FirstOrDefault(v => v.Uid == target);
			if (pl == null) return Result(-1);
			var info = JsonNode.Parse(pl.Info).AsObject();
			return Ok().With("info", info);
		}

		static JsonObject CloudSave(Dictionary<string, string> p)
		{
			string accessId = Str(p, "accessId"), bytes = Str(p, "bytes");
			Player pl = Find(p);
			if (accessId == "" || bytes == "" || !IsBase64(bytes)) return Result(-1);
			if (pl == null || pl.Token != Str(p, "token")) return Result(-4);
			int appVersion;
			int.TryParse(Str(p, "appVersion"), out appVersion);
			cloud[accessId] = new CloudSlot { Bytes = bytes, Uuid = pl.Uuid, AppVersion = appVersion };
			return Ok();
		}

		static JsonObject CloudLoad(Dictionary<string, string> p)
		{
			string accessId = Str(p, "accessId");
			Player pl = Find(p);
			if (accessId == "") return Result(-1);
			if (pl == null || pl.Token != Str(p, "token")) return Result(-4);
			CloudSlot slot;
			if (!cloud.TryGetValue(accessId, out slot)) return Result(-2);  // nothing stored
			int appVersion;
			if (int.TryParse(Str(p, "appVersion"), out appVersion) && slot.AppVersion > appVersion) return Result(-1); // saved by a newer app
			// the data holds the saving player's uuid, so the client takes that player's token with it
			Player owner;
			string token = players.TryGetValue(slot.Uuid, out owner) ? owner.Token : pl.Token;
			return Ok().With("bytes", slot.Bytes).With("token", token);
		}

		// ---- IAP / coupon server ----

		static JsonObject IapSign(Dictionary<string, string> p)
		{
			string uuid = Str(p, "uuid");
			if (uuid == "") uuid = Guid.NewGuid().ToString("N");
			Console.WriteLine("sign: " + uuid + " from country " + Str(p, "country"));
			return Ok().With("uuid", uuid).With("purchased", 0);
		}

		static JsonObject Coupon(Dictionary<string, string> p)
		{
			string uuid = Str(p, "uuid"), code = Str(p, "CouponCode").Trim().ToUpperInvariant();
			CouponReward c;
			if (uuid == "" || !coupons.TryGetValue(code, out c) || (c.OnlyFor != null && c.OnlyFor != uuid) || !usedCoupons.Add(uuid + "|" + code))
				return Result(0);
			return Result(1).With("CatCoin", c.CatCoin).With("ACat", c.ACat).With("CatGacha", c.CatGacha);
		}

		static JsonObject AutoReward(Dictionary<string, string> p)
		{
			string uuid = Str(p, "uuid");
			if (uuid == "") return Result(-1);
			var rewards = new JsonArray();
			string today = DateTime.UtcNow.ToString("yyyyMMdd");
			string given;
			if (!dailyGiven.TryGetValue(uuid, out given) || given != today) {
				dailyGiven[uuid] = today;
				string code = "DAILY" + today + Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(uuid))).Substring(0, 8);
				coupons[code] = new CouponReward { CatCoin = 300, OnlyFor = uuid };
				rewards.Add(code);
			}
			return Ok().With("rewards", rewards);
		}

		static JsonObject HasAutoReward(Dictionary<string, string> p)
		{
			string uuid = Str(p, "uuid");
			if (uuid == "") return Result(-1);
			string given;
			bool has = !dailyGiven.TryGetValue(uuid, out given) || given != DateTime.UtcNow.ToString("yyyyMMdd");
			return Ok().With("hasReward", has ? 1 : 0);
		}

		// ---- helpers ----

		static List<Player> Sorted(string rt)
		{
			return players.Values.Where(v => v.Best.ContainsKey(rt))
				.OrderByDescending(v => v.Best[rt]).ThenBy(v => v.BestSeq[rt]).ToList();
		}

		// competition ranking: 1 + the number of players with a higher best score
		static int RankOf(List<Player> sorted, string rt, int score)
		{
			return 1 + sorted.Count(v => v.Best[rt] > score);
		}

		static Player Find(Dictionary<string, string> p)
		{
			Player pl;
			return players.TryGetValue(Str(p, "uuid"), out pl) ? pl : null;
		}

		static string Str(Dictionary<string, string> p, string key)
		{
			string v;
			return p != null && p.TryGetValue(key, out v) && v != null ? v : "";
		}

		// the client builds "?k=v&k=v" without escaping anything: split by hand, undo only %XX (a '+' stays a '+')
		static Dictionary<string, string> ParseQuery(string rawUrl)
		{
			var d = new Dictionary<string, string>();
			int q = rawUrl.IndexOf('?');
			if (q < 0) return d;
			foreach (string part in rawUrl.Substring(q + 1).Split('&')) {
				if (part == "") continue;
				int eq = part.IndexOf('=');
				string k = eq < 0 ? part : part.Substring(0, eq), v = eq < 0 ? "" : part.Substring(eq + 1);
				d[Uri.UnescapeDataString(k)] = Uri.UnescapeDataString(v);
			}
			return d;
		}

		// POST bodies are one JSON object (ANMiniJSON.Json.Serialize of the parameters); nested JSON stays raw text
		static bool ParseBody(string body, Dictionary<string, string> p)
		{
			try {
				using (var doc = JsonDocument.Parse(body)) {
					if (doc.RootElement.ValueKind != JsonValueKind.Object) return false;
					foreach (var prop in doc.RootElement.EnumerateObject()) {
						var v = prop.Value;
						p[prop.Name] = v.ValueKind == JsonValueKind.String ? v.GetString()
							: v.ValueKind == JsonValueKind.Null ? "" : v.GetRawText();
					}
				}
				return true;
			}
			catch (Exception) {
				return false;
			}
		}

		static string SlackText(string body)
		{
			string s = body.Trim();
			if (s.StartsWith("payload=")) s = Uri.UnescapeDataString(s.Substring(8).Replace('+', ' '));
			try {
				using (var doc = JsonDocument.Parse(s)) {
					JsonElement t;
					if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("text", out t))
						return t.ValueKind == JsonValueKind.String ? t.GetString() : t.GetRawText();
				}
			}
			catch (Exception) { }
			return s;
		}

		static bool IsJsonObject(string s)
		{
			try {
				using (var doc = JsonDocument.Parse(s)) return doc.RootElement.ValueKind == JsonValueKind.Object;
			}
			catch (Exception) {
				return false;
			}
		}

		static bool IsBase64(string s)
		{
			try { Convert.FromBase64String(s); return true; }
			catch (FormatException) { return false; }
		}

		static string NewToken() { return RandomNumberGenerator.GetHexString(32, true); }
		static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		static JsonObject Result(int r) { return new JsonObject { ["result"] = r }; }
		static JsonObject Ok() { return Result(0); }

		static JsonObject With(this JsonObject o, string key, JsonNode v)
		{
			o[key] = v;
			return o;
		}

		static void Send(HttpListenerContext ctx, int status, string type, string text)
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = data.Length;
			ctx.Response.OutputStream.Write(data, 0, data.Length);
			ctx.Response.Close();
		}
	}
}
