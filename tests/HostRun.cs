using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

// Runs the game the way a user does: host/ with piped commands, with a home folder (and so a save) of its own.
public class HostRun
{
    /// <summary>
    /// A fresh temporary folder for each instance, so no two runs share a save unless they share
    /// this object.
    /// </summary>
    public readonly string Home = Directory.CreateTempSubdirectory("dotd").FullName;
    public string StreamingAssets;
    public string HostMap;
    public string Language = "en_US.UTF-8";
    string app = AppContext.BaseDirectory;

    // A game whose save holds the player Ana with these fields, written in the game's save format.
    public static HostRun WithSave(string saveData)
    {
        var game = new HostRun();
        Directory.CreateDirectory(Path.GetDirectoryName(game.SaveFile));
        File.WriteAllText(game.SaveFile, "{ \"playerList\": [{ \"SaveData\": { \"Name\": \"Ana\", " + saveData + " } }], \"ActivePlayerIndex\": 0 }");
        return game;
    }

    public Newtonsoft.Json.Linq.JToken Saved() => Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(SaveFile))["playerList"][0]["SaveData"];

    /// <summary>
    /// The save lies under Home because Start points both HOME and XDG_CONFIG_HOME there.
    /// </summary>
    public string SaveFile => Path.Combine(Home, @"GarriTix\Day of the Dead - Solitaire Collection\", "savedata.json");

    // A copy of the game whose GameConfig asset has one setting changed, as a build with another config.
    public HostRun Config(string setting, string value)
    {
        // The build is copied only on the first Config call; later calls edit GameConfig.json in
        // that same copy, so settings add up.
        if (app == AppContext.BaseDirectory)
        {
            app = Path.Combine(Home, "app");
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(app, Path.GetRelativePath(AppContext.BaseDirectory, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        }

        var config = Path.Combine(app, "Resources", "GameConfig.json");
        var json = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(config));
        // The value is parsed as JSON, so "true" and "2" become a bool and a number; a text value
        // needs its own quotes.
        json[setting] = Newtonsoft.Json.Linq.JToken.Parse(value);
        File.WriteAllText(config, json.ToString());
        return this;
    }

    Process process;

    /// <summary>
    /// Closing standard input ends the commands, and ReadToEnd waits for the game to exit. Clearing
    /// the process makes the next Run or Screen start a new game on the same Home and save.
    /// </summary>
    public string Run(string commands, string firstScene = "")
    {
        // Continues a game left running by Screen.
        process ??= Start(firstScene);
        Send(commands);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        process = null;
        return output;
    }

    // Sends the commands and a `screen` to the running game (started if need be) and returns that screen, for a test
    // that looks at the table before it clicks, as a player does.
    public string Screen(string commands, string firstScene = "")
    {
        process ??= Start(firstScene);
        Send(commands + "\nscreen");
        var screen = new System.Text.StringBuilder();
        string line;
        // Lines before "Screen (" are skipped. The first empty line after the screen has begun
        // ends it. If the output ends first, whatever was gathered is returned.
        while ((line = process.StandardOutput.ReadLine()) != null && !(line == "" && screen.Length > 0))
        {
            if (screen.Length > 0 || line.StartsWith("Screen ("))
            {
                screen.AppendLine(line);
            }
        }

        return screen.ToString();
    }

    void Send(string commands)
    {
        foreach (var line in commands.Split('\n'))
        {
            // Trimming lets commands be written indented in verbatim strings; it also drops
            // trailing blanks from a value.
            process.StandardInput.WriteLine(line.Trim());
        }
    }

    Process Start(string firstScene)
    {
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(app, "host.dll")}\" {firstScene}")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["XDG_CONFIG_HOME"] = Home;
        start.Environment["HOME"] = Home;
        // LANG and LC_ALL set the system language that the game falls back on.
        start.Environment["LANG"] = Language;
        start.Environment["LC_ALL"] = Language;
        // Left unset when null, so the game keeps its own default.
        if (StreamingAssets != null)
        {
            start.Environment["UNITY_STREAMING_ASSETS"] = StreamingAssets;
        }

        if (HostMap != null)
        {
            start.Environment["UNITY_HOST_MAP"] = HostMap;
        }

        return Process.Start(start);
    }

    // The last `screen` of a run: the active objects with their texts.
    public static string LastScreen(string output)
    {
        // Empty when the output holds no screen.
        int start = output.LastIndexOf("Screen (", StringComparison.Ordinal);
        return start < 0 ? "" : output.Substring(start);
    }
}
