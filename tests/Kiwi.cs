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
	public readonly string Prefs = Path.GetTempFileName();
	public Dictionary<string, string> Env = new Dictionary<string, string> { ["LANG"] = "en_GB.UTF-8" };

	public Kiwi(string prefs = null) => File.WriteAllText(Prefs, prefs ?? "");

	// A player who chose English and saw the notice before; stars and more as given.
	public static Kiwi Returning(string more = "") =>
		new Kiwi("i\tversion\t50\ni\tfruit\t0\ni\tpaces\t0\ni\tmusic\t1\ni\tsound\t1\ns\tlocale\tEN\n" + more.Replace(' ', '\t').Replace(';', '\n'));

	public static Process Start(string dll, string args, IDictionary<string, string> env)
	{
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll) + " " + args)
		{ RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		foreach (var (k, v) in env) if (v == null) info.Environment.Remove(k); else info.Environment[k] = v;
		return Process.Start(info);
	}

	/// <summary>Runs the example on the commands, one a line; returns what it printed.</summary>
	public string Play(string commands, string args = "--seed 7")
	{
		var env = new Dictionary<string, string>(Env) { ["KIWI_PREFS"] = Prefs };
		using var p = Start("kiwi-example.dll", args, env);
		p.StandardInput.Write(commands.Replace(';', '\n') + "\n");
		p.StandardInput.Close();
		var output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		Assert.DoesNotContain("exception", output);
		return output;
	}

	public string Pref(string key) => File.ReadAllLines(Prefs).Select(l => l.Split('\t')).FirstOrDefault(f => f[1] == key)?[2];

	/// <summary>The screens printed after each command: the screen's name and its lines up to the 3D line.</summary>
	public static List<string> Screens(string output) =>
		("\n" + output).Split("\nscreen ").Skip(1).Select(s => s.Split("\n3d:")[0]).ToList();
}

/// <summary>The server stand-in on a free loopback port, with its own players file.</summary>
public sealed class GameServer : IDisposable
{
	public readonly string Players = Path.GetTempFileName();
	public readonly string Url;
	Process process;

	public GameServer(string seed = "1002|12\n1003|5\n1004|30")
	{
		var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		Url = "http://127.0.0.1:" + port;
		var seedFile = Path.GetTempFileName();
		File.WriteAllText(seedFile, seed);
		File.WriteAllText(Players, "");
		process = Kiwi.Start("kiwi-server.dll", $"{port} {Players} {seedFile}", new Dictionary<string, string>());
		Assert.StartsWith("listening", process.StandardOutput.ReadLine());
	}

	public string Player(string uid) => File.ReadAllLines(Players).FirstOrDefault(l => l.StartsWith(uid + "|"));

	public string Get(string path) => new System.Net.Http.HttpClient().GetStringAsync(Url + path).Result;

	public void Dispose()
	{
		if (!process.HasExited) process.Kill();
		process.Dispose();
	}

	public Kiwi Connected(Kiwi kiwi, string user = "1001")
	{
		kiwi.Env["KIWI_SERVER"] = Url;
		kiwi.Env["FACEBOOK_USER"] = user;
		return kiwi;
	}
}
