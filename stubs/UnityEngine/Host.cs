// Stand-in of the Unity engine (UnityEngine): the frame loop, clock, input, screen, application and PlayerPrefs.
// Host is the small surface the example and the tests drive; no script calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> routines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>While set, new objects are prefabs: kept, not live until instantiated.</summary>
		public static bool MakingPrefabs;
		public static bool Quit { get; internal set; }
		public static Action<string> Print = Console.WriteLine;

		public static IEnumerable<GameObject> Objects => objects.ToArray();

		internal static MethodInfo Find(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out var m))
			{
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = Array.Find(t.GetMethods(all | BindingFlags.DeclaredOnly), x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
			}
			return m;
		}

		internal static void Report(Exception e, string where) => Print($"exception in {where}: {e.GetType().Name}: {e.Message}");

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			Step(co);
			if (!co.done) routines.Add(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
				co.wait = co.routine.Current;
				co.frame = Time.frameCount;
				if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
			}
			catch (Exception e)
			{
				co.done = true;
				Report(e, co.owner.GetType().Name + " routine");
			}
		}

		static bool Ready(Coroutine co) => co.frame < Time.frameCount && co.wait switch
		{
			WaitForSeconds => Time.time >= co.until,
			Coroutine other => other.done,
			WWW www => www.isDone,
			_ => true,
		};

		/// <summary>Runs one frame: Start, Update, coroutines, trigger checks.</summary>
		public static void Frame()
		{
			Time.Advance(1f / 60);
			// Only Start and Update are sent, with Start on the first frame a behaviour is active
			// and enabled; Unity also sends Awake, OnEnable, FixedUpdate, LateUpdate and more.
			foreach (var mb in Behaviours())
				if (!mb.started && mb.enabled)
				{
					mb.started = true;
					mb.Call("Start", null);
				}
			foreach (var mb in Behaviours())
				if (mb.started && mb.enabled && !mb.destroyed) mb.Call("Update", null);
			foreach (var co in routines.ToArray())
				if (co.done || !co.owner) co.done = true;
				else if (Ready(co)) Step(co);
			routines.RemoveAll(co => co.done);
			Physics.CheckTriggers();
			Input.EndFrame();
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
				if (go.active && !go.destroyed)
					foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		/// <summary>The app goes to the background for that many seconds and comes back.</summary>
		public static void Pause(float seconds)
		{
			foreach (var mb in Behaviours()) mb.Call("OnApplicationPause", true);
			Time.realtime += seconds;
			foreach (var mb in Behaviours()) mb.Call("OnApplicationPause", false);
		}

		public static void SetMouse(Vector3 position, bool down, bool up)
		{
			Input.mousePosition = position;
			Input.down = down;
			Input.up = up;
		}

		public static void PressKey(string name) => Input.keys.Add(name);
	}

	public static class Time
	{
		public static float timeScale { get; set; } = 1;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		internal static float realtime;
		public static float realtimeSinceStartup => realtime;

		/// <summary>
		/// Each frame counts exactly the given step, 1/60 s from Frame, scaled by timeScale; Unity
		/// measures the real frame time.
		/// </summary>
		internal static void Advance(float frame)
		{
			frameCount++;
			deltaTime = frame * timeScale;
			time += deltaTime;
			realtime += frame;
		}
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static readonly HashSet<string> keys = new HashSet<string>();
		internal static bool down, up;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKeyDown(string name) => keys.Contains(name);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key.ToString().ToLowerInvariant());
		internal static void EndFrame() { keys.Clear(); down = up = false; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 480;
		public static int height { get; set; } = 800;
	}

	public enum SystemLanguage { Danish, English, French, German, Spanish, Unknown }

	public static class Application
	{
		public static int targetFrameRate { get; set; }
		/// <summary>
		/// Fixed at false; Unity returns true inside the editor.
		/// </summary>
		public static bool isEditor => false;

		public static SystemLanguage systemLanguage
		{
			get
			{
				// The language comes from the LANG environment variable and is Unknown when that
				// is unset or unmatched; Unity asks the operating system.
				var lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				foreach (var (code, language) in new[] { ("en", SystemLanguage.English), ("da", SystemLanguage.Danish), ("de", SystemLanguage.German), ("fr", SystemLanguage.French), ("es", SystemLanguage.Spanish) })
					if (lang.StartsWith(code)) return language;
				return SystemLanguage.Unknown;
			}
		}

		/// <summary>
		/// Prints the address instead of opening it in a browser as Unity does.
		/// </summary>
		public static void OpenURL(string url) => Host.Print("opened " + url);

		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.Quit = true;
		}
	}

	// Kept in the file that KIWI_PREFS names, one "type<TAB>key<TAB>value" a line.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string File => Environment.GetEnvironmentVariable("KIWI_PREFS") is { Length: > 0 } f ? f : "kiwi-prefs.txt";

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (System.IO.File.Exists(File))
					foreach (var line in System.IO.File.ReadAllLines(File))
					{
						var f = line.Split('\t', 3);
						if (f.Length == 3) prefs[f[1]] = f[0] == "i" ? int.Parse(f[2]) : f[2];
					}
				return prefs;
			}
		}

		public static bool HasKey(string key) => key != null && Prefs.ContainsKey(key);
		public static int GetInt(string key) => HasKey(key) && Prefs[key] is int i ? i : 0;
		public static string GetString(string key) => HasKey(key) && Prefs[key] is string s ? s : "";
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void SetString(string key, string value) => Prefs[key] = value;
		public static void DeleteKey(string key) => Prefs.Remove(key);
		public static void DeleteAll() => Prefs.Clear();

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var (k, v) in Prefs) lines.Add((v is int ? "i" : "s") + "\t" + k + "\t" + v);
			System.IO.File.WriteAllLines(File, lines);
		}
	}
}
