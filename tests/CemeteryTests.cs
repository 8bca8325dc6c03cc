/*
 * Tests run the cemetery map scene from a prepared save: HostRun.WithSave seeds the save with the
 * given JSON fields, Run plays a command script, and the results come from the text dumps the
 * script asks for and from Saved afterwards. Most outputs are split on "Screen (", so part 0 holds
 * the log before the first dump and part n holds the nth dump, starting with its scene name. A
 * second Run on the same game starts again from what the first one saved, which is how the tests
 * check that dialogs, purchases and found characters persist.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

public class CemeteryTests
{
    /// <summary>
    /// Waits for the main menu, presses Play and gives the cemetery three seconds to load.
    /// </summary>
    const string ToCemetery = "wait 5\ncall MainMenu.Play\nwait 3\n";
    /// <summary>
    /// Marks the dialogs and helps up to level 5 as seen, so those tutorials do not show.
    /// </summary>
    const string SeenUpToLevel5 = "\"PlayerDialog\": { \"Dialogs\": [\"dialog1\", \"help_play\", \"dialog4\", \"help_collection\", \"dialog5\", \"dialog8\"] }";

    [Fact]
    public void TheMapShowsBoughtItemsAndEachTutorialOnce()
    {
        var game = HostRun.WithSave("\"StoreItemSaveList\": [{ \"Name\": \"FirstItem\", \"BoughtItem\": 2, \"Locked\": 0 }]");
        // The two screen commands give parts 1 and 2 after the split; the three ShowNext calls
        // step the welcome dialog on to the help for Play.
        var screens = game.Run(ToCemetery + @"
            screen
            call CemeteryDialog.ShowNext
            wait 2
            call CemeteryDialog.ShowNext
            wait 2
            call CemeteryDialog.ShowNext
            wait 2
            screen
            call CemeteryDialogNoChar.Close
            wait 2
            quit").Split("Screen (");
        Assert.Contains("labelDialogText: Welcome to the cemetery!", screens[1]);
        // The exact indent checks that FirstItem_02 is the line straight after Store FirstItem.
        Assert.Contains("Store FirstItem\n        FirstItem_02\n", screens[1]);
        Assert.Contains("labelDialogText: Click Play to start the level.", screens[2]);
        Assert.Contains("ArrowHelp [Show]", screens[2]);
        // Only the two dialogs actually shown are saved as seen.
        Assert.Equal(new[] { "dialog1", "help_play" }, game.Saved()["PlayerDialog"]["Dialogs"].ToObject<string[]>());

        // A new run from the saved state shows no dialog and keeps the item bought.
        var again = HostRun.LastScreen(game.Run(ToCemetery + "wait 2\nscreen\nquit"));
        Assert.DoesNotContain("CemeteryDialog", again);
        Assert.Contains("StoreItemFirstItem [IsBought=True IsLocked=False]", again);
    }

    [Fact]
    public void TheLevelListPlaysUnlockedLevelsAndTheDemoStopsAfter15()
    {
        // Level 16 is unlocked and active, and the progress gives level 1 three stars and level 2
        // one.
        var game = HostRun.WithSave("\"UnlockedLevel\": 16, \"ActiveLevel\": 16, " + SeenUpToLevel5 +
            ", \"Progress\": [{ \"level\": 1, \"Completed\": true, \"Stars\": 3 }, { \"level\": 2, \"Completed\": true, \"Stars\": 1 }]");
        var screens = game.Run(ToCemetery + @"
            set Main.Config.Demo false
            call Cemetery.Play
            wait 1
            screen
            call formDemoEnded/Dialog.CloseDialog
            wait 1
            call Cemetery.ShowLevels
            wait 1
            screen
            call Level16/LevelButton.PlayLevel
            wait 2
            screen
            call Level2/LevelButton.PlayLevel
            wait 2
            screen
            quit").Split("Screen (");
        // The refused set is logged before the first dump, so it lands in part 0.
        Assert.Contains("Refused: Main.Config.Demo is the build's config", screens[0]);
        // With level 16 active, Play stops at the demo-ended form.
        Assert.Contains("formDemoEnded", screens[1]);
        Assert.Contains("Level1 [Locked=False]\n        labelLevel: 1\n        Star1\n        Star2\n        Star3\n", screens[2]);
        // The single Star1 line under Level2, followed directly by Level3 with no star lines,
        // shows that only earned stars are listed.
        Assert.Contains("Level2 [Locked=False]\n        labelLevel: 2\n        Star1\n      Level3 [Locked=False]\n        labelLevel: 3\n      Level4", screens[2]);
        Assert.Contains("Level15 [Locked=False]", screens[2]);
        Assert.Contains("Level16 [Locked=True]", screens[2]);
        // Pressing locked level 16 keeps the cemetery, while unlocked level 2 loads the level and
        // is saved as active.
        Assert.StartsWith("cemetery", screens[3]);
        Assert.StartsWith("level", screens[4]);
        Assert.Equal(2, (int)game.Saved()["ActiveLevel"]);
    }

    [Fact]
    public void BuyingSpendsThePriceGivesTheRewardAndChangesForFree()
    {
        var game = HostRun.WithSave("\"Gold\": 150, \"UnlockedLevel\": 5, " + SeenUpToLevel5);
        var screens = game.Run(ToCemetery + @"
            call StoreItemGuitar/StoreItem.Click
            wait 1
            call formBuyItem.Buy
            wait 1
            screen
            call StoreItemFirstItem/StoreItem.Click
            wait 1
            set formBuyItem.Item2Toggle.isOn true
            call formBuyItem.Buy
            wait 5
            screen
            call StoreItemFirstItem/StoreItem.Click
            wait 1
            set formBuyItem.Item3Toggle.isOn true
            call formBuyItem.Buy
            wait 5
            call StoreItemFirstItem/StoreItem.Click
            wait 1
            key Escape
            wait 1
            call StoreItemCake/StoreItem.Click
            wait 1
            screen
            quit").Split("Screen (");
        // 150 gold is less than the Guitar's price of 200, so its buy button asks for more coins.
        Assert.Contains("LabelPrice: <sprite=0>200", screens[1]);
        Assert.Contains("btBuyAnimator [NeedMoreCoins]", screens[1]);
        // The FirstItem is bought, showing its second variant.
        Assert.Contains("StoreItemFirstItem [IsBought=True IsLocked=False]", screens[2]);
        Assert.Contains("Store FirstItem\n        FirstItem_02\n", screens[2]);
        Assert.Contains("Store FirstItem\n        FirstItem_03\n", screens[3]);
        // Cake is still locked at level 5, and clicking it opens no buy form.
        Assert.Contains("StoreItemCake [IsBought=False IsLocked=True Locked]", screens[3]);
        Assert.DoesNotContain("FormBuyItem", screens[3]);

        var saved = game.Saved();
        // Gold went from 150 to 50, so 100 was spent in all on the FirstItem purchases.
        Assert.Equal(50, (int)saved["Gold"]);
        Assert.Equal(10, (int)saved["Diamond"]);
        // The last choice, item 3, is the one the save keeps.
        Assert.Equal(3, (int)saved["StoreItemSaveList"][0]["BoughtItem"]);
    }

    [Fact]
    public void TheCollectionOpensFoundCharactersAndShowsANewOneOnce()
    {
        // char_05 is found but its unlock animation has not yet shown, while char_01's has.
        var game = HostRun.WithSave(SeenUpToLevel5 + ", \"UnlockedLevel\": 5, \"CharacterFoundList\": [\"char_01\", \"char_05\"], \"CharacterFoundListAlreadyShowedAnimation\": [\"char_01\"]");
        // Opens the collection and closes its first help; both runs share it.
        const string OpenIt = ToCemetery + "call Cemetery.CardsCollection\nwait 6\ncall HelpCustom1/Dialog.CloseDialog\nwait 1\n";
        var screens = game.Run(OpenIt + @"
            call char_02/CardCollection.ShowHide
            wait 2
            screen
            call char_05/CardCollection.ShowHide
            wait 2
            screen
            quit").Split("Screen (");
        Assert.Contains("char_01 [Locked=False]\n", screens[1]);
        Assert.Contains("char_05 [Locked=False Unlock]", screens[1]);
        // A locked character answers ShowHide with TremeLocked, and the selected card appears only
        // after the found char_05 is shown.
        Assert.Contains("char_02 [Locked=True TremeLocked]", screens[1]);
        Assert.DoesNotContain("SelectedCardRect", screens[1]);
        Assert.Contains("SelectedCardRect", screens[2]);

        var again = HostRun.LastScreen(game.Run(OpenIt + "screen\nquit"));
        // The next run shows char_05 without the Unlock tag, so the tag marks only its first
        // showing.
        Assert.Contains("char_05 [Locked=False]\n", again);
    }

    [Fact]
    public void FoundCharactersDragOntoTheCardsAndCancelRestores()
    {
        // Card N of the customize-deck dialog lies at (N * 140 - 980, 250).
        var game = HostRun.WithSave(SeenUpToLevel5 + ", \"UnlockedLevel\": 5, \"CharacterFoundList\": [\"char_01\", \"char_05\", \"char_06\"]");
        const string OpenIt = ToCemetery + "call Cemetery.CardsCollection\nwait 6\ncall HelpCustom1/Dialog.CloseDialog\nwait 1\ncall formCardsCollection.ShowCollection\nwait 2\ncall HelpCustom2/Dialog.CloseDialog\nwait 1\n";
        var screen = HostRun.LastScreen(game.Run(OpenIt + @"
            drag CardChar5 -700 250
            drag CardChar2 -560 250
            wait 1
            screen
            quit"));
        // The "\n" makes the check match the exact name.
        Assert.DoesNotContain("CardChar5\n", screen);
        Assert.Contains("CardChar1\n", screen);
        // CardChar5 dropped on card 2 saves Card2 = 5.
        Assert.Equal(5, (int)game.Saved()["CardCharConfig"]["Card2"]);
        Assert.Equal(4, (int)game.Saved()["CardCharConfig"]["Card3"]);

        // A new run drags CardChar6 onto card 2 and cancels, so the save keeps Card2 = 5 from
        // before.
        game.Run(OpenIt + "drag CardChar6 -700 250\ncall formCustomizeDeck.Cancel\nwait 1\nquit");
        Assert.Equal(5, (int)game.Saved()["CardCharConfig"]["Card2"]);
    }

    [Fact]
    public void TheMapButtonsScrollAndOpenTheirDialogs()
    {
        var screens = HostRun.WithSave(SeenUpToLevel5 + ", \"UnlockedLevel\": 5").Run(ToCemetery + @"
            get Cemetery.ScrollRect.content.localPosition
            call Cemetery.Right
            wait 0.5
            call Cemetery.Right
            wait 0.5
            call Cemetery.Left
            wait 0.5
            call Cemetery.Menu
            call Cemetery.Options
            call Cemetery.QuitGame
            wait 1
            screen
            call Cemetery.MainMenu
            wait 2
            screen
            quit").Split("Screen (");
        // The map opens zoomed on the first item to buy; Right, Right and Left take it one step on from there.
        Assert.Contains("Cemetery.ScrollRect.content.localPosition = (-265.0, 0.0, 0.0)", screens[0]);
        Assert.Contains("ScrollRect [scrolled 0.2005, 0]", screens[1]);
        // Menu, Options and QuitGame are called back to back, and all three forms show in the same
        // dump.
        Assert.Contains("formMenu", screens[1]);
        Assert.Contains("formOptions", screens[1]);
        Assert.Contains("formQuitGame", screens[1]);
        Assert.StartsWith("mainmenu", screens[2]);
    }

    [Fact]
    public void WinningLevel100PlaysTheLastDialogsTheEndingAndTheCredits()
    {
        // Level 101 is unlocked and every dialog up to dialog18 is seen, so the map starts the
        // final dialogs.
        var game = HostRun.WithSave("\"UnlockedLevel\": 101, \"ActiveLevel\": 101, \"PlayerDialog\": { \"Dialogs\": [\"dialog1\", \"help_play\", " +
            "\"dialog4\", \"help_collection\", \"dialog5\", \"dialog8\", \"dialog15\", \"replaylevel\", \"dialog16\", \"dialog17\", \"dialog18\"] }");
        var screens = game.Run(ToCemetery + @"
            screen
            call CemeteryDialog.ShowNext
            wait 2
            screen
            call CemeteryDialog.ShowNext
            wait 2
            screen
            wait 32
            screen
            click 0 0
            wait 2
            call Cemetery.ShowLevels
            wait 1
            screen
            quit").Split("Screen (");
        Assert.Contains("labelDialogText: You won all 100 levels, Ana!", screens[1]);
        Assert.Contains("labelDialogText: The cemetery is ready. Farewell!", screens[2]);
        // After 32 seconds the ending scene is up; a click moves on to the credits, and ShowLevels
        // finds the cemetery again.
        Assert.StartsWith("ending", screens[3]);
        Assert.StartsWith("credits", screens[4]);
        Assert.StartsWith("cemetery", screens[5]);
        Assert.DoesNotContain("CemeteryDialog", screens[5]);
        // Level 16 stays locked on the map even after the won game.
        Assert.Contains("Level16 [Locked=True]", screens[5]);
        // The saved unlocked level is 100, not the 101 the save started with, and the ending is
        // recorded.
        Assert.Equal(100, (int)game.Saved()["UnlockedLevel"]);
        Assert.True((bool)game.Saved()["Ending"]);
    }

    [Theory]
    [InlineData(9, "Cat", "Cake")]
    [InlineData(21, "Chair", "Lamp")]
    [InlineData(37, "Dog", "Altar")]
    [InlineData(56, "Mariachi", null)]
    public void StoreItemsUnlockByGroupAtTheirLevels(int unlockedLevel, string unlocked, string stillLocked)
    {
        // SeenUpToLevel5 has a single "]", the one closing its dialog list, so the Replace appends
        // dialog15, replaylevel and dialog16 to dialog18 to that list.
        var screen = HostRun.LastScreen(HostRun.WithSave($"\"UnlockedLevel\": {unlockedLevel}, " + SeenUpToLevel5.Replace("]", ", \"dialog15\", \"replaylevel\", \"dialog16\", \"dialog17\", \"dialog18\"]"))
            .Run(ToCemetery + "screen\nquit"));
        Assert.Contains($"StoreItem{unlocked} [IsBought=False IsLocked=False]", screen);
        // Level 56 passes null because no still-locked item is checked after it.
        if (stillLocked != null)
        {
            Assert.Contains($"StoreItem{stillLocked} [IsBought=False IsLocked=True]", screen);
        }
    }

    [Fact]
    public void TheGroupOfLevel8UnlocksWhenItsDialogCloses()
    {
        var screens = HostRun.WithSave("\"UnlockedLevel\": 8, " + SeenUpToLevel5).Run(ToCemetery + @"
            screen
            call CemeteryDialog.ShowNext
            wait 2
            screen
            quit").Split("Screen (");
        // Reaching level 8 brings a dialog; closing it with ShowNext unlocks the Liqueur group and
        // tags that item UnlockNow.
        Assert.Contains("labelDialogText: Ana, new items are in the store!", screens[1]);
        Assert.Contains("StoreItemLiqueur [IsBought=False IsLocked=True]", screens[1]);
        Assert.Contains("StoreItemLiqueur [IsBought=False IsLocked=False UnlockNow]", screens[2]);
    }
}
