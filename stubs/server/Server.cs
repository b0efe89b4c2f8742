// Stand-in of the game's server (game-host.example/Kiwi/*.php) and of Facebook's graph (graph.facebook.com):
// one HTTP server on loopback. Usage: kiwi-server PORT PLAYERS_FILE [SEED_FILE]
// Players are kept in PLAYERS_FILE; accounts (id|name|friends) come from accounts.txt beside the server;
// SEED_FILE (uid|paces a line) adds players that are not there yet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

static class Server
{
	static readonly string[] Fields = { "music", "sound", "share1", "share2", "iMagnet", "i50", "i100", "i200", "fruit", "paces", "locale" };
	static readonly Dictionary<string, (string name, string[] friends)> accounts = new Dictionary<string, (string, string[])>();
	static readonly Dictionary<string, Dictionary<string, string>> players = new Dictionary<string, Dictionary<string, string>>();
	static readonly Dictionary<string, List<Dictionary<string, string>>> posts = new Dictionary<string, List<Dictionary<string, string>>>();
	static string playersFile;

	// A blank 1x1 PNG: the placeholder for every picture.
	static readonly byte[] Picture = Convert.FromBase64String(
		"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

	static int Main(string[] args)
	{
		playersFile = args[1];
		foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "accounts.txt")))
			if (line.Split('|') is { Length: 3 } a) accounts[a[0]] = (a[1], a[2].Split(',', StringSplitOptions.RemoveEmptyEntries));
		if (File.Exists(playersFile))
			foreach (var line in File.ReadAllLines(playersFile))
				if (line.Split('|') is { Length: 12 } p) players[p[0]] = Fields.Zip(p.Skip(1)).ToDictionary(x => x.First, x => x.Second);
		if (args.Length > 2)
			foreach (var line in File.ReadAllLines(args[2]))
				if (line.Split('|') is { Length: 2 } s && !players.ContainsKey(s[0]))
					players[s[0]] = Fields.ToDictionary(f => f, f => f == "paces" ? s[1] : f == "locale" ? "EN" : f == "music" || f == "sound" ? "1" : "0");
		Save();

		var listener = new HttpListener();
		listener.Prefixes.Add($"http://127.0.0.1:{args[0]}/");
		listener.Start();
		Console.WriteLine("listening on http://127.0.0.1:" + args[0]);
		while (true)
		{
			var context = listener.GetContext();
			var (status, body, type) = Answer(context.Request);
			context.Response.StatusCode = status;
			context.Response.ContentType = type;
			context.Response.OutputStream.Write(body);
			context.Response.Close();
		}
	}

	static void Save() => File.WriteAllLines(playersFile, players.Select(p => p.Key + "|" + string.Join("|", Fields.Select(f => p.Value[f]))));

	static (int, byte[], string) Text(string s, int status = 200) => (status, Encoding.UTF8.GetBytes(s), "text/plain");
	static (int, byte[], string) Json(object o, int status = 200) => (status, JsonSerializer.SerializeToUtf8Bytes(o), "application/json");

	static (int, byte[], string) Answer(HttpListenerRequest request)
	{
		var form = new Dictionary<string, string>();
		if (request.HasEntityBody)
			foreach (var pair in new StreamReader(request.InputStream).ReadToEnd().Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				var kv = pair.Split('=', 2);
				form[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(kv.Length > 1 ? kv[1] : "");
			}
		var path = request.Url.AbsolutePath;
		return path.StartsWith("/Kiwi/") ? Game(path.Substring(6), form) : Graph(path.Trim('/').Split('/'), request, form);
	}

	static (int, byte[], string) Game(string page, Dictionary<string, string> form)
	{
		form.TryGetValue("uid", out var uid);
		switch (page)
		{
			case "userLoad.php":
				if (string.IsNullOrEmpty(uid)) return Text("error: no uid");
				if (players.TryGetValue(uid, out var known)) return Text(string.Join("|", Fields.Select(f => known[f])));
				players[uid] = Fields.ToDictionary(f => f, f => form.TryGetValue(f, out var v) ? v : "0");
				Save();
				return Text("user created");
			case "userUpdate.php":
				if (uid == null || !players.TryGetValue(uid, out var player) || !form.TryGetValue("pack", out var pack)) return Text("error: unknown player");
				var kv = pack.Split('|');
				foreach (var (k, v) in kv[0].Split(',').Zip(kv[1].Split(','))) if (Fields.Contains(k)) player[k] = v;
				Save();
				return Text("updated");
			case "userFriends.php":
				return Text(Board(form.GetValueOrDefault("friends", "").Split(',').Where(players.ContainsKey).Distinct()));
			case "userWorld.php":
				return Text(Board(players.Keys));
		}
		return Text("error: no such page", 404);
	}

	static string Board(IEnumerable<string> uids)
	{
		var best = uids.OrderByDescending(u => int.Parse(players[u]["paces"])).Take(10).ToList();
		return string.Join(",", best) + "|" + string.Join(",", best.Select(u => players[u]["paces"]));
	}

	static (int, byte[], string) Graph(string[] path, HttpListenerRequest request, Dictionary<string, string> form)
	{
		// For me, the access token is taken as the account id itself; the real graph works out the
		// user from the token.
		var id = path[0] == "me" ? request.QueryString["access_token"] ?? "" : path[0];
		if (!accounts.TryGetValue(id, out var account)) return Json(new { error = new { message = "Unknown account " + path[0] } }, 404);
		var edge = path.Length > 1 ? path[1] : "";
		if (edge == "picture") return (200, Picture, "image/png");
		if (edge == "friends")
			return Json(new { data = account.friends.Where(accounts.ContainsKey).Select(f => new { id = f, name = accounts[f].name }) });
		if (edge == "feed" || edge == "apprequests")
		{
			var key = id + "/" + edge;
			if (!posts.ContainsKey(key)) posts[key] = new List<Dictionary<string, string>>();
			if (request.HttpMethod == "POST") posts[key].Add(form);
			// The real graph answers a post with the new post's id; this stub answers every
			// request on these edges, posts included, with the whole list kept for that account
			// and edge.
			return Json(new { data = posts[key] });
		}
		if (edge != "") return Json(new { error = new { message = "Unknown edge " + edge } }, 404);
		// The real graph returns both name and id for a user by default; this stub adds the name
		// only when fields is exactly name.
		return request.QueryString["fields"] == "name" ? Json(new { name = account.name, id }) : Json(new { id });
	}
}
