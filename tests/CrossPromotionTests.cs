/*
 * Tests run the More Games screen against a local HTTP server. Serve starts Python's http.server
 * on a free loopback port over a chosen folder, points the game's promotion host at it through
 * HostMap, runs one game session and then kills the server. Served builds a minimal folder in the
 * player's home to try odd or missing files, and Downloads names where the game keeps what it
 * fetched. The checks count log markers and read the downloaded files and the saved prefs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

public class CrossPromotionTests
{
    /// <summary>
    /// Creates a player, then opens More Games, closes it and opens it again in one run, so each
    /// test sees two visits.
    /// </summary>
    const string OpenTwice = "wait 5\nset formCreatePlayer.edName.text Ana\ncall formCreatePlayer.Ok\nwait 1\n" +
                             "call MainMenu.MoreGames\nwait 3\ncall crosspromotion.Close\nwait 2\ncall MainMenu.MoreGames\nwait 3\nquit";

    /// <summary>
    /// The bundled download folder, four levels above the test build output.
    /// </summary>
    static readonly string Stub = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "stubs", "crosspromotion");

    static string Downloads(HostRun game) => Path.Combine(game.Home, "unity3d", "GarriTix", "Day of the Dead", "crosspromotion");

    /// <summary>
    /// Port 0 lets the system pick a free port; the listener stops at once so the server can bind
    /// to that port.
    /// </summary>
    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // The studio's download folder, served on this machine as the README serves it, for one run of the game.
    static string Serve(HostRun game, string folder, string commands)
    {
        int port = FreePort();
        // Standard error is redirected, so the server's log stays off the test console.
        using var server = Process.Start(new ProcessStartInfo("python3", $"-m http.server {port} --bind 127.0.0.1 --directory \"{folder}\"") { RedirectStandardError = true });
        try
        {
            // Polls up to 100 times, 50 ms apart (about five seconds), until the server accepts a
            // connection; after that the run goes ahead regardless.
            for (int i = 0; i < 100 && !Listening(port); i++)
            {
                Thread.Sleep(50);
            }

            game.HostMap = "crosspromotion.studio-games.example=127.0.0.1:" + port;
            return game.Run(commands);
        }
        finally
        {
            // Killed in finally, so a failing run still stops the server.
            server.Kill();
        }
    }

    static bool Listening(int port)
    {
        try
        {
            // The constructor connects, so a refused connection throws and counts as not
            // listening.
            using var client = new TcpClient("127.0.0.1", port);
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    [Fact]
    public void TheGamesAndTheirImagesAreDownloadedOnce()
    {
        var game = new HostRun();
        var output = Serve(game, Stub, OpenTwice);

        // Marker counts are pieces minus one; both visits together log four downloads and two
        // completed updates.
        Assert.Equal(4, output.Split("Downloading - ").Length - 1);
        Assert.Equal(2, output.Split("CrossPromotion - Update Completed").Length - 1);
        Assert.True(File.Exists(Path.Combine(Downloads(game), "games.txt")));
        Assert.Equal(new[] { "mahjong_avatar.png", "mahjong_banner.png", "solitaire_avatar.png", "solitaire_banner.png" },
            Directory.GetFiles(Path.Combine(Downloads(game), "iconsbanners")).Select(Path.GetFileName).OrderBy(f => f));
        Assert.Contains("\"CrossUpdated\": 1", File.ReadAllText(Path.Combine(game.Home, "unity3d", "GarriTix", "Day of the Dead", "PlayerPrefs.json")));
    }

    // A download folder listing one game, whose avatar has this name, and holding of the images only banner.png.
    static string Served(HostRun game, string avatarImageName)
    {
        var served = Path.Combine(game.Home, "served");
        Directory.CreateDirectory(Path.Combine(served, "crosspromotion", "iconsbanners"));
        // Only the avatar name varies; banner.png is the one image actually served.
        File.WriteAllText(Path.Combine(served, "crosspromotion", "games.txt"), "{\"Games\":[{\"AvatarImageName\":\"" + avatarImageName + "\",\"BannerImageName\":\"banner\"}]}");
        File.WriteAllText(Path.Combine(served, "crosspromotion", "iconsbanners", "banner.png"), "png");
        return served;
    }

    [Fact]
    public void ANameLeadingOutOfTheFolderIsNotWritten()
    {
        var game = new HostRun();
        Serve(game, Served(game, "../../../escaped"), OpenTwice);

        Assert.True(File.Exists(Path.Combine(Downloads(game), "iconsbanners", "banner.png")));
        // An avatar name that climbs out of the folder leaves no escaped file anywhere under the
        // home, while the banner is still saved.
        Assert.Empty(Directory.GetFiles(game.Home, "escaped*", SearchOption.AllDirectories));
    }

    [Fact]
    public void AnImageTheServerLacksIsNotSavedAndIsAskedForAgain()
    {
        var game = new HostRun();
        var output = Serve(game, Served(game, "missing"), OpenTwice);

        // Three downloads over both visits, and the missing image leaves no file.
        Assert.Equal(3, output.Split("Downloading - ").Length - 1);
        Assert.Equal(new[] { "banner.png" }, Directory.GetFiles(Path.Combine(Downloads(game), "iconsbanners")).Select(Path.GetFileName));
    }

    [Fact]
    public void AListTheServerLacksFailsTheUpdate()
    {
        var game = new HostRun();
        // Serving the home folder, which has no crosspromotion/games.txt, makes the update fail.
        Assert.Contains("CrossPromotion - Update Failed", Serve(game, game.Home, OpenTwice));
    }

    [Fact]
    public void WithTheServerStoppedTheScreenStaysUsable()
    {
        // A port just freed with no server behind it makes every request fail.
        var game = new HostRun { HostMap = "crosspromotion.studio-games.example=127.0.0.1:" + FreePort() };
        var output = game.Run("wait 5\ncall MainMenu.MoreGames\nwait 3\ncall crosspromotion.SendEmail\ncall crosspromotion.Facebook\ncall crosspromotion.Twitter\ncall crosspromotion.Close\nwait 2\nscreen\nquit");

        Assert.Contains("CrossPromotion - Update Failed", output);
        Assert.Contains("OpenURL: mailto:support@studio-games.example?subject=Day%20of%20the%20Dead%20-%20Solitaire%20Collection&body=", output);
        Assert.Contains("OpenURL: https://www.facebook.example/studiogames", output);
        Assert.Contains("OpenURL: https://twitter.example/studiogames", output);
        // Despite the failure, the contact buttons still open their links and Close returns to the
        // main menu.
        Assert.StartsWith("Screen (mainmenu)", HostRun.LastScreen(output));
    }

    [Fact]
    public void MoreGamesOpenThePublishersLinkElseThePlatforms()
    {
        const string open = "wait 5\ncall MainMenu.MoreGames\nwait 1\ncall MoreGamesGame.OpenGame\nquit";

        // Without the Publisher config, the link goes to the studio's own page; with Publisher set
        // to 1, it goes to the store.
        Assert.Contains("OpenURL: http://www.studio-games.example/solitaire", new HostRun().Run(open));
        Assert.Contains("OpenURL: https://store.example/windows/solitaire", new HostRun().Config("Publisher", "1").Run(open));
    }
}
