/*
 * Drives the level editor end to end. Each test pipes a command script into the game through
 * HostRun, with the LevelEditor setting on in a copied config. It then checks the printed screen
 * dumps and the JSON files the editor writes under the run's home folder. Most scripts start with
 * Editor and save through SaveAsSlot, to which the caller appends the slot number. Tests that call
 * Run twice on one HostRun keep its home folder, so the second run finds the player, levels and
 * presets the first one left.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// The level editor, in a build whose GameConfig has LevelEditor on. The deck lies at (500, -300); a drag from there
// lays its top card on the table.
public class EditorTests
{
    /// <summary>
    /// Creates a player by filling the name box and pressing OK, then opens the editor from the
    /// main menu. The waits give each scene time to load before the next command.
    /// </summary>
    const string Editor = "wait 5\nset formCreatePlayer.edName.text Ana\ncall formCreatePlayer.Ok\nwait 1\ncall MainMenu.LevelEditor\nwait 3\n";
    /// <summary>
    /// SaveNow on a level with no slot opens the save form. SaveOk takes its slot from the text the
    /// caller appends after the trailing space, so appending 2 and a newline saves slot 2 as
    /// 002.txt.
    /// </summary>
    const string SaveAsSlot = "call LevelEditor.SaveNow\ncall ButtonSaveLoad.SaveOk ";

    /// <summary>
    /// Config copies the built game into the run's home and rewrites one GameConfig setting,
    /// parsing the value as JSON, so true becomes a boolean.
    /// </summary>
    static HostRun EditorRun() => new HostRun().Config("LevelEditor", "true");

    static string Levels(HostRun run) => Path.Combine(Path.GetDirectoryName(run.SaveFile), "levels");

    static JArray Mesa(HostRun run, string file) => (JArray)JObject.Parse(File.ReadAllText(Path.Combine(Levels(run), file)))["Mesa"];

    /// <summary>
    /// Skip(1) drops the text before the first dump, so index 0 is the first screen command's
    /// output, which starts with its scene name.
    /// </summary>
    static string[] Screens(string output) => output.Split("Screen (").Skip(1).ToArray();

    [Fact]
    public void TheEditorOpensOnTheLastEditedLevelOrANewOneWithTheFullDeck()
    {
        var run = EditorRun();
        var first = run.Run(Editor + "screen\ndrag 500 -300 0 0\n" + SaveAsSlot + "2\nwait 1\ncall LevelEditor.PlayLevel\nwait 1\nquit");
        Assert.Contains("TotalCardsDeck: 52", first);
        Assert.Contains("labelLevel: Unsaved", first);

        // The player already exists in this home, so the script only opens the editor. The editor
        // reopens slot 2 with its one table card, leaving 52 - 1 = 51 in the deck.
        var again = HostRun.LastScreen(run.Run("wait 5\ncall MainMenu.LevelEditor\nwait 3\nscreen\nquit"));
        Assert.Contains("labelLevel: Level 2", again);
        Assert.Contains("TotalCardsMesa: 1", again);
        Assert.Contains("TotalCardsDeck: 51", again);
    }

    [Fact]
    public void PlaySavesAndPlaysTheLevelFromTheEditorAndItsEndReturnsThere()
    {
        var run = EditorRun();
        var screens = Screens(run.Run(Editor + "drag 500 -300 0 0\n" + SaveAsSlot + "2\nwait 1\ncall LevelEditor.PlayLevel\nwait 5\nscreen\ncall Level.EndTurn\nwait 3\nscreen\nquit"));
        Assert.StartsWith("level", screens[0]);
        Assert.Single(LevelTests.Pile(screens[0], "MesaGameObject"));
        Assert.StartsWith("editor", screens[1]);
        Assert.True(File.Exists(Path.Combine(Levels(run), "002.txt")));
    }

    [Fact]
    public void ALevelIsBuiltWithSpecialCardsDeckCardsTheSelectionKeysTheGridAndTheBackground()
    {
        var run = EditorRun();
        // Range takes a start and a count, and the enum difference plus one is that count, so
        // every type from CoinCard through Hammer gets one AddCard command.
        var specials = string.Concat(Enumerable.Range((int)CardType.CoinCard, CardType.Hammer - CardType.CoinCard + 1).Select(t => "call LevelEditor.AddCard " + t + "\n"));
        // Two deck cards are laid at (0, 0) and (100, 0), the shift-drag box selects both, and the
        // arrow keys move them. With the grid enlarged and snap on, a third card dropped at (33,
        // -47) is snapped.
        run.Run(Editor + specials + @"
            call LevelEditor.ShowHideCardChar
            call LevelEditor.AddCardChar char_05
            drag 500 -300 0 0
            drag 500 -300 100 0
            drag -80 100 150 -50 LeftShift
            key RightArrow
            key UpArrow
            call LevelEditor.GridPlus
            set LevelEditor.GridSnap.isOn true
            drag 500 -300 33 -47
            call LevelEditor.NextBackground
            call LevelEditor.NextBackground
            call LevelEditor.PriorBackground
            " + SaveAsSlot + "1\nquit");

        var level = JObject.Parse(File.ReadAllText(Path.Combine(Levels(run), "001.txt")));
        Assert.Equal(2, (int)level["Background"]);
        var mesa = (JArray)level["Mesa"];
        Assert.Equal(Enumerable.Range(0, 21), mesa.Select(c => (int)c["CardType"]).Distinct().OrderBy(t => t));
        Assert.Equal("char_05", mesa.Single(c => (int)c["CardType"] == (int)CardType.CharacterCard)["CharInCard"]);
        var laid = mesa.Where(c => (int)c["CardType"] == 0).Select(c => ((float)c["Position"]["x"], (float)c["Position"]["y"])).ToList();
        // The expected values mean each arrow key moved both selected cards by 20, and snapping
        // turned (33, -47) into (42, -42).
        Assert.Equal(new[] { (20f, 20f), (120f, 20f), (42f, -42f) }, laid);
    }

    [Fact]
    public void ThePlusAndMinusButtonsSetTheObjectivesAndSavingCalculatesTheStars()
    {
        // Star and minimum scores step by 100 and card sequences by 1, with the argument choosing
        // the sequence. Minus presses can go below zero, as the -100 and -1 labels show.
        var output = EditorRun().Run(Editor + @"
            call LevelEditor.ShowDetails
            call LevelEditor.Plus1Star
            call LevelEditor.Plus2Star
            call LevelEditor.Minus3Star
            call LevelEditor.PlusMinScore
            call LevelEditor.PlusMinCardSequence 2p
            call LevelEditor.PlusMinCardSequence 19p
            call LevelEditor.MinusMinCardSequence 5m
            wait 0.1
            screen
            call LevelEditor.HideDetails
            wait 1
            drag 500 -300 0 0
            drag 500 -300 100 0
            drag 500 -300 200 0
            set LevelEditor.AutoCalculateOnSave.isOn true
            " + SaveAsSlot + "1\nwait 1\ncall LevelEditor.SaveNow\nwait 0.1\nscreen\nquit");

        var screens = Screens(output);
        Assert.Contains("PanelDetails", screens[0]);
        foreach (var label in new[] { "Score1Star: 100", "Score2Star: 100", "Score3Star: -100", "MinScore: 100", "CardsInARow: 1", "AlterningColorsInaRow: 1", "ClubsInaRow: -1" })
        {
            // The newline after the value keeps Score1Star: 100 from matching a longer value such
            // as 1000.
            Assert.Contains("label" + label + "\n", screens[0]);
        }

        foreach (var label in new[] { "Score1Star: 300", "Score2Star: 360", "Score3Star: 405" })
        {
            Assert.Contains("label" + label + "\n", screens[1]);
        }
    }

    [Fact]
    public void LevelsAndSubLevelsSaveAndLoadBack()
    {
        var run = EditorRun();
        var output = run.Run(Editor + @"
            drag 500 -300 0 0
            drag 500 -300 100 0
            key R
            call LevelEditor.PlusMinScore
            call LevelEditor.SaveNow
            wait 1
            screen
            call ButtonSaveLoad.SaveOk 3
            call SubLevelb/EditorLoadSubLevel.SubButtonClick
            wait 1
            drag 500 -300 -100 0
            call LevelEditor.SaveNow
            call LevelEditor.New
            call LevelEditor.Load
            wait 1
            screen
            call ButtonSaveLoad.LoadLevel 003
            wait 1
            screen
            call LevelEditor.SaveAs
            call ButtonSaveLoad.SaveOk 5
            call LevelEditor.Load
            wait 1
            call ButtonSaveLoad.LoadLevel 003
            call LevelEditor.NextLevel
            wait 1
            drag 500 -300 0 200
            call LevelEditor.SaveNow
            call LevelEditor.PriorLevel
            wait 0.1
            screen
            call LevelEditor.NextLevel
            wait 0.1
            screen
            call LevelEditor.PriorLevel
            call SubLevelb/EditorLoadSubLevel.SubButtonClick
            wait 0.1
            screen
            quit");

        var screens = Screens(output);
        Assert.Contains("formSave", screens[0]);
        Assert.Contains("formLoad", screens[1]);
        Assert.Contains("      003\n", screens[1]);
        // Each tuple is a dump index, the level its label shows and its table card count. Level 4
        // has three because NextLevel kept level 3's two cards before the third was dragged. The
        // last dump is sub-level b, with one card, under the same label.
        foreach (var (screen, level, cards) in new[] { (2, 3, 2), (3, 3, 2), (4, 4, 3), (5, 3, 1) })
        {
            Assert.Contains("labelLevel: Level " + level + "\n", screens[screen]);
            Assert.Contains("TotalCardsMesa: " + cards + "\n", screens[screen]);
        }

        Assert.Contains("labelMinScore: 100\n", screens[2]);
        Assert.Contains("labelRock: Rock 1/0", screens[2]);
        // A per-card fingerprint in file order, so equal strings mean SaveAs copied the layout
        // card for card.
        string Cards(string file) => string.Join(";", Mesa(run, file).Select(c => c["Position"] + " " + c["Obstacle"] + " " + c["CardType"]));
        Assert.Equal(Cards("003.txt"), Cards("005.txt"));
        Assert.Contains("rock_2", Cards("003.txt"));
        Assert.Single(Mesa(run, "003b.txt"));
    }

    [Fact]
    public void APresetIsLaidAgainWithDeckCards()
    {
        var run = EditorRun();
        // The box from (-80, 250) to (150, -50) selects all three cards for preset 01. After New,
        // loading the preset lays three cards from the deck, leaving 52 - 3 = 49, and keeps them
        // selected.
        var output = run.Run(Editor + @"
            drag 500 -300 0 0
            drag 500 -300 100 0
            drag 500 -300 0 150
            drag -80 250 150 -50 LeftShift
            call PresetSaveLoad.SavePreset
            call LevelEditor.New
            key Escape
            call PresetSaveLoad.LoadPreset 01
            wait 0.1
            screen
            " + SaveAsSlot + "1\nquit");

        var screen = HostRun.LastScreen(output);
        Assert.Contains("TotalCardsMesa: 3\n", screen);
        Assert.Contains("TotalCardsDeck: 49\n", screen);
        Assert.Contains("SelectionLabel: 3\n", screen);
        var preset = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(run.SaveFile), "presets", "01.txt")))["Mesa"];
        Assert.Equal(preset.Select(c => c["Position"].ToString()).OrderBy(p => p), Mesa(run, "001.txt").Select(c => c["Position"].ToString()).OrderBy(p => p));
    }

    [Fact]
    public void TheLogsPanelShowsTheLevelsRowsAndCopiesAllOfThem()
    {
        var rows = Path.Combine(Directory.CreateTempSubdirectory("logs").FullName, "rows.json");
        File.WriteAllText(rows, @"[{""gameversion"":""1.0.0 Bet"",""datetime"":""2026-12-01 10:00"",""username"":""Ana"",""game"":4,""level"":1,""time"":95,""stars"":2},
            {""gameversion"":""1.0.0"",""datetime"":""2026-12-02 11:00"",""username"":""Bruno"",""game"":4,""level"":2,""time"":30,""stars"":3},
            {""gameversion"":""1.0.0"",""datetime"":""2026-12-03 12:00"",""username"":""Other"",""game"":3,""level"":1,""time"":10,""stars"":1}]");
        var server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(Repo(), "stubs", "logserver", "logserver.py")}\" \"{rows}\"") { RedirectStandardOutput = true });
        // The port is the text after the last colon of the stub's first output line, and the host
        // map points the game's log host at it.
        var map = "logs.example=127.0.0.1:" + server.StandardOutput.ReadLine().Split(':').Last();
        try
        {
            var run = EditorRun();
            run.HostMap = map;
            var output = run.Run(Editor + "drag 500 -300 0 0\n" + SaveAsSlot + "1\nwait 1\ncall LevelEditor.ShowLogs\nwait 1\nscreen\ncall formLogs.LogAllLevelsToClipboard\nwait 1\nquit");

            // The panel shows only the open level's rows: level 1's 95 seconds appear as 1:35 in
            // green, and the level 2 row is left out.
            var logs = output.Split('\n').Single(line => line.Contains("labelLogs:"));
            Assert.Contains("Ana", logs);
            Assert.Contains("<color=green>1:35", logs);
            Assert.DoesNotContain("Bruno", logs);
            // The copy holds every level's rows under a tab-separated header, with 30 seconds as
            // 0:30 and absent fields as 0.
            Assert.Contains("Clipboard:\nDate\tVersion\tUsername\tLevel\tTime\tCardsOnTable\tCardsOnDeck\tCardsOnDeckVirado\tStars\tUsedBoosters\n"
                            + "2026-12-01 10:00\t1.0.0\tAna\t1\t1:35\t0\t0\t0\t2\t0\n"
                            + "2026-12-02 11:00\t1.0.0\tBruno\t2\t0:30\t0\t0\t0\t3\t0\n\n", output);
        }
        finally
        {
            // Doing this in finally stops the server even when an assertion fails. The run below
            // needs it gone, since it expects the connection to fail.
            server.Kill();
            server.WaitForExit();
        }

        var stopped = EditorRun();
        stopped.HostMap = map;
        Assert.Contains("labelLogs: Error loading Log : Cannot connect to destination host", stopped.Run(Editor + "call LevelEditor.ShowLogs\nwait 1\nscreen\nquit"));
    }

    [Fact]
    public void LevelFilesAreNamedAfterTheLevelAndSubLevel()
    {
        var run = EditorRun();
        run.Run(Editor + "drag 500 -300 0 0\n" + SaveAsSlot + @"12
            call SubLevelb/EditorLoadSubLevel.SubButtonClick
            wait 1
            drag 500 -300 0 0
            call LevelEditor.SaveNow
            call SubLevelc/EditorLoadSubLevel.SubButtonClick
            wait 1
            drag 500 -300 0 0
            call LevelEditor.SaveNow
            call LevelEditor.SaveAs
            call ButtonSaveLoad.SaveOk 123
            quit");

        // Ordinal order fixes the list. At the fourth character '.' sorts before 'b', and c sorts
        // before t in 012.cfg.txt against 012.txt. SaveAs from sub-level c writes only 123c.txt
        // and the new config.
        Assert.Equal(new[] { "012.cfg.txt", "012.txt", "012b.txt", "012c.txt", "123.cfg.txt", "123c.txt" },
            Directory.GetFiles(Levels(run)).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
        var config = JObject.Parse(File.ReadAllText(Path.Combine(Levels(run), "012.cfg.txt")));
        // Levels are named without leading zeros, and TotalCards is 3, one card on each of the
        // three.
        Assert.Equal(new[] { "12", "12b", "12c" }, config["Levels"].Select(l => (string)l["Level"]));
        Assert.Equal(3, (int)config["TotalCards"]);
    }

    [Fact]
    public void TheSelectionKeysOrderTheCardsAndCycleTheirObstacles()
    {
        var run = EditorRun();
        // The selected pair gets R three times, F twice, then I, L twice and B, with dumps
        // between. Escape clears the selection, so Space and R after the move act on the card at
        // (0, 0).
        var output = run.Run(Editor + @"
            drag 500 -300 0 0
            drag 500 -300 100 0 Alpha5
            drag -80 100 150 -50 LeftShift
            key W
            key Z
            key Q
            key R
            wait 0.05
            screen
            key R
            wait 0.05
            screen
            key R
            key F
            wait 0.05
            screen
            key F
            key I
            wait 0.05
            screen
            key L
            wait 0.05
            screen
            key L
            key B
            key Escape
            move 0 0
            key Space
            key R
            wait 0.05
            screen
            drag 500 -300 200 0 Alpha3
            drag -80 100 250 -50 LeftShift
            key Z
            " + SaveAsSlot + "1\nquit");

        var screens = Screens(output);
        // Pressing one obstacle key again changes the label's two counts, and the third R takes
        // the rock off both cards.
        Assert.Contains("labelRock: Rock 2/0", screens[0]);
        Assert.Contains("labelRock: Rock 2/0", screens[1]);
        Assert.Contains("labelRock: Rock 0/0", screens[2]);
        Assert.Contains("labelFire: Fire 2/0", screens[2]);
        Assert.Contains("labelFire: Fire 0/2", screens[3]);
        Assert.Contains("labelLock: Lock 2/0", screens[4]);
        var cards = Mesa(run, "001.txt").OrderBy(c => (float)c["Position"]["x"]).ToList();
        // Z on the third card, laid at z -3, inverts the three: -5, -1, -3 become -1, -5, -3.
        Assert.Equal(new[] { -1f, -5f, -3f }, cards.Select(c => (float)c["Position"]["z"]));
        // With nothing selected, Space and R act on the card under the mouse.
        Assert.Contains("labelRock: Rock 1/0", screens[5]);
        Assert.Equal(new[] { "rock_2", "root", "" }, cards.Select(c => (string)c["Obstacle"]));
        // Space flipped only the card under the mouse, so the first two now differ.
        Assert.NotEqual((bool)cards[0]["Flipped"], (bool)cards[1]["Flipped"]);
    }

    [Fact]
    public void PresetsAreNumberedOnFromTheSavedOnes()
    {
        var run = EditorRun();
        const string TwoSelected = "drag 500 -300 0 0\ndrag 500 -300 100 0\ndrag -80 100 150 -50 LeftShift\n";
        run.Run(Editor + TwoSelected + "call PresetSaveLoad.SavePreset\ncall PresetSaveLoad.SavePreset\ndrag 500 -300 300 0\ncall PresetSaveLoad.SavePreset\nquit");
        var presets = Path.Combine(Path.GetDirectoryName(run.SaveFile), "presets");
        // The user deletes preset 01: the next one is numbered after the highest, not after the count.
        File.Delete(Path.Combine(presets, "01.txt"));
        // The same home keeps the player and the presets folder, so no player is created.
        var output = run.Run("wait 5\ncall MainMenu.LevelEditor\nwait 3\n" + TwoSelected + "call PresetSaveLoad.SavePreset\nwait 0.1\nscreen\nquit");

        Assert.Equal(new[] { "02.txt", "03.txt" }, Directory.GetFiles(presets).Select(Path.GetFileName).OrderBy(f => f));
        Assert.Contains("      03\n", HostRun.LastScreen(output));
    }

    /// <summary>
    /// Walks up from the test binaries' folder to the first one holding a stubs folder.
    /// </summary>
    static string Repo()
    {
        var dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs")))
        {
            dir = Path.GetDirectoryName(dir);
        }

        return dir;
    }
}
