/*
 * Build-wide settings kept as a ScriptableObject asset, together with the game version and build
 * date formatted for display.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "GameConfig", menuName = "Game Config", order = 1)]
public class GameConfig : ScriptableObject
{
    public GameVersion GameVersion = new GameVersion();
    public GameBuildDate VersionDate = new GameBuildDate();
    public Publisher Publisher;
    public GameLanguage GameLanguage;
    public bool CheatMode;
    public bool UseOnlyEditorPlayer;
    public bool FullGame;
    public bool ExternalTranslation;
    public bool Demo;
    public bool LevelEditor;
}

[Serializable]
public class GameVersion
{
    public int Major = 1;
    public int Minor;
    public int Build;
    public bool Beta;

    /// <summary>
    /// Major 1, Minor 2, Build 3 with Beta set gives "1.2.3 beta".
    /// </summary>
    public string GameVersionAsTextWithBetaLabel => $"{Major}.{Minor}.{Build}" + (Beta ? " beta" : "");
}

[Serializable]
public class GameBuildDate
{
    public int Day = 1;
    public int Month = 1;
    public int Year = 2020;

    /// <summary>
    /// Day and month are padded to two digits: day 5, month 3, year 2020 gives "05/03/2020".
    /// </summary>
    public string AsText => $"{Day:00}/{Month:00}/{Year}";

    public string AsTextNoYear => $"{Day:00}/{Month:00}";
}
