/*
 * Tests drive the level scene through command scripts (wait, call, click, key, drag, get) and
 * check three outputs: the text dumps that Screen returns, the raw log from Run, and the save read
 * back by Saved. Each test builds a player with LevelTests.Player, passing extra save JSON such as
 * booster stocks or helps already seen, and reaches the level with LevelTests.ToTheLevel. Until a
 * script ends with quit, later Screen and Run calls on the same game carry on in the same play;
 * after quit, a new call starts the game again from what was saved. Table and pile contents come
 * from LevelTests.Pile, and the local helpers cut the lines of one card or one booster button out
 * of a dump, so an assertion looks only at that part.
 */
using System.Linq;
using Xunit;

// The boosters, the special cards and obstacles, and their first-time helps, in the "level" scene.
public class BoosterTests
{
    // Every booster unlocked, with `qtde` of each.
    static string Boosters(int qtde) => ", \"BoostersSave\": [" + string.Join(", ", Enumerable.Range((int)CardType.Joker, 10)
        .Select(t => $"{{ \"CardType\": {t}, \"Qtde\": {qtde}, \"Locked\": false, \"ShowedUnlockedMessage\": true }}")) + "]";

    // The cemetery's dialog that shows from level 10 on, seen.
    const string Replayed = ", \"PlayerDialog\": { \"Dialogs\": [ \"replaylevel\" ] }";

    /// <summary>
    /// Leaves the final wait without a number so the caller appends the seconds: Use("Joker") +
    /// "0.1" ends in "wait 0.1", giving the booster that long to act before the next command.
    /// </summary>
    static string Use(string booster) => $"call LevelBoosters.ShowUseInfo Booster_{booster}\ncall LevelBoosters.UseBooster\nwait ";

    // The parts of a table card that show in the screen.
    static string[] Card(string screen, string name) => screen.Split('\n').SkipWhile(l => l.Split(" [")[0] != "    " + name).Skip(1)
        .TakeWhile(l => l.StartsWith("      ")).Select(l => l.Trim()).ToArray();

    /// <summary>
    /// Finds the dump line that is exactly "Booster_" plus the type at six spaces of indent
    /// (anything from " [" on is ignored) and returns the lines after it that are indented eight or
    /// more, which are that button's children; an unknown type gives an empty string.
    /// </summary>
    static string Booster(string screen, string type) => string.Join("\n", screen.Split('\n')
        .SkipWhile(l => l.Split(" [")[0] != "      Booster_" + type).Skip(1).TakeWhile(l => l.StartsWith("        ")));

    [Fact]
    public void ABoosterCardOnTheTableUnlocksItsBoosterAndOneInTheTrayPlaysAsAWildcard()
    {
        // CardType 3 is the joker, as the buy test reads CardType.Joker back as 3; this joker is
        // what later plays as a wildcard from the tray.
        var game = LevelTests.Player(6, 6, ", \"PowerUps\": [ { \"CardType\": 3, \"CardNumber\": -1 } ]");
        // U is pressed without CheatMode, and the checks below that no labelQtde shows before the
        // dialog closes confirm it unlocked nothing here, unlike in a cheat build.
        var screen = game.Screen(LevelTests.ToTheLevel + "\nkey U\ncall LevelBooster.ClickBooster\nclick 250 -150\nwait 3");
        Assert.Contains("labelBooster: Extra Cards", screen);
        Assert.DoesNotContain("labelQtde", screen);
        Assert.DoesNotContain("BoosterNameText: Joker", screen);

        screen = game.Screen("call formNewBooster.Close\nwait 1");
        Assert.DoesNotContain("dialogNewBooster", screen);
        // Extra Cards now has a count of 1, while the joker, held only as a tray card, gets no
        // count label.
        Assert.Contains("labelQtde: 1", Booster(screen, "ExtraCards"));
        Assert.DoesNotContain("labelQtde", Booster(screen, "Joker"));

        var output = game.Run("click 280 -350\nwait 1\nscreen\nquit");
        Assert.Contains("Sound: sfx_wildcard", output);
        Assert.Equal("joker", LevelTests.Pile(HostRun.LastScreen(output), "DeckViradoGameObject").Last());
        var boosters = game.Saved()["BoostersSave"];
        // Each unlocked booster is formatted as "CardType Qtde Locked ShowedUnlockedMessage", so
        // the single "5 1 False True" means that only type 5, the booster just unlocked, is free,
        // with one use and its unlock message marked seen.
        Assert.Equal(new[] { "5 1 False True" }, boosters.Where(b => !(bool)b["Locked"]).Select(b => $"{b["CardType"]} {b["Qtde"]} {b["Locked"]} {b["ShowedUnlockedMessage"]}"));
    }

