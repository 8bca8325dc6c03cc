// Stand-in for Unity (UnityEngine core): the running player, a Linux build of the game on this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        private static readonly List<string> levels = new List<string>();

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static string productName
        {
            get { return "Day of the Dead - Solitaire Collection"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static string persistentDataPath
        {
            get
            {
                string config = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify);
                return Path.Combine(config, "unity3d", "GarriTix", "Day of the Dead");
            }
        }

        public static string streamingAssetsPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "StreamingAssets") : path;
            }
        }

        // A number per scene name, in the order the scenes were first seen.
        public static int loadedLevel
        {
            get
            {
                // Unity gives the scene's build index instead; here the number depends on the
                // order in which this property first met each scene.
                string name = SceneManager.GetActiveScene().name;
                if (!levels.Contains(name))
                {
                    levels.Add(name);
                }
                return levels.IndexOf(name);
            }
        }

        // The machine's language by its English name (fr-FR -> French), else English.
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture))
                {
                    culture = culture.Parent;
                }
                string name = culture.EnglishName.Split(' ', '(')[0];
                return Enum.TryParse(name, out SystemLanguage language) && language != SystemLanguage.Unknown ? language : SystemLanguage.English;
            }
        }

        public static void OpenURL(string url)
        {
            // Prints the address instead of opening it as Unity does.
            Console.Out.WriteLine("OpenURL: " + url);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WP8Player = 26
    }

    public enum SystemLanguage
    {
        Afrikaans,
        Arabic,
        Basque,
        Belarusian,
        Bulgarian,
        Catalan,
        Chinese,
        Czech,
        Danish,
        Dutch,
        English,
        Estonian,
        Faroese,
        Finnish,
        French,
        German,
        Greek,
        Hebrew,
        Hungarian,
        Icelandic,
        Indonesian,
        Italian,
        Japanese,
        Korean,
        Latvian,
        Lithuanian,
        Norwegian,
        Polish,
        Portuguese,
        Romanian,
        Russian,
        SerboCroatian,
        Slovak,
        Slovenian,
        Spanish,
        Swedish,
        Thai,
        Turkish,
        Ukrainian,
        Vietnamese,
        ChineseSimplified,
        ChineseTraditional,
        Unknown
    }
}
