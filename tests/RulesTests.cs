using System.Collections.Generic;
using Xunit;

public class RulesTests
{
    [Fact]
    public void CardSpriteNamesHavePipsAndFacesPerSuit()
    {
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

        Assert.Equal(4, save.TotalStars);
    }
}