    [Fact]
    public void EachBoosterFromTheBarDoesItsWorkAndSpendsOne()
    {
        // Every booster once, with the rock's help marked seen so that its first-time help does
        // not show.
        var game = LevelTests.Player(7, 7, Boosters(1) + ", \"PlayerHelp\": { \"HammerRock\": true }");
        var screen = game.Screen(LevelTests.ToTheLevel);
        var mesa = LevelTests.Pile(screen, "MesaGameObject");
        // mesa keeps the starting table names for later comparisons; its fifth card carries the
        // rock.
        Assert.Contains("ObstacleSprite", Card(screen, mesa[4]));

        // On the face-up pile and the deck: a joker, five more cards, the next five shown.
        screen = game.Screen(Use("Joker") + "0.1\n" + Use("ExtraCards") + "3\n" + Use("CrystalBall") + "2.5");
        Assert.Equal("joker", LevelTests.Pile(screen, "DeckViradoGameObject").Last());
        Assert.Contains("TotalCardsDeck: 29", screen);

        // On the table: the cards turned to the other colour, the face-down ones turned up, the free ones cut or
        // fired at, the rock cleared, the rest shuffled.
        screen = game.Screen(Use("ColorSwitch") + "0.1\n" + Use("CardTwist") + "0.1\ncall LevelBoosters.ShowUseInfo Booster_CardTwist\nwait 0.1");
        var other = new[] { "C", "D", "S", "H" };
        // Maps each of the first four starting cards to its other-colour twin by flipping the low
        // bit of its suit's index: "7_H" has index 3, and 3 ^ 1 = 2 gives "7_S"; C and D swap the
        // same way.
        Assert.Equal(mesa.Take(4).Select(c => c.Split('_')[0] + "_" + other[System.Array.IndexOf(other, c.Split('_')[1]) ^ 1]), LevelTests.Pile(screen, "MesaGameObject").Take(4));
        // Reopening CardTwist's panel after its only use shows no use button.
        Assert.DoesNotContain("  btUse", screen);
        // Re-read because Color Switch renamed the table cards, and the later checks need the new
        // names.
        mesa = LevelTests.Pile(screen, "MesaGameObject");
        // Sword and MagicWand each need a target click after their panel opens, so they are driven
        // by hand here rather than through Use, which only calls UseBooster.
        screen = game.Screen("call LevelBoosters.Close\nwait 0.3\ncall LevelBoosters.ShowUseInfo Booster_Sword\nclick -120 -20\nwait 2\n"
                             + "call LevelBoosters.ShowUseInfo Booster_MagicWand\nclick 120 -20\nwait 3");
        Assert.DoesNotContain(mesa[2], LevelTests.Pile(screen, "MesaGameObject"));
        Assert.DoesNotContain("ObstacleSprite", Card(screen, mesa[4]));
        screen = game.Screen(Use("Cannon") + "4\n" + Use("Shuffle") + "3");
        // An exact, ordered comparison: after Cannon and Shuffle, only the first two cards of the
        // re-read table remain, followed by two hammer cards.
        Assert.Equal(new[] { mesa[0], mesa[1], "hammer", "hammer" }, LevelTests.Pile(screen, "MesaGameObject"));
        // Splitting on "labelQtde" gives one piece more than there are labels, so a single piece
        // after the first means exactly one booster still shows a count.
        Assert.Single(screen.Split("labelQtde").Skip(1));
        // That one is Undo, the only booster this test never used.
        Assert.Contains("labelQtde: 1", Booster(screen, "Undo"));

        var output = game.Run("get CardBoard.CrystallBallCards.Count\nquit");
        // The crystal ball used earlier still holds five cards at the end of the run.
        Assert.Contains("CardBoard.CrystallBallCards.Count = 5", output);
        // Every booster but Undo is saved with a stock of 0, so each use spent its single unit.
        Assert.All(game.Saved()["BoostersSave"].Where(b => (int)b["CardType"] != (int)CardType.Undo), b => Assert.Equal(0, (int)b["Qtde"]));
    }

