/*
 * Starts the example from empty prefs under various LANG values and follows the first-start
 * screens into the prefs that are written. A later run on the same prefs file must then go
 * straight home.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartAsksTheLanguageThenShowsTheNoticeThenHome_LaterStartGoesHome()
	{
		var kiwi = new Kiwi();
		// A null value makes Kiwi.Start remove LANG from the child's environment.
		kiwi.Env["LANG"] = null;
		var first = Kiwi.Screens(kiwi.Play("click btn_en;click btn_yes"));
		Assert.StartsWith("scr_language", first[0]);
		Assert.Contains("txt: This game is a tribute", first[1]);
		Assert.StartsWith("scr_home", first[2]);
		Assert.Equal("EN", kiwi.Pref("locale"));
		Assert.Equal("50", kiwi.Pref("version"));

		kiwi.Play("click btn_settings;click btn_music");
		var later = kiwi.Play("");
		Assert.StartsWith("scr_home", Kiwi.Screens(later)[0]);
		// The music choice from the second run carries over to this start.
		Assert.Contains("music off volume 1", later);
	}

	[Fact]
	public void SystemLanguageChoosesTheTextsOnTheFirstStart()
	{
		var kiwi = new Kiwi();
		kiwi.Env["LANG"] = "fr_FR.UTF-8";
		// With French as the system language, the first start skips the language screen.
		Assert.Contains("txt: Ce jeu est un hommage", Kiwi.Screens(kiwi.Play(""))[0]);
		Assert.Equal("FR", kiwi.Pref("locale"));
	}

	[Fact]
	public void GermanSystemGetsTheGermanTextsAtFirstAndLaterStarts()
	{
		var kiwi = new Kiwi();
		kiwi.Env["LANG"] = "de_DE.UTF-8";
		// The German notice comes first, and home follows after yes.
		var first = Kiwi.Screens(kiwi.Play("click btn_yes"));
		Assert.Contains("txt: Dieses Spiel ist eine", first[0]);
		Assert.Contains("txt: ein Tribut", first[1]);
		Assert.Contains("txt: ein Tribut", Kiwi.Screens(kiwi.Play(""))[0]);
	}
}
