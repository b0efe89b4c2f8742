/*
 * Runs the game through scripted command strings against a local GameServer, then checks the
 * screens that Kiwi.Screens cuts from the output, the prefs the game stored and the player records
 * and graph posts the server holds. Most tests get a game from server.Connected and run one script
 * with Play. Session instead runs commands one at a time, so a test can stop the server or post to
 * it between steps. Expected records follow Server.Fields after the uid: music, sound, share1,
 * share2, iMagnet, i50, i100, i200, fruit, paces, locale.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class FacebookTests
{
	const string Connect = "click btn_settings;click btn_fb1;click btn_do;wait 1";

	[Fact]
	public void ConnectCreatesOrRestoresThePlayer_DisconnectResets_ARefusedSignInFails()
	{
		using var server = new GameServer();
		var fresh = server.Connected(Kiwi.Returning("i fruit 7;i tip 4"));
		var output = fresh.Play(Connect);
		Assert.Contains("Talking with Facebook.", output);
		Assert.Contains("passed scr_status: Fetching player data.", output);
		Assert.Contains("btn_fb2/img shown", Kiwi.Screens(output).Last());
		// A new player is created from the local prefs: music and sound 1, fruit 7, paces 0,
		// locale EN.
		Assert.Equal("1001|1|1|0|0|0|0|0|0|7|0|EN", server.Player("1001"));
		Assert.Equal("1001", fresh.Pref("uid"));

		var known = server.Connected(Kiwi.Returning("i fruit 7"), "1002");
		known.Play(Connect);
		// For a player the server already knows, the server's values replace the local ones: paces
		// becomes 12, and the local fruit of 7 is dropped for 0.
		Assert.Equal("12", known.Pref("paces"));
		Assert.Equal("0", known.Pref("fruit"));
		var gone = known.Play("wait 2;click btn_settings;click btn_fb2;click btn_do;wait 3");
		Assert.Contains("txt: Connect again when you | want to restore your game | data.", Kiwi.Screens(gone).Last());
		Assert.Null(known.Pref("uid"));
		Assert.Equal("0", known.Pref("paces"));

		// Neither a missing user nor 9999 may sign in, and no uid may be saved.
		foreach (var user in new[] { null, "9999" })
		{
			var refused = server.Connected(Kiwi.Returning(), user);
			Assert.Contains("txt: The connection could not | be established.", Kiwi.Screens(refused.Play(Connect)).Last());
			Assert.Null(refused.Pref("uid"));
		}
	}

	[Fact]
	public void SavedValuesReachTheServer_WithoutItTheyAreQueuedAndMergedAtTheNextConnect()
	{
		// Without using, because the server is disposed partway through and its Players seed the
		// second server below.
		var server = new GameServer();
		var kiwi = server.Connected(Kiwi.Returning("i fruit 600;i tip 4"));
		using (var s = new Session(kiwi))
		{
			foreach (var command in Connect.Split(';')) s.Do(command);
			s.Do("click btn_play");
			s.Do("key s");
			s.Do("click btn_i50");
			// Buying i50 takes fruit from 600 to 350 and sets i50 to 1, and the change reaches the
			// server at once.
			Assert.Equal("1001|1|1|0|0|0|1|0|0|350|0|EN", server.Player("1001"));
			server.Dispose();
			s.Do("key p");
			s.Do("click btn_music");
			// With the server gone, changes queue under the uid in the same keys|values shape that
			// userUpdate.php splits, and a second change merges into it as music,sound|0,0.
			Assert.Equal("music|0", kiwi.Pref("1001"));
			s.Do("click btn_sound");
			Assert.Equal("music,sound|0,0", kiwi.Pref("1001"));
			s.Do("click btn_play");
			while (!s.Screen.Contains("New Record!")) s.Do("wait 0.5");
			s.Do("wait 5");
			Assert.StartsWith("music,sound,fruit,paces|0,0,", kiwi.Pref("1001"));
		}
		var paces = kiwi.Pref("paces");
		using var again = new GameServer("", server.Players);
		again.Connected(kiwi).Play("wait 2");
		// Reconnecting sends the queue and removes it; the record then carries music 0, sound 0,
		// i50 1 and the new paces.
		Assert.Null(kiwi.Pref("1001"));
		Assert.Equal("0", kiwi.Pref("music"));
		Assert.Equal("0", kiwi.Pref("sound"));
		Assert.Equal("1", kiwi.Pref("i50"));
		Assert.Equal(paces, kiwi.Pref("paces"));
		Assert.Equal($"1001|0|0|0|0|0|1|0|0|{kiwi.Pref("fruit")}|{paces}|EN", again.Player("1001"));

		// A game whose prefs hold a stale queued fruit of 5 for 1001 must end with the same fruit
		// as kiwi.
		var behind = again.Connected(Kiwi.Returning("s uid 1001;s 1001 fruit|5"));
		behind.Play("wait 2");
		Assert.Equal(kiwi.Pref("fruit"), behind.Pref("fruit"));
	}

	[Fact]
	public void AStartWithASavedIdReconnects()
	{
		using var server = new GameServer();
		var kiwi = server.Connected(Kiwi.Returning("s uid 1002"), "1002");
		var output = kiwi.Play("wait 2;click btn_play");
		Assert.Contains("Fetching player data.", output);
		Assert.Contains("txt: 0/12 | paces", Kiwi.Screens(output).Last());
	}

	[Fact]
	public void LikeAndShareGiveStarsOnce_ConnectingFirstWhenNeeded()
	{
		using var server = new GameServer();
		var kiwi = server.Connected(Kiwi.Returning("i fruit 10"));
		var screens = Kiwi.Screens(kiwi.Play("click btn_play;key s;click btn_store;click btn_share1;wait 2;click btn_share1;click btn_yes;click btn_share2;wait 1"));
		Assert.Contains("btn_share1/on shown", screens[5]);
		Assert.Contains("This option no longer | accessible.", screens[6]);
		Assert.Contains("btn_share2/on shown", screens[9]);
		// Starting from 10, the two rewards add 500 to reach 510; a second click on btn_share1
		// gives nothing more.
		Assert.Equal("510", kiwi.Pref("fruit"));
		Assert.Equal("1001|1|1|1|1|0|0|0|0|510|0|EN", server.Player("1001"));
		Assert.Contains("Kiwi! the trailer", server.Get("/1001/feed"));
	}

	[Fact]
	public void BragPostsTheScoreFromTheRecordScreen()
	{
		using var server = new GameServer();
		var kiwi = server.Connected(Kiwi.Returning("i tip 4"));
		var output = kiwi.Play("click btn_play;wait 12;click btn_brag;wait 2", "--seed 2");
		Assert.Contains("txt1: New Record!", output);
		Assert.Contains("\"name\":\"Kiwi! the game\"", server.Get("/1001/feed"));
		Assert.StartsWith("scr_record", Kiwi.Screens(output).Last());

		var known = server.Connected(Kiwi.Returning("i tip 4"), "1002");
		// A run of 3 paces is shown, while the server keeps 1002's best of 12.
		Assert.Contains("txt2: 3 paces", Kiwi.Screens(known.Play("click btn_play;wait 12;click btn_brag;wait 3", "--seed 2")).Last());
		Assert.Equal("1002|1|1|0|0|0|0|0|0|0|12|EN", server.Player("1002"));
	}

	[Fact]
	public void ScoreboardsListFriendsAndTheWorld_InviteSendsTheRecord()
	{
		// Seed lines are uid|paces. Board sorts by paces, highest first, and keeps 10: friends
		// with 30, 12, 5 and the player's own 3 come in that order, and the world list starts with
		// 44.
		using var server = new GameServer("1002|12\n1003|5\n1004|30\n1005|44");
		var kiwi = server.Connected(Kiwi.Returning("i paces 3"));
		var screens = Kiwi.Screens(kiwi.Play("click btn_settings;click btn_scores;wait 2;click btn_world;wait 2;click btn_invite;wait 1"));
		Assert.Contains("head: Facebook friends | scoresboard\n  txt_rank: 1\n  txt: Dina Kleist | 30 paces\n  txt_rank: 2\n  txt: Bo Larsen | 12 paces\n" +
			"  txt_rank: 3\n  txt: Cy Petersen | 5 paces\n  txt_rank: 4\n  txt: Ann Jensen | 3 paces\n", screens[3]);
		Assert.Contains("head: World top 10 | results\n  txt_rank: 1\n  txt: Erik Berthelsen | 44 paces\n  txt_rank: 2\n  txt: Dina Kleist | 30 paces", screens[4]);
		Assert.Contains("3 paces.. Can you beat my score?", server.Get("/1001/apprequests"));
	}

	[Fact]
	public void AFriendsAvatarStandsOnTheCliffAtThePaceOfTheirBest()
	{
		using var server = new GameServer();
		var waits = string.Join(";", Enumerable.Repeat("wait 0.5", 8));
		// Splitting at the retry click gives the first run and the second; in each, the first line
		// that shows avatar 1003 on the cliffs must carry paces 2.
		var runs = server.Connected(Kiwi.Returning("i tip 4")).Play(Connect + ";click btn_play;" + waits + ";wait 8;click btn_yes;" + waits, "--seed 2").Split("> click btn_yes");
		foreach (var run in runs)
			Assert.Equal("2", System.Text.RegularExpressions.Regex.Matches(run, @"paces (\d+) .*on cliffs: avatar 1003 1").Select(m => m.Groups[1].Value).First());
	}

	[Fact]
	public void AfterFiveMinutesAwayTheDataIsRefreshed_OrTheFailureShows()
	{
		var server = new GameServer();
		var kiwi = server.Connected(Kiwi.Returning(), "1002");
		using var s = new Session(kiwi);
		foreach (var command in Connect.Split(';')) s.Do(command);
		// The server changes 1002's paces to 40 behind the game's back, using the same keys|values
		// pack.
		server.Post("/Kiwi/userUpdate.php", new Dictionary<string, string> { ["uid"] = "1002", ["pack"] = "paces|40" });
		// A 10-second pause keeps the old 12, while a 400-second pause, more than five minutes,
		// fetches 40; once the server is gone, the same pause shows the connection error.
		s.Do("pause 10");
		Assert.Equal("12", kiwi.Pref("paces"));
		s.Do("pause 400");
		s.Do("wait 1");
		Assert.Equal("40", kiwi.Pref("paces"));
		server.Dispose();
		s.Do("pause 400");
		s.Do("wait 1");
		Assert.Contains("txt: The connection could not | be established.", s.Screen);
	}

	[Fact]
	public void TheFacebookTestSceneWritesEachButtonsLine()
	{
		using var server = new GameServer();
		var kiwi = server.Connected(new Kiwi());
		// The test scene writes one line for each button into txt1, so the whole sequence of calls
		// and answers can be checked in a single assertion.
		var output = kiwi.Play("click btn_valid;click btn_login;click btn_valid;click btn_uid;click btn_friends;click btn_dialog;wait 1;click btn_logout;click btn_valid;drag 100",
			"--scene facebook-test");
		var log = Kiwi.Screens(output).Last();
		Assert.Contains("txt1: Initialize Facebook.. | Is Session Valid?:False | Login.. | Is Session Valid?:True | Get UID.. | GetUIDSuccess! | 1001 | " +
			"Get Friends.. | GetFriendsSuccess! | 1002,1003,1004,], | Show Post Dialog.. | Logout.. | Is Session Valid?:False", log);
		Assert.Contains("txt2: friends=1", log);
		Assert.Contains("Play Kiwi! on Android", server.Get("/1001/feed"));
	}
}
