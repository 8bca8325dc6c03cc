// The start: does Unity's part for the game's scripts. It defines the scenes and prefabs, loads the first scene
// (Unity's build settings name it: "main", or the one given as argument), runs the frame loop and reads commands.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // The folder the game saves in (as on the player's machine, it is there before the game starts).
        System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify));
        Scenes.Define();
        Engine.LoadScene(args.Length > 0 ? args[0] : "main");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Commands.Execute(line))
            {
                break;
            }
        }

        Commands.Quit();
        return 0;
    }
}
