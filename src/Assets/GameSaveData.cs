/*
 * Holds the state kept in the save file: the players, which one is active, sound volumes, display
 * settings, language and deck choice.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameSaveData
{
    public List<Player> playerList = new List<Player>();
    public int ActivePlayerIndex = -1;
    public float SfxVolume = 0.7f;
    public float MusicVolume = 0.7f;
    public bool CustomCursor;
    public bool FullScreen;
    public bool UnlockedGame;
    public string GameLanguage = "";
    public int CardDeck;

    /// <summary>
    /// The default of -1 means no player is chosen, and any index at or past the list's end also
    /// gives false.
    /// </summary>
    public bool ValidActivePlayerIndex => ActivePlayerIndex >= 0 && ActivePlayerIndex < playerList.Count;
}
