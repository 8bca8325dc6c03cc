/*
 * Tests player profiles through HostRun scripts and the JSON save file. This covers creating,
 * selecting and deleting players, the empty-name error and the limit of 5 players. Some tests run
 * a second script on the same HostRun so that it reads what the first run saved.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

public class ProfileTests
{
    const string CreateAna = "wait 5\nset formCreatePlayer.edName.text Ana\ncall formCreatePlayer.Ok\nwait 1\n";

    /// <summary>
    /// Reads the save file fresh on each call, so it sees whatever the last run wrote.
    /// </summary>
    static JObject Save(HostRun game) => JObject.Parse(File.ReadAllText(game.SaveFile));

    [Fact]
    public void PlayersAreCreatedSelectedDeletedAndKeptAfterARestart()
    {
        var game = new HostRun();
        // After Ana and Bruno are created, Ana is selected. Then Bruno at index 1 is deleted and
        // confirmed, and index 0 (Ana) is selected again.
        var output = game.Run(CreateAna + @"
            call MainMenu.ChangePlayer
            wait 1
            call MainMenu_Players.New
            wait 1
            set formCreatePlayer.edName.text Bruno
            call formCreatePlayer.Ok
            wait 1
            call MainMenu_Players.SetSelectedIndex 0
            call MainMenu_Players.Ok
            wait 1
            call MainMenu.ChangePlayer
            wait 1
            call MainMenu_Players.SetSelectedIndex 1
            call MainMenu_Players.Delete
            wait 1
            call formDeletePlayer.DeletePlayerOk
            wait 1
            call MainMenu_Players.SetSelectedIndex 0
            call MainMenu_Players.Ok
            wait 1
            screen
            quit");
        Assert.Contains("Welcome, Ana!", HostRun.LastScreen(output));

        // A second run on the same HostRun acts as a restart. Ana must still be the active player,
        // and the create-player dialog must not appear, because a player already exists.
        var again = game.Run("wait 5\ncall MainMenu.ChangePlayer\nwait 1\nscreen\nquit");
        var screen = HostRun.LastScreen(again);
        Assert.Contains("Welcome, Ana!", screen);
        Assert.Contains("PlayerName:  Ana", screen);
        Assert.DoesNotContain("Bruno", screen);
        Assert.DoesNotContain("formCreatePlayer", screen);
    }

    [Fact]
    public void AnEmptyNameShowsTheErrorAndAddsNobody()
    {
        var game = new HostRun();
        // The name is set to whitespace only, so it counts as empty.
        var output = game.Run("wait 5\nset formCreatePlayer.edName.text  \ncall formCreatePlayer.Ok\nwait 1\nscreen\nquit");

        var screen = HostRun.LastScreen(output);
        Assert.Contains("message: Type a name for the player.", screen);
        // No player was added, so the greeting keeps its default name.
        Assert.Contains("Welcome, Player!", screen);
        Assert.Empty((JArray)Save(game)["playerList"]);
    }

    [Fact]
    public void ASixthPlayerCannotBeAdded()
    {
        var game = new HostRun();
        var commands = "wait 5\n";
        foreach (var name in new[] { "P1", "P2", "P3", "P4", "P5", "P6" })
        {
            // Each pass opens the New dialog and enters a name. P1 to P5 fill the list, and P6 is
            // the one that must be refused.
            commands += $"call MainMenu_Players.New\nset formCreatePlayer.edName.text {name}\ncall formCreatePlayer.Ok\nwait 1\n";
        }

        var output = game.Run(commands + "screen\nquit");

        Assert.Contains("message: There are already 5 players.", HostRun.LastScreen(output));
        // The refused sixth name must not reach the save file.
        Assert.Equal(5, ((JArray)Save(game)["playerList"]).Count);
    }

    [Fact]
    public void DeletingTheActivePlayerMakesTheLastOneActive()
    {
        var game = new HostRun();
        // Bruno is created after Ana, and Bruno at index 1 is the one deleted. Ana is then the
        // last player and must become the active one.
        var output = game.Run(CreateAna + @"
            call MainMenu.ChangePlayer
            wait 1
            call MainMenu_Players.New
            set formCreatePlayer.edName.text Bruno
            call formCreatePlayer.Ok
            wait 1
            call MainMenu_Players.SetSelectedIndex 1
            call MainMenu_Players.Delete
            call formDeletePlayer.DeletePlayerOk
            wait 1
            screen
            quit");

        Assert.Contains("Welcome, Ana!", HostRun.LastScreen(output));
        // ActivePlayerIndex is read from the save file, so the new active player must also have
        // been saved.
        Assert.Equal(0, (int)Save(game)["ActivePlayerIndex"]);
    }
}
