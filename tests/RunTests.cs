/*
 * Plays full runs through a Session, driving the game either one command at a time or with the
 * automatic Steer player. Then it checks what the screens report: paces, stars, timescale, lane
 * positions, the objects on the cliffs, power-up buttons, and the prefs file after a crash or a
 * new best. Each test starts a fresh child process with a fixed seed, so the runs it expects can
 * repeat.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class RunTests
{
	/// <summary>
	/// Added to the returning-player prefs as the record "i tip 4". Runs that include it expect no
	/// tips, while the crash test leaves it out and walks through tips 1 to 4.
	/// </summary>
	const string Played = "i tip 4";

	/// <summary>
	/// Starts a session from returning-player prefs plus the given records, then presses play; the
	/// caller disposes the session.
	/// </summary>
	static Session Play(string prefs, int seed)
	{
		var s = new Session(Kiwi.Returning(prefs), "--seed " + seed);
		s.Do("click btn_play");
		return s;
	}

	[Fact]
	public void ALongRunCountsPacesDressesTheCliffsFromThePoolsAndSpeedsUp()
	{
		using var s = Play(Played + ";i fruit 2000", 1);
		var seen = "";
		// The wanted prefix "nothing" matches no object, so Steer only dodges. The loop ends after
		// 400 moves or once the screen leaves scr_game, and seen keeps every screen.
		for (int i = 0; i < 400 && s.Screen.Contains("screen scr_game"); i++) seen += s.Steer("nothing");
		Assert.True(int.Parse(s.Get("paces")) >= 60, s.Screen);
		// Gathers each "on cliffs:" listing up to its next bar, so only the cliff dressing is
		// counted.
		var riding = string.Join(" ", Regex.Matches(seen, "on cliffs:[^|]*").Select(m => m.Value));
		foreach (var kind in new[] { "fruit", "cloud1", "cloud2", "cloud3", "rock1", "rock2", "board1", "board2", "board3", "tree1", "tree2", "tree3" })
			Assert.Contains(kind + " ", riding);
		// Beside the lanes stand mostly clouds, rocks and trees, and a star now and then.
		var counts = Regex.Matches(riding, @"(\w+) (\d+)").GroupBy(m => m.Groups[1].Value == "fruit", m => int.Parse(m.Groups[2].Value)).ToDictionary(g => g.Key, g => g.Sum());
		// The match "fruit 1, cloud1 3" sums to 1 under true and 3 under false, so stars must be
		// fewer than the other objects together.
		Assert.True(counts[true] < counts[false], riding);
		// Expects a count from 60 to 99 over the best of 0 taken from the prefs.
		Assert.Matches(@"txt: [6-9]\d/0 \| paces", s.Screen);
		var scales = Regex.Matches(seen, @"timescale (\d\.\d\d)").Select(m => m.Groups[1].Value).Distinct().ToList();
		// Distinct values keep their order of first appearance, so the speed-ups must start in
		// steps of 0.03.
		Assert.Equal(new[] { "1.03", "1.06", "1.09", "1.12" }, scales.Take(4));
	}

	[Fact]
	public void SwipesAndArrowKeysMoveTheKiwiALaneOrAStepWithinBounds()
	{
		// Each piece after the first begins at a wait, so piece n holds the state after the nth
		// wait plus the moves typed before the next one.
		var screens = Kiwi.Returning(Played).Play("click btn_play;swipe left;wait 0.5;swipe left;wait 0.5;key right;key right;key right;wait 0.6;" +
			"swipe down;key down;wait 0.5;swipe up;key up;key up;wait 0.5").Split("> wait");
		Assert.Contains("kiwi (-4.7, 33.7, ", screens[1]);
		// The second left swipe leaves the kiwi in the left lane, where Steer also reads a pivot
		// above 4 as the left lane.
		Assert.Contains("pivot 8 ", screens[2]);
		Assert.Contains("kiwi (4.7, 33.7, ", screens[3]);
		// Down lowers the kiwi from 33.7 to 31.7, and up brings it back.
		Assert.Contains("kiwi (4.5, 31.7, ", screens[4]);
		Assert.Contains("kiwi (4.7, 33.7, ", screens[5]);
	}

	[Fact]
	public void StarsFlyToTheKiwiAndCount_PurpleGivesWings_GreenTheJet()
	{
		using var s = Play(Played + ";i fruit 2000", 3);
		var log = "";
		var counted = false;
		for (int i = 0; i < 250 && s.Screen.Contains("screen scr_game"); i++)
		{
			var stars = int.Parse(s.Get("stars"));
			// Takes any star kind and escapes with the shield, so wings can only come from a
			// pickup.
			log += s.Steer("fruit", "shield");
			// Counts as seen once the stars rise by exactly one across a single move.
			counted |= int.Parse(s.Get("stars")) == stars + 1;
		}
		Assert.True(counted);
		Assert.DoesNotContain("> key 2", log);
		Assert.Contains("flying on", log);
		// A timescale of 3 or more, which the test name ties to the green jet.
		Assert.Matches(@"timescale [3-9]\.", log);
	}

	[Fact]
	public void BlueGivesTheShield()
	{
		using var s = Play(Played + ";i fruit 2000", 1);
		var log = "";
		// Goes only for blue stars and escapes with wings; stops once the shield shows or after
		// 250 moves.
		for (int i = 0; i < 250 && !log.Contains("shield on"); i++) log += s.Steer("fruitblue");
		Assert.Contains("shield on", log);
		Assert.DoesNotContain("> key 3", log);
	}

	[Fact]
	public void TheMagnetWidensThePickup()
	{
		// Ten half-second waits make five seconds of play; the last "stars" value printed is
		// taken.
		int StarsAfter5s(string prefs) => int.Parse(Regex.Matches(Kiwi.Returning(prefs).Play("click btn_play;" + string.Join(";", Enumerable.Repeat("wait 0.5", 10))),
			@"stars (\d+)").Last().Groups[1].Value);
		Assert.True(StarsAfter5s(Played + ";i iMagnet 1") > StarsAfter5s(Played));
	}

	[Fact]
	public void PowerUpsShowWhenAffordable_AShotKnocksAnObstacleAway_WingsFly_AShieldTakesOneCrash()
	{
		using var s = Play(Played + ";i fruit 60", 5);
		Assert.Contains("[btn_fire]", s.Screen);
		Assert.Contains("[btn_fly]", s.Screen);
		Assert.Contains("[btn_shield]", s.Screen);

		(string name, int distance) Coming() => s.Ahead()["C"].FirstOrDefault(o => Session.IsObstacle(o.name) && o.distance > 10);
		while (Coming().name == null) s.Do("wait 0.25");
		// The first obstacle in the centre lane more than 10 away, so the shot has room to reach
		// it.
		var target = Coming();
		s.Do("click btn_fire");
		// Firing takes 10 of the 60 stars.
		Assert.Equal("50", s.Get("stars"));
		s.Do("wait 0.5");
		// Half a second brings the obstacle about 6 closer, so nothing of that name may remain
		// within 4 of that spot.
		Assert.DoesNotContain(s.Ahead()["C"], o => o.name == target.name && System.Math.Abs(o.distance - (target.distance - 6)) < 4);

		s.Do("key 3");
		Assert.Contains("shield on", s.Screen);
		// The shield takes 30 more, from 50 down to 20.
		Assert.Equal("20", s.Get("stars"));
		Assert.DoesNotContain("[btn_shield]", s.Screen);
		while (s.Screen.Contains("shield on")) s.Do("wait 0.25");
		// The run is still going after the shield ends.
		Assert.Contains("screen scr_game", s.Screen);

		s.Do("key 2");
		s.Do("wait 1");
		Assert.Contains("flying on", s.Screen);
		// Height above 38, well over the 33.7 of the running kiwi.
		Assert.True(float.Parse(Regex.Match(s.Screen, @"kiwi \([-\d.]+, ([\d.]+)").Groups[1].Value) > 38);
		Assert.DoesNotContain("[btn_fire]", s.Screen);
		Assert.DoesNotContain("[btn_fly]", s.Screen);
	}

	[Fact]
	public void ACrashWithoutANewBestSavesTheStarsAndStartsAgain_TheFirstPlaysShowTips()
	{
		// A best of 100 and no tip record, so each crash shows the next tip.
		var kiwi = Kiwi.Returning("i paces 100");
		using var s = new Session(kiwi, "--seed 2");
		s.Do("click btn_play");
		foreach (var tip in new[] { "Tip 1: Swipe", "Tip 2: Collect", "Tip 3: You can", "Tip 4: Connect" })
		{
			while (!s.Screen.Contains("screen scr_output")) s.Do("wait 0.5");
			Assert.Contains("txt: " + tip, s.Screen);
			// Each crash has already written the shown stars to the prefs.
			Assert.Equal(s.Get("stars"), kiwi.Pref("fruit"));
			s.Do("click btn_yes");
			Assert.Contains("txt: 0/100 | paces", s.Screen);
		}
		while (!s.Screen.Contains("screen blank")) s.Do("wait 0.5");
		while (s.Screen.Contains("screen blank")) s.Do("wait 0.5");
		// After the four tips, a crash passes through a blank screen and then runs again by
		// itself.
		Assert.Contains("screen scr_game", s.Screen);
	}

	[Fact]
	public void ANewBestShowsTheRecordAndCountsItsStarsUp()
	{
		// A best of 0, so the first crash is always a new record.
		var kiwi = Kiwi.Returning(Played + ";i fruit 5");
		using var s = new Session(kiwi, "--seed 2");
		s.Do("click btn_play");
		while (!s.Screen.Contains("txt1: New Record!")) s.Do("wait 0.5");
		var paces = int.Parse(s.Get("paces"));
		Assert.Contains($"txt2: {paces} paces", s.Screen);
		s.Do("wait 3");
		// After three seconds the total is expected to be the 5 stars held plus the paces run.
		Assert.Contains($"txt3: {5 + paces}", s.Screen);
		Assert.Equal(paces.ToString(), kiwi.Pref("paces"));
		Assert.Equal((5 + paces).ToString(), kiwi.Pref("fruit"));
		s.Do("click btn_yes");
		s.Do("wait 0.5");
		Assert.Contains($"txt: 0/{paces} | paces", s.Screen);

		// A separate run: after ten seconds the record screen shows, and its shop button leads to
		// the shop.
		var shop = Kiwi.Returning(Played).Play("click btn_play;wait 10;click btn_shop;wait 1");
		Assert.Contains("screen scr_record", shop);
		Assert.StartsWith("scr_shop", Kiwi.Screens(shop).Last());
	}
}
