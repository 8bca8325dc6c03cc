using System.Linq;
using Xunit;

// The boosters, the special cards and obstacles, and their first-time helps, in the "level" scene.
public class BoosterTests
{
    // Every booster unlocked, with `qtde` of each.
    static string Boosters(int qtde) => ", \"BoostersSave\": [" + string.Join(", ", Enumerable.Range((int)CardType.Joker, 10)
        .Select(t => $"{{ \"CardType\": {t}, \"Qtde\": {qtde}, \"Locked\": false, \"ShowedUnlockedMessage\": true }}")) + "]";

    static string Use(string booster) => $"call LevelBoosters.ShowUseInfo Booster_{booster}\ncall LevelBoosters.UseBooster\nwait ";

    // A card's block in the screen: its line and its children's.
    static string Card(string screen, string name)
    {
        var lines = screen.Split('\n').SkipWhile(l => l != "    " + name).ToList();
        return string.Join("\n", lines.Take(1).Concat(lines.Skip(1).TakeWhile(l => l.StartsWith("      "))));
    }

    static string Booster(string screen, string type) => string.Join("\n", screen.Split('\n')
        .SkipWhile(l => l != "      Booster_" + type).Skip(1).TakeWhile(l => l.StartsWith("        ")));

    [Fact]
    public void ABoosterCardOnTheTableUnlocksItsBoosterAndOneInTheTrayPlaysAsAWildcard()
    {
        var game = LevelTests.Player(6, 6, ", \"PowerUps\": [ { \"CardType\": 3, \"CardNumber\": -1 } ]");
        var screen = game.Screen(LevelTests.ToTheLevel + "\nkey U\nclick 250 -150\nwait 3");
        Assert.Contains("labelBooster: Extra Cards", screen);
        Assert.DoesNotContain("labelQtde", screen);

        screen = game.Screen("call formNewBooster.Close\nwait 1");
        Assert.DoesNotContain("dialogNewBooster", screen);
        Assert.Contains("labelQtde: 1", Booster(screen, "ExtraCards"));
        Assert.DoesNotContain("labelQtde", Booster(screen, "Joker"));

        var output = game.Run("click 280 -350\nwait 1\nscreen\nquit");
        Assert.Contains("Sound: sfx_wildcard", output);
        Assert.Equal("joker", LevelTests.Pile(HostRun.LastScreen(output), "DeckViradoGameObject").Last());
        var boosters = LevelTests.SaveData(game)["BoostersSave"];
        Assert.Equal(new[] { "5 1 False True" }, boosters.Where(b => !(bool)b["Locked"]).Select(b => $"{b["CardType"]} {b["Qtde"]} {b["Locked"]} {b["ShowedUnlockedMessage"]}"));
    }

    [Fact]
    public void EachBoosterFromTheBarDoesItsWorkAndSpendsOne()
    {
        var game = LevelTests.Player(7, 7, Boosters(1) + ", \"PlayerHelp\": { \"HammerRock\": true }");
        var screen = game.Screen(LevelTests.ToTheLevel);
        var mesa = LevelTests.Pile(screen, "MesaGameObject");
        Assert.Contains("ObstacleSprite", Card(screen, mesa[4]));

        // On the face-up pile and the deck: a joker, five more cards, the next five shown.
        screen = game.Screen(Use("Joker") + "0.1\n" + Use("ExtraCards") + "3\n" + Use("CrystalBall") + "2.5");
        Assert.Equal("joker", LevelTests.Pile(screen, "DeckViradoGameObject").Last());
        Assert.Contains("TotalCardsDeck: 29", screen);

        // On the table: the cards turned to the other colour, the face-down ones turned up, the free ones cut or
        // fired at, the rock cleared, the rest shuffled.
        screen = game.Screen(Use("ColorSwitch") + "0.1\n" + Use("CardTwist") + "0.1\ncall LevelBoosters.ShowUseInfo Booster_CardTwist\nwait 0.1");
        var other = new[] { "C", "D", "S", "H" };
        Assert.Equal(mesa.Take(4).Select(c => c.Split('_')[0] + "_" + other[System.Array.IndexOf(other, c.Split('_')[1]) ^ 1]), LevelTests.Pile(screen, "MesaGameObject").Take(4));
        Assert.DoesNotContain("  btUse", screen);
        mesa = LevelTests.Pile(screen, "MesaGameObject");
        screen = game.Screen("call LevelBoosters.Close\nwait 0.1\ncall LevelBoosters.ShowUseInfo Booster_Sword\nclick -120 -20\nwait 2\n"
                             + "call LevelBoosters.ShowUseInfo Booster_MagicWand\nclick 120 -20\nwait 3");
        Assert.DoesNotContain(mesa[2], LevelTests.Pile(screen, "MesaGameObject"));
        Assert.DoesNotContain("ObstacleSprite", Card(screen, mesa[4]));
        screen = game.Screen(Use("Cannon") + "4\n" + Use("Shuffle") + "3");
        Assert.Equal(new[] { mesa[0], mesa[1], "hammer", "hammer" }, LevelTests.Pile(screen, "MesaGameObject"));
        Assert.Single(screen.Split("labelQtde").Skip(1));
        Assert.Contains("labelQtde: 1", Booster(screen, "Undo"));

        var output = game.Run("get CardBoard.CrystallBallCards.Count\nquit");
        Assert.Contains("CardBoard.CrystallBallCards.Count = 5", output);
        Assert.All(LevelTests.SaveData(game)["BoostersSave"].Where(b => (int)b["CardType"] != (int)CardType.Undo), b => Assert.Equal(0, (int)b["Qtde"]));
    }

