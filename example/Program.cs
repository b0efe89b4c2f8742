// The example host: builds the scene, runs frames and takes typed commands, one a line, printing the screen after each.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

static class Program
{
	/// <summary>
	/// The screen's centre in pixels, where Swipe and Drag start; with the 480×800 screen of Screen
	/// it is (240, 400), and integer division drops the half pixel of an odd size.
	/// </summary>
	static readonly Vector3 Middle = new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0);

	static int Main(string[] args)
	{
		// "--seed N" reseeds UnityEngine.Random so that a run repeats; the flag must be followed
		// by an integer.
		var seed = Array.IndexOf(args, "--seed");
		if (seed >= 0) UnityEngine.Random.seed = int.Parse(args[seed + 1]);
		if (args.Contains("facebook-test")) Scene.BuildFacebookTest();
		else Scene.BuildGame();
		// Sixty frames of 1/60 s, one second of game time, let every Start run and the opening
		// screen settle before the first print.
		for (int i = 0; i < 60; i++) Step();
		Print();
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			// The line splits into at most two parts, the command and the rest: "click btn_play"
			// gives ["click", "btn_play"], and a bare "key" gets an empty argument.
			var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			var arg = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "click": Click(arg); break;
				case "swipe": Swipe(arg); break;
				case "drag": Drag(float.Parse(arg)); break;
				case "key": Host.PressKey(arg); Step(); break;
				// Seconds become frames at 60 a second, rounded, so "wait 0.5" runs 30 frames and
				// "wait 0.01" runs one; a quit stops the loop early.
				case "wait": for (int i = 0; i < Math.Round(float.Parse(arg) * 60) && !Host.Quit; i++) Step(); break;
				case "pause": Host.Pause(float.Parse(arg)); break;
				default: Console.WriteLine("unknown command " + words[0]); break;
			}
			// Enough frames for a screen change to finish (ScreenGet pauses the run); none while the run goes on.
			for (int i = 0; i < 30 && words[0] != "wait" && GameControl.pause && !Host.Quit; i++) Step();
			Print();
		}
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>
	/// candidate is the screen found after the last frame, and announced is the last one put in
	/// passed; passed gathers the screens that came up since the last Print.
	/// </summary>
	static GameObject candidate, announced;
	static readonly List<GameObject> passed = new List<GameObject>();

	// A frame; a screen that came up stays noted once its Start has run, so that screens passed between prints are shown too.
	static void Step()
	{
		Host.Frame();
		// A candidate that still exists and differs from the last noted one is added once, however
		// many frames it stays up.
		if (candidate && candidate != announced) passed.Add(announced = candidate);
		candidate = Current();
	}

	static Camera Cam2D => GameObject.FindGameObjectWithTag("Cam2D").camera;

	static void Click(string name)
	{
		// Only an active object with that name and an enabled collider can be clicked; ones under
		// the current screen sort first, so a name several screens share, such as btn_no, picks
		// the shown one, and OrderBy keeps creation order otherwise.
		var button = Host.Objects.Where(o => o.name == name && o.active && o.collider is Collider c && c.enabled)
			.OrderBy(o => Current() is GameObject s && o.transform.IsChildOf(s.transform) ? 0 : 1).FirstOrDefault();
		if (button == null) { Console.WriteLine("no button " + name); return; }
		// The button's world position, projected through Cam2D, is the pixel that ScreenPointToRay
		// turns back into a ray through it.
		var at = Cam2D.WorldToScreenPoint(button.transform.position);
		// Press and release fall on separate frames; Input.EndFrame clears both flags after each
		// frame, so each is seen once.
		Host.SetMouse(at, true, false);
		Step();
		Host.SetMouse(at, false, true);
		Step();
	}

	static void Swipe(string direction)
	{
		var stroke = direction switch
		{
			"left" => new Vector3(-100, 0, 0), "right" => new Vector3(100, 0, 0),
			"up" => new Vector3(0, 100, 0), "down" => new Vector3(0, -100, 0),
			_ => throw new ArgumentException("swipe left|right|up|down"),
		};
		Host.SetMouse(Middle, true, false);
		Step();
		Host.SetMouse(Middle + stroke, false, false);
		Step();
		Host.SetMouse(Middle + stroke, false, true);
		Step();
	}

	static void Drag(float pixels)
	{
		Host.SetMouse(Middle, true, false);
		Step();
		// Ten even steps: "drag 50" moves 5, 10, … 50 pixels up, and a negative value moves down.
		for (int i = 1; i <= 10; i++)
		{
			Host.SetMouse(Middle + new Vector3(0, pixels * i / 10, 0), false, false);
			Step();
		}
		Host.SetMouse(Middle + new Vector3(0, pixels, 0), false, true);
		Step();
	}

	static bool IsChildOf(this Transform t, Transform root) => t == root || (t.parent != null && t.parent.IsChildOf(root));

	// The screen shown: the newest screen object, or the test scene's root.
	static GameObject Current() => Host.Objects.LastOrDefault(o => o.transform.parent == null &&
		(Scene.Screens.Any(s => o.name == s[0] + "(Clone)") || o.name == "facebook-test"));

	static void Print()
	{
		var screen = Current();
		// Screens noted since the last print, except the one still shown, are listed with all
		// their texts.
		foreach (var gone in passed.Where(g => g != screen))
			Console.WriteLine($"passed {gone.name.Replace("(Clone)", "")}: " + string.Join(" | ", Texts(gone.transform)));
		passed.Clear();
		// Scrolling is the screen root's y, printed only beyond 0.005 so that rounding noise stays
		// hidden.
		var scrolled = screen == null ? 0 : screen.transform.position.y;
		Console.WriteLine("screen " + (screen?.name.Replace("(Clone)", "") ?? "none") + (Math.Abs(scrolled) > 0.005f ? $" scrolled {scrolled:0.00}" : ""));
		if (screen != null) PrintTree(screen.transform);
		var kiwi = GameObject.FindGameObjectWithTag("Player");
		if (kiwi == null) return;
		var p = kiwi.transform.position;
		// eulerAngles gives 0 to 360, and values over 180 print as negative, so 355 shows as -5.
		var lane = kiwi.transform.parent.eulerAngles.z;
		var riding = Host.Objects.Where(o => o.transform.parent?.name.StartsWith("container") == true).ToList();
		// Avatars are grouped by their own names and everything else by prefab name, so three
		// rock1(Clone) give "rock1 3".
		var onCliffs = riding
			.GroupBy(o => o.GetComponent<avatar>() ? "avatar " + o.name : o.name.Replace("(Clone)", ""))
			.Select(g => g.Key + " " + g.Count());
		Console.WriteLine($"3d: kiwi ({p.x:0.0}, {p.y:0.0}, {p.z:0.0}) pivot {(lane > 180 ? lane - 360 : lane):0} " +
			$"shield {(KiwiScript.shield != null && KiwiScript.shield.active ? "on" : "off")} flying {(KiwiScript.flying ? "on" : "off")}" +
			$" | paces {GameControl.accumulated_paces} stars {GameControl.accumulated_fruit} timescale {Time.timeScale:0.00}" +
			$" | music {(GameControl.source.isPlaying ? "on" : "off")} volume {AudioListener.volume}" +
			$" | on cliffs: {string.Join(", ", onCliffs.OrderBy(s => s))}" +
			$" | ahead: {string.Join(" ", Lanes.Select(l => l.name + " [" + string.Join(", ", Ahead(riding, p, l.x)) + "]"))}");
	}

	/// <summary>
	/// Lane centres match Scene's container x values; Ahead counts an object as in a lane within
	/// 2.3, half the 4.6 spacing.
	/// </summary>
	static readonly (string name, float x)[] Lanes = { ("L", -4.6f), ("C", 0), ("R", 4.6f) };

	// What lies on the cliffs in a lane ahead of the kiwi, nearest first, as a player sees it coming.
	static IEnumerable<string> Ahead(IEnumerable<GameObject> riding, Vector3 kiwi, float lane) => riding
		.Select(o => (name: o.name.Replace("(Clone)", ""), at: o.transform.position))
		.Where(o => Math.Abs(o.at.x - lane) < 2.3f && o.at.z > kiwi.z - 1 && o.at.z < kiwi.z + 40)
		.OrderBy(o => o.at.z).Select(o => $"{o.name} {o.at.z - kiwi.z:0}");

	/// <summary>
	/// Depth first: the object's own text, with newlines made spaces, then its children's texts in
	/// order.
	/// </summary>
	static IEnumerable<string> Texts(Transform t) =>
		(t.GetComponent<TextMesh>() is TextMesh m ? new[] { m.text.Replace("\n", " ") } : new string[0]).Concat(t.Cast<Transform>().SelectMany(Texts));

	static void PrintTree(Transform t)
	{
		if (!t.gameObject.active) return;
		var go = t.gameObject;
		if (go.GetComponent<TextMesh>() is TextMesh text) Console.WriteLine($"  {go.name}: {text.text.Replace("\n", " | ")}");
		// A button is listed only while its collider is enabled, that is, while Click can find it.
		if (go.name.StartsWith("btn_") && go.collider.enabled) Console.WriteLine("  [" + go.name + "]");
		// Marker children (on, off, img) start with their renderer disabled, so they are printed
		// only once something enables them.
		if (go.renderer is Renderer r && r.enabled && t.parent.name.StartsWith("btn_")) Console.WriteLine($"  {t.parent.name}/{go.name} shown");
		foreach (Transform child in t) PrintTree(child);
	}
}
