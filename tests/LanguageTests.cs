/*
 * Checks how the game language is chosen: the config's GameLanguage wins over the system locale,
 * and the locale decides when the config doesn't set one. An external translation file can replace
 * the menu texts.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

public class LanguageTests
{
    static string SavedLanguage(HostRun game) => (string)JObject.Parse(File.ReadAllText(game.SaveFile))["GameLanguage"];

    [Fact]
    public void TheConfigLanguageElseTheSystemsIsTheGameLanguage()
    {
        var french = new HostRun().Config("GameLanguage", "2");
        french.Language = "de_DE.UTF-8";
        french.Run("wait 3\nquit");
        Assert.Equal("French", SavedLanguage(french));

        var system = new HostRun { Language = "de_DE.UTF-8" };
        system.Run("wait 3\nquit");
        Assert.Equal("German", SavedLanguage(system));
    }

    [Fact]
    public void AnExternalTranslationGivesTheMenuTexts()
    {
        var game = new HostRun().Config("GameLanguage", "3").Config("ExternalTranslation", "true");
        game.StreamingAssets = Path.Combine(game.Home, "StreamingAssets");
        Directory.CreateDirectory(game.StreamingAssets);
        // A tab-separated table with a Key/Translate header; {0} in the welcome text is filled
        // with the player's name.
        File.WriteAllText(Path.Combine(game.StreamingAssets, "lang_de.txt"), "Key\tTranslate\nwelcome\tWillkommen, {0}!\n");

        var output = game.Run("wait 5\nset formCreatePlayer.edName.text Ana\ncall formCreatePlayer.Ok\nwait 1\nscreen\nquit");

        Assert.Contains("edWelcome: Willkommen, Ana!", HostRun.LastScreen(output));
    }
}
