/*
 * Runs the example from returning-player prefs with a script of clicks, keys, drags and waits,
 * then checks the screens in order by index. Index 0 is the screen shown at start, and each later
 * index follows one command. The tests check texts, the links opened, prefs written, and what a
 * later start shows.
 */
using Xunit;

public class ScreenTests
{
	[Fact]
	public void EachLanguageSwitchesTheTextsAndIsBackAtTheNextStart()
	{
		var kiwi = Kiwi.Returning();
		// Pairs each language button with the subtitle expected on the next start; btn_kl expects
		// the English one.
		var subtitles = new[] { ("btn_da", "en hyldest"), ("btn_de", "ein Tribut"), ("btn_fr", "un hommage"), ("btn_es", "un homenaje"), ("btn_kl", "a tribute"), ("btn_en", "a tribute") };
		foreach (var (button, subtitle) in subtitles)
		{
			// Screen 3 follows the language button, so choosing returns to the settings.
			var screens = Kiwi.Screens(kiwi.Play($"click btn_settings;click btn_language;click {button};key escape;click btn_no"));
			Assert.StartsWith("scr_settings", screens[3]);
			// A second run with no commands shows that the choice was kept.
			Assert.Contains("txt: " + subtitle, Kiwi.Screens(kiwi.Play(""))[0]);
		}
		// The last pair is English, so the stored locale ends as EN.
		Assert.Equal("EN", kiwi.Pref("locale"));
	}

	[Fact]
	public void HomeOpensTheGameTheSettingsAndTheVideo()
	{
		var kiwi = Kiwi.Returning();
		var output = kiwi.Play("click btn_youtube;click btn_play;key p;click btn_play");
		Assert.Contains("opened http://youtu.be/sdUUx5FdySs", output);
		var screens = Kiwi.Screens(output);
		// The game screen shows 0 paces over a best of 0.
		Assert.Contains("txt: 0/0 | paces", screens[2]);
		Assert.StartsWith("scr_settings", screens[3]);
		Assert.StartsWith("scr_game", screens[4]);
	}

	[Fact]
	public void ShopSellsWhatThePlayerCanAffordOnce()
	{
		var kiwi = Kiwi.Returning("i fruit 600");
		// Screen 3 follows btn_i200, screen 5 the purchase of btn_i50, screen 7 the second tap on
		// it, and screen 9 btn_store.
		var screens = Kiwi.Screens(kiwi.Play("click btn_play;key s;click btn_i200;click btn_yes;click btn_i50;key s;click btn_i50;click btn_yes;click btn_store"));
		Assert.Contains("Not enough stars to | purchase this item.", screens[3]);
		Assert.Contains("txt: 50/0 | paces", screens[5]);
		Assert.Contains("txt: 350", screens[5]);
		Assert.Contains("btn_i50/on shown", screens[6]);
		Assert.Contains("You already own this | item :)", screens[7]);
		Assert.StartsWith("scr_share", screens[9]);
		// The purchase takes 250 of the 600 stars.
		Assert.Equal("350", kiwi.Pref("fruit"));
		Assert.Equal("1", kiwi.Pref("i50"));
	}

	[Fact]
	public void SettingsToggleMusicAndSoundAndOpenTheLinks()
	{
		var kiwi = Kiwi.Returning();
		var output = kiwi.Play("click btn_settings;click btn_music;click btn_sound;click btn_rate;click btn_db3d;click btn_youtube");
		Assert.Contains("music off volume 0", output);
		Assert.Contains("opened https://play.google.com/store/apps/details?id=net.valrevik.kiwi", output);
		Assert.Contains("opened https://play.google.com/store/apps/details?id=net.valrevik.doggieblues3d", output);
		Assert.Contains("opened http://youtu.be/sdUUx5FdySs", output);
		Assert.Equal("0", kiwi.Pref("music"));
		Assert.Equal("0", kiwi.Pref("sound"));
		// A later run starts from the saved prefs, so both toggles show off until music is tapped
		// again.
		var again = Kiwi.Screens(kiwi.Play("click btn_settings;click btn_music"));
		Assert.Contains("btn_music/off shown", again[1]);
		Assert.Contains("btn_sound/off shown", again[1]);
		Assert.DoesNotContain("btn_music/off shown", again[2]);
		Assert.Equal("1", kiwi.Pref("music"));
	}

	[Fact]
	public void AboutScrollsAndSpringsBackAndLinks()
	{
		var output = Kiwi.Returning().Play("click btn_settings;click btn_about;drag 200;drag -500;wait 3;click btn_almeto;click btn_valrevik;click btn_no");
		var screens = Kiwi.Screens(output);
		Assert.Contains("txt: Developed by Valrevik. | Based on Robin Varga's | animation -Kiwi!", screens[2]);
		// A 200 drag reads as 2.00 scrolled, and a -500 drag goes negative.
		Assert.StartsWith("scr_about scrolled 2.00", screens[3]);
		Assert.StartsWith("scr_about scrolled -", screens[4]);
		// Three seconds later the page is back at rest, with no scroll suffix.
		Assert.StartsWith("scr_about\n", screens[5]);
		Assert.Contains("opened http://artist.example", output);
		Assert.Contains("opened http://studio.example", output);
		Assert.StartsWith("scr_settings", screens[8]);
	}

	[Fact]
	public void EscapeAsksToQuit_NoReturns_YesEnds()
	{
		var output = Kiwi.Returning().Play("click btn_settings;key escape;click btn_no;key escape;click btn_yes;click btn_play");
		var screens = Kiwi.Screens(output);
		Assert.Contains("txt: Are you sure you want to | quit the game?", screens[2]);
		Assert.StartsWith("scr_settings", screens[3]);
		Assert.StartsWith("scr_quit", screens[4]);
		// Yes ends the process, so btn_play is never read and six screens are printed.
		Assert.Equal(6, screens.Count);
		Assert.DoesNotContain("> click btn_play", output);
	}

	[Fact]
	public void GoingToTheBackgroundShowsTheSettings()
	{
		// The pause command sends the game to the background for 10.
		var screens = Kiwi.Screens(Kiwi.Returning().Play("click btn_play;pause 10"));
		Assert.StartsWith("scr_settings", screens[2]);
	}
}