    [Fact]
    public void InALevelFromTheEditorTheHammerHelpShowsForOneRockAndTheCannonShakesAndFiresAtFiveCards()
    {
        // Seven cards in a row, the last with a rock, and a hammer.
        var game = LevelTests.Player(6, 6, Boosters(1)).Config("LevelEditor", "true");
        // Enumerable.Range(-3, 7) yields x from -3 to 3, so the seven cards are dropped at x =
        // -360, -240, … 360 on y = 0; "move 360 0" then points at the last of them before R is
        // pressed.
        var screen = game.Screen("wait 5\ncall MainMenu.LevelEditor\nwait 3\ncall LevelEditor.AddCard 20\n" + string.Concat(Enumerable.Range(-3, 7).Select(x => $"drag 500 -300 {x * 120} 0\n"))
                                 + "call SelectionArea.ClearSelection\nmove 360 0\nkey R\ncall LevelEditor.SaveNow\ncall ButtonSaveLoad.SaveOk 20\nwait 1\ncall LevelEditor.PlayLevel\nwait 6");
        Assert.Contains("label: Use the hammer to break the rock.", screen);
        var mesa = LevelTests.Pile(screen, "MesaGameObject");
        // Reads the second table card's shake tween three times, 0.02 s apart, while the Cannon
        // panel is open and before the booster is used.
        var shake = $"get {mesa[1]}/Card.ShakeTween\nwait 0.02\n";
        var output = game.Run($"get {mesa[^1]}/Card.FrontSprite.sortingLayerName\nkey Space\nwait 1\ncall LevelBoosters.ShowUseInfo Booster_Cannon\nwait 0.5\n{shake}{shake}{shake}"
                              + "call LevelBoosters.UseBooster\nwait 5\nscreen\nquit");
        // The last table card, the one with the rock, is drawn on the CanvasMain layer.
        Assert.Contains("sortingLayerName = CanvasMain", output);
        Assert.DoesNotContain("ShakeTween = \n", output);
        // Counts cannon sounds as pieces minus one: five shots split the output into six pieces.
        Assert.Equal(5, output.Split("Sound: sfx-cannon").Length - 1);
        // Three of the seven cards are left on the table.
        Assert.Equal(3, LevelTests.Pile(HostRun.LastScreen(output), "MesaGameObject").Count);
    }

