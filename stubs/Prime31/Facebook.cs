// Stand-in of the Prime31 Facebook plugin (FacebookAndroid, Facebook): signs in the account that FACEBOOK_USER names
// when the graph stand-in knows it, and talks to the graph through the engine's WWW. Results come on a later frame:
// sign-in and dialogs, which the player taps through, half a second later in the text of the TextMesh on the
// GameController; graph requests to their handler.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookAndroid
{
	internal static string session;

	public static void init(bool printDebug) => FacebookManager.Get();

	public static void login() => FacebookManager.Later(Login());

	static IEnumerator Login()
	{
		yield return new WaitForSeconds(0.5f);
		var account = Environment.GetEnvironmentVariable("FACEBOOK_USER");
		if (!string.IsNullOrEmpty(account) && new WWW(Facebook.Graph(account + "?fields=id", account)).error == null)
			session = account;
		FacebookManager.Report("loggedin=" + (session != null ? 1 : 0));
	}

	public static void logout()
	{
		session = null;
		GameObject.FindGameObjectWithTag("GameController")?.SendMessage("LoggedOut", SendMessageOptions.DontRequireReceiver);
	}

	public static bool isSessionValid() => session != null;

	public static void showDialog(string dialogType, Dictionary<string, string> parameters) =>
		FacebookManager.Later(Dialog(dialogType, parameters));

	static IEnumerator Dialog(string dialogType, Dictionary<string, string> parameters)
	{
		yield return new WaitForSeconds(0.5f);
		bool posted = false;
		if (session != null)
		{
			var form = new WWWForm();
			foreach (var (k, v) in parameters) form.AddField(k, v);
			posted = new WWW(Facebook.Graph("me/" + dialogType, session), form).error == null;
		}
		FacebookManager.Report("dialog=" + (posted ? 1 : 0));
	}
}

public sealed class Facebook
{
	public static readonly Facebook instance = new Facebook();

	internal static string Graph(string path, string token) =>
		"https://graph.facebook.com/" + path + (path.Contains('?') ? "&" : "?") + "access_token=" + Uri.EscapeDataString(token ?? "");

	public void graphRequest(string path, Action<string, object> completionHandler) =>
		FacebookManager.Later(Request(path, completionHandler));

	static IEnumerator Request(string path, Action<string, object> completionHandler)
	{
		yield return null;
		if (FacebookAndroid.session == null) { completionHandler("no session", null); yield break; }
		var data = new WWW(Graph(path, FacebookAndroid.session));
		if (data.error != null) completionHandler(data.error, null);
		else completionHandler(null, Prime31.Json.Decode(data.text));
	}
}

// The plugin's own object in the scene, on which its work runs frame by frame.
public sealed class FacebookManager : MonoBehaviour
{
	static FacebookManager manager;

	internal static FacebookManager Get()
	{
		if (!manager) manager = new GameObject("FacebookManager").AddComponent<FacebookManager>();
		return manager;
	}

	internal static void Later(IEnumerator routine) => Get().StartCoroutine(routine);

	internal static void Report(string state)
	{
		var gc = GameObject.FindGameObjectWithTag("GameController");
		if (gc && gc.GetComponent<TextMesh>() is TextMesh text) text.text = state;
	}
}
