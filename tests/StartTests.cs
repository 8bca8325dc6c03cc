/*
 * Checks the start-up flow. The default run must log the save folder and build line, fill the
 * loading bar and reach the main menu with the create-player dialog. Pressing Return confirms the
 * name in that dialog. A run started in publishersplash must end at the main menu.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTheMainMenuAndAsksForAPlayer()
    {
        var game = new HostRun();
        // Here the name is confirmed with the Return key, not by calling the dialog's Ok handler.
        var output = game.Run("wait 5\nget PreLoading.FillBar.sizeDelta\nscreen\nset formCreatePlayer.edName.text Ana\nkey Return\nwait 1\nscreen\nquit");

        Assert.Contains("Save Folder : " + game.Home, output);
        Assert.Contains("Build 1.0.0 10/12/2026 - Publisher: GarriTix", output);
        Assert.Contains("PreLoading.FillBar.sizeDelta = (479.0, 56.0)", output);
        // The first dump is taken before any player exists, so the greeting still shows the
        // default name.
        var screen = output.Split("Screen (")[1];
        Assert.Contains("MainMenu", screen);
        Assert.Contains("formCreatePlayer", screen);
        Assert.Contains("Welcome, Player!", screen);
        Assert.Contains("Welcome, Ana!", HostRun.LastScreen(output));
    }

    [Fact]
    public void PublisherSplashLeadsThroughTheSplashToTheMainMenu()
    {
        // A total wait of 2 plus 12 covers the publisher splash and the splash scene before the
        // main menu.
        var output = new HostRun().Run("wait 2\nscreen\nwait 12\nscreen\nquit", "publishersplash");

        Assert.Contains("PublisherSplash", output);
        Assert.Contains("Screen (mainmenu)", HostRun.LastScreen(output));
    }
}
