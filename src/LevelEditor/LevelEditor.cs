/*
 * Runs a Unity level-editor scene for card layouts: it builds and edits the CardBoard's Mesa and
 * Deck, mirrors the level's CardBoardConfig into labels and toggles, and saves, loads and launches
 * levels. Awake publishes the static instance and restores the grid size, and Start then loads the
 * player's active level or builds a fresh one. Update routes keyboard and mouse input to
 * SelectionArea, to the focused card or to the dragged card. FixedUpdate refreshes counters and
 * copies the toggles into the config, while UpdateDetails copies the config back into the toggles
 * on each level load. Every save goes through SaveOk, which recomputes star scores first and sends
 * unnumbered levels to the Save As dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

/// <summary>
/// Awake overwrites the static instance with this object, and ShowMessage and the grid buttons read
/// it, so the scene should hold one editor.
/// </summary>
public class LevelEditor : MonoBehaviour {

    public SpriteAtlas SpriteAtlas;

    public CardBoard CardBoard;

    public TextMeshPro TotalCardsDeck;
    public TextMeshPro TotalCardsMesa;

    public TextMeshPro SelectionLabel;

    public RectTransform Selection;
    /// <summary>
    /// A rectangle at -1 marks "no rubber-band drag in progress". Update checks the x for -1 to
    /// decide whether the next Shift+drag frame starts a new rectangle.
    /// </summary>
    public Rect SelectionRect = new Rect(-1, -1, -1, -1);
    /// <summary>
    /// The inspector value is replaced in Awake by the "gridsize" preference. The default of 20
    /// only applies when that preference is absent.
    /// </summary>
    public Vector2 GridSize = new Vector2(20, 20);

    public Toggle GridSnap;
    public RectTransform btNew;
    public RectTransform btSave;
    public RectTransform btSaveAs;
    public RectTransform btLoad;
    public RectTransform btNext;
    public RectTransform btPrior;

    public RectTransform LeftBar;
    public RectTransform RightBar;
    /// <summary>
    /// Tracks which way the H key last slid the side bars, so the next press moves them back the
    /// opposite way.
    /// </summary>
    public bool BarsVisible = true;

    public RectTransform MoreSpecials;
    public RectTransform CardChars;
    public Dialog formLoad;
    public Dialog formSave;
    public Dialog formLogs;


    public Toggle ShowBackground;

    public Toggle NoErrors;
    public Toggle PerfectHand;
    public Toggle AutoCalculateOnSave;
    public Toggle cbResetSaveGame;

    public TextMeshPro labelMessage;

    public TextMeshProUGUI labelDetailsTitle;
    public TextMeshProUGUI labelBackground;
    public TextMeshProUGUI labelLevel;
    public TextMeshProUGUI labelTotalCards;
    public TextMeshProUGUI labelGridSize;
    public TextMeshProUGUI labelRock;
    public TextMeshProUGUI labelLock;
    public TextMeshProUGUI labelFire;
    public TextMeshProUGUI labelScore1Star;
    public TextMeshProUGUI labelScore2Star;
    public TextMeshProUGUI labelScore3Star;
    public TextMeshProUGUI labelMinScore;
    public TextMeshProUGUI labelCardsInARow;
    public TextMeshProUGUI labelCardsInARowAscending;
    public TextMeshProUGUI labelCardsInARowDescending;
    public TextMeshProUGUI labelClubsInaRow;
    public TextMeshProUGUI labelHeartsInaRow;
    public TextMeshProUGUI labelSpadesInaRow;
    public TextMeshProUGUI labelDiamondsInaRow;
    public TextMeshProUGUI labelRedCardsInaRow;
    public TextMeshProUGUI labelBlackCardsInaRow;
    public TextMeshProUGUI labelNoClubsInaRow;
    public TextMeshProUGUI labelNoHeartsInaRow;
    public TextMeshProUGUI labelNoSpadesInaRow;
    public TextMeshProUGUI labelNoDiamondsInaRow;
    public TextMeshProUGUI labelNoFacedCardsInaRow;
    public TextMeshProUGUI labelFacedCardsInaRow;
    public TextMeshProUGUI labelAlterningColorsInaRow;
    public TextMeshProUGUI labelBonusCoin;

    public GameObject PanelDetails;

    public int MinScore = 0;
    public int MinCardSequence = 0;

    [Header("Runtime")]
    public List<Card> SelectCards = new List<Card>();

    void Awake() {
        instance = this;
        PanelDetails.gameObject.SetActive(false);
        // Both axes read the same preference key, so the grid is always square. GridPlus and
        // GridMinus store only the x value under that key.
        GridSize = new Vector2(PlayerPrefs.GetInt("gridsize", 20), PlayerPrefs.GetInt("gridsize", 20));
        }

    void Start() {
        


        MoreSpecials.gameObject.SetActive(false);
        CardBoard.TestingFromEditor = true;

        // LoadLevel returns false when CardBoard.Load fails. In that case the editor starts from
        // an empty, unnumbered level instead.
        if (!LoadLevel(Main.main.Player.SaveData.ActiveLevelFileName)) {
            New();
		}

        

        // Playlists are stopped twice, at 0.5 s and at 2 s, so music that starts playing within
        // that window after scene load is silenced too.
        DOVirtual.DelayedCall((0.5f),() => MasterAudio.StopAllPlaylists());
        DOVirtual.DelayedCall((2f),() => MasterAudio.StopAllPlaylists());
    }



    /// <summary>
    /// Before switching levels, a level with a positive number is saved so edits are kept. A level
    /// numbered -1 (from New) skips that save. Requests below 1 are clamped, so PriorLevel from
    /// level 1 asks for level 0 and reloads level 1. The result is CardBoard.Load's success flag,
    /// called with an empty second argument.
    /// </summary>
    bool LoadLevel(int level) {
        if (CardBoard.Level > 0)
            SaveNow();

        if (level < 1) {
            level = 1;
        }
        return CardBoard.Load(level, "");
    }

    /// <summary>
    /// While LeftControl is held, a key reports true on every frame it is down, which gives
    /// auto-repeat. Ctrl+RightArrow keeps moving the selection each frame. Without Control, a key
    /// fires once per press.
    /// </summary>
    bool CheckKey(KeyCode key) {
        if (Input.GetKey(KeyCode.LeftControl))
            return Input.GetKey(key);
        else
            return Input.GetKeyDown(key);

    }

    /// <summary>
    /// Counts each obstacle type on the Mesa against the card type that matches it. Labels show
    /// obstacles/tools and turn red when the two numbers differ. For example, two rock cards and
    /// one hammer give "Rock 2/1" in red.
    /// </summary>
    void FixedUpdate() {
        int totalRocks = 0;
        int totalHammers = 0;
        int totalLocks = 0;
        int totalKeys = 0;
        int totalFire = 0;
        int totalWater = 0;
        foreach (Card card in CardBoard.Mesa) {
            if (card.Info.CardType == CardType.Key)
                totalKeys++;
            if (card.Info.CardType == CardType.Hammer)
                totalHammers++;
            // Both rock variants count as a single rock total.
            if (card.Obstacle == "rock_2" || card.Obstacle == "rock_1")
                totalRocks++;
            if (card.Obstacle == "fire")
                totalFire++;
            if (card.Obstacle == "water")
                totalWater++;
            if (card.Obstacle == "lock")
                totalLocks++;

        }

        labelRock.SetText("Rock {0}/{1}", totalRocks, totalHammers);
        labelLock.SetText("Lock {0}/{1}", totalLocks, totalKeys);
        labelFire.SetText("Fire {0}/{1}", totalFire, totalWater);

        // The non-red colour is the labels' normal tint, used when the counts balance.
        labelRock.color = totalRocks != totalHammers ? Color.red : new Color(0.9411765f, 0.9176471f, 0.8352941f, 1);
        labelLock.color = totalLocks != totalKeys ? Color.red : new Color(0.9411765f, 0.9176471f, 0.8352941f, 1);
        labelFire.color = totalFire != totalWater ? Color.red : new Color(0.9411765f, 0.9176471f, 0.8352941f, 1);

        labelTotalCards.text = CardBoard.Config.TotalCards.ToString() + " cards" ;
        labelScore1Star.text = CardBoard.Config.Score1Star.ToString();
        labelScore2Star.text = CardBoard.Config.Score2Star.ToString();
        labelScore3Star.text = CardBoard.Config.Score3Star.ToString();

        // The toggles are pushed into the config on every fixed step, so their state overrides
        // whatever the config held. UpdateDetails copies the loaded values back into the toggles
        // so a load is not undone here.
        this.CardBoard.Config.Tasks.NoErrors = this.NoErrors.isOn ;
        this.CardBoard.Config.CanCalculateScore = this.AutoCalculateOnSave.isOn;
        

        this.CardBoard.Config.Tasks.ClearAllCards =this.PerfectHand.isOn;

        labelMinScore.text = string.Format("{0}", this.CardBoard.Config.Tasks.MinScore);
        labelCardsInARow.text = string.Format("{0}", this.CardBoard.Config.Tasks.CardsInARow);
        labelCardsInARowAscending.text = string.Format("{0}", this.CardBoard.Config.Tasks.CardsInARowAscending);
        labelCardsInARowDescending.text = string.Format("{0}", this.CardBoard.Config.Tasks.CardsInARowDescending);
        labelClubsInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.ClubsInaRow);
        labelHeartsInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.HeartsInaRow);
        labelSpadesInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.SpadesInaRow);
        labelDiamondsInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.DiamondsInaRow);
        labelRedCardsInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.RedCardsInaRow);
        labelBlackCardsInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.BlackCardsInaRow);
        labelNoClubsInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.NoClubsInaRow);
        labelNoHeartsInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.NoHeartsInaRow);
        labelNoSpadesInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.NoSpadesInaRow);

        
        labelNoDiamondsInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.NoDiamondsInaRow);
        labelNoFacedCardsInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.NoFacedCardsInaRow);
        labelFacedCardsInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.FacedCardsInaRow);
        labelAlterningColorsInaRow.text = string.Format("{0}", this.CardBoard.Config.Tasks.AlterningColorsInaRow);



        labelGridSize.text = string.Format("{0} x {1}", GridSize.x, GridSize.y);
        labelBackground.text = string.Format("{0}", CardBoard.Background);
        // Bonus coins are recounted by scanning the Mesa each step rather than read from the
        // config.
        labelBonusCoin.text = string.Format("{0}", CardBoard.Mesa.Count(c => c.Info.CardType == CardType.CoinCard));

        // The first child of BackgroundGameObject is treated as the shown background. If there is
        // no child, or its name differs from "bk" + Background, any child is destroyed and the
        // prefab is loaded from Resources. Turning the toggle off destroys the child.
        if (ShowBackground.isOn) {
            if (CardBoard.BackgroundGameObject.transform.childCount == 0 || CardBoard.BackgroundGameObject.transform.GetChild(0).name != "bk" + CardBoard.Background) {
                if (CardBoard.BackgroundGameObject.transform.childCount > 0)
                    Destroy(CardBoard.BackgroundGameObject.transform.GetChild(0).gameObject);
                // The prefab path depends on Background, which NextBackground and PriorBackground
                // keep in 1..10. Resources.Load returns null for a missing prefab, and Instantiate
                // then throws.
                var newbk = (GameObject) Instantiate(Resources.Load("Prefabs/Backgrounds/bk" + CardBoard.Background));
                newbk.transform.parent = CardBoard.BackgroundGameObject.transform;
            }
        } else {
            if (CardBoard.BackgroundGameObject.transform.childCount > 0)
                Destroy(CardBoard.BackgroundGameObject.transform.GetChild(0).gameObject);
        }

        // H slides the left bar 180 units left and the right bar 180 units right over one second,
        // or does the reverse when hiding is undone. The moves are relative, so two presses return
        // the bars to where they started.
        if (Input.GetKeyDown(KeyCode.H)) {
            if (BarsVisible) {
                BarsVisible = false;
                LeftBar.transform.DOMoveX(-180, 1).SetRelative().SetEase(Ease.InOutSine);
                RightBar.transform.DOMoveX(180, 1).SetRelative().SetEase(Ease.InOutSine);
            } else {
                LeftBar.transform.DOMoveX(180, 1).SetRelative().SetEase(Ease.InOutSine);
                RightBar.transform.DOMoveX(-180, 1).SetRelative().SetEase(Ease.InOutSine);
                BarsVisible = true;
            }
        }

    }


    /// <summary>
    /// Either Shift key counts. This switches mouse dragging from moving cards to drawing a
    /// selection rectangle.
    /// </summary>
    public static bool IsShiftDown
    {
        get
        {
            return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        }
    }


    /// <summary>
    /// The level label is refreshed before the dialog check so it stays current while a dialog is
    /// open. Everything below is skipped then, so keys typed into a dialog do not edit the board.
    /// </summary>
    void Update() {
        labelLevel.text =  CardBoard.Level > 0 ?  "Level " + CardBoard.Level : "Unsaved";

        if (Dialogs.IsThereAnyVisible)
            return;

        if (Input.GetKeyDown(KeyCode.Escape)) {
            SelectionArea.instance.CardsInSelection.Clear();
        }
        // Space turns the focused card over and redraws its sprite to match the new Flipped value.
        if (Input.GetKeyDown(KeyCode.Space)) {
            if (CardBoard.FocusedCard != null) {
                CardBoard.FocusedCard.Info.Flipped = !CardBoard.FocusedCard.Info.Flipped;
                CardBoard.FocusedCard.AdjustCardSprite(false);
            }
        }


        // There is no lower level to step back to from level 1, so the Prior button is hidden
        // there.
        btPrior.gameObject.SetActive(CardBoard.Level > 1);
        TotalCardsDeck.text = CardBoard.Deck.Count.ToString();
        TotalCardsMesa.text = CardBoard.Mesa.Count.ToString();
        SelectionLabel.text = SelectionArea.instance.CardsInSelection.Count.ToString();

        // When cards are selected, each shortcut acts on the whole selection. Otherwise a smaller
        // set of shortcuts acts on the focused card, passed in explicitly.
        if (SelectionArea.instance.CardsInSelection.Count > 0) {
            if (CheckKey(KeyCode.RightArrow)) {
                SelectionArea.instance.MoveRight();
            }
            if (CheckKey(KeyCode.LeftArrow)) {
                SelectionArea.instance.MoveLeft();
            }
            if (CheckKey(KeyCode.UpArrow)) {
                SelectionArea.instance.MoveUp();
            }
            if (CheckKey(KeyCode.DownArrow)) {
                SelectionArea.instance.MoveDown();
            }
            if (CheckKey(KeyCode.X)) {
                SelectionArea.instance.FlipX();
            }
            if (CheckKey(KeyCode.Y)) {
                SelectionArea.instance.FlipY();
            }
            if (CheckKey(KeyCode.D)) {
                SelectionArea.instance.Duplicate();
            }
            if (CheckKey(KeyCode.C)) {
                SelectionArea.instance.ChangeFixedCard();
            }
            if (CheckKey(KeyCode.Delete)) {
                SelectionArea.instance.ModeBackToDeck();
            }
            if (CheckKey(KeyCode.W)) {
                SelectionArea.instance.ChangeZDown();
            }
            if (CheckKey(KeyCode.Q)) {
                SelectionArea.instance.ChangeZUp();
            }
            if (CheckKey(KeyCode.A)) {
                SelectionArea.instance.RotateLeft();
            }
            if (CheckKey(KeyCode.S)) {
                SelectionArea.instance.RotateRight();
            }
            if (CheckKey(KeyCode.I)) {
                SelectionArea.instance.ChangeWater();
            }
            if (CheckKey(KeyCode.R)) {
                SelectionArea.instance.ChangeRock();
            }
            if (CheckKey(KeyCode.F)) {
                SelectionArea.instance.ChangeFire();
            }
            if (CheckKey(KeyCode.Z)) {
                SelectionArea.instance.InvertZ();
            }
            if (CheckKey(KeyCode.P)) {
                SelectionArea.instance.RandomPos();
            }
            if (CheckKey(KeyCode.O)) {
                SelectionArea.instance.RandomRotation();
            }
            if (CheckKey(KeyCode.L)) {
                SelectionArea.instance.ChangeLocked();
            }
            if (CheckKey(KeyCode.B)) {
                SelectionArea.instance.ChangeRoot();
            }

        } else {
            if (CardBoard.FocusedCard != null) {
                
                if (CheckKey(KeyCode.W)) {
                    SelectionArea.instance.ChangeZDown(CardBoard.FocusedCard);
                }
                if (CheckKey(KeyCode.Q)) {
                    SelectionArea.instance.ChangeZUp(CardBoard.FocusedCard);
                }
                if (CheckKey(KeyCode.A)) {
                    SelectionArea.instance.RotateLeft(CardBoard.FocusedCard);
                }
                if (CheckKey(KeyCode.S)) {
                    SelectionArea.instance.RotateRight(CardBoard.FocusedCard);
                }
                if (CheckKey(KeyCode.L)) {
                    SelectionArea.instance.ChangeLocked();
                }
                if (CheckKey(KeyCode.I)) {
                    SelectionArea.instance.ChangeWater(CardBoard.FocusedCard);
                }
                if (CheckKey(KeyCode.R)) {
                    SelectionArea.instance.ChangeRock(CardBoard.FocusedCard);
                }
                if (CheckKey(KeyCode.F)) {
                    SelectionArea.instance.ChangeFire(CardBoard.FocusedCard);
                }
                if (CheckKey(KeyCode.B)) {
                    SelectionArea.instance.ChangeRoot(CardBoard.FocusedCard);
                }
            }
        }

        // Group drag: when several cards are selected and one is being dragged with the left
        // button, the whole selection is moved to the mouse's world position each frame.
        if (Input.GetMouseButton(0) && !IsShiftDown) {
            if (CardBoard.instance.DraggingCard && SelectionArea .instance.CardsInSelection.Count > 1) {
                var worldPointMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                SelectionArea.instance.MoveTo(worldPointMouse);
            }
        }

        // Shift+drag rubber band. On the first frame the anchor is set at the mouse and the
        // selection is cleared. On later frames the width and height are the absolute distances
        // from the anchor, so dragging in any direction gives a positive size.
        if (Input.GetMouseButton(0) && IsShiftDown) {
            var worldPointMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            if (Mathf.Approximately(SelectionRect.x, -1) ) {
                SelectionRect = new Rect(worldPointMouse.x, worldPointMouse.y, -1, -1);
                SelectionArea.instance.CardsInSelection.Clear();
            } else {
                SelectionRect = new Rect(SelectionRect.x, SelectionRect.y, Mathf.Max(worldPointMouse.x, SelectionRect.x) - Mathf.Min(worldPointMouse.x, SelectionRect.x), Mathf.Max(worldPointMouse.y, SelectionRect.y) - Mathf.Min(worldPointMouse.y, SelectionRect.y));
        }
            // The anchor is shifted to the rectangle's top-left corner. Example: anchor (10,50)
            // with the mouse at (4,30) gives width 6 and height 20. Because the mouse is left of
            // the anchor, x becomes 4. Because the mouse is below the anchor, y stays 50, so the
            // box is drawn from (4,50) right and down.
            var toDraw = SelectionRect;


            if (worldPointMouse.x < SelectionRect.x) {
                toDraw.x -= toDraw.width;
            }

            if (worldPointMouse.y > SelectionRect.y) {
                toDraw.y += toDraw.height;
            }


            Selection.transform.position = new Vector3(toDraw.x, toDraw.y, 0);
            Selection.sizeDelta = new Vector2(toDraw.width, toDraw.height);

            // Correct the bounds
            Selection.GetComponent<BoxCollider2D>().offset = new Vector2(toDraw.width / 2, -toDraw.height / 2);
            // The collider offset (w/2, -h/2) centres the hit box on a rectangle that grows right
            // and down from its top-left position, matching the drawn box.
            Selection.GetComponent<BoxCollider2D>().size = new Vector2(toDraw.width, toDraw.height);

            Selection.gameObject.SetActive(true);
        } else {
            // Releasing the button or Shift restores the -1 marker, so the next drag starts a
            // fresh rectangle.
            SelectionRect = new Rect(-1, -1, -1, -1);
            Selection.gameObject.SetActive(false);
        }


        // Releasing digit keys 1–9 sets the card's local z to minus that digit. The card being
        // dragged takes priority over the focused card.
        if (CardBoard.DraggingCard) {
            if (Input.GetKeyUp(KeyCode.Alpha1)) {
                CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -1);
            }
            if (Input.GetKeyUp(KeyCode.Alpha2)) {
                CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -2);
            }
            if (Input.GetKeyUp(KeyCode.Alpha3)) {
                CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -3);
            }
            if (Input.GetKeyUp(KeyCode.Alpha4)) {
                CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -4);
            }
            if (Input.GetKeyUp(KeyCode.Alpha5)) {
                CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -5);
            }
            if (Input.GetKeyUp(KeyCode.Alpha6)) {
                CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -6);
            }
            if (Input.GetKeyUp(KeyCode.Alpha7)) {
                CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -7);
            }
            if (Input.GetKeyUp(KeyCode.Alpha8)) {
                CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -8);
            }
            if (Input.GetKeyUp(KeyCode.Alpha9)) {
                CardBoard.DraggingCard.transform.localPosition = new Vector3(CardBoard.DraggingCard.transform.localPosition.x, CardBoard.DraggingCard.transform.localPosition.y, -9);
            }
        } else if (CardBoard.FocusedCard) {
            if (Input.GetKeyUp(KeyCode.Alpha1)) {
                CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -1);
            }
            if (Input.GetKeyUp(KeyCode.Alpha2)) {
                CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -2);
            }
            if (Input.GetKeyUp(KeyCode.Alpha3)) {
                CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -3);
            }
            if (Input.GetKeyUp(KeyCode.Alpha4)) {
                CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -4);
            }
            if (Input.GetKeyUp(KeyCode.Alpha5)) {
                CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -5);
            }
            if (Input.GetKeyUp(KeyCode.Alpha6)) {
                CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -6);
            }
            if (Input.GetKeyUp(KeyCode.Alpha7)) {
                CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -7);
            }
            if (Input.GetKeyUp(KeyCode.Alpha8)) {
                CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -8);
            }
            if (Input.GetKeyUp(KeyCode.Alpha9)) {
                CardBoard.FocusedCard.transform.localPosition = new Vector3(CardBoard.FocusedCard.transform.localPosition.x, CardBoard.FocusedCard.transform.localPosition.y, -9);
            }
        }
    }

    /// <summary>
    /// Creates a character card whose CharInCard is the clicked Image's sprite name. The card goes
    /// onto the Mesa under MesaGameObject and becomes the only selected card. It is placed 250
    /// units left of the deck so it does not land on top of it.
    /// </summary>
    public void AddCardChar(Image Image) {
        var prefab_card = Resources.Load("prefabs/CardBoard/Card");

        var card = ((GameObject)Instantiate(prefab_card)).GetComponent<Card>();

        
        // The card is added to the Mesa list right away, so FixedUpdate's counters include it on
        // the next step.
        CardBoard.Mesa.Add(card);
        card.transform.parent = CardBoard.MesaGameObject.transform;

        card.CardPosition = CardPosition.Table;

        card.Info.Flipped = true;
        card.Info.CardType = CardType.CharacterCard;
        card.Info.CharInCard = Image.sprite.name;
        card.AdjustCardSprite(false);

        SelectionArea.instance.CardsInSelection.Clear();
        SelectionArea.instance.CardsInSelection.Add(card);

        card.transform.position = CardBoard.DeckGameObject.transform.position.TranslateX(-250);
        // Toggles the CardChars panel, which closes it when it is open.
        ShowHideCardChar();
    }

    public void ShowHideCardChar() {
        CardChars.gameObject.SetActive(!CardChars.gameObject.activeSelf);
    }

    /// <summary>
    /// The button's integer is cast straight to CardType. The new card is set up, selected and
    /// placed the same way as in AddCardChar.
    /// </summary>
    [EnumAction(typeof(CardType))]
    public void AddCard(int cardType) {
        var prefab_card = Resources.Load("prefabs/CardBoard/Card");

        var card = ((GameObject)Instantiate(prefab_card)).GetComponent<Card>();

        
        CardBoard.Mesa.Add(card);
        card.transform.parent = CardBoard.MesaGameObject.transform;

        card.CardPosition = CardPosition.Table;

        card.Info.Flipped = true;
        card.Info.CardType = (CardType) cardType;
        card.AdjustCardSprite(false);

        SelectionArea.instance.CardsInSelection.Clear();
        SelectionArea.instance.CardsInSelection.Add(card);

        card.transform.position = CardBoard.DeckGameObject.transform.position.TranslateX(-250);

        // CardChars is closed only when it is open, unlike AddCardChar, which always toggles it.
        if( CardChars.gameObject.activeSelf )
            ShowHideCardChar();

    }


    /// <summary>
    /// Level -1 marks the board as unsaved. Update then shows "Unsaved", LoadLevel skips its
    /// auto-save, and SaveOk redirects to Save As.
    /// </summary>
    public void New() {
        CardBoard.RemoveAllCards();

        CardBoard.Level = -1;
        CardBoard.SubLevel = "";

        // Adds one Deck card for each value 1 to 13 and each Naipe from Naipe.Club to Naipe.Spade
        // inclusive. The deck is shuffled only once it is complete, then laid out.
        for (int valor = 1; valor <= 13; valor++) {


            for (Naipe naipeToAdd = Naipe.Club; naipeToAdd <= Naipe.Spade; naipeToAdd++) {
                CardBoard.AddCard(CardPosition.Deck, CardType.Card, valor, naipeToAdd, false);
            }
        }
        CardBoard.Deck.Shuffle();
        CardBoard.AlignCardsDeck(false);

        btNext.gameObject.SetActive(false);
        btSave.gameObject.SetActive(true);
        btSaveAs.gameObject.SetActive(false);

        // The config is replaced last. On the next fixed step FixedUpdate copies the current
        // toggle states into this fresh config.
        CardBoard.Config = new CardBoardConfig();

        

    }

    public void SaveAs() {
        Dialogs.ShowDialog(formSave, 0 );

        
    }


    /// <summary>
    /// Closes the last entry in Dialogs.Modals, so at least one modal must be open when this runs.
    /// </summary>
    public void Close() {
        Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);
    }


    public void Load() {
        btNext.gameObject.SetActive(true);
        btSave.gameObject.SetActive(true);
        btSaveAs.gameObject.SetActive(true);
        Dialogs.ShowDialog(formLoad);
    }

    /// <summary>
    /// A button-friendly wrapper that drops SaveOk's result.
    /// </summary>
    public void SaveNow() {
        SaveOk();
    }

    /// <summary>
    /// Star scores are recomputed before the level-number check, so they change even when the save
    /// is diverted. A level numbered 0 or below opens Save As, writes nothing and returns false,
    /// which stops PlayLevel from launching.
    /// </summary>
    public bool SaveOk() {
        CalculateStarsScore();
        if (CardBoard.Level <= 0) {
            SaveAs();
            return false;
        }
        btNext.gameObject.SetActive(true);
        btSave.gameObject.SetActive(true);
        btSaveAs.gameObject.SetActive(true);
        CardBoard.Save();
        instance.ShowMessage("Level <color=#FFFFFF>" + CardBoard.Level +CardBoard.SubLevel+ "</color> Saved!");
        return true;
    }


    /// <summary>
    /// LoadLevel saves the current level first. Next is hidden when the following level fails to
    /// load.
    /// </summary>
    public void NextLevel() {
        if (!LoadLevel(CardBoard.Level + 1)) {
            btNext.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// The Prior button is hidden at level 1, and LoadLevel clamps any request below 1 to level 1.
    /// </summary>
    public void PriorLevel() {
        if (!LoadLevel(CardBoard.Level - 1)) {
            btNext.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The selection is cleared only when no card has focus and LeftShift is up. Callers holding
    /// LeftShift keep the current selection.
    /// </summary>
    public void UnSelect() {
        if (SelectionArea.instance.CardsInSelection.Count >= 0 && CardBoard.FocusedCard == null && !Input.GetKey(KeyCode.LeftShift)) {
            SelectionArea.instance.CardsInSelection.Clear();
        }
    }


    /// <summary>
    /// Launching requires a successful save, so an unnumbered level first goes through Save As. The
    /// current number is written as both the active level and the active file name. The game scene
    /// and this editor's Start then both resume this level.
    /// </summary>
    public void PlayLevel() {
        if (!SaveOk())
            return;
        if (cbResetSaveGame.isOn) {
            Main.main.Player.SaveData.SpecialCardsAlreadyFound.Clear();
        }

        Main.main.Player.SaveData.ActiveLevel = CardBoard.Level;
        Main.main.Player.SaveData.ActiveLevelFileName = CardBoard.Level;
        LoadingScreen.LoadLevel("level");
    }


    /// <summary>
    /// The label is shown at full size, then after 0.4 s shrinks to zero over 0.5 s with an InBack
    /// ease. DOKill(true) completes any tween still running on the label's transform before the new
    /// one is queued.
    /// </summary>
    public void ShowMessage(string _text) {
        
        labelMessage.gameObject.SetActive(true);
        labelMessage.text = _text;
        labelMessage.transform.localScale = Vector3.one;
        labelMessage.gameObject.transform.DOKill(true);
        labelMessage.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(0.4f);
    }


    /// <summary>
    /// Background cycles through 1..10 and wraps: from 10 the next value is 11, which resets to 1.
    /// </summary>
    public void NextBackground() {
        CardBoard.Background++;
        if (CardBoard.Background > 10)
            CardBoard.Background = 1;
    }

    /// <summary>
    /// Stepping below 1 wraps to 10, mirroring NextBackground.
    /// </summary>
    public void PriorBackground() {
        CardBoard.Background--;
        if (CardBoard.Background < 1)
            CardBoard.Background = 10;
    }


    /// <summary>
    /// The step is 5 with LeftControl held, otherwise 1. It is applied to both axes and stored in
    /// PlayerPrefs so the next Awake restores it.
    /// </summary>
    public void GridPlus() {
        var more = Input.GetKey(KeyCode.LeftControl) ? 5 : 1;
        GridSize = new Vector2(instance.GridSize.x + more, instance.GridSize.y + more);
        PlayerPrefs.SetInt("gridsize", (int)GridSize.x);
    }

    public void GridMinus() {
        var more = Input.GetKey(KeyCode.LeftControl) ? 5 : 1;
        GridSize = new Vector2(instance.GridSize.x - more, instance.GridSize.y - more);
        PlayerPrefs.SetInt("gridsize", (int)GridSize.x);
    }

    public void ShowLogs() {
        Dialogs.ShowDialog(formLogs, 0);
    }

    /// <summary>
    /// Unity runs OnEnable before Start, so UpdateDetails is registered before Start loads the
    /// first level. The matching removal in OnDisable keeps a disabled editor from receiving load
    /// callbacks.
    /// </summary>
    public void OnEnable() {
        CardBoard.OnLevelLoaded += UpdateDetails;
    }

    public void OnDisable() {
        CardBoard.OnLevelLoaded -= UpdateDetails;
    }




    /// <summary>
    /// Copies the loaded config into the toggles. FixedUpdate pushes the toggles back into the
    /// config every step, so without this the previous level's toggle states would overwrite the
    /// flags just loaded.
    /// </summary>
    void UpdateDetails() {
       
        NoErrors.isOn = CardBoard.Config.Tasks.NoErrors;
        AutoCalculateOnSave.isOn = CardBoard.Config.CanCalculateScore;


        PerfectHand.isOn = CardBoard.Config.Tasks.ClearAllCards;

        labelDetailsTitle.text = string.Format("Level <color=white>{0}</color> - Objectives and Score/Stars Details", CardBoard.instance.Level);


    }

    public void ShowDetails() {

        Dialogs.ShowDialog(PanelDetails);

    }

    public void HideDetails() {
        Dialogs.CloseDialog(PanelDetails);

    }

    /// <summary>
    /// Runs only while auto-calculation is on. One star needs TotalCards × 100, two stars 1.2× that
    /// and three stars 1.35×, with fractions truncated by the int cast. For example, 30 cards give
    /// 3000, 3600 and 4050.
    /// </summary>
    public void CalculateStarsScore() {
        if (CardBoard.Config.CanCalculateScore) {
            CardBoard.Config.Score1Star = CardBoard.Config.TotalCards * 100;
            CardBoard.Config.Score2Star = (int)(CardBoard.Config.Score1Star * 1.2);
            CardBoard.Config.Score3Star = (int)(CardBoard.Config.Score1Star * 1.35);
        }
    }

    /// <summary>
    /// A manual score edit turns auto-calculation off in both the config and the toggle.
    /// FixedUpdate copies the toggle into CanCalculateScore, so clearing only the config flag would
    /// be undone. The next save would then overwrite the hand-tuned scores.
    /// </summary>
    public void Plus1Star() {
        CardBoard.Config.Score1Star += SomaQuanto();
        CardBoard.Config.CanCalculateScore = false;
        AutoCalculateOnSave.isOn = false;
    }

    public void Minus1Star() {
        CardBoard.Config.Score1Star -= SomaQuanto();
        CardBoard.Config.CanCalculateScore = false;
        AutoCalculateOnSave.isOn = false;
    }

    public void Plus2Star() {
        CardBoard.Config.Score2Star += SomaQuanto();
        CardBoard.Config.CanCalculateScore = false;
        AutoCalculateOnSave.isOn = false;
    }

    public void Minus2Star() {
        CardBoard.Config.Score2Star -= SomaQuanto();
        CardBoard.Config.CanCalculateScore = false;
        AutoCalculateOnSave.isOn = false;
    }

    public void Plus3Star() {
        CardBoard.Config.Score3Star += SomaQuanto();
        CardBoard.Config.CanCalculateScore = false;
        AutoCalculateOnSave.isOn = false;
    }

    public void Minus3Star() {
        CardBoard.Config.Score3Star -= SomaQuanto();
        CardBoard.Config.CanCalculateScore = false;
        AutoCalculateOnSave.isOn = false;
    }

    /// <summary>
    /// The minimum score is not derived by CalculateStarsScore, so changing it leaves
    /// auto-calculation on.
    /// </summary>
    public void PlusMinScore() {
        CardBoard.Config.Tasks.MinScore += SomaQuanto();

    }
    public void MinusMinScore() {
        CardBoard.Config.Tasks.MinScore -= SomaQuanto();
    }

    /// <summary>
    /// The counter to raise is chosen by the clicked button's GameObject name. Names with no
    /// matching case, such as "11p" or "18p", do nothing. Each name's number must map to the same
    /// counter as its "m" counterpart in MinusMinCardSequence.
    /// </summary>
    public void PlusMinCardSequence(GameObject item) {
        switch (item.gameObject.name) {
            case "2p":
                CardBoard.Config.Tasks.CardsInARow += 1;
                break;
            case "3p":
                CardBoard.Config.Tasks.CardsInARowAscending += 1;
                break;
            case "4p":
                CardBoard.Config.Tasks.CardsInARowDescending += 1;
                break;
            case "5p":
                CardBoard.Config.Tasks.ClubsInaRow += 1;
                break;
            case "6p":
                CardBoard.Config.Tasks.HeartsInaRow += 1;
                break;
            case "7p":
                CardBoard.Config.Tasks.SpadesInaRow += 1;
                break;
            case "8p":
                CardBoard.Config.Tasks.DiamondsInaRow += 1;
                break;
            case "9p":
                CardBoard.Config.Tasks.RedCardsInaRow += 1;
                break;
            case "10p":
                CardBoard.Config.Tasks.BlackCardsInaRow += 1;
                break;
            case "12p":
                CardBoard.Config.Tasks.NoDiamondsInaRow += 1;
                break;
            case "13p":
                CardBoard.Config.Tasks.NoSpadesInaRow += 1;
                break;
            case "14p":
                CardBoard.Config.Tasks.NoHeartsInaRow += 1;
                break;
            case "15p":
                CardBoard.Config.Tasks.NoClubsInaRow += 1;
                break;
            case "16p":
                CardBoard.Config.Tasks.NoFacedCardsInaRow += 1;
                break;
            case "17p":
                CardBoard.Config.Tasks.FacedCardsInaRow += 1;
                break;
            case "19p":
                CardBoard.Config.Tasks.AlterningColorsInaRow += 1;
                break;


        }

    }

    /// <summary>
    /// Decrement counterpart of PlusMinCardSequence, keyed by names ending in "m" with the same
    /// number-to-counter mapping.
    /// </summary>
    public void MinusMinCardSequence(GameObject item) {
        switch (item.gameObject.name) {
            case "2m":
                CardBoard.Config.Tasks.CardsInARow -= 1;
                break;
            case "3m":
                CardBoard.Config.Tasks.CardsInARowAscending -= 1;
                break;
            case "4m":
                CardBoard.Config.Tasks.CardsInARowDescending -= 1;
                break;
            case "5m":
                CardBoard.Config.Tasks.ClubsInaRow -= 1;
                break;
            case "6m":
                CardBoard.Config.Tasks.HeartsInaRow -= 1;
                break;
            case "7m":
                CardBoard.Config.Tasks.SpadesInaRow -= 1;
                break;
            case "8m":
                CardBoard.Config.Tasks.DiamondsInaRow -= 1;
                break;
            case "9m":
                CardBoard.Config.Tasks.RedCardsInaRow -= 1;
                break;
            case "10m":
                CardBoard.Config.Tasks.BlackCardsInaRow -= 1;
                break;
            case "12m":
                CardBoard.Config.Tasks.NoDiamondsInaRow -= 1;
                break;
            case "13m":
                CardBoard.Config.Tasks.NoSpadesInaRow -= 1;
                break;
            case "14m":
                CardBoard.Config.Tasks.NoHeartsInaRow -= 1;
                break;
            case "15m":
                CardBoard.Config.Tasks.NoClubsInaRow -= 1;
                break;
            case "16m":
                CardBoard.Config.Tasks.NoFacedCardsInaRow -= 1;
                break;
            case "17m":
                CardBoard.Config.Tasks.FacedCardsInaRow -= 1;
                break;
            case "19m":
                CardBoard.Config.Tasks.AlterningColorsInaRow -= 1;
                break;


        }
    }

    /// <summary>
    /// Step size for score buttons: 1000 with LeftControl, 10 with LeftShift, otherwise 100.
    /// Control is checked first, so Ctrl+Shift gives 1000.
    /// </summary>
    public int SomaQuanto() {
        if (Input.GetKey(KeyCode.LeftControl))
            return 1000;
        if (Input.GetKey(KeyCode.LeftShift)) {
            return 10;
        }
        return 100;
    }



    /// <summary>
    /// Toggles the MoreSpecials panel with a 0.3 s scale tween. Closing waits for the shrink to
    /// finish before deactivating, so the animation is visible. Opening sets the scale to zero
    /// first so the panel grows from nothing. Start hides the panel initially.
    /// </summary>
    public void ShowMoreSpecials() {
        if (MoreSpecials.gameObject.activeSelf) {
            MoreSpecials.transform.DOScale(new Vector3(0, 0, 1), 0.3f).OnComplete(() => {
                MoreSpecials.gameObject.SetActive(false);
            });

            return;
        }
        MoreSpecials.gameObject.SetActive(true);
        MoreSpecials.transform.localScale = new Vector3(0, 0, 1);
        MoreSpecials.transform.DOScale(Vector3.one, 0.3f);
    }

    /// <summary>
    /// Set in Awake. Within this class, ShowMessage is called through it and the grid buttons read
    /// GridSize from it.
    /// </summary>
    public static LevelEditor instance;
}
