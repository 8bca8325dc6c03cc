/*
 * Wraps one PlayerSaveData. The constructor seeds thirteen starting characters and marks them as
 * already shown. Update adds currency on a key press when cheats are enabled, and NextLevel
 * records the finished level and moves on, unlocking the next one when needed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Player
{
    public PlayerSaveData SaveData = new PlayerSaveData();

    public Player(string name)
    {
        SaveData.Name = name;
        SaveData.CharacterFoundList.Add("char_11");
        SaveData.CharacterFoundList.Add("char_01");
        SaveData.CharacterFoundList.Add("char_04");
        SaveData.CharacterFoundList.Add("char_36");
        SaveData.CharacterFoundList.Add("char_48");
        SaveData.CharacterFoundList.Add("char_07");
        SaveData.CharacterFoundList.Add("char_25");
        SaveData.CharacterFoundList.Add("char_46");
        SaveData.CharacterFoundList.Add("char_20");
        SaveData.CharacterFoundList.Add("char_16");
        SaveData.CharacterFoundList.Add("char_10");
        SaveData.CharacterFoundList.Add("char_35");
        SaveData.CharacterFoundList.Add("char_21");
        // Copying the list marks every starting character as already shown.
        SaveData.CharacterFoundListAlreadyShowedAnimation.AddRange(SaveData.CharacterFoundList);
    }
    public void Update()
    {
        // Each G press with cheats enabled adds 10000 gold and 100 diamonds.
        if (Main.main.IsCheatEnabled())
        {
            if (Input.GetKeyDown(KeyCode.G))
            {
                SaveData.Gold += 10000;
                SaveData.Diamond += 100;
            }
        }
    }

    /// <summary>
    /// Find-or-create lookup, so a new active level gets a default entry.
    /// </summary>
    public LevelProgress ActiveLevelProgress()
    {
        return SaveData.Level(SaveData.ActiveLevel);
    }

    public void NextLevel()
    {
        ActiveLevelProgress().Completed = true;
        // Cards and Time are overwritten on each completion, but Stars only rises; stored 3 with a
        // new 2 stays 3.
        ActiveLevelProgress().Cards = CardBoard.instance.Mesa.Count;
        ActiveLevelProgress().Time = CardBoard.instance.PlayingTickCount;
        if (ActiveLevelProgress().Stars < CardBoard.instance.Stats.TotalStars)
            ActiveLevelProgress().Stars = CardBoard.instance.Stats.TotalStars;

        SaveData.ActiveLevel++;
        // Replaying level 2 with UnlockedLevel 5 sets ActiveLevel to 3 and unlocks nothing; Ending
        // is cleared, on Main.main's player, only when a new level is unlocked.
        if (SaveData.UnlockedLevel < SaveData.ActiveLevel)
        {
            SaveData.UnlockedLevel = SaveData.ActiveLevel;
            SaveData.Level(SaveData.ActiveLevel).Locked = false;
            SaveData.Level(SaveData.ActiveLevel).Completed = false;
            if (Main.main.Player.SaveData.Ending)
            {
                Main.main.Player.SaveData.Ending = false;
            }
        }
    }
}
