/*
 * Unit tests for card and scoring rules that are called directly, without a script. They cover
 * sprite names, which card ranks fit together, the star total and keeping the best stars when a
 * level is replayed.
 */
using System.Collections.Generic;
using Xunit;

public class RulesTests
{
    [Fact]
    public void CardSpriteNamesHavePipsAndFacesPerSuit()
    {
        // Rank 1 maps to A, ranks 11 and 13 map to J and K, and pip ranks stay as digits. Each
        // name ends with an underscore and a suit letter.
        Assert.Equal("A_C", CardArt.GetCardSprite(1, Naipe.Club));
        Assert.Equal("7_D", CardArt.GetCardSprite(7, Naipe.Diamond));
        Assert.Equal("J_H", CardArt.GetCardSprite(11, Naipe.Heart));
        Assert.Equal("K_S", CardArt.GetCardSprite(13, Naipe.Spade));
    }

    [Fact]
    public void TotalStarsCountsOnlyCompletedLevels()
    {
        var save = new PlayerSaveData
        {
            Progress = new List<LevelProgress>
            {
                new LevelProgress { level = 1, Completed = true, Stars = 3 },
                new LevelProgress { level = 2, Completed = false, Stars = 2 },
                new LevelProgress { level = 3, Completed = true, Stars = 1 },
            }
        };

        // Levels 1 and 3 are completed, so the total is 3 + 1 = 4. Level 2's 2 stars are left out.
        Assert.Equal(4, save.TotalStars);
    }

    /// <summary>
    /// Builds a real Card component on a new GameObject and sets only its rank.
    /// </summary>
    static Card CardOf(int number)
    {
        var card = new UnityEngine.GameObject("Card").AddComponent<Card>();
        card.Info = new CardSave { CardNumber = number };
        return card;
    }

    [Fact]
    public void ACardPlaysOnOneAboveOrBelowAndAceAndKingWrap()
    {
        Assert.True(CardOf(7).CombinaCom(CardOf(8)));
        Assert.True(CardOf(7).CombinaCom(CardOf(6)));
        Assert.False(CardOf(7).CombinaCom(CardOf(9)));
        // The ranks wrap only between Ace and King, both ways. Queen (12) and Ace differ by more
        // than one, so they do not fit.
        Assert.True(CardOf(1).CombinaCom(CardOf(13)));
        Assert.True(CardOf(13).CombinaCom(CardOf(1)));
        Assert.False(CardOf(12).CombinaCom(CardOf(1)));
    }

    [Fact]
    public void ReplayingALevelKeepsItsBestStars()
    {
        // The CardBoard component is created first because NextLevel reads the level's stars from
        // CardBoard.instance.Stats.
        new UnityEngine.GameObject("CardBoard").AddComponent<CardBoard>();
        var player = new Player("Ana");
        player.SaveData.UnlockedLevel = 3;
        player.SaveData.Level(1).Stars = 2;

        CardBoard.instance.Stats.TotalStars = 1;
        // Scoring 1 star on a level that already has 2 keeps the 2.
        player.NextLevel();
        Assert.Equal(2, player.SaveData.Level(1).Stars);

        // ActiveLevel is set back to 1 so that the second NextLevel scores level 1 again.
        player.SaveData.ActiveLevel = 1;
        CardBoard.instance.Stats.TotalStars = 3;
        player.NextLevel();
        Assert.Equal(3, player.SaveData.Level(1).Stars);
        Assert.True(player.SaveData.Level(1).Completed);
        // Replaying level 1 must not change the unlocked level, which stays at 3.
        Assert.Equal(3, player.SaveData.UnlockedLevel);
    }
}
