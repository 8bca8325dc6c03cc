/*
 * Runs one level. On Start it hands itself to CardBoard, loads the player's active level, creates
 * the tasks and deals the cards. Each frame, Update refreshes the deck count and then moves to the
 * next round once the table is empty. Otherwise it shows the end-turn button when both decks are
 * empty and no visible card can be played. EndTurn stops play only once and starts EndLevel.
 * EndLevel checks the tasks, advances the player when all of them are complete, saves, and loads
 * the next scene.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Level : MonoBehaviour
{
    public static Level instance;

    [Header("Editor")]
    public CanvasGroup btEndTurn;
    public TextMeshPro TotalCardsDeck;
    public TextMeshProUGUI labelRoundStart;
    public GameObject CoinGameObject;
    public GameObject ScoreGameObject;
    public formHelp dialogHelp;
    public formNewBooster dialogNewBooster;
    public BuyBooster BuyBooster;
    public formMistake dialogMistake;

    [Header("Runtime")]
    public bool Playing;
    public bool MistakeMade;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        CardBoard.instance.GameLevel = this;
        Playing = true;
        CardBoard.instance.Load(Main.main.Player.SaveData.ActiveLevel);
        BoardTasks.instance.CreateTasks();
        CardBoard.instance.FlyCardsFromDeck();
        CardBoard.instance.ShowLevelStartMessage();
        CardBoard.instance.Playing = true;
    }

    void Update()
    {
        var cardBoard = CardBoard.instance;
        TotalCardsDeck.text = cardBoard.Deck.Count.ToString();
        // MistakeMade latches: once the board counts a mistake, it stays true even if the count
        // later returns to zero.
        MistakeMade |= cardBoard.Stats.Mistakes != 0;
        // Nothing is judged until PlayingForMoreThanOneSecond holds and no added cards are still
        // animating, so a table being dealt is not taken as empty or stuck.
        if (!Playing || !cardBoard.PlayingForMoreThanOneSecond() || cardBoard.Stats.PlusCardsAnimating > 0)
            return;

        if (cardBoard.Mesa.Count == 0)
        {
            NextRound();
            return;
        }

        // The button is shown only once. While either deck still holds cards, the player can still
        // draw, so the turn is not over.
        if (btEndTurn.gameObject.activeSelf || cardBoard.Deck.Count > 0 || cardBoard.DeckPowerUps.Count > 0)
            return;

        // A move is left if some visible, uncovered card that can combine is either not a plain
        // Card or matches the turned deck card. With no turned card, only cards that are not plain
        // count.
        var cartaVirada = cardBoard.CartaDeckVirado();
        if (!cardBoard.Mesa.Any(c => c.gameObject.activeSelf && !c.HasCardOnTop && c.PodeCombinar() &&
                                     (c.Info.CardType != CardType.Card || (cartaVirada && cartaVirada.CombinaCom(c)))))
        {
            btEndTurn.gameObject.SetActive(true);
            // Alpha starts at 0, so the button fades from invisible to full over half a second.
            btEndTurn.alpha = 0;
            btEndTurn.DOFade(1, 0.5f);
        }
    }

    void NextRound()
    {
        var cardBoard = CardBoard.instance;
        // Sub-levels run "" then "b" then "c". After "c", next is "", so no load is tried and the
        // level ends. The level also ends if Load returns false.
        var next = cardBoard.SubLevel == "" ? "b" : cardBoard.SubLevel == "b" ? "c" : "";
        if (next != "" && cardBoard.Load(cardBoard.Level, next, false))
        {
            cardBoard.FlyCardsFromDeck();
            cardBoard.ShowLevelStartMessage();
            return;
        }

        cardBoard.Stats.LevelCompleted = true;
        EndTurn();
    }

    public void EndTurn()
    {
        // A second call does nothing, so EndLevel starts only once.
        if (!Playing)
            return;
        Playing = false;
        CardBoard.instance.Playing = false;
        btEndTurn.gameObject.SetActive(false);
        StartCoroutine(EndLevel());
    }

    IEnumerator EndLevel()
    {
        var cardBoard = CardBoard.instance;
        // This is read before NextLevel runs below, so Played is set on the level just finished.
        var progress = Main.main.Player.ActiveLevelProgress();
        // The level counts as mistake-free only if no mistake was ever latched and none are
        // counted now.
        cardBoard.Stats.NoMistakes = !MistakeMade && cardBoard.Stats.Mistakes == 0;
        BoardTasks.instance.CheckTasks();
        if (BoardTasks.instance.AllCompleted())
        {
            // Waits frame by frame until NeedWait turns false before moving the player on.
            while (BoardTasks.instance.NeedWait())
                yield return null;
            Main.main.Player.NextLevel();
            cardBoard.SavePowerUps();
        }

        progress.Played = true;
        Main.main.Save();
        // Returns to the editor scene when CardBoard.TestingFromEditor is set, and to cemetery
        // otherwise.
        LoadingScreen.LoadLevel(CardBoard.TestingFromEditor ? "editor" : "cemetery");
    }

    /// <summary>
    /// Passes fromPos to the board's undo of the turned deck card and returns its result.
    /// </summary>
    public bool Undo(Vector3 fromPos)
    {
        return CardBoard.instance.UndoCardFromDeckVirado(fromPos);
    }
}
