// What the missing Unity scene files held: the root behaviours of each scene, the objects their lists name, and the
// asset references set in the inspector. Every other empty reference is filled by the engine stand-in.
using System.Collections.Generic;
using System.IO;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Registers a builder delegate under each scene name, then the prefab builders. The name
    /// passed to Engine.LoadScene must match one of these strings.
    /// </summary>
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
            // btCollection sits under a CollectionPanel object, so the path reads
            // Cemetery/CollectionPanel/btCollection.
            cemetery.btCollection = Child<RectTransform>(Child<RectTransform>(cemetery.gameObject, "CollectionPanel").gameObject, "btCollection");
            cemetery.ScrollRect = Child<ScrollRect>(cemetery.gameObject, "ScrollRect");
            cemetery.ScrollRect.content = Child<RectTransform>(cemetery.ScrollRect.gameObject, "Content");
            // Only ok is given, so Escape falls back to Dialog.CloseDialog and Return calls this
            // form's Buy.
            cemetery.FormBuyItem = Form<formBuyItem>(cemetery, "FormBuyItem", ok: form => form.Buy);
            // Escape and Return both advance the dialog through ShowNext.
            cemetery.CemeteryDialog = Form<CemeteryDialog>(cemetery, "CemeteryDialog", dialog => dialog.ShowNext, dialog => dialog.ShowNext);
            cemetery.CemeteryDialogNoChar = Form<CemeteryDialogNoChar>(cemetery, "CemeteryDialogNoChar", dialog => dialog.Close);
            cemetery.formLevels = Form<formLevels>(cemetery, "formLevels");
            CemeteryParts(cemetery);
        });
        Engine.DefineScene("level", LevelScene);
        Engine.DefineScene("editor", EditorScene);
        Engine.DefineScene("credits", () => Root<Credits>("Credits"));
        Engine.DefineScene("crosspromotion", CrossPromotionScene);
        // The paywall scene is a single bare GameObject with no components.
        Engine.DefineScene("paywall", () => new GameObject("Paywall"));
        Engine.DefineScene("ending", () =>
        {
            var ending = Root<Ending>("Ending");
            ending.EndingSprite = Child<SpriteRenderer>(ending.gameObject, "EndingSprite");
            ending.EndingLabel = Child<TextMeshPro>(ending.gameObject, "EndingLabel");
            ending.EndingLabel.text = "The altar is complete, the candles are lit and the marigold path is open: the dead have come home for the night. Thank you for playing!";
        });
        DefinePrefabs();
    }

    // What the missing prefab files held: the components of each prefab the game loads or spawns from its pool.
    static void DefinePrefabs()
    {
        Engine.DefinePrefab("Prefabs/CardBoard/Card", () =>
        {
            var card = Root<Card>("Card");
            // The card's collider is 100 by 140, the same size the deck dialog uses for its
            // CardArt cards.
            card.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100, 140);
            card.gameObject.AddComponent<CardDragGridEditor>();
            CardEffects(card);
            Engine.SetTag(card.gameObject, "Card");
            return card.gameObject;
        });
        Engine.DefinePrefab("Prefabs/CardBoard/CardlabelZ", () => Root<TextMeshPro>("CardlabelZ").gameObject);
        Engine.DefinePrefab("Prefabs/CardBoard/CardlabelFixed", () => Root<TextMeshPro>("CardlabelFixed").gameObject);
        Engine.DefinePrefab("Prefabs/Task", () => Root<BoardTask>("Task").gameObject);
        EditorPrefabs();

        // The lambda runs on the new prefab after its root component is added. Here it gives the
        // bomb explosion a 300 by 300 collider.
        Pooled<BombExplode>("ExplodeBomb", go => go.AddComponent<BoxCollider2D>().size = new Vector2(300, 300));
        Pooled<RocketExplode>("Rocket", go => go.AddComponent<BoxCollider2D>());
        Pooled<CoinBonus>("CoinBonus");
        Pooled<CoinBonusText>("CoinBonusText");
        Pooled<DiamondBonusText>("DiamondBonusText");
        Pooled<ScoreBonusText>("ScoreBonusText");
        Pooled<CortaCarta>("CortaCarta");
        Pooled<Fireball>("Fireball", go => go.AddComponent<SpriteRenderer>());
        Pooled<CardExplode>("CardExplode");
        Pooled<GoldDiamondUse>("GoldDiamondUse");
        Pooled<Hammer>("HammerUse");
        Pooled<KeyUnlock>("KeyUnlock");
        Pooled<RootUnlock>("RootUnlock");
        // Each effect name becomes a "Pool/" prefab whose only added component is a
        // ParticleSystem.
        foreach (var effect in new[] { "BlackToRed", "RedToBlack", "BurnCard", "CannonSmoke", "rock_break", "rock_dust", "Smoke", "water_create", "water_dust" })
        {
            Pooled<ParticleSystem>(effect);
        }
    }

    /// <summary>
    /// The prefab path is "Pool/" plus the name, and the root object carries that name and a T. The
    /// optional more adds further components.
    /// </summary>
    static void Pooled<T>(string name, System.Action<GameObject> more = null) where T : Component
    {
        Engine.DefinePrefab("Pool/" + name, () =>
        {
            var prefab = Root<T>(name).gameObject;
            more?.Invoke(prefab);
            return prefab;
        });
    }

    /// <summary>
    /// Builds a root with T and an Image, plus two children: a "Label" text and an "Icon" image.
    /// </summary>
    static GameObject Button<T>(string name) where T : MonoBehaviour
    {
        var button = Root<T>(name);
        button.gameObject.AddComponent<Image>();
        Child<TextMeshProUGUI>(button.gameObject, "Label");
        Child<Image>(button.gameObject, "Icon");
        return button.gameObject;
    }

    static void MainObject()
    {
        var main = Root<Main>("Main");
        main.Config = Resources.Load<GameConfig>("GameConfig");
        main.BuildVersion = Child<TextMeshProUGUI>(Child<RectTransform>(main.gameObject, "BuildVersionPanel").gameObject, "BuildVersion");
        main.BuildFPS = Child<TextMeshProUGUI>(main.BuildVersion.transform.parent.gameObject, "BuildFPS");
        main.SpriteAtlas = new SpriteAtlas();
        main.SpecialCardConfigList = new List<SpecialCardConfig>();
        // Loads one SpecialCardConfig for each file in the folder next to the program. The
        // extension is stripped because Resources paths have none. The list follows
        // Directory.GetFiles order.
        foreach (var file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Resources", "SpecialCards")))
        {
            main.SpecialCardConfigList.Add(Resources.Load<SpecialCardConfig>("SpecialCards/" + Path.GetFileNameWithoutExtension(file)));
        }

        main.formOptions = PlainDialog(main, "formOptions");
        main.formQuitGame = PlainDialog(main, "formQuitGame");
        main.formExtras = PlainDialog(main, "formExtras");
        main.formCardsCollection = Form<formCardsCollection>(main, "formCardsCollection");
        CardsCollection(main);
        main.gameObject.AddComponent<MasterAudio>();
    }

    static void MainMenuScene()
    {
        var menu = Root<MainMenu>("MainMenu");
        // Form returns the formCreatePlayer component, but the menu field holds a Dialog.
        // GetComponent fetches the Dialog that Form added to the same object.
        menu.formCreatePlayer = Form<formCreatePlayer>(menu, "formCreatePlayer", ok: form => form.Ok).GetComponent<Dialog>();
        menu.formError = Form<formError>(menu, "formError");
        var players = Form<MainMenu_Players>(menu, "formPlayers", ok: form => form.Ok);
        players.ToggleGroup = players.gameObject.AddComponent<ToggleGroup>();
        menu.formPlayers = players.GetComponent<Dialog>();
        players.dialogDeletePlayer = Form<formDeletePlayer>(menu, "dialogDeletePlayer", form => form.DeletePlayerCancel, form => form.DeletePlayerOk).GetComponent<Dialog>();
        // Builds five slots, Player1 to Player5, each with a PlayerName label. They are added in
        // order, so PlayersList[0] is Player1. PlayersList is not created here and must already
        // exist.
        for (int i = 1; i <= 5; i++)
        {
            var toggle = Child<Toggle>(players.gameObject, "Player" + i);
            Child<TextMeshProUGUI>(toggle.gameObject, "PlayerName");
            players.PlayersList.Add(toggle);
        }
    }

    static T Root<T>(string name) where T : Component
    {
        // Makes a new top-level object with the given name and one added component T.
        return new GameObject(name).AddComponent<T>();
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        // Calling GetComponent first returns a component the new object already has, such as its
        // Transform, instead of adding it again. So Child<Transform> gives the child's own
        // transform.
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }

    // A dialog of the form T; escape and ok name the handlers of its close or cancel button and of its one confirming
    // button, where it has them.
    static T Form<T>(MonoBehaviour owner, string name, System.Func<T, System.Action> escape = null, System.Func<T, System.Action> ok = null) where T : MonoBehaviour
    {
        var form = Child<T>(owner.gameObject, name);
        // The escape and ok factories are called with the new form, so a factory such as form =>
        // form.Buy binds that instance's method.
        Keys(form.gameObject.AddComponent<Dialog>(), escape?.Invoke(form), ok?.Invoke(form));
        // Deactivating the form makes every dialog start hidden.
        form.gameObject.SetActive(false);
        return form;
    }

    // The buttons that Escape and Return press on the top dialog (MainBase.Update), bound as the scene bound them:
    // Escape to the close or cancel button's handler, else to Dialog.CloseDialog; Return to the confirming one's.
    static Dialog Keys(Dialog dialog, System.Action escape = null, System.Action ok = null)
    {
        // An EscapeButton is always created. An OkButton exists only when an ok handler is given;
        // otherwise dialog.OkButton stays unset.
        dialog.EscapeButton = Child<Button>(dialog.gameObject, "EscapeButton");
        Engine.Bind(dialog.EscapeButton.onClick, escape ?? dialog.CloseDialog);
        if (ok != null)
        {
            dialog.OkButton = Child<Button>(dialog.gameObject, "OkButton");
            Engine.Bind(dialog.OkButton.onClick, ok);
        }

        return dialog;
    }
}
