/*
 * Serializable save data for one player: currency, the card character slots, per-level progress,
 * boosters, store items and discovered entries. The lookup methods search their list and append a
 * new default entry when none matches, so callers always get an object back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class PlayerSaveData
{

    [Header("Coin/Gold")]
    public int Gold;
    public int Diamond;
    public float LevelScrollY;

    [Header("Config")]
    public CardCharConfig CardCharConfig = new CardCharConfig();

    [Header("Progress")]
    public string Name;
    [Header("Store")]
    public List<StoreItemSave> StoreItemSaveList = new List<StoreItemSave>();
    public int ActiveLevel = 1;
    public int ActiveLevelFileName = 0;
    public int UnlockedLevel = 1;
    public List<BoosterSave> BoostersSave = new List<BoosterSave>();
    public List<string> SpecialCardsAlreadyFound = new List<string>();
    public List<string> CharacterFoundList = new List<string>();
    public List<string> CharacterFoundListAlreadyShowedAnimation = new List<string>();
    public PlayerDialog PlayerDialog = new PlayerDialog();
    public PlayerHelp PlayerHelp = new PlayerHelp();
    public List<CardSave> PowerUps = new List<CardSave>();
    public List<LevelProgress> Progress = new List<LevelProgress>();
    public bool Ending;

    public int TotalBoostersUnlocked => BoostersSave.Where(n => !n.Locked).Count();


    /// <summary>
    /// Only completed levels count; levels with 3 and 2 stars, the second not completed, give 3.
    /// </summary>
    public int TotalStars => Progress.Where(p => p.Completed).Select(p => p.Stars).Sum();


    /// <summary>
    /// Searches by name; a miss appends an item with only Name set, and Last() is that new item.
    /// </summary>
    public StoreItemSave StoreItemSave(string name)
    {
        foreach (var storeItem in StoreItemSaveList)
        {
            if (storeItem.Name == name) return storeItem;
        }

        var n = new StoreItemSave { Name = name };
        StoreItemSaveList.Add(n);
        return StoreItemSaveList.Last();
    }

    /// <summary>
    /// An unknown level number gets a new entry with the LevelProgress defaults: Locked true,
    /// Completed false, Cards and Time -1.
    /// </summary>
    public LevelProgress Level(int levelNumber)
    {
        foreach (var levelProgress in Progress)
        {
            if (levelProgress.level == levelNumber) return levelProgress;
        }

        var n = new LevelProgress
        {
            level = levelNumber
        };
        Progress.Add(n);
        return n;
    }

    /// <summary>
    /// Same find-or-create search as above, keyed by card type.
    /// </summary>
    public BoosterSave BoosterSave(CardType cardType)
    {
        foreach (var booster in BoostersSave)
        {
            if (booster.CardType == cardType) return booster;
        }

        var n = new BoosterSave
        {
            CardType = cardType
        };
        BoostersSave.Add(n);
        return n;
    }

    /// <summary>
    /// The key joins active level, truncated position and card type name; level 5 at (2.7, -1.2)
    /// gives "5_2_-1_" followed by the type name. This method only tests membership.
    /// </summary>
    public bool AlreadyCollectedSpecialCard(CardSave cardSave)
    {
        string compare = $"{ActiveLevel}_{(int)cardSave.Position.x}_{(int)cardSave.Position.y}_{cardSave.CardType}";
        return SpecialCardsAlreadyFound.Contains(compare);
    }
}

[Serializable]
public class LevelProgress
{
    /// <summary>
    /// Cards and Time stay -1 until a result is recorded for the level.
    /// </summary>
    public int Cards = -1;
    public bool Completed;
    public bool Locked = true;
    public int level = -1;
    public bool Played;
    public float Time = -1;
    public int Stars;
}
