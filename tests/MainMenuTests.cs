/*
 * Drives the game through text scripts run by HostRun and checks the main menu's buttons. Each
 * script first creates a player named Ana so the menu is usable. Then it calls menu handlers,
 * waits, and prints the current screen. The output is split on each "Screen (" header, so each
 * dump can be checked in order.
 */
using Xunit;

public class MainMenuTests
{
    const string WithAna = "wait 5\nset formCreatePlayer.edName.text Ana\ncall formCreatePlayer.Ok\nwait 1\n";

    [Fact]
    public void TheMenuButtonsOpenTheirDialogsAndScreens()
    {
        // The first three calls open their dialogs without a wait between them. Credits changes
        // the scene, the click at 0 0 leaves it, and the cross-promotion screen must be closed
        // before Play.
        var output = new HostRun().Run(WithAna + @"
            call MainMenu.Options
            call MainMenu.Extras
            call MainMenu.Quit
            wait 1
            screen
            call MainMenu.Credits
            wait 2
            screen
            click 0 0
            wait 2
            screen
            call MainMenu.MoreGames
            wait 2
            screen
            call crosspromotion.Close
            wait 2
            call MainMenu.Play
            wait 2
            screen
            quit");

        // Piece 0 is the text before the first dump. Piece 1 holds the three dialogs, 2 is
        // credits, 3 is back at mainmenu, 4 is crosspromotion and 5 is cemetery.
        var screens = output.Split("Screen (");
        Assert.Contains("formOptions", screens[1]);
        Assert.Contains("formExtras", screens[1]);
        Assert.Contains("formQuitGame", screens[1]);
        Assert.StartsWith("credits", screens[2]);
        Assert.Contains("LabelVersion: Version 1.0.0", screens[2]);
        Assert.StartsWith("mainmenu", screens[3]);
        Assert.StartsWith("crosspromotion", screens[4]);
        Assert.StartsWith("cemetery", screens[5]);
    }

    [Fact]
    public void TheLevelEditorOpensWhenTheConfigAllowsIt()
    {
        // With the default config the button must be absent from the menu dump.
        var menu = HostRun.LastScreen(new HostRun().Run(WithAna + "screen\nquit"));
        Assert.DoesNotContain("btLevelEditor", menu);

        // Config is applied to a fresh run. With LevelEditor set to true the button appears and
        // its handler opens the editor scene.
        var output = new HostRun().Config("LevelEditor", "true").Run(WithAna + "screen\ncall MainMenu.LevelEditor\nwait 2\nscreen\nquit");
        var screens = output.Split("Screen (");
        Assert.Contains("btLevelEditor", screens[1]);
        Assert.StartsWith("editor", screens[2]);
    }
}
