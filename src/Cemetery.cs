/*
 * Runs the cemetery hub screen. On Start it loads each placed cemetery item from save data and
 * binds every store tile to its save record. It also picks the first unlocked but unbought tile to
 * scroll into view. Each frame, Update applies that pending scroll once. Then, while no dialog is
 * visible and the UI is not blocked, it checks a series of milestones keyed on UnlockedLevel and
 * on bought items: it opens one-time story or hint dialogs whose tag is not yet recorded, and it
 * unlocks store items in groups of four. The static Instance lets store tiles, placed items and
 * level buttons call back into this screen.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ToJ;
using UnityEngine;
using UnityEngine.UI;
using static DG.Tweening.DOTweenModuleUI;

/// <summary>
/// Cemetery
/// </summary>
public class Cemetery : MonoBehaviour
{
    #region Singleton Behaviour

    /// <summary>
    /// Set in Awake and cleared in OnDisable, so it is null whenever the screen is disabled.
    /// StoreItem, CemeteryItem and LevelButton dereference it without a null check.
    /// </summary>
    public static Cemetery Instance;

    // Singleton function

    private void Awake()
    {
        Instance = this;
    }

    private void OnDisable()
    {
        Instance = null;
    }
    #endregion

    public ScrollRect ScrollRect;

    public formBuyItem FormBuyItem;

    public CemeteryDialog CemeteryDialog;
    public CemeteryDialogNoChar CemeteryDialogNoChar;

    public Dialog formMenu;
    public Dialog formDemoEnded;
    public formLevels formLevels;
    public CanvasGroup ItemName;
    public TextMeshProUGUI labelItemName;

    public List<CemeteryItem> CemeteryItemList = new List<CemeteryItem>();

    [Header("Help")]
    public RectTransform btPlay;
    public RectTransform btCollection;
    public RectTransform btLevel;

    public Animator btFirstItem;

    [Header("Store Items")]
    public List<StoreItem> StoreItems = new List<StoreItem>();

    #region Store Items

    public StoreItem StoreItemFirstItem;
    public StoreItem StoreItemGuitar;
    public StoreItem StoreItemFlowers;
    public StoreItem StoreItemCake;
    public StoreItem StoreItemChair;
    public StoreItem StoreItemDog;
    public StoreItem StoreItemMariachi;

    public StoreItem StoreItemLiqueur;
    public StoreItem StoreItemOffering;
    public StoreItem StoreItemCat;
    public StoreItem StoreItemPortrait;
    public StoreItem StoreItemCoffin;

    public StoreItem StoreItemLamp;
    public StoreItem StoreItemSkull;
    public StoreItem StoreItemCross;
    public StoreItem StoreItemStainedGlass;
    public StoreItem StoreItemCushion;
    public StoreItem StoreItemAltar;
    #endregion

    [Header("Runtime")]
    public RectTransform StoreItemToZoom;

    private void Start()
    {
        foreach (var CemeteryItem in CemeteryItemList)
        {
            CemeteryItem.Load();
        }

        foreach (var item in StoreItems)
        {
            // Bound here as well as in StoreItem.Start, because Unity does not guarantee the order
            // of Start calls, and the check below needs the record right away.
            item.StoreItemSave = Main.main.Player.SaveData.StoreItemSave(item.CemeteryItemInfo.name);
            // Only the first tile in list order that is unlocked and not bought is chosen, and the
            // loop stops there. If no tile qualifies, StoreItemToZoom keeps whatever value it
            // already had.
            if (!item.StoreItemSave.IsLocked & !item.StoreItemSave.IsBought)
            {
                // The scroll itself happens on the next Update, which consumes this field.
                StoreItemToZoom = item.GetComponent<RectTransform>();
                break;
            }
        }

        // The collection button's parent is hidden until at least level 2 is unlocked.
        btCollection.transform.parent.gameObject.SetActive(Main.main.Player.SaveData.UnlockedLevel > 1);

        // Caps the saved active level at 100, the same ceiling Update restores UnlockedLevel to
        // after level 101.
        if (Main.main.Player.SaveData.ActiveLevel > 100)
        {
            Main.main.Player.SaveData.ActiveLevel = 100;
        }
    }

    #region Main Buttons

    public void Play()
    {
        // In demo builds, any level above 15 opens the demo-ended dialog instead of loading.
        // LevelButton locks its buttons at the same limit.
        if (Main.main.Config.Demo && Main.main.Player.SaveData.ActiveLevel > 15)
        {
            Dialogs.ShowDialog(formDemoEnded,effect:ShowDialogEffect.Fade);
            return;
        }

        LoadingScreen.LoadLevel("level");
    }

    public void Left()
    {
        if (ScrollRect.horizontalNormalizedPosition > 0f)
        {
            // DOKill(true) first completes any running scroll tween, so rapid clicks step from the
            // finished position. Each step is 0.0625 of the normalized range, so sixteen steps
            // span it from 0 to 1.
            ScrollRect.DOKill(true);
            ScrollRect.DOHorizontalNormalizedPos(ScrollRect.horizontalNormalizedPosition - 0.0625f, 0.1f).SetEase(Ease.InOutSine);
        }
    }

    public void Right()
    {
        if (ScrollRect.horizontalNormalizedPosition < 1f)
        {
            ScrollRect.DOKill(true);
            ScrollRect.DOHorizontalNormalizedPos(ScrollRect.horizontalNormalizedPosition + 0.0625f, 0.1f).SetEase(Ease.InOutSine);
        }
    }

    #endregion

    #region Cemetery Item

    /// <summary>
    /// Linear search comparing the name of each item's info asset. Returns the first match, or null
    /// when nothing matches.
    /// </summary>
    public CemeteryItem GetCemeteryItem(string name)
    {
        foreach (var CemeteryItem in CemeteryItemList)
        {
            if (CemeteryItem.CemeteryItemInfo.name == name)
            {
                return CemeteryItem;
            }
        }
        return null;
    }


    #endregion

    public void Menu()
    {
        Dialogs.ShowDialog(formMenu,effect:ShowDialogEffect.Fade);
    }

    public void MainMenu()
    {
        LoadingScreen.LoadLevel("mainmenu");
    }

    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions,effect:ShowDialogEffect.Fade);
    }
    public void QuitGame()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame,effect:ShowDialogEffect.Fade);
    }

    public void CardsCollection()
    {
        Dialogs.ShowDialog(Main.main.formCardsCollection.gameObject);
    }

    #region zoom to view sotre item
    /// <summary>
    /// When StoreItem MouseHover or Touch
    /// </summary>
    /// <param name="storeItem"></param>
    public void ShowInfo(StoreItem storeItem)
    {
        labelItemName.text = LocalizationManager.GetTranslation(storeItem.CemeteryItemInfo.name);
        ItemName.gameObject.SetActive(true);
        // Shifts the label off the tile's position with Translate(0, 100). It then restarts the
        // fade from alpha 0 to 1 over 0.2 s, after completing any earlier fade.
        ItemName.transform.position = storeItem.transform.position.Translate(0, 100);
        ItemName.alpha = 0f;
        ItemName.DOKill(true);
        ItemName.DOFade(1, 0.2f);
    }

    /// <summary>
    /// When StoreItem MouseExit or Touch Exit
    /// </summary>
    public void HideInfo()
    {
        ItemName.DOFade(0, 0.2f).OnComplete(() => { ItemName.gameObject.SetActive(true); });
    }



    public void Update()
    {
        // The zoom target chosen in Start is applied once and then cleared, so later frames leave
        // the scroll position alone.
        if (StoreItemToZoom != null)
        {
            ZoomStoreItem(StoreItemToZoom);
            StoreItemToZoom = null;
        }

        // Nothing below runs while any dialog is open or the UI is blocked, so milestone dialogs
        // never stack on top of each other.
        if (Dialogs.IsThereAnyVisible || Main.main.IsUiBlocked)
        {
            return;
        }

        // For the first unlocked level, the character dialogs are checked before the play-button
        // hint. Once a dialog is visible, the guard inside CheckDialogNoChar makes the hint wait
        // for it.
        if (Main.main.Player.SaveData.UnlockedLevel == 1)
        {
            CheckDialog("dialog1", new string[] { "dialog1", "dialog2", "dialog3" });
            CheckDialogNoChar("help_play", new string[] { "help_play" }, () =>
            {
                // The arrow sits 180 units above the play button, rotated by -180. A 300 by 200
                // mask is centred on the button.
                CemeteryDialogNoChar.ShowArrowHelp(btPlay.transform.position.Translate(0, 180), -180);
                CemeteryDialogNoChar.ShowMask(btPlay.transform.position, new Vector2(300, 200));

            });
        }
        if (Main.main.Player.SaveData.UnlockedLevel == 2)
        {
            CheckDialog("dialog4", new string[] { "dialog4" });
            CheckDialogNoChar("help_collection", new string[] { "help_collection" },
                () =>
                {
                    CemeteryDialogNoChar.ShowArrowHelp(btCollection.transform.position.Translate(0, -100), 0);
                    CemeteryDialogNoChar.ShowMask(btCollection.transform.position, new Vector2(300, 200));

                }, null);
        }
        if (Main.main.Player.SaveData.UnlockedLevel == 3)
        {
            // When dialog5/dialog6 closes, its onHide reveals the first-item button and fires its
            // Show trigger. dialog7 waits until that first item has been bought.
            CheckDialog("dialog5", new string[] { "dialog5", "dialog6" }, onHide: () => { btFirstItem.gameObject.SetActive(true); btFirstItem.SetTrigger("Show"); });
            if (StoreItemFirstItem.StoreItemSave.IsBought)
            {
                CheckDialog("dialog7", new string[] { "dialog7" });
            }

        }

        if (Main.main.Player.SaveData.UnlockedLevel == 4)
        {
            CheckDialog("dialog8", new string[] { "dialog8" });
        }

        if (Main.main.Player.SaveData.UnlockedLevel == 8)
        {
            // At exactly level 8, the first group unlocks only when dialog15 closes. The close
            // also zooms to the liqueur tile and plays UnlockNow on the four tiles. Above level 8,
            // the next branch unlocks the group directly every frame.
            CheckDialog("dialog15", new string[] { "dialog15" }, onHide: () =>
            {
                ZoomStoreItem(StoreItemLiqueur.GetComponent<RectTransform>());
                StoreItemLiqueur.Animator.SetTrigger("UnlockNow");
                StoreItemFlowers.Animator.SetTrigger("UnlockNow");
                StoreItemOffering.Animator.SetTrigger("UnlockNow");
                StoreItemCat.Animator.SetTrigger("UnlockNow");
                UnlockGroup1();
            });


        }

        if (Main.main.Player.SaveData.UnlockedLevel > 8)
        {
            UnlockGroup1();
        }

        if (Main.main.Player.SaveData.UnlockedLevel >= 10)
        {
            // The replay-level hint applies from level 10 onward and points an arrow and mask at
            // the level button.
            CheckDialogNoChar("replaylevel", new string[] { "replaylevel" }, () =>
            {
                CemeteryDialogNoChar.ShowArrowHelp(btLevel.transform.position.Translate(0, -80), 0);
                CemeteryDialogNoChar.ShowMask(btLevel.transform.position, new Vector2(300, 200));

            });
        }

        // Same pattern as level 8: the second group unlocks after dialog16 closes, and above level
        // 20 it is unlocked directly.
        if (Main.main.Player.SaveData.UnlockedLevel == 20)
        {
            CheckDialog("dialog16", new string[] { "dialog16" }, onHide: () =>
            {
                ZoomStoreItem(StoreItemCake.GetComponent<RectTransform>());
                StoreItemCake.Animator.SetTrigger("UnlockNow");
                StoreItemPortrait.Animator.SetTrigger("UnlockNow");
                StoreItemCoffin.Animator.SetTrigger("UnlockNow");
                StoreItemChair.Animator.SetTrigger("UnlockNow");

                UnlockGroup2();
            });
        }

        if (Main.main.Player.SaveData.UnlockedLevel > 20)
        {
            UnlockGroup2();
        }



        if (Main.main.Player.SaveData.UnlockedLevel == 36)
        {
            CheckDialog("dialog17", new string[] { "dialog17" }, onHide: () =>
            {
                ZoomStoreItem(StoreItemLamp.GetComponent<RectTransform>());

                StoreItemLamp.Animator.SetTrigger("UnlockNow");
                StoreItemSkull.Animator.SetTrigger("UnlockNow");
                StoreItemCross.Animator.SetTrigger("UnlockNow");
                StoreItemDog.Animator.SetTrigger("UnlockNow");

                UnlockGroup3();
            });

        }

        if (Main.main.Player.SaveData.UnlockedLevel > 36)
        {
            UnlockGroup3();
        }

        if (Main.main.Player.SaveData.UnlockedLevel == 56)
        {
            CheckDialog("dialog18", new string[] { "dialog18" }, onHide: () =>
            {
                ZoomStoreItem(StoreItemStainedGlass.GetComponent<RectTransform>());

                StoreItemStainedGlass.Animator.SetTrigger("UnlockNow");
                StoreItemCushion.Animator.SetTrigger("UnlockNow");
                StoreItemMariachi.Animator.SetTrigger("UnlockNow");
                StoreItemAltar.Animator.SetTrigger("UnlockNow");
                UnlockGroup4();
            });

        }

        // Uses >=, so at level 56 the fourth group is unlocked even before dialog18 has been
        // shown.
        if (Main.main.Player.SaveData.UnlockedLevel >= 56)
        {
            UnlockGroup4();
        }




        // Each of these purchases triggers its own one-time dialog, independent of the unlocked
        // level.
        if (StoreItemGuitar.StoreItemSave.IsBought)
        {
            CheckDialog("dialog9", new string[] { "dialog9" });
        }
        if (StoreItemFlowers.StoreItemSave.IsBought)
        {
            CheckDialog("dialog10", new string[] { "dialog10" });
        }
        if (StoreItemCake.StoreItemSave.IsBought)
        {
            CheckDialog("dialog11", new string[] { "dialog11" });
        }
        if (StoreItemChair.StoreItemSave.IsBought)
        {
            CheckDialog("dialog12", new string[] { "dialog12" });
        }
        if (StoreItemDog.StoreItemSave.IsBought)
        {
            CheckDialog("dialog13", new string[] { "dialog13" });
        }
        if (StoreItemMariachi.StoreItemSave.IsBought)
        {
            CheckDialog("dialog14", new string[] { "dialog14" });
        }

        // When UnlockedLevel reaches 101, the ending dialog opens unless Ending is already set.
        // Its onHide sets Ending and loads the ending scene. UnlockedLevel drops back to 100 in
        // the same pass, whether or not the dialog could open this frame.
        if (Main.main.Player.SaveData.UnlockedLevel == 101)
        {
            if (!Main.main.Player.SaveData.Ending)
            {
                CheckDialog("ending", new string[] { "dialog19", "dialog20" }, null, () =>
                {
                    Main.main.Player.SaveData.Ending = true;
                    LoadingScreen.LoadLevel("ending");
                });
            }

            Main.main.Player.SaveData.UnlockedLevel = 100;
        }


    }

    private void UnlockGroup4()
    {
        StoreItemStainedGlass.UnlockItem();
        StoreItemCushion.UnlockItem();
        StoreItemMariachi.UnlockItem();
        StoreItemAltar.UnlockItem();
    }

    private void UnlockGroup3()
    {
        StoreItemLamp.UnlockItem();
        StoreItemSkull.UnlockItem();
        StoreItemCross.UnlockItem();
        StoreItemDog.UnlockItem();
    }

    private void UnlockGroup2()
    {
        StoreItemCake.UnlockItem();
        StoreItemPortrait.UnlockItem();
        StoreItemCoffin.UnlockItem();
        StoreItemChair.UnlockItem();
    }

    /// <summary>
    /// Each group calls UnlockItem on four tiles. Update repeats these calls every frame once the
    /// threshold is passed.
    /// </summary>
    private void UnlockGroup1()
    {
        StoreItemLiqueur.UnlockItem();
        StoreItemFlowers.UnlockItem();
        StoreItemOffering.UnlockItem();
        StoreItemCat.UnlockItem();
    }

    /// <summary>
    /// Shows a character dialog only when nothing is visible, the UI is not blocked, and the tag is
    /// absent from PlayerDialog.Dialogs. CemeteryDialog adds the tag after the last line, so each
    /// tag plays once. The tag and the line keys can differ: "ending" plays dialog19 and dialog20.
    /// </summary>
    private void CheckDialog(string tag, string[] dialogs, Action onShow = null, Action onHide = null)
    {
        if (Dialogs.IsThereAnyVisible || Main.main.IsUiBlocked)
        {
            return;
        }

        if (!Main.main.Player.SaveData.PlayerDialog.Dialogs.Contains(tag))
        {
            CemeteryDialog.Show(tag, dialogs, onShow, onHide);
        }
    }

    /// <summary>
    /// Same gate as CheckDialog, but for the hint dialog. There the tag is recorded either after
    /// its last line or through Close.
    /// </summary>
    private void CheckDialogNoChar(string tag, string[] dialogs, Action onShow = null, Action onHide = null)
    {
        if (Dialogs.IsThereAnyVisible || Main.main.IsUiBlocked)
        {
            return;
        }

        if (!Main.main.Player.SaveData.PlayerDialog.Dialogs.Contains(tag))
        {
            CemeteryDialogNoChar.Show(tag, dialogs, onShow, onHide);
        }
    }



    /// <summary>
    /// Zoom store item 
    /// </summary>
    /// <param name="storeItem"></param>
    public void ZoomStoreItem(RectTransform storeItem)
    {
        // Jumps instantly, with no tween, to the snap position that brings the child into view,
        // shifted by Translate(-165, 0).
        ScrollRect.content.transform.localPosition = ScrollRect.GetSnapToPositionToBringChildIntoView(storeItem).Translate(-165, 0);
    }
    #endregion

    public void ShowLevels()
    {
        Dialogs.ShowDialog(formLevels.gameObject);
    }

    public void Buy()
    {
        Application.OpenURL("http://www.store.example/shop-day-of-the-dead-solitaire-collection");
    }
}
