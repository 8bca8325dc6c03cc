// What the missing Unity scene files held: the root behaviours of each scene, the objects their lists name, and the
// asset references set in the inspector. Every other empty reference is filled by the engine stand-in.
using System.Collections.Generic;
using System.IO;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public static class Scenes
{
    public static void Define()
    {
        Engine.DefineScene("main", () =>
        {
            MainObject();
            Root<PreLoading>("PreLoading");
        });
        Engine.DefineScene("publishersplash", () =>
        {
            MainObject();
            Root<PublisherSplash>("PublisherSplash");
        });
        Engine.DefineScene("splash", () => Root<Splash>("Splash"));
        Engine.DefineScene("mainmenu", MainMenuScene);
        Engine.DefineScene("cemetery", () =>
        {
            var cemetery = Root<Cemetery>("Cemetery");
            cemetery.btCollection = Child<RectTransform>(Child<RectTransform>(cemetery.gameObject, "CollectionPanel").gameObject, "btCollection");
            cemetery.ScrollRect = Child<ScrollRect>(cemetery.gameObject, "ScrollRect");
            cemetery.ScrollRect.content = Child<RectTransform>(cemetery.ScrollRect.gameObject, "Content");
            cemetery.FormBuyItem = Form<formBuyItem>(cemetery, "FormBuyItem");
            cemetery.CemeteryDialog = Form<CemeteryDialog>(cemetery, "CemeteryDialog");
            cemetery.CemeteryDialogNoChar = Form<CemeteryDialogNoChar>(cemetery, "CemeteryDialogNoChar");
            cemetery.formLevels = Form<formLevels>(cemetery, "formLevels");
        });
        Engine.DefineScene("level", () =>
        {
            Root<Level>("Level");
            Root<CardBoard>("CardBoard");
            Root<LevelBoosters>("LevelBoosters");
            Root<LevelHelp>("LevelHelp");
            Root<BoardTasks>("BoardTasks");
            Root<ScoreCombo>("ScoreCombo");
        });
        Engine.DefineScene("editor", () =>
        {
            Root<LevelEditor>("LevelEditor");
            Root<CardBoard>("CardBoard");
            Root<SelectionArea>("SelectionArea");
        });
        Engine.DefineScene("credits", () => Root<Credits>("Credits"));
        Engine.DefineScene("crosspromotion", () => Root<crosspromotion>("crosspromotion"));
        Engine.DefineScene("paywall", () => new GameObject("Paywall"));
        Engine.DefineScene("ending", () => Root<Ending>("Ending"));
    }

    static void MainObject()
    {
        var main = Root<Main>("Main");
        main.Config = Resources.Load<GameConfig>("GameConfig");
        main.BuildVersion = Child<TextMeshProUGUI>(Child<RectTransform>(main.gameObject, "BuildVersionPanel").gameObject, "BuildVersion");
        main.SpriteAtlas = new SpriteAtlas();
        main.SpecialCardConfigList = new List<SpecialCardConfig>();
        foreach (var file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Resources", "SpecialCards")))
        {
            main.SpecialCardConfigList.Add(Resources.Load<SpecialCardConfig>("SpecialCards/" + Path.GetFileNameWithoutExtension(file)));
        }

        main.formCardsCollection = Form<formCardsCollection>(main, "formCardsCollection");
        main.gameObject.AddComponent<MasterAudio>();
    }

    static void MainMenuScene()
    {
        var menu = Root<MainMenu>("MainMenu");
        menu.formCreatePlayer = Form<formCreatePlayer>(menu, "formCreatePlayer").GetComponent<Dialog>();
        menu.formError = Form<formError>(menu, "formError");
        var players = Form<MainMenu_Players>(menu, "formPlayers");
        players.ToggleGroup = players.gameObject.AddComponent<ToggleGroup>();
        menu.formPlayers = players.GetComponent<Dialog>();
        players.dialogDeletePlayer = Form<formDeletePlayer>(menu, "dialogDeletePlayer").GetComponent<Dialog>();
        for (int i = 1; i <= 5; i++)
        {
            var toggle = Child<Toggle>(players.gameObject, "Player" + i);
            Child<TextMeshProUGUI>(toggle.gameObject, "PlayerName");
            players.PlayersList.Add(toggle);
        }
    }

    static T Root<T>(string name) where T : MonoBehaviour
    {
        return new GameObject(name).AddComponent<T>();
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }

    static T Form<T>(MonoBehaviour owner, string name) where T : MonoBehaviour
    {
        var form = Child<T>(owner.gameObject, name);
        form.gameObject.AddComponent<Dialog>();
        form.gameObject.SetActive(false);
        return form;
    }
}
