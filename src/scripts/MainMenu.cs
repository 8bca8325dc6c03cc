/*
 * Main menu controller. Awake sets the singleton, fills the version label, shows or hides buttons
 * from Main.main's config, player and rating flags, and starts the menu fully transparent. Start
 * fades the menu in over two seconds, opens player creation when no valid active player exists,
 * and shows the level editor button only when the config allows it. The remaining methods are
 * button handlers that open dialogs or save and load a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;
using TMPro;
using UnityEngine.Networking;

public class MainMenu : MonoBehaviour
{
    public static MainMenu instance;

    [Header("Editor")]
    public TextMeshProUGUI labelVersion;
    public TextMeshProUGUI edWelcome;
    public Dialog formCreatePlayer;
    public formError formError;
    public Dialog formPlayers;
    public CanvasGroup btExtras;
    public RectTransform btLevelEditor;
    public RectTransform btExtrasFrame;
    public RectTransform btUnlockNow;
    public CanvasGroup CanvasGroup;
    public GameObject btPlay;
    public RectTransform btBuy;
    public RectTransform btQuit;
    public RectTransform btMoreGames;

    private void Awake()
    {
        instance = this;
        labelVersion.text = "Version " + MainBase.Version + " - " + MainBase.VersionDate;
        // The version text is shown only when cheats are enabled.
        labelVersion.gameObject.SetActive(Main.main.IsCheatEnabled());

        btUnlockNow.gameObject.SetActive(false);

        btBuy.gameObject.SetActive(Main.main.Config.Demo);

        // A player saved under the exact name Player(Editor) has that name cleared here.
        if(Main.main.Player!=null && Main.main.Player.SaveData.Name == "Player(Editor)")
        {
            Main.main.Player.SaveData.Name = "";
        }

        btExtrasFrame.gameObject.SetActive(true);
        CanvasGroup.alpha = 0;

        // More Games and Quit are mutually exclusive: exactly one of them is shown.
        btMoreGames.gameObject.SetActive(Main.main.CanRate);
        btQuit.gameObject.SetActive(!Main.main.CanRate);
    }

    // Start is called before the first frame update
    void Start()
    {
        LoadingScreen.LasttLevelLoaded = "mainmenu";
   
        if (!Main.main.SaveData.ValidActivePlayerIndex)
        {
            Main.main.SetBlockedUITickCount(5f);
            Dialogs.ShowDialog(formCreatePlayer, 1.5f);
        }

        if (btExtras.gameObject.activeSelf)
        {
            btExtras.alpha = 0;
            // The DOTween delay keeps the extras button invisible for 2.5 s, after which it fades
            // in over 1 s.
            btExtras.DOFade(1, 1f).SetDelay(2.5f);
        }

        Main.main.SetBlockedUITickCount(3f);

        btLevelEditor.gameObject.SetActive(Main.main.Config.LevelEditor);


        CanvasGroup.DOFade(1, 2f);
    }

    public void ChangePlayer()
    {
        Dialogs.ShowDialog(formPlayers);
    }

    public void Quit()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame);
    }

    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions);
    }

    public void Play()
    {
        // Without a player, Play opens the create-player dialog instead of leaving the menu.
        if (Main.main.Player != null)
        {
            Main.main.Save();
            LoadingScreen.LoadLevel("cemetery");
        }
        else
        {
            Dialogs.ShowDialog(formCreatePlayer);
        }
    }

    public void LevelEditor()
    {
        Main.main.Save();
        LoadingScreen.LoadLevel("editor");
    }

    public void Extras()
    {
        Dialogs.ShowDialog(Main.main.formExtras);
    }

    public void Credits()
    {
        Main.main.Save();
        LoadingScreen.LoadLevel("credits");
    }

    
    void FixedUpdate()
    {
        // Rebuilt every physics step so a renamed or switched player, or a language change,
        // appears without any event; the name falls back to the translated word for player.
        edWelcome.text = string.Format(LocalizationManager.GetTranslation("welcome"),(Main.main.Player != null ? Main.main.Player.SaveData.Name : LocalizationManager.GetTranslation("player")));
    }

    public void MoreGames()
    {
        RateControl.ShowMoreGames();
    }

    public void Buy()
    {
        Application.OpenURL("http://www.shop.example/solitaire-collection");
    }
}
