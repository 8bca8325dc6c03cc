/*
 * Plays levels as a player would, through one game process kept open by HostRun.Screen and ended
 * by Run. Helpers read pile contents from screen dumps and pair dealt card names with positions in
 * the bundled level files. They then judge which cards are uncovered and which match the face-up
 * card. PlayRound keeps clicking on that basis until a round is cleared or stuck, and the tests
 * check the screens and the saved progress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class LevelTests
{
    // A player who has seen the cemetery's tutorials and the level helps that would stop the play.
    public static HostRun Player(int activeLevel, int unlockedLevel, string moreSaveData = "")
    {
        // moreSaveData is appended after the PlayerHelp object, so it must begin with a comma.
        return HostRun.WithSave($"\"ActiveLevel\": {activeLevel}, \"UnlockedLevel\": {unlockedLevel}, " +
            "\"PlayerDialog\": { \"Dialogs\": [ \"dialog1\", \"help_play\", \"dialog4\", \"help_collection\", \"dialog5\", \"dialog6\", \"dialog7\", \"dialog8\" ] }, " +
            "\"PlayerHelp\": { \"Deck\": true, \"GoldenSkull\": true, \"HelpLowerHigherCard\": true, \"Task1\": true, \"Task2\": true, \"Tesla\": true } " + moreSaveData);
    }

    /// <summary>
    /// Goes from the main menu through the cemetery into the active level, waiting until the deal
    /// is done.
    /// </summary>
    public const string ToTheLevel = "wait 5\ncall MainMenu.Play\nwait 2\ncall Cemetery.Play\nwait 4";

    // The table as the player sees it: the names of the cards in a pile of the last screen.
    public static List<string> Pile(string screen, string pile)
    {
        var lines = screen.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        // A pile heading is indented two spaces and its cards four. Deeper lines are skipped, and
        // a pile that is absent gives an empty list.
        int start = lines.IndexOf("  " + pile);
        return start < 0 ? new List<string>() : lines.Skip(start + 1).TakeWhile(l => l.StartsWith("    ")).Where(l => !l.StartsWith("     ")).Select(l => l.Trim()).ToList();
    }

    /// <summary>
    /// Takes the rank before the underscore, such as 10 from 10_H or Q from Q_S, which becomes 12.
    /// </summary>
    public static int Number(string card) => card.Split('_')[0] switch { "A" => 1, "J" => 11, "Q" => 12, "K" => 13, var n => int.Parse(n) };

    // Where each card of a round lies, from its level file, by the names the dealt cards got.
    public static Dictionary<string, JToken> Layout(string screen, string levelFile)
    {
        // Pairs the n-th dealt name with the n-th Mesa entry, so it needs a screen in which no
        // card has left the table yet. ToDictionary throws on duplicate names.
        var mesa = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", levelFile + ".txt")))["Mesa"];
        return Pile(screen, "MesaGameObject").Select((name, i) => (name, mesa[i]["Position"])).ToDictionary(c => c.name, c => c.Item2);
    }

    // A card that no other card still on the table covers (overlaps, nearer).
    public static bool Free(string card, Dictionary<string, JToken> layout, List<string> onTable) =>
        !onTable.Any(o => o != card && Math.Abs((float)layout[o]["x"] - (float)layout[card]["x"]) < 100
                          && Math.Abs((float)layout[o]["y"] - (float)layout[card]["y"]) < 140 && (float)layout[o]["z"] < (float)layout[card]["z"]);

    public static bool Normal(string card) => System.Text.RegularExpressions.Regex.IsMatch(card, "^([2-9]|10|[AJQK])_[CDHS]$");

    /// <summary>
    /// Matches ranks one apart, or an ace with a king: 1 + 13 = 14 and 13 - 1 = 12. A 2 and a Q
    /// also sum to 14 but differ by 10, so they fail; &amp;&amp; binds before ||.
    /// </summary>
    public static bool Matches(string a, string b) => Math.Abs(Number(a) - Number(b)) == 1 || Number(a) + Number(b) == 14 && Math.Abs(Number(a) - Number(b)) == 12;

    // The longest run of plays from the face-up card over the free cards, each freeing those it covered.
    static List<string> Chain(string faceUp, List<string> left, Dictionary<string, JToken> layout)
    {
        // Depth-first over each free matching card. The card is removed, which may free the cards
        // under it, and becomes the face-up card for the recursive search. The longest run wins,
        // and an equal length keeps the earlier one.
        var best = new List<string>();
        foreach (var card in left.Where(c => Free(c, layout, left) && Matches(c, faceUp)))
        {
            var run = Chain(card, left.Where(c => c != card).ToList(), layout).Prepend(card).ToList();
            best = run.Count > best.Count ? run : best;
        }

        return best;
    }

    public static string Click(JToken position) => $"click {position["x"]} {position["y"]}";

    public const string DrawCard = "click -310 -350";

    // Plays a round as a player does: a free card that matches the face-up card, a free special card, else the deck.
    // Returns the screen once the round's cards are gone from the table, or once neither play is left.
    public static string PlayRound(HostRun game, string screen, string levelFile, string roundStart = null)
    {
        // roundStart, when given, supplies the layout because later screens miss cleared cards and
        // would shift the index pairing.
        var layout = Layout(roundStart ?? screen, levelFile);
        var left = layout.Keys.Intersect(Pile(screen, "MesaGameObject")).ToList();
        // The 80-turn cap ends a round that never clears.
        for (int turn = 0; turn < 80 && left.Count > 0; turn++)
        {
            var faceUp = Pile(screen, "DeckViradoGameObject").LastOrDefault();
            // A free special card is always playable. A normal one is playable only if it matches,
            // and with no face-up card yet only specials qualify.
            var play = left.FirstOrDefault(c => Free(c, layout, left) && (!Normal(c) || faceUp != null && Matches(c, faceUp)));
            if (play == null && Pile(screen, "DeckGameObject").Count == 0)
            {
                break;
            }

            // A special card's work (the tesla's three strikes) ends before the next play.
            screen = game.Screen((play != null ? Click(layout[play]) : DrawCard) + (play == null || Normal(play) ? "\nwait 1" : "\nwait 4"));
            // Drops the played card and any card gone from the table, such as one removed by a
            // special.
            left = left.Where(c => c != play).Intersect(Pile(screen, "MesaGameObject")).ToList();
        }

        return screen;
    }

    [Fact]
    public void FromTheCemeteryPlayOpensTheActiveLevelWithItsBannerAndFirstHelp()
    {
        var output = new HostRun().Run(@"wait 5
            set formCreatePlayer.edName.text Ana
            call formCreatePlayer.Ok
            wait 1
            call MainMenu.Play
            wait 3
            call CemeteryDialog.ShowNext
            call CemeteryDialog.ShowNext
            call CemeteryDialog.ShowNext
            call CemeteryDialog.ShowNext
            call CemeteryDialog.ShowNext
            call CemeteryDialog.ShowNext
            call CemeteryDialog.ShowNext
            wait 2
            call CemeteryDialogNoChar.ShowNext
            call CemeteryDialogNoChar.ShowNext
            wait 2
            call Cemetery.Play
            wait 1
            screen
            wait 4
            screen
            quit");

        var screens = output.Split("Screen (");
        // Split keeps the text before the first marker at index 0, so index 1 is the first dump.
        Assert.StartsWith("level", screens[1]);
        Assert.Contains("labelRoundStart: Round 1/3", screens[1]);
        Assert.Contains("Sound: sfx_flycards", output);
        Assert.Equal(5, Pile(screens[1], "MesaGameObject").Count);
        Assert.Contains("label: Click a card one higher or one lower than the face-up card.", screens[2]);
    }

    [Fact]
    public void AMatchingFreeCardPlaysAndScoresACoveredOneDoesNothingAWrongOneIsAMistake()
    {
        var game = Player(2, 2);
        var screen = game.Screen(ToTheLevel);
        var layout = Layout(screen, "002");
        int deck = Pile(screen, "DeckGameObject").Count;
        screen = game.Screen(DrawCard + "\nwait 1");
        Assert.Equal(deck - 1, Pile(screen, "DeckGameObject").Count);

        // The back cards lie under the front ones: a click on what shows of them does nothing.
        var back = Pile(screen, "MesaGameObject")[0];
        screen = game.Screen($"click {layout[back]["x"]} 120\nwait 1");
        Assert.Contains(back, Pile(screen, "MesaGameObject"));
        Assert.DoesNotContain("dialogMistake", screen);

        // The first two cards in the pile are the back cards; the rest form the front row.
        var front = Pile(screen, "MesaGameObject").Skip(2).ToList();
        while (!front.Any(c => Matches(c, Pile(screen, "DeckViradoGameObject").Last())))
        {
            screen = game.Screen(DrawCard + "\nwait 1");
        }

        var play = front.First(c => Matches(c, Pile(screen, "DeckViradoGameObject").Last()));
        screen = game.Screen(Click(layout[play]) + "\nwait 2");
        Assert.Equal(play, Pile(screen, "DeckViradoGameObject").Last());
        Assert.Contains("ComboLabel: 1", screen);
        Assert.DoesNotContain("ScoreLabel: 0", screen);

        // A free card that doesn't match, or the deck while a card matches, is a mistake.
        var wrong = front.FirstOrDefault(c => c != play && !Matches(c, play));
        var output = game.Run((wrong != null ? Click(layout[wrong]) : DrawCard) + "\nwait 1\nscreen\nquit");
        Assert.Contains(wrong != null ? "Sound: sfx_wrongcard" : "Sound: sfx_miss", output);
        Assert.Contains("dialogMistake", HostRun.LastScreen(output));
    }

    [Fact]
    public void ClearingARoundBringsTheNextWithTheSameDeckAndTheLastCompletesTheLevel()
    {
        var game = Player(3, 3);
        var screen = game.Screen(ToTheLevel);
        var round1 = Pile(screen, "MesaGameObject");
        screen = PlayRound(game, screen, "003");
        Assert.Contains("labelRoundStart: Round 2/3", screen);
        Assert.Equal(4, Pile(screen, "MesaGameObject").Count);
        // The deck carries over from round 1, so the face-up pile holds only normal cards dealt in
        // round 1.
        Assert.InRange(Pile(screen, "DeckGameObject").Count, 1, 24);
        Assert.Subset(Pile(screen, "DeckViradoGameObject").ToHashSet(), round1.Where(Normal).ToHashSet());

        PlayRound(game, game.Screen("wait 3"), "003b");
        // The wait lets the finished level return to the cemetery, whose dump is the second to
        // last.
        var output = game.Run("wait 8\nscreen\ncall Cemetery.ShowLevels\nwait 1\nscreen\nquit");
        Assert.StartsWith("cemetery", output.Split("Screen (")[^2]);
        Assert.Contains("Level4 [Locked=False]", HostRun.LastScreen(output));
        Assert.Contains("Level5 [Locked=True]", HostRun.LastScreen(output));
        var save = game.Saved();
        Assert.Equal(4, (int)save["UnlockedLevel"]);
        var progress = save["Progress"].First(p => (int)p["level"] == 3);
        Assert.True((bool)progress["Completed"]);
        Assert.True((bool)progress["Played"]);
        Assert.True((int)progress["Stars"] > 0);
    }

    [Fact]
    public void RunningOutOfDeckAndEndingTheTurnWithCardsLeftLoses()
    {
        var game = Player(3, 3);
        // Twenty-five draws empty the deck, as the next assertion checks.
        var screen = game.Screen(ToTheLevel + string.Concat(Enumerable.Repeat("\n" + DrawCard + "\nwait 0.3", 25)));
        Assert.Empty(Pile(screen, "DeckGameObject"));
        screen = PlayRound(game, screen, "003");
        // The round may still clear without a deck, and then round 2 is played too.
        if (screen.Contains("Round 2/3"))
        {
            screen = PlayRound(game, game.Screen("wait 3"), "003b");
        }

        Assert.Contains("btEndTurn", game.Screen("wait 1"));
        var output = game.Run("call Level.EndTurn\nwait 3\nscreen\nquit");
        Assert.Contains("Screen (cemetery)", HostRun.LastScreen(output));
        var save = game.Saved();
        // A loss keeps both the unlocked and the active level at 3, and marks the level played but
        // not completed.
        Assert.Equal(3, (int)save["UnlockedLevel"]);
        Assert.Equal(3, (int)save["ActiveLevel"]);
        var progress = save["Progress"].First(p => (int)p["level"] == 3);
        Assert.True((bool)progress["Played"]);
        Assert.False((bool)progress["Completed"]);
    }

    [Fact]
    public void ObjectivesShowAndTickOffAndTwoMistakesLoseNoMistakes()
    {
        // The second round's joker found before, so that no new-booster dialog stops the play.
        var game = Player(2, 2, ", \"SpecialCardsAlreadyFound\": [ \"2_250_20_Joker\" ]");
        var screen = game.Screen(ToTheLevel);
        // Kept so that later rounds' layouts pair names from the first dump.
        var roundStart = screen;
        Assert.Contains("label: Play 3 cards in a row (0/3).", screen);
        Assert.Contains("label: Finish the level without a mistake.", screen);

        var layout = Layout(screen, "002");
        var left = layout.Keys.ToList();
        // Draws until some run of plays is possible from the face-up card.
        while (Chain(Pile(screen, "DeckViradoGameObject").Last(), left, layout).Count == 0)
        {
            screen = game.Screen(DrawCard + "\nwait 1");
        }

        foreach (var card in Chain(Pile(screen, "DeckViradoGameObject").Last(), left, layout))
        {
            screen = game.Screen(Click(layout[card]) + "\nwait 1");
            left.Remove(card);
        }

        Assert.Contains("label: <s>Play 3 cards in a row (3/3).</s>", screen);
        Assert.DoesNotContain("dialogMistake", screen);

        // Drawing while a free card matches is a mistake too.
        string DrawOnAMatch()
        {
            while (Chain(Pile(screen, "DeckViradoGameObject").Last(), left, layout).Count == 0)
            {
                screen = game.Screen(DrawCard + "\nwait 1");
            }

            return game.Screen(DrawCard + "\nwait 1");
        }

        screen = DrawOnAMatch();
        Assert.Contains("dialogMistake", screen);
        Assert.Contains("label: Finish the level without a mistake.", screen);

        // A second mistake brings the count back to 0: the level cleared is lost all the same.
        screen = game.Screen("call dialogMistake/Dialog.CloseDialog\nwait 1");
        // The second mistake is made, then the rest of round 1 is played using the saved
        // round-start layout.
        PlayRound(game, DrawOnAMatch(), "002", roundStart);
        Assert.Empty(Pile(PlayRound(game, game.Screen("wait 3"), "002b"), "MesaGameObject"));
        // The wait lets the level end and the save be written.
        game.Run("wait 8\nquit");
        var save = game.Saved();
        Assert.Equal(2, (int)save["UnlockedLevel"]);
        Assert.False((bool)save["Progress"].First(p => (int)p["level"] == 2)["Completed"]);
    }

    [Fact]
    public void TheCardsShowTheCharactersTheCustomizedDeckPutsOnTheirNumbers()
    {
        var output = Player(2, 2, ", \"CardCharConfig\": { \"Card7\": 5 }").Run(ToTheLevel + "\nget 7_S/Card.CardChar.sprite.name\nget 6_H/Card.CardChar.sprite.name\nquit");
        Assert.Contains("7_S/Card.CardChar.sprite.name = char_05\n", output);
        // A rank left out of CardCharConfig keeps its default character.
        Assert.Contains("6_H/Card.CardChar.sprite.name = char_07\n", output);
    }
}