    [Fact]
    public void BuyingABoosterSpendsItsPriceOrShowsThatThereIsNotEnough()
    {
        // 500 diamonds and an unlocked Joker with none in stock.
        var game = LevelTests.Player(6, 6, ", \"Diamond\": 500, \"BoostersSave\": [ { \"CardType\": 3, \"Qtde\": 0, \"Locked\": false } ]");
        var screen = game.Screen(LevelTests.ToTheLevel + "\ncall LevelBooster.ClickBooster\nwait 1");
        Assert.Contains("BoosterTitle: Joker", screen);
        // Each price ends with "\n", so the check matches the whole number: 100 and not a longer
        // one such as 1000.
        Assert.Contains("BoosterPrice1: <sprite=2> 100\n", screen);
        Assert.Contains("BoosterPrice2: <sprite=2> 180\n", screen);
        Assert.Contains("BoosterPrice5: <sprite=2> 400\n", screen);

        // Buy5 costs 400, which leaves 100 diamonds, and closes the buy dialog.
        screen = game.Screen("call BuyBooster.Buy5\nwait 1");
        Assert.DoesNotContain("BoosterTitle", screen);
        Assert.Contains("labelQtde: 5", Booster(screen, "Joker"));

        screen = game.Screen("call LevelBooster.ShowInfo\nwait 1\ncall BuyBooster.Buy2\nwait 1");
        // With 100 left, the pack of two at 180 is marked as too dear, while the single one at 100
        // is not.
        Assert.Contains("BoosterPrice2NotEnoughCoins: Not enough diamonds", screen);
        Assert.DoesNotContain("BoosterPrice1NotEnoughCoins", screen);
        game.Run("quit");
        // 500 − 400 = 100, so the refused Buy2 took nothing.
        Assert.Equal(100, (int)game.Saved()["Diamond"]);
        Assert.Equal(5, (int)game.Saved()["BoostersSave"].Single(b => (int)b["CardType"] == (int)CardType.Joker)["Qtde"]);
    }

    [Fact]
    public void TheCheatKeyUUnlocksEveryBoosterInACheatBuild()
    {
        var screen = LevelTests.Player(6, 6).Config("CheatMode", "true").Screen(LevelTests.ToTheLevel + "\nkey U\nwait 1");
        // Casts each of the ten type numbers from Joker on to CardType and relies on each name
        // matching its button's "Booster_" suffix.
        Assert.All(Enumerable.Range((int)CardType.Joker, 10), t => Assert.Contains("labelQtde", Booster(screen, ((CardType)t).ToString())));
        Assert.DoesNotContain("PadLock", screen);
    }

    [Fact]
    public void UndoReturnsTheLastPlayedCardToTheTable()
    {
        var game = LevelTests.Player(6, 6, Boosters(1));
        // The joker goes onto the face-up pile, then the card at (0, -20) is played onto it.
        var screen = game.Screen(LevelTests.ToTheLevel + "\n" + Use("Joker") + "1\nclick 0 -20\nwait 1");
        var played = LevelTests.Pile(screen, "DeckViradoGameObject").Last();
        Assert.DoesNotContain(played, LevelTests.Pile(screen, "MesaGameObject"));

        // Undo puts that card back on the table and leaves the joker on top again; spending Undo's
        // only unit removes its count label.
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
        // With no PlayerHelp entry, the dynamite help shows on the first visit.
        Assert.Contains("label: Dynamite blows up the cards around it.", screen);
        Assert.Contains("ArrowHelp", screen);
        var mesa = LevelTests.Pile(screen, "MesaGameObject");

        // The dynamite, brought in front of the help, can be clicked: the help closes and the card beside it burns.
        screen = game.Screen("click 250 -20\nwait 3");
        Assert.DoesNotContain("dialogHelp", screen);
        // The table is left as exactly the first four starting cards.
        Assert.Equal(mesa.Take(4), LevelTests.Pile(screen, "MesaGameObject"));
        game.Run("quit");
        // The help is saved as seen under its name, so the next visit after quit no longer shows
        // it.
        Assert.True((bool)game.Saved()["PlayerHelp"]["Dynamite"]);

        Assert.DoesNotContain("dialogHelp", game.Screen(LevelTests.ToTheLevel + "\nwait 1"));
    }

