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
        var game = new HostRun();
        Directory.CreateDirectory(Path.GetDirectoryName(game.SaveFile));
        File.WriteAllText(game.SaveFile, @"{ ""ActivePlayerIndex"": 0, ""playerList"": [ { ""SaveData"": { ""Name"": ""Ana"",
            ""ActiveLevel"": " + activeLevel + @", ""UnlockedLevel"": " + unlockedLevel + @",
            ""PlayerDialog"": { ""Dialogs"": [ ""dialog1"", ""help_play"", ""dialog4"", ""help_collection"", ""dialog5"", ""dialog6"", ""dialog7"", ""dialog8"" ] },
            ""PlayerHelp"": { ""Deck"": true, ""GoldenSkull"": true, ""HelpLowerHigherCard"": true, ""Task1"": true, ""Task2"": true } " + moreSaveData + " } } ] }");
        return game;
    }

    public const string ToTheLevel = "wait 5\ncall MainMenu.Play\nwait 2\ncall Cemetery.Play\nwait 4";

    public static JObject SaveData(HostRun game) => (JObject)JObject.Parse(File.ReadAllText(game.SaveFile))["playerList"][0]["SaveData"];

    // The table as the player sees it: the names of the cards in a pile of the last screen.
    public static List<string> Pile(string screen, string pile)
    {
        var lines = screen.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        int start = lines.IndexOf("  " + pile);
        return start < 0 ? new List<string>() : lines.Skip(start + 1).TakeWhile(l => l.StartsWith("    ")).Where(l => !l.StartsWith("     ")).Select(l => l.Trim()).ToList();
    }

    public static int Number(string card) => card.Split('_')[0] switch { "A" => 1, "J" => 11, "Q" => 12, "K" => 13, var n => int.Parse(n) };

    // Where each card of a round lies, from its level file, by the names the dealt cards got.
    public static Dictionary<string, JToken> Layout(string screen, string levelFile)
    {
        var mesa = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", levelFile + ".txt")))["Mesa"];
        return Pile(screen, "MesaGameObject").Select((name, i) => (name, mesa[i]["Position"])).ToDictionary(c => c.name, c => c.Item2);
    }

    // A card that no other card still on the table covers (overlaps, nearer).
    public static bool Free(string card, Dictionary<string, JToken> layout, List<string> onTable) =>
        !onTable.Any(o => o != card && Math.Abs((float)layout[o]["x"] - (float)layout[card]["x"]) < 100
                          && Math.Abs((float)layout[o]["y"] - (float)layout[card]["y"]) < 140 && (float)layout[o]["z"] < (float)layout[card]["z"]);

    public static bool Matches(string a, string b) => Math.Abs(Number(a) - Number(b)) == 1 || Number(a) + Number(b) == 14 && Math.Abs(Number(a) - Number(b)) == 12;

    public static string Click(JToken position) => $"click {position["x"]} {position["y"]}";

    public const string DrawCard = "click -310 -350";

    // Plays a round as a player does: a free card that matches the face-up card, a free special card, else the deck.
    // Returns the screen once the table is empty, or once neither play is left.
    public static string PlayRound(HostRun game, string screen, string levelFile)
    {
        var layout = Layout(screen, levelFile);
        for (int turn = 0; turn < 80; turn++)
        {
            var onTable = Pile(screen, "MesaGameObject");
            var faceUp = Pile(screen, "DeckViradoGameObject").LastOrDefault();
            var play = onTable.FirstOrDefault(c => layout.ContainsKey(c) && Free(c, layout, onTable) && (!char.IsDigit(c[0]) && !"AJQK".Contains(c[0]) || c.Contains('_') && faceUp != null && Matches(c, faceUp)));
            if (onTable.Count == 0 || play == null && Pile(screen, "DeckGameObject").Count == 0)
            {
                return screen;
            }

            screen = game.Screen((play != null ? Click(layout[play]) : DrawCard) + "\nwait 1");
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
}
