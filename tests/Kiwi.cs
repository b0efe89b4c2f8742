// Runs the built example (and, where a job needs it, the server stand-in) as child processes, as a player would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Xunit;

public sealed class Kiwi
{
	/// <summary>
	/// Each instance gets its own temp prefs file, so tests never share saved state between them.
	/// </summary>
	public readonly string Prefs = Path.GetTempFileName();
	public Dictionary<string, string> Env = new Dictionary<string, string> { ["LANG"] = "en_GB.UTF-8" };

	/// <summary>
	/// A null argument writes an empty prefs file, which the example treats as a first start.
	/// </summary>
	public Kiwi(string prefs = null) => File.WriteAllText(Prefs, prefs ?? "");

	// A player who chose English and saw the notice before; stars and more as given.
	public static Kiwi Returning(string more = "") =>
		new Kiwi("i\tversion\t50\ni\tfruit\t0\ni\tpaces\t0\ni\tmusic\t1\ni\tsound\t1\ns\tlocale\tEN\n" + more.Replace(' ', '\t').Replace(';', '\n'));

	public static Process Start(string dll, string args, IDictionary<string, string> env)
	{
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll) + " " + args)
		{ RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		// A null value removes the variable, so the child does not inherit the runner's own value.
		// StartTests clears LANG this way.
		foreach (var (k, v) in env) if (v == null) info.Environment.Remove(k); else info.Environment[k] = v;
		return Process.Start(info);
	}

	/// <summary>Runs the example on the commands, one a line; returns what it printed.</summary>
	public string Play(string commands, string args = "--seed 7")
	{
		// This copies Env, so KIWI_PREFS does not stay in this instance's Env.
		var env = new Dictionary<string, string>(Env) { ["KIWI_PREFS"] = Prefs };
		using var p = Start("kiwi-example.dll", args, env);
		p.StandardInput.Write(commands.Replace(';', '\n') + "\n");
		// Closing stdin ends the input, so the example exits. Without this, ReadToEnd below would
		// wait forever.
		p.StandardInput.Close();
		// Output is read to the end before waiting. If it were read after waiting, a full output
		// pipe could stall both processes.
		var output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		Assert.DoesNotContain("exception", output);
		return output;
	}

	/// <summary>
	/// Prefs lines are tab-separated as type, key, value. This returns null when no line has the
	/// key.
	/// </summary>
	public string Pref(string key) => File.ReadAllLines(Prefs).Select(l => l.Split('\t')).FirstOrDefault(f => f[1] == key)?[2];

	/// <summary>The screens printed after each command: the screen's name and its lines up to the 3D line.</summary>
	public static List<string> Screens(string output) =>
		("\n" + output).Split("\nscreen ").Skip(1).Select(s => s.Split("\n3d:")[0]).ToList();
}

/// <summary>The server stand-in on a free loopback port, with its own players file.</summary>
public sealed class GameServer : IDisposable
{
	public readonly string Players;
	public readonly string Url;
	Process process;

	/// <summary>
	/// The seed text is written unchanged to a temp file that the server reads.
	/// </summary>
	public GameServer(string seed = "1002|12\n1003|5\n1004|30", string players = null)
	{
		Players = players ?? Path.GetTempFileName();
		// Binding port 0 lets the OS pick a free port. The listener is stopped so the server can
		// bind that port itself.
		var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		Url = "http://127.0.0.1:" + port;
		var seedFile = Path.GetTempFileName();
		File.WriteAllText(seedFile, seed);
		// Only a fresh temp file is cleared. A players file passed in keeps what the test put
		// there.
		if (players == null) File.WriteAllText(Players, "");
		process = Kiwi.Start("kiwi-server.dll", $"{port} {Players} {seedFile}", new Dictionary<string, string>());
		// This blocks until the server's first line, so no request is sent before it listens.
		Assert.StartsWith("listening", process.StandardOutput.ReadLine());
	}

	/// <summary>
	/// The "|" keeps uid 1001 from matching a line that starts with 10010.
	/// </summary>
	public string Player(string uid) => File.ReadAllLines(Players).FirstOrDefault(l => l.StartsWith(uid + "|"));

	public string Get(string path) => new System.Net.Http.HttpClient().GetStringAsync(Url + path).Result;

	/// <summary>
	/// This throws on any non-success status.
	/// </summary>
	public void Post(string path, Dictionary<string, string> form) =>
		new System.Net.Http.HttpClient().PostAsync(Url + path, new System.Net.Http.FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();

	public void Dispose()
	{
		if (!process.HasExited) process.Kill();
		process.Dispose();
	}

	/// <summary>
	/// The default user 1001 is not in the default seed, which has 1002 to 1004.
	/// </summary>
	public Kiwi Connected(Kiwi kiwi, string user = "1001")
	{
		kiwi.Env["KIWI_SERVER"] = Url;
		kiwi.Env["FACEBOOK_USER"] = user;
		return kiwi;
	}
}

/// <summary>The example driven one command at a time, as a player reads each screen before the next move.</summary>
public sealed class Session : IDisposable
{
	readonly Process process;
	public readonly System.Text.StringBuilder Log = new System.Text.StringBuilder();
	public string Screen { get; private set; }