    [Fact]
    public void RocketsAndTheTeslaClearTheCardsTheyHitAndAKeyOpensTheLock()
    {
        // The dialogs and the rocket help are marked seen; after the click, two cards are left.
        var screen = LevelTests.Player(11, 11, Replayed + ", \"PlayerHelp\": { \"Rocket\": true }").Screen(LevelTests.ToTheLevel + "\nclick 250 -20\nwait 3");
        Assert.Equal(2, LevelTests.Pile(screen, "MesaGameObject").Count);

        var game = LevelTests.Player(6, 6);
        var mesa = LevelTests.Pile(game.Screen(LevelTests.ToTheLevel), "MesaGameObject");
        var output = game.Run("click 250 20\nwait 5\nscreen\nquit");
        // Three cards burn, and the table ends as the first two starting cards plus the
        // extra-cards card.
        Assert.Equal(3, output.Split("Sound: sfx_cardburn").Length - 1);
        Assert.Equal(new[] { mesa[0], mesa[1], "extracards" }, LevelTests.Pile(HostRun.LastScreen(output), "MesaGameObject"));

        game = LevelTests.Player(5, 5, ", \"PlayerHelp\": { \"KeyLock\": true }");
        mesa = LevelTests.Pile(game.Screen(LevelTests.ToTheLevel), "MesaGameObject");
        Assert.Contains("ObstacleSprite", Card(game.Screen("wait 1"), mesa[2]));
        screen = game.Screen("click 250 -150\nwait 6");
        // This overload looks for a pile entry equal to "key", so it checks that the key card
        // itself has left the table.
        Assert.DoesNotContain("key", LevelTests.Pile(screen, "MesaGameObject"));
        Assert.DoesNotContain("ObstacleSprite", Card(screen, mesa[2]));
    }

    [Fact]
    public void CoinAndCharacterCardsPayLessAndAreNotCollectedAgainOnceFound()
    {
        // The character card keeps the name of the card prefab.
        var game = LevelTests.Player(10, 10, Replayed);
        // The pile lists the character card by its prefab's clone name.
        Assert.Contains("Card(Clone)", LevelTests.Pile(game.Screen(LevelTests.ToTheLevel), "MesaGameObject"));
        game.Run("click 250 20\nwait 1\nclick 250 -150\nwait 3\nquit");
        // The first run ends with 200 gold and char_02 recorded once as found.
        Assert.Equal(200, (int)game.Saved()["Gold"]);
        Assert.Single(game.Saved()["CharacterFoundList"], c => (string)c == "char_02");

        var mesa = LevelTests.Pile(game.Screen(LevelTests.ToTheLevel), "MesaGameObject");
        // Once the character is found, the replayed level no longer deals its card.
        Assert.DoesNotContain("Card(Clone)", mesa);
        game.Run("click 250 -150\nwait 3\nquit");
        // 220 − 200 = 20 gold came from this replay.
        Assert.Equal(220, (int)game.Saved()["Gold"]);
    }

