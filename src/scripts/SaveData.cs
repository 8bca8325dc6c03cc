/*
 * Serializable records for saved boosters, one-time help flags and store items.
 */
using UnityEngine;

[System.Serializable]
public class BoosterSave
{
    public CardType CardType;
    public int Qtde;
    public bool Locked = true;
    public bool ShowedUnlockedMessage = false;
}

[System.Serializable]
public class PlayerHelp
{
    public bool Tesla = false;
    public bool Dynamite = false;
    public bool Deck = false;
    public bool FirstMistake = false;
    public bool GoldenSkull = false;
    public bool HammerRock = false;
    public bool HelpLowerHigherCard = false;
    public bool KeyLock = false;
    public bool Rocket = false;
    public bool Task1 = false;
    public bool Task2 = false;
    public bool Vine = false;
    public bool WaterFire = false;
}

[System.Serializable]
public class StoreItemSave
{
    public string Name = "";
    /// <summary>
    /// Both default to -1: an item counts as bought only at 1 or more, and it stays locked for any
    /// value but 0, which only UnLock sets.
    /// </summary>
    public int BoughtItem = -1;
    public int Locked = -1;

    public bool IsBought
    {
        get
        {
            return BoughtItem >= 1;
        }
    }

    public bool IsLocked
    {
        get
        {
            return Locked != 0;
        }
    }

    public void UnLock()
    {
        Locked = 0;
    }
}
