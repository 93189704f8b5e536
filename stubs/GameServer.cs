// Stands in for the game's API server (CMirotraApiManager's API_SERVER_URL): a small HTTP server on 127.0.0.1
// answering the paths that CMirotraApiManager and CHKRequestMaker call, from what it was sent and has stored
// (players, flags, scores, user game info, GM rewards), kept in memory. Ranks are computed from the stored scores.
// A request after login carries the `hk_token` header: without it the answer is "TokenIsNull", with a token it
// doesn't know (e.g. after a restart) "TokenExpired", both with an error status.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public class GameServer
{
	public class Player
	{
		public long user_idx;
		public string player_id, nickname, platform = "google";
		public int flag_number;
		public long multiplay_score;
		public long[] singleplay_scores = new long[3];
		public Dictionary<string, string> game_info;
		public Dictionary<string, object> gm_reward;
	}

	readonly object sync = new object();
	readonly List<Player> players = new List<Player>();
	readonly Dictionary<string, Player> tokens = new Dictionary<string, Player>();
	HttpListener listener;
	public bool log;
	public int port { get; private set; }
	public string url { get { return "http://127.0.0.1:" + port + "/api"; } }

	// port 0: a free loopback port
	public GameServer start(int port = 0)
	{
		for (int tries = 0; ; tries++)
		{
			int p = port != 0 ? port : free_port();
			var l = new HttpListener();
			l.Prefixes.Add("http://127.0.0.1:" + p + "/");
			try { l.Start(); }
			catch (HttpListenerException) when (port == 0 && tries < 5) { continue; }
			listener = l;
			this.port = p;
			break;
		}
		new Thread(serve) { IsBackground = true }.Start();
		return this;
	}

	public void stop() { try { listener.Stop(); listener.Close(); } catch (Exception) { } }

	static int free_port()
	{
		var t = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		t.Start();
		int p = ((IPEndPoint)t.LocalEndpoint).Port;
		t.Stop();
		return p;
	}

	public Player player(string player_id, string nickname = null)
	{
		lock (sync)
		{
			var p = players.FirstOrDefault(x => x.player_id == player_id);
			if (p == null) players.Add(p = new Player { user_idx = players.Count + 1, player_id = player_id, nickname = nickname ?? player_id });
			return p;
		}
	}

	// A GM reward held for a player until the post box takes it.
	public void add_gm_reward(string player_id, long coin, long rune, int account_level)
	{
		lock (sync) player(player_id).gm_reward = new Dictionary<string, object> { ["coin"] = coin, ["rune"] = rune, ["account_level"] = account_level };
	}

	// Rewards from a file: {"player_id": {"coin": 100, "rune": 4, "account_level": 0}, ...}
	public void load_gm_rewards(string file)
	{
		using var doc = JsonDocument.Parse(File.ReadAllText(file));
		foreach (var p in doc.RootElement.EnumerateObject())
		{
			long get(string k) { return p.Value.TryGetProperty(k, out var v) ? v.GetInt64() : 0; }
			add_gm_reward(p.Name, get("coin"), get("rune"), (int)get("account_level"));
		}
	}

	void serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); } catch (Exception) { return; }
			int status = 200;
			string body;
			try
			{
				var form = new Dictionary<string, string>();
				string post = new StreamReader(ctx.Request.InputStream).ReadToEnd();
				foreach (var q in new[] { ctx.Request.Url.Query.TrimStart('?'), post })
					foreach (var kv in q.Split('&', StringSplitOptions.RemoveEmptyEntries))
					{
						var pair = kv.Split('=', 2);
						form[WebUtility.UrlDecode(pair[0])] = pair.Length > 1 ? WebUtility.UrlDecode(pair[1]) : "";
					}
				string path = ctx.Request.Url.AbsolutePath;
				path = path.Substring(path.LastIndexOf('/') + 1);
				lock (sync) body = answer(path, ctx.Request.HttpMethod, form, ctx.Request.Headers["hk_token"], ref status);
			}
			catch (Exception e) { status = 500; body = e.Message; }
			if (log) Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " -> " + status + " " + body);
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = status == 200 ? "application/json" : "text/plain";
			try { ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close(); }
			catch (Exception) { }
		}
	}

	string answer(string path, string method, Dictionary<string, string> form, string token, ref int status)
	{
		if (path == "userwithgoogleplayerid")
		{
			var p = player(form.GetValueOrDefault("player_id"), form.GetValueOrDefault("nickname"));
			if (form.ContainsKey("nickname")) p.nickname = form["nickname"];
			string new_token = Guid.NewGuid().ToString("N");
			tokens[new_token] = p;
			return json(login(p, new_token));
		}

		if (string.IsNullOrEmpty(token)) { status = 401; return "TokenIsNull"; }
		if (!tokens.TryGetValue(token, out var me)) { status = 401; return "TokenExpired"; }

		int mode = int.Parse(form.GetValueOrDefault("mode") ?? "0");
		int count = int.Parse(form.GetValueOrDefault("count") ?? "3");
		switch (path)
		{
		case "flags":
			if (method == "POST") me.flag_number = int.Parse(form["flag_number"]);
			return json(new Dictionary<string, object> { ["flag_number"] = me.flag_number });
		case "singleplayscoresv2":
			me.singleplay_scores[mode] = Math.Max(me.singleplay_scores[mode], long.Parse(form["score"]));
			return json(new Dictionary<string, object> { ["score"] = me.singleplay_scores[mode] });
		case "multiplayscoresv2":
			// the game's RefNetworkReward over its table: by rank, nothing under the mode's homeruns (CLASSIC 5, SPEED 20)
			using (var doc = JsonDocument.Parse(form["play_result"]))
			using (var table = JsonDocument.Parse(UnityEngine.Resources.Load<UnityEngine.TextAsset>("tables/ref_network_reward").text))
			{
				int myrank = doc.RootElement.GetProperty("myrank").GetInt32();
				int homeruns = doc.RootElement.GetProperty("scores").EnumerateArray().First(s => s.GetProperty("rank").GetInt32() == myrank).GetProperty("homerun_count").GetInt32();
				bool paid = homeruns >= (doc.RootElement.GetProperty("mode").GetInt32() == 0 ? 5 : 20);
				JsonElement? row = paid ? table.RootElement.EnumerateArray().Where(r => r.GetProperty("rank").GetInt32() == myrank).Cast<JsonElement?>().FirstOrDefault() : null;
				int win_point = row?.GetProperty("win_point").GetInt32() ?? 0, trophy = row?.GetProperty("trophy").GetInt32() ?? 0;
				me.multiplay_score += win_point;
				return json(new Dictionary<string, object> { ["win_point"] = win_point, ["trophy"] = trophy });
			}
		case "topuserrankings": return list(user_rows(p => p.multiplay_score, me).Take(count));
		case "userrankings": return list(around(user_rows(p => p.multiplay_score, me)));
		case "topflagrankings": return list(flag_rows(p => p.multiplay_score, me).Take(count));
		case "userflagrankings": return list(around(flag_rows(p => p.multiplay_score, me)));
		case "singleplaytopuserrankings": return list(user_rows(p => p.singleplay_scores[mode], me).Take(count));
		case "singleplayuserrankings": return list(around(user_rows(p => p.singleplay_scores[mode], me)));
		case "singleplaytopflagrankings": return list(flag_rows(p => p.singleplay_scores[mode], me).Take(count));
		case "singleplayuserflagrankings": return list(around(flag_rows(p => p.singleplay_scores[mode], me)));
		case "usergameinfov2":
			me.game_info = form;
			return "{}";
		case "usergameinfo":
			var other = players.FirstOrDefault(p => p.user_idx == long.Parse(form["user_idx"]));
			if (other?.game_info == null) return json(new Dictionary<string, object> { ["result"] = 1 });
			return json(new Dictionary<string, object> { ["result"] = 0, ["data"] = other.game_info.ToDictionary(kv => kv.Key, kv => (object)long.Parse(kv.Value)) });
		case "gmrewardlist":
		case "gmreward":
			var reward = me.gm_reward;
			if (path == "gmreward") me.gm_reward = null;
			if (reward == null) return json(new Dictionary<string, object> { ["result"] = 0 });
			return json(new Dictionary<string, object> { ["result"] = 1, ["reward"] = reward });
		case "startgame":
		case "verifyreceipt":
			return "{}";
		}
		status = 404;
		return "NotFound";
	}

	Dictionary<string, object> login(Player p, string token)
	{
		var rows = user_rows(x => x.multiplay_score, p);
		var flags = flag_rows(x => x.multiplay_score, p);
		var single_flags = flag_rows(x => x.singleplay_scores.Sum(), p);
		return new Dictionary<string, object>
		{
			["token"] = token, ["player_id"] = p.player_id, ["nickname"] = p.nickname, ["flag_number"] = p.flag_number,
			["rank"] = rows.FirstOrDefault(r => (int)r["me"] == 1)?["rank"] ?? 0L,
			["best_flag_number"] = flags.Count > 0 ? flags[0]["flag_number"] : 0,
			["state"] = 0,
			["user_flag_rank"] = flags.FirstOrDefault(r => (int)r["me"] == 1)?["rank"] ?? 0L,
			["cs_code"] = p.gm_reward != null ? 1 : 0,
			["singleplay_best_flag_number"] = single_flags.Count > 0 ? single_flags[0]["flag_number"] : 0,
			["multiplay_score"] = p.multiplay_score,
		};
	}

	// Players with a score, best first.
	List<Player> board(Func<Player, long> score) { return players.Where(p => score(p) > 0).OrderByDescending(score).ThenBy(p => p.user_idx).ToList(); }

	// The board's rows, rank 1 at the top; multiplay_rank is the player's place on the PvP board (0: none).
	List<Dictionary<string, object>> user_rows(Func<Player, long> score, Player me)
	{
		var pvp = board(p => p.multiplay_score);
		return board(score).Select((p, i) => new Dictionary<string, object>
		{
			["user_idx"] = p.user_idx, ["rank"] = (long)(i + 1), ["score"] = score(p), ["multiplay_rank"] = pvp.IndexOf(p) + 1,
			["nickname"] = p.nickname, ["flag_number"] = p.flag_number, ["platform"] = p.platform == "apple" ? 2 : 1,
			["account_level"] = p.game_info != null && p.game_info.ContainsKey("account_level") ? int.Parse(p.game_info["account_level"]) : 1,
			["me"] = p == me ? 1 : 0,
		}).ToList();
	}

	// Nations: the sum of their players' scores.
	List<Dictionary<string, object>> flag_rows(Func<Player, long> score, Player me)
	{
		return players.Where(p => p.flag_number != 0 && score(p) > 0).GroupBy(p => p.flag_number)
			.Select(g => (flag: g.Key, score: g.Sum(score))).OrderByDescending(g => g.score).ThenBy(g => g.flag)
			.Select((g, i) => new Dictionary<string, object> { ["flag_number"] = g.flag, ["rank"] = (long)(i + 1), ["score"] = g.score, ["me"] = g.flag == me.flag_number ? 1 : 0 })
			.ToList();
	}

	// The row marked "me" with the ones just above and below it.
	static IEnumerable<Dictionary<string, object>> around(List<Dictionary<string, object>> rows)
	{
		int i = rows.FindIndex(r => (int)r["me"] == 1);
		return i < 0 ? rows.Take(0) : rows.Skip(Math.Max(0, i - 1)).Take(i == 0 ? 2 : 3);
	}

	static string list(IEnumerable<Dictionary<string, object>> rows) { return json(new Dictionary<string, object> { ["list"] = rows.ToList() }); }
	static string json(object o) { return JsonSerializer.Serialize(o); }
}
