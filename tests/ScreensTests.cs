/*
 * Checks scene flow and the custom cursor through HostRun scripts. It covers splash images shown
 * one after another, credits returning to the scene stored in LoadingScreen.NeedBackTo, and a
 * cursor that follows mouse moves across scenes.
 */
using System.IO;
using Xunit;

public class ScreensTests
{
    const string WithAna = "wait 5\nset formCreatePlayer.edName.text Ana\ncall formCreatePlayer.Ok\nwait 1\n";

    [Fact]
    public void TheSplashFilesShowInTurnAndAKeySkipsOne()
    {
        var game = new HostRun();
        // Two files named splash1 and splash2 are put in a StreamingAssets folder under the run's
        // home. The run starts in the publishersplash scene, not the default start scene.
        game.StreamingAssets = Path.Combine(game.Home, "StreamingAssets");
        Directory.CreateDirectory(game.StreamingAssets);
        File.WriteAllText(Path.Combine(game.StreamingAssets, "splash1.jpg"), "jpg");
        File.WriteAllText(Path.Combine(game.StreamingAssets, "splash2.jpg"), "jpg");

        // Space is pressed during the first image, so 1.5 later SplashNow must already be 2. A
        // further wait of 3.5 leaves the publisher splash for the splash scene.
        var output = game.Run("wait 2\nkey Space\nwait 1.5\nscreen\nget PublisherSplash.SplashNow\nwait 3.5\nscreen\nquit", "publishersplash");

        var screens = output.Split("Screen (");
        Assert.StartsWith("publishersplash", screens[1]);
        Assert.Contains("PublisherSplash.SplashNow = 2", screens[1]);
        Assert.StartsWith("splash", screens[2]);
    }

    [Fact]
    public void TheCreditsReturnToTheSceneThatAskedForThem()
    {
        // NeedBackTo is set to cemetery while the credits are showing, so the click that leaves
        // the credits goes there.
        var output = new HostRun().Run(WithAna + "call MainMenu.Credits\nwait 2\nset LoadingScreen.NeedBackTo cemetery\nclick 0 0\nwait 2\nscreen\nget LoadingScreen.NeedBackTo\nquit");

        Assert.StartsWith("Screen (cemetery)", HostRun.LastScreen(output));
        // After it is used, NeedBackTo is empty, which prints as nothing before the newline.
        Assert.Contains("LoadingScreen.NeedBackTo = \n", output);
    }

    [Fact]
    public void TheCustomCursorFollowsTheMouseInEveryScene()
    {
        var output = new HostRun().Run(WithAna + @"
            call Main.SetCustomCursor true
            wait 1
            get GameCursor.Image.enabled
            move 30 40
            get GameCursor.Image.enabled
            get GameCursor.transform.position
            call MainMenu.Credits
            wait 2
            get GameCursor.Image.enabled
            move 50 60
            get GameCursor.transform.position
            call Main.SetCustomCursor false
            move 10 10
            screen
            quit");

        // Turning the cursor on does not show its image until the mouse moves. The move puts the
        // cursor at the mouse's x and y with a fixed z of -200.
        Assert.Contains("GameCursor.Image.enabled = False\nGameCursor.Image.enabled = True\nGameCursor.transform.position = (30.0, 40.0, -200.0)\n", output);
        // After the scene changes to credits, the image is off again until the next move. The
        // position still follows the mouse.
        Assert.Contains("GameCursor.Image.enabled = False\nGameCursor.transform.position = (50.0, 60.0, -200.0)\n", output);
        Assert.DoesNotContain("GameCursor", HostRun.LastScreen(output));
    }
}
