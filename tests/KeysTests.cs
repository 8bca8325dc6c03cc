/*
 * Runs one key script in a CheatMode build and in a default build. Its get commands print the
 * save's gold, diamonds, unlocked level, found characters and the time scale. The Ctrl+Alt keys at
 * its end give the build details and open the save folder.
 */
using System.IO;
using Xunit;

public class KeysTests
{
    const string Keys = @"
        wait 5
        set formCreatePlayer.edName.text Ana
        call formCreatePlayer.Ok
        wait 1
        key G
        get Main.Player.SaveData.Gold
        get Main.Player.SaveData.Diamond
        key F1
        get Main.Player.SaveData.UnlockedLevel
        get Main.Player.SaveData.CharacterFoundList.Count
        key F5
        get Time.timeScale
        key F5
        key F4
        get Time.timeScale
        key LeftControl LeftAlt V
        wait 1
        screen
        key LeftControl LeftAlt S
        quit";

    [Fact]
    public void CheatKeysWorkInACheatBuild()
    {
        var output = new HostRun().Config("CheatMode", "true").Run(Keys);

        Assert.Contains("Gold = 10000\nMain.Player.SaveData.Diamond = 100\n", output);
        Assert.Contains("UnlockedLevel = 100\nMain.Player.SaveData.CharacterFoundList.Count = 100\n", output);
        // The first F5 sets the time scale to 5, and the second F5 with F4 leaves it at 0.1.
        Assert.Contains("Time.timeScale = 5\nTime.timeScale = 0.1\n", output);
    }

    [Fact]
    public void OnlyTheBuildKeysWorkInAPlayersBuild()
    {
        var game = new HostRun();
        var output = game.Run(Keys);

        // Without CheatMode the cheat keys change nothing, so the new player's values stay as
        // created.
        Assert.Contains("Gold = 0\nMain.Player.SaveData.Diamond = 0\n", output);
        Assert.Contains("UnlockedLevel = 1\n", output);
        Assert.Contains("Time.timeScale = 1\nTime.timeScale = 1\n", output);
        Assert.Contains("BuildVersion: Save Folder : " + game.Home, output);
        Assert.Contains("BuildFPS:  16.7 ms (60 fps)", output);
        Assert.Contains("OpenURL: " + Path.GetDirectoryName(game.SaveFile), output);
    }
}
