using System;
using System.Diagnostics;
using System.IO;

// Runs the game the way a user does: host/ with piped commands, in a save folder of its own.
public class HostRun
{
    public readonly string Home = Directory.CreateTempSubdirectory("dotd").FullName;

    public string SaveFolder => Path.Combine(Home, @"GarriTix\Day of the Dead - Solitaire Collection\");

    public string Run(string commands, string firstScene = "", string streamingAssets = null)
    {
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "host.dll")}\" {firstScene}")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.Environment["XDG_CONFIG_HOME"] = Home;
        start.Environment["HOME"] = Home;
        if (streamingAssets != null)
        {
            start.Environment["UNITY_STREAMING_ASSETS"] = streamingAssets;
        }

        using var process = Process.Start(start);
        process.StandardInput.Write(commands.Replace("\n        ", "\n"));
        process.StandardInput.Close();
        var error = process.StandardError.ReadToEndAsync();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output + error.Result;
    }
}
