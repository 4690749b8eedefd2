/*
 * Checks how the locale picks its language and translates ids. Resources writes a translation XML
 * file into a temp folder and points Host at it, so it must come before Locale.init reads the
 * file. The language comes from the page URL's lang value, an unsupported code falls back to
 * English, and a missing file leaves ids untranslated.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

public class LocaleTests
{
	static void Resources(string code, string body)
	{
		string dir = Path.Combine(Path.GetTempPath(), "locale-tests");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "language_" + code + ".xml"), "<translation>" + body + "</translation>");
		Host.ResourcesFolder = dir;
	}

	[Fact]
	public void LanguageComesFromThePageUrlAndTranslatesIds()
	{
		World.Load(() => World.Add<LocaleDebug>("Debug"));
		// Two entries share the id Select: the first one wins and the duplicate logs an error; an
		// entry with no tr has no translation.
		Resources("de", "<text><id>Select</id><tr>Auswahl</tr></text><text><id>Select</id><tr>Wahl</tr></text><text><id>lonely</id></text>");
		Host.AbsoluteURL = "http://game.test/index.html?lang=de";
		Host.Language = SystemLanguage.German;
		Locale.init();
		Host.Frame();

		Assert.Equal("de", Locale.Instance.GetLanguageString());
		Assert.Equal("Auswahl", Locale.Instance.Translate("Select"));
		Assert.True(World.Logged("Error", "<Select> i18n key duplicated"));
		Assert.False(Locale.Instance.HasTranslationFor("lonely"));
		// Unknown ids come back unchanged, and an empty id stays empty.
		Assert.Equal("Unknown", Locale.Instance.Translate("Unknown"));
		Assert.Equal(string.Empty, Locale.Instance.Translate(string.Empty));
		Assert.False(Locale.Instance.FallbackFontInUse());
		// The debug object draws the language name in white.
		Assert.Equal(Color.white, World.Drawn("German").Single().Color);
	}

	[Fact]
	public void UnsupportedLanguageFallsBackToEnglish()
	{
		World.Reset();
		Host.AbsoluteURL = "http://game.test/?lang=xx";
		Locale.init();
		Assert.Equal("en", Locale.Instance.GetLanguageString());
		Assert.True(World.Logged("Warning", "Unsupported language: xx"));
		Assert.Equal("Select", Locale.Instance.Translate("Select"));
	}

	[Fact]
	public void MissingTranslationFileLeavesIdsAndFallbackLanguagesUseTheirFont()
	{
		World.Reset();
		// Asking for ko with no file logs warnings, returns ids as they are and switches to the
		// fallback font.
		Locale.init("ko");
		Assert.True(World.Logged("Warning", "Missing translation file: language_ko"));
		Assert.Equal("Select", Locale.Instance.Translate("Select"));
		Assert.True(World.Logged("Warning", "Missing translation: Select"));
		Assert.True(Locale.Instance.FallbackFontInUse());
	}
}
