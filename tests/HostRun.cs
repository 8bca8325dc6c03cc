using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

// Runs the game the way a user does: host/ with piped commands, with a home folder (and so a save) of its own.
public class HostRun
{
    public readonly string Home = Directory.CreateTempSubdirectory("dotd").FullName;
    public string StreamingAssets;
    public string Language = "en_US.UTF-8";
    public Dictionary<string, string> Environment = new Dictionary<string, string>();
    string app = AppContext.BaseDirectory;

    public string SaveFile => Path.Combine(Home, @"GarriTix\Day of the Dead - Solitaire Collection\", "savedata.json");

    // A copy of the game whose GameConfig asset has one setting changed, as a build with another config.
    public HostRun Config(string setting, string value)
    {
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
        json[setting] = Newtonsoft.Json.Linq.JToken.Parse(value);
        File.WriteAllText(config, json.ToString());
        return this;
    }

    public string Run(string commands, string firstScene = "")
    {
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(app, "host.dll")}\" {firstScene}")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["XDG_CONFIG_HOME"] = Home;
        start.Environment["HOME"] = Home;
        start.Environment["LANG"] = Language;
        start.Environment["LC_ALL"] = Language;
        if (StreamingAssets != null)
        {
            start.Environment["UNITY_STREAMING_ASSETS"] = StreamingAssets;
        }

        foreach (var setting in Environment)
        {
            start.Environment[setting.Key] = setting.Value;
        }

        using var process = Process.Start(start);
        foreach (var line in commands.Split('\n'))
        {
            process.StandardInput.WriteLine(line.Trim());
        }

        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    // The last `screen` of a run: the active objects with their texts.
    public static string LastScreen(string output)
    {
        int start = output.LastIndexOf("Screen (", StringComparison.Ordinal);
        return start < 0 ? "" : output.Substring(start);
    }
}
