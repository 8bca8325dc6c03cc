/*
 * Keeps a level's task list and shows it as a panel that folds open and shut. CreateTasks calls
 * BoardTask.NewTask for each task type whose setting in CardBoard.instance.Config.Tasks is above
 * zero or true. FixedUpdate writes the first task that is still open, or only just completed, into
 * the top label. OpenClose tweens the board between MinSize and MaxSize, and isOpen also sets the
 * canvas sorting order. CheckTasks, AllCompleted and NeedWait walk boardTasksList, which this
 * class reads but never fills.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoardTasks : MonoBehaviour
{
    [Header("Editor")]
    public RectTransform Board;
    public RectTransform Panel;
    public TMPro.TextMeshProUGUI labelTop;
    public Canvas Canvas;

    [Header("Config")]
    public int MinSize;
    public int MaxSize;

    [Header("Runtime")]
    public List<BoardTask> boardTasksList = new List<BoardTask>();
    public bool isOpen;

    /// <summary>
    /// Set in Awake, so the BoardTasks that awoke most recently is the one other code reaches.
    /// </summary>
    public static BoardTasks instance;

    private void Awake()
    {
        instance = this;
        isOpen = false;
        // The board starts folded. Its width stays 244 in both states; only the height moves
        // between MinSize and MaxSize.
        Board.sizeDelta = new Vector2(244, MinSize);
    }

    void FixedUpdate()
    {
        // While the board is open its canvas sorts at 100, which draws it above canvases of lower
        // order. When shut it sorts at 0.
        Canvas.sortingOrder = isOpen ? 100 : 0;

        foreach (BoardTask boardTask in boardTasksList)
        {
            // A completed task stays on the label, struck through, until its CompletedTickCount
            // reaches 2; then the next task takes its place. If every task is past that point, or
            // the list is empty, the label keeps its last text.
            if (!boardTask.Completed || boardTask.CompletedTickCount < 2)
            {
                labelTop.text = boardTask.Completed ? "<s>" + boardTask.Text + "</s>" : boardTask.Text;
                break;
            }
        }
    }

    /// <summary>
    /// Tasks are created in the order of these checks. NoErrors and ClearAllCards are flags, and
    /// every other setting makes a task only when it is above zero.
    /// </summary>
    public void CreateTasks()
    {
        if (CardBoard.instance.Config.Tasks.CardsInARow > 0)
            BoardTask.NewTask(TaskType.CardsInaRow);

        if (CardBoard.instance.Config.Tasks.CardsInARowAscending > 0)
            BoardTask.NewTask(TaskType.CardsInaRowAscending);

        if (CardBoard.instance.Config.Tasks.CardsInARowDescending > 0)
            BoardTask.NewTask(TaskType.CardsInaRowDescending);

        if (CardBoard.instance.Config.Tasks.ClubsInaRow > 0)
            BoardTask.NewTask(TaskType.ClubsInaRow);

        if (CardBoard.instance.Config.Tasks.HeartsInaRow > 0)
            BoardTask.NewTask(TaskType.HeartsInaRow);

        if (CardBoard.instance.Config.Tasks.SpadesInaRow > 0)
            BoardTask.NewTask(TaskType.SpadesInaRow);

        if (CardBoard.instance.Config.Tasks.DiamondsInaRow > 0)
            BoardTask.NewTask(TaskType.DiamondsInaRow);

        if (CardBoard.instance.Config.Tasks.BlackCardsInaRow > 0)
            BoardTask.NewTask(TaskType.BlackCardsInaRow);

        if (CardBoard.instance.Config.Tasks.RedCardsInaRow > 0)
            BoardTask.NewTask(TaskType.RedCardsInaRow);

        // The No...InaRow settings map to the shorter TaskType names NoClubs, NoHearts, NoSpades
        // and NoDiamonds.
        if (CardBoard.instance.Config.Tasks.NoClubsInaRow > 0)
            BoardTask.NewTask(TaskType.NoClubs);

        if (CardBoard.instance.Config.Tasks.NoHeartsInaRow > 0)
            BoardTask.NewTask(TaskType.NoHearts);

        if (CardBoard.instance.Config.Tasks.NoSpadesInaRow > 0)
            BoardTask.NewTask(TaskType.NoSpades);

        if (CardBoard.instance.Config.Tasks.NoDiamondsInaRow > 0)
            BoardTask.NewTask(TaskType.NoDiamonds);

        if (CardBoard.instance.Config.Tasks.NoFacedCardsInaRow > 0)
            BoardTask.NewTask(TaskType.NoFacedCards);

        if (CardBoard.instance.Config.Tasks.FacedCardsInaRow > 0)
            BoardTask.NewTask(TaskType.FacedCards);

        // MinScore maps to TaskType.MinPoints.
        if (CardBoard.instance.Config.Tasks.MinScore > 0)
            BoardTask.NewTask(TaskType.MinPoints);

        if (CardBoard.instance.Config.Tasks.AlterningColorsInaRow > 0)
            BoardTask.NewTask(TaskType.AlternatingColors);

        if (CardBoard.instance.Config.Tasks.NoErrors)
            BoardTask.NewTask(TaskType.NoMistakes);

        if (CardBoard.instance.Config.Tasks.ClearAllCards)
            BoardTask.NewTask(TaskType.ClearAllCards);
    }

    public void OpenClose()
    {
        // Any help dialog that is showing is closed before the board changes state.
        if (Level.instance.dialogHelp.gameObject.activeSelf)
        {
            Level.instance.dialogHelp.Close();
        }

        if (isOpen)
        {
            // The board folds over 0.5 s with InBack easing. isOpen changes at once rather than
            // when the tween ends, so FixedUpdate drops the sorting order straight away.
            Board.DOSizeDelta(new Vector2(244, MinSize), 0.5f, false).SetEase(Ease.InBack);
            isOpen = false;
            // GetComponents looks only at the Panel object itself, not its children, and finds
            // world-space TextMeshPro, not TextMeshProUGUI. Text fades out in 0.1 s on close and
            // in over 0.5 s on open.
            foreach (TMPro.TextMeshPro r in Panel.GetComponents<TMPro.TextMeshPro>())
            {
                r.DOFade(0, 0.1f);
            }
        }
        else
        {
            Board.DOSizeDelta(new Vector2(244, MaxSize), 0.5f, false).SetEase(Ease.OutBounce);
            isOpen = true;
            foreach (TMPro.TextMeshPro r in Panel.GetComponents<TMPro.TextMeshPro>())
            {
                r.DOFade(1, 0.5f);
            }
        }
    }

    /// <summary>
    /// Returns true for an empty list.
    /// </summary>
    public bool AllCompleted()
    {
        foreach (BoardTask boardTask in boardTasksList)
        {
            if (!boardTask.Completed)
                return false;
        }
        return true;
    }

    public void CheckTasks()
    {
        foreach (BoardTask boardTask in boardTasksList)
        {
            boardTask.CheckTask();
        }
    }

    public void GlowNow()
    {
        // Stretches x to 1.1 and back: two yoyo loops of 0.5 s, 1 s in all, while y and z stay at
        // 1.
        transform.DOScale(new Vector3(1.1f, 1f, 1f), 0.5f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutBounce);
        // Spawns a 600-point bonus text at the board's position.
        ScoreBonusText.Spawn(600, instance.transform.position);//tasks completed bonus
    }

    /// <summary>
    /// Returns true while any task has CompletedTickCount below 3, whether or not it is completed.
    /// Returns false on an empty list. FixedUpdate moves the label on at 2, so the label can change
    /// before the wait ends.
    /// </summary>
    public bool NeedWait()
    {
        foreach (BoardTask boardTask in boardTasksList)
        {
            if (boardTask.CompletedTickCount < 3)
                return true;

        }
        return false;
    }
}
