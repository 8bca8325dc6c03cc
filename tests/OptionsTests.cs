/*
 * Checks that sound, screen and cursor options survive a restart. A HostRun script sets each
 * option and quits. Then the game is started again in this process, pointed at the same save
 * folder, so the values are read back from what the first run stored.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    [Fact]
    public void OptionsAreSavedAndBackAfterARestart()
    {
        var game = new HostRun();
        game.Run("wait 5\ncall Main.SetSFXVolume 0.3\ncall Main.SetMusicVolume 0.2\ncall Main.SetFullScreen true\ncall Main.SetCustomCursor true\nwait 1\nquit");

        // Points the config folder at the first run's home so the restarted game loads the
        // settings that run wrote.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", game.Home);
        Scenes.Define();
        Engine.LoadScene("main");
        Engine.Run(3);

        Assert.Equal(0.3f, Main.main.SaveData.SfxVolume);
        Assert.Equal(0.2f, Main.main.SaveData.MusicVolume);
        Assert.Equal(0.3f, MasterAudio.MasterVolumeLevel);
        Assert.Equal(0.2f, MasterAudio.PlaylistMasterVolume);
        // The 0.7f fallback is returned only when the key is missing, so getting 0.3 proves the
        // value was written.
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("SfxVolume", 0.7f));
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("MusicVolume", 0.7f));
        Assert.True(Main.main.SaveData.FullScreen);
        Assert.True(Main.main.SaveData.CustomCursor);
        Assert.True(Main.main.GameCursor.gameObject.activeSelf);
    }
}