    [Fact]
    public void BuyingABoosterSpendsItsPriceOrShowsThatThereIsNotEnough()
    {
        var game = LevelTests.Player(6, 6, ", \"Diamond\": 500, \"BoostersSave\": [ { \"CardType\": 3, \"Qtde\": 0, \"Locked\": false } ]");
        var screen = game.Screen(LevelTests.ToTheLevel + "\ncall LevelBooster.ClickBooster\nwait 1");
        Assert.Contains("BoosterTitle: Joker", screen);
        Assert.Contains("BoosterPrice1: <sprite=2> 100\n", screen);
        Assert.Contains("BoosterPrice2: <sprite=2> 180\n", screen);
        Assert.Contains("BoosterPrice5: <sprite=2> 400\n", screen);

        screen = game.Screen("call BuyBooster.Buy5\nwait 1");
        Assert.DoesNotContain("BoosterTitle", screen);
        Assert.Contains("labelQtde: 5", Booster(screen, "Joker"));

        screen = game.Screen("call LevelBooster.ShowInfo\nwait 1\ncall BuyBooster.Buy2\nwait 1");
        Assert.Contains("BoosterPrice2NotEnoughCoins: Not enough diamonds", screen);
        Assert.DoesNotContain("BoosterPrice1NotEnoughCoins", screen);
        game.Run("quit");
        Assert.Equal(100, (int)LevelTests.SaveData(game)["Diamond"]);
        Assert.Equal(5, (int)LevelTests.SaveData(game)["BoostersSave"].Single(b => (int)b["CardType"] == (int)CardType.Joker)["Qtde"]);
    }

    [Fact]
    public void TheCheatKeyUUnlocksEveryBoosterInACheatBuild()
    {
        var screen = LevelTests.Player(6, 6).Config("CheatMode", "true").Screen(LevelTests.ToTheLevel + "\nkey U\nwait 1");
        Assert.All(Enumerable.Range((int)CardType.Joker, 10), t => Assert.Contains("labelQtde", Booster(screen, ((CardType)t).ToString())));
        Assert.DoesNotContain("PadLock", screen);
    }

    [Fact]
    public void UndoReturnsTheLastPlayedCardToTheTable()
    {
        var game = LevelTests.Player(6, 6, Boosters(1));
        var screen = game.Screen(LevelTests.ToTheLevel + "\n" + Use("Joker") + "1\nclick 0 -20\nwait 1");
        var played = LevelTests.Pile(screen, "DeckViradoGameObject").Last();
        Assert.DoesNotContain(played, LevelTests.Pile(screen, "MesaGameObject"));

        screen = game.Screen(Use("Undo") + "2");
        Assert.Contains(played, LevelTests.Pile(screen, "MesaGameObject"));
        Assert.Equal("joker", LevelTests.Pile(screen, "DeckViradoGameObject").Last());
        Assert.DoesNotContain("labelQtde", Booster(screen, "Undo"));
    }

    [Fact]
    public void AFirstTimeHelpShowsOncePerPlayerAndIsSaved()
    {
        var game = LevelTests.Player(4, 4);
        var screen = game.Screen(LevelTests.ToTheLevel + "\nwait 1");
        Assert.Contains("label: Dynamite blows up the cards around it.", screen);
        Assert.Contains("ArrowHelp", screen);
        var mesa = LevelTests.Pile(screen, "MesaGameObject");

        // The dynamite, brought in front of the help, can be clicked: the help closes and the card beside it burns.
        screen = game.Screen("click 250 -20\nwait 3");
        Assert.DoesNotContain("dialogHelp", screen);
        Assert.Equal(mesa.Take(4), LevelTests.Pile(screen, "MesaGameObject"));
        game.Run("quit");
        Assert.True((bool)LevelTests.SaveData(game)["PlayerHelp"]["Dynamite"]);

        Assert.DoesNotContain("dialogHelp", game.Screen(LevelTests.ToTheLevel + "\nwait 1"));
    }
}
