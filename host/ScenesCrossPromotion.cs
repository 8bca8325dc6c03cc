// What the missing scene files held for the cross-promotion screen: its addresses and the more-games entries, one
// for each game of the studio's download folder (stubs/crosspromotion/crosspromotion/games.txt), each with its links.
using UnityEngine;

public static partial class Scenes
{
    static void CrossPromotionScene()
    {
        var cross = Root<crosspromotion>("crosspromotion");
        cross.CrossGroup = Child<CanvasGroup>(cross.gameObject, "CrossGroup");
        cross.Email = "support@studio-games.example";
        cross.FacebookURL = "https://www.facebook.example/studiogames";
        cross.TwitterURL = "https://twitter.example/studiogames";
        // Each game name becomes part of its entry's child name and the end of all three links, so
        // a game added here gets both a matching entry and links.
        foreach (var game in new[] { "solitaire", "mahjong" })
        {
            var entry = Child<MoreGamesGame>(cross.CrossGroup.gameObject, "MoreGamesGame_" + game);
            entry.LinkGarriTix = "http://www.studio-games.example/" + game;
            entry.LinkWindows = "https://store.example/windows/" + game;
            entry.LinkMac = "https://store.example/mac/" + game;
        }
    }
}