	/// <summary>
	/// Reading here takes the first screen, so Screen is set before the first Do.
	/// </summary>
	public Session(Kiwi kiwi, string args = "--seed 7")
	{
		var env = new Dictionary<string, string>(kiwi.Env) { ["KIWI_PREFS"] = kiwi.Prefs };
		process = Kiwi.Start("kiwi-example.dll", args, env);
		Read();
	}

	public string Do(string command)
	{
		process.StandardInput.WriteLine(command);
		return Read();
	}

	/// <summary>
	/// A screen ends at its "3d:" line. If output ends first, whatever was read so far is returned.
	/// </summary>
	string Read()
	{
		var screen = new System.Text.StringBuilder();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != null)
		{
			screen.AppendLine(line);
			if (line.StartsWith("3d:")) break;
		}
		Log.Append(screen);
		Assert.DoesNotContain("exception", screen.ToString());
		return Screen = screen.ToString();
	}

	/// <summary>
	/// This takes the first number after "name " on the current screen. It gives "" when absent, so
	/// int.Parse on it throws.
	/// </summary>
	public string Get(string name) => System.Text.RegularExpressions.Regex.Match(Screen, name + @" (-?[\d.]+)").Groups[1].Value;

	// What lies ahead in each lane: L, C, R, each a list of (object, distance).
	public Dictionary<string, List<(string name, int distance)>> Ahead()
	{
		// "L [rock1 12, fruit 5]" gives L → [(rock1, 12), (fruit, 5)]. Empty brackets give an
		// empty list, and an unprinted lane has no key.
		var lanes = new Dictionary<string, List<(string, int)>>();
		foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(Screen, @"([LCR]) \[([^\]]*)\]"))
			lanes[m.Groups[1].Value] = m.Groups[2].Value.Split(", ", StringSplitOptions.RemoveEmptyEntries)
				.Select(s => s.Split(' ')).Select(s => (s[0], int.Parse(s[1]))).ToList();
		return lanes;
	}

	public static bool IsObstacle(string name) => name.StartsWith("rock") || name.StartsWith("board") || name.StartsWith("tree");

	/// <summary>One move of a player who keeps clear of obstacles, goes for what it wants when the way is clear,
	/// and uses the wings or the shield when trapped.</summary>
	public string Steer(string wanted = "fruit", string escape = "fly")
	{
		var ahead = Ahead();
		var pivot = int.Parse(Get("pivot"));
		// A pivot above 4 is the left lane (0), below -4 the right lane (2), otherwise the centre.
		var lane = pivot > 4 ? 0 : pivot < -4 ? 2 : 1;
		var names = new[] { "L", "C", "R" };
		// This uses the first listed obstacle not more than 2 behind, or 99 when there is none.
		int Danger(int l) => ahead[names[l]].Where(o => o.distance > -3 && IsObstacle(o.name))
			.Select(o => o.distance).DefaultIfEmpty(99).First();
		// This only counts wanted items at 0 or ahead that come before that lane's danger. A name
		// like "nothing" never matches, so steering only dodges.
		int Want(int l) => ahead[names[l]].Where(o => o.name.StartsWith(wanted) && o.distance > -1 && o.distance < Danger(l)).Select(o => o.distance).DefaultIfEmpty(99).First();
		// Nearest wanted item wins first, then the farther obstacle. The cap at 30 makes all
		// distant ones tie, then the lane nearest the current one wins.
		var target = Enumerable.Range(0, 3).OrderBy(l => Want(l)).ThenByDescending(l => Math.Min(Danger(l), 30)).ThenBy(l => Math.Abs(l - lane)).First();
		var step = lane + Math.Sign(target - lane);
		// The kiwi moves one lane at a time. It stays put if the neighbouring lane has an obstacle
		// within 7.
		if (Danger(step) <= 7) target = lane;
		if (target == lane && Danger(lane) <= 7 && Screen.Contains($"[btn_{escape}]") && !Screen.Contains("shield on"))
			return Do(escape == "fly" ? "key 2" : "key 3");
		// While flying, it drops down when a wanted item is within 30 and the lane is clear past
		// 10.
		if (Screen.Contains("flying on") && Want(target) < 30 && Danger(target) > 10) return Do("key down");
		if (target == lane) return Do("wait 0.25");
		// Only the screen after the wait is returned. The key's screen goes to Log alone.
		Do(target < lane ? "key left" : "key right");
		return Do("wait 0.15");
	}

	public void Dispose()
	{
		// End of input lets the example exit before the process is disposed.
		process.StandardInput.Close();
		process.WaitForExit();
		process.Dispose();
	}
}