    [Fact]
    public void ObstaclesGoAsTheirKeyHammerWaterOrMatchingCardComes()
    {
        // With two locks on the table, the key opens the one the player picks.
        var game = LevelTests.Player(12, 12, Replayed + ", \"PlayerHelp\": { \"KeyLock\": true }");
        var mesa = LevelTests.Pile(game.Screen(LevelTests.ToTheLevel), "MesaGameObject");
        // The click at (120, -20) picks which lock the key opens: mesa[4] loses its lock and
        // mesa[2] keeps its own.
        var screen = game.Screen("click 250 20\nwait 1\nclick 120 -20\nwait 6");
        Assert.DoesNotContain("ObstacleSprite", Card(screen, mesa[4]));
        Assert.Contains("ObstacleSprite", Card(screen, mesa[2]));

        // A rock takes two blows.
        game = LevelTests.Player(7, 7, ", \"PlayerHelp\": { \"HammerRock\": true }");
        mesa = LevelTests.Pile(game.Screen(LevelTests.ToTheLevel), "MesaGameObject");
        screen = game.Screen("click 250 20\nwait 1.5");
        // After the first blow, the rock is still there.
        Assert.Contains("ObstacleSprite", Card(screen, mesa[4]));
        screen = game.Screen("click 250 -150\nwait 1.5");
        Assert.DoesNotContain("ObstacleSprite", Card(screen, mesa[4]));
        // No card named hammer is left on the table.
        Assert.DoesNotContain("hammer", LevelTests.Pile(screen, "MesaGameObject"));

        // Playing the water card puts out the fire; a card that matches the face-up one frees the rooted card.
        game = LevelTests.Player(8, 9, Boosters(1) + ", \"PlayerHelp\": { \"WaterFire\": true }");
        mesa = LevelTests.Pile(game.Screen(LevelTests.ToTheLevel), "MesaGameObject");
        // mesa[3] shows its fire once the joker is on the face-up pile.
        Assert.Contains("FireAnimation", Card(game.Screen(Use("Joker") + "1"), mesa[3]));
        screen = game.Screen("click -120 -20\nwait 2");
        Assert.DoesNotContain("FireAnimation", Card(screen, mesa[3]));

        game = LevelTests.Player(9, 9, Replayed + Boosters(1) + ", \"PlayerHelp\": { \"Vine\": true }");
        mesa = LevelTests.Pile(game.Screen(LevelTests.ToTheLevel), "MesaGameObject");
        Assert.Contains("ObstacleSprite", Card(game.Screen(Use("Joker") + "1"), mesa[3]));
        screen = game.Screen("click 0 -20\nwait 2");
        Assert.DoesNotContain("ObstacleSprite", Card(screen, mesa[3]));
        // The rooted card stays on the table, freed, rather than being removed.
        Assert.Contains(mesa[3], LevelTests.Pile(screen, "MesaGameObject"));
    }

    [Fact]
    public void ABoosterWithoutTargetsIsRefusedAndKept()
    {
        var game = LevelTests.Player(6, 6, Boosters(1));
        var screen = game.Screen(LevelTests.ToTheLevel + "\ncall LevelBoosters.ShowUseInfo Booster_Undo\nwait 0.1");
        // Nothing has been played at the start, so Undo's panel says so and offers no use button.
        Assert.Contains("BoosterInfoText: There is nothing to undo.", screen);
        Assert.DoesNotContain("  btUse", screen);

        var mesa = LevelTests.Pile(screen, "MesaGameObject");
        // The wand is clicked onto (0, -20), and after the crystal ball is used its panel is
        // opened again to check that it offers no second use.
        screen = game.Screen("call LevelBoosters.Close\nwait 0.3\ncall LevelBoosters.ShowUseInfo Booster_MagicWand\nclick 0 -20\nwait 2\ncall LevelBoosters.Close\nwait 0.1\n"
                             + Use("CrystalBall") + "2.5\ncall LevelBoosters.ShowUseInfo Booster_CrystalBall\nwait 0.1");
        Assert.DoesNotContain("  btUse", screen);
        // The table is unchanged and the wand and Undo keep their unit, so the refused uses cost
        // nothing.
        Assert.Equal(mesa, LevelTests.Pile(screen, "MesaGameObject"));
        Assert.Contains("labelQtde: 1", Booster(screen, "MagicWand"));
        Assert.Contains("labelQtde: 1", Booster(screen, "Undo"));

        // The crystal ball with the deck drawn out.
        game = LevelTests.Player(6, 6, Boosters(1));
        // Twenty-five draws, 0.3 s apart, empty the deck before the crystal ball is tried.
        screen = game.Screen(LevelTests.ToTheLevel + string.Concat(Enumerable.Repeat("\n" + LevelTests.DrawCard + "\nwait 0.3", 25)) + "\n" + Use("CrystalBall") + "1");
        Assert.Empty(LevelTests.Pile(screen, "DeckGameObject"));
        // With nothing left to reveal, the crystal ball keeps its one unit.
        Assert.Contains("labelQtde: 1", Booster(screen, "CrystalBall"));
    }
}
