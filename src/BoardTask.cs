/*
 * Builds one on-screen objective row per TaskType and keeps it in step with the board's live
 * stats. NewTask instantiates the task prefab, parents it under the BoardTasks panel and adds it
 * to that list. After that, each FixedUpdate rebuilds the localized label through Configure and
 * then tests the goal through CheckTask. Both read the shared CardBoard.instance and compare Stats
 * counters against Config.Tasks targets. Completion goes through the Completed setter, which plays
 * the jingle and the panel glow once on the false-to-true change; nothing here sets it back to
 * false.
 */
using DarkTonic.MasterAudio;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every value except None has a case in both Configure and CheckTask. None matches neither, so
/// such a task keeps its previous text and never completes.
/// </summary>
public enum TaskType
{
    None, ClearAllCards, CardsInaRow, CardsInaRowAscending, CardsInaRowDescending, ClubsInaRow, HeartsInaRow, SpadesInaRow, DiamondsInaRow,
    BlackCardsInaRow, RedCardsInaRow, NoMistakes, NoClubs, NoHearts, NoSpades, NoDiamonds, NoFacedCards, FacedCards, MinPoints, AlternatingColors
}

/// <summary>
/// One objective row whose label text and completion state are recomputed from CardBoard.instance
/// on every physics step.
/// </summary>
public class BoardTask : MonoBehaviour
{
    /// <summary>
    /// Chooses which switch case Configure and CheckTask take; NewTask assigns it before the first
    /// Configure.
    /// </summary>
    public TaskType TaskType;
    /// <summary>
    /// Receives TextFull, struck through and faded once the task is completed; Text is only stored
    /// on the component.
    /// </summary>
    public TextMeshProUGUI label;

    /// <summary>
    /// Backing store for Completed. Assigning it directly, as NewTask does, skips the jingle and
    /// the glow.
    /// </summary>
    public bool _completed;
    public bool Completed
    {
        get { return _completed; }
        set
        {
            // The effects fire only on the false-to-true edge, so the repeated true assignments
            // CheckTask makes on every step stay silent after the first.
            if (value && !_completed)
            {
                MasterAudio.PlaySound("Objective Completed Jingle");
                // GlowNow runs on the shared BoardTasks instance, so completing any task triggers
                // the panel glow.
                BoardTasks.instance.GlowNow();
            }

            _completed = value;
        }
    }

    /// <summary>
    /// Fades every MasterAudio playlist to full volume (1) over half a second.
    /// </summary>
    public void FadeInMusic()
    {
        MasterAudio.FadeAllPlaylistsToVolume(1,0.5f);
    }

    /// <summary>
    /// Short and full localized descriptions. Configure rebuilds both on every FixedUpdate, so any
    /// value written here from outside is overwritten on the next step.
    /// </summary>
    public string Text;
    public string TextFull;
    /// <summary>
    /// Seconds since the task became completed, summed from frame deltas; it holds its value while
    /// the task is not completed.
    /// </summary>
    public float CompletedTickCount;

    /// <summary>
    /// Update runs once per rendered frame, while CheckTask runs in FixedUpdate, so counting starts
    /// in the first frame after the step that completed the task.
    /// </summary>
    void Update()
    {
        if (Completed)
        {
            CompletedTickCount += Time.deltaTime;
        }
    }

    /// <summary>
    /// Factory for a new objective row. Order matters: TaskType must be set before Configure picks
    /// its case. The label alpha is zeroed afterwards because Configure has just set the color; the
    /// next Configure in FixedUpdate sets it back to black or faded.
    /// </summary>
    public static void NewTask(TaskType _task)
    {
        // Loads the prefab at "Prefabs/Task" from Resources; the cast expects a GameObject that
        // carries a BoardTask component.
        BoardTask task = ((GameObject)Instantiate(Resources.Load("Prefabs/Task"))).GetComponent<BoardTask>();
        task.transform.SetParent(BoardTasks.instance.Panel.transform);
        task.TaskType = _task;
        task.Configure();
        // Written after Configure, so that first Configure still saw whatever _completed value the
        // prefab stored.
        task._completed = false;
        task.label.color = task.label.color.ChangeAlpha(0);
        // Registered in the shared list only after setup, once type, text and state are all in
        // place.
        BoardTasks.instance.boardTasksList.Add(task);
    }

    /// <summary>
    /// Fills Text and TextFull from this TaskType's localization keys, then styles the label. For
    /// counter tasks the progress shown becomes the target itself once Completed is true, so it
    /// never reads above the goal even if the stat keeps climbing.
    /// </summary>
    void Configure()
    {
        switch (TaskType)
        {
            case TaskType.ClearAllCards:
                Text = LocalizationManager.GetTranslation("task1");
                TextFull = LocalizationManager.GetTranslation("task1_full");
                break;
            case TaskType.CardsInaRow:
                // The argument order here differs from the other counter cases: Text gets current,
                // target, target, while TextFull gets target, current, target. With a target of 5
                // and a stat of 3, Text receives 3, 5, 5 and TextFull receives 5, 3, 5; once
                // completed, both receive 5, 5, 5.
                Text = string.Format(LocalizationManager.GetTranslation("task2"), Completed ? CardBoard.instance.Config.Tasks.CardsInARow : CardBoard.instance.Stats.CardsInARow, CardBoard.instance.Config.Tasks.CardsInARow, CardBoard.instance.Config.Tasks.CardsInARow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task2_full"), CardBoard.instance.Config.Tasks.CardsInARow, Completed ? CardBoard.instance.Config.Tasks.CardsInARow : CardBoard.instance.Stats.CardsInARow, CardBoard.instance.Config.Tasks.CardsInARow);
                break;
            case TaskType.CardsInaRowAscending:
                // Every case from here through AlternatingColors passes target, progress, target.
                // With a target of 4 and an ascending run of 2, the key is formatted with 4, 2, 4.
                Text = string.Format(LocalizationManager.GetTranslation("task3"), CardBoard.instance.Config.Tasks.CardsInARowAscending, Completed ? CardBoard.instance.Config.Tasks.CardsInARowAscending : CardBoard.instance.Stats.CardsInARowAscending, CardBoard.instance.Config.Tasks.CardsInARowAscending);
                TextFull = string.Format(LocalizationManager.GetTranslation("task3_full"), CardBoard.instance.Config.Tasks.CardsInARowAscending, Completed ? CardBoard.instance.Config.Tasks.CardsInARowAscending : CardBoard.instance.Stats.CardsInARowAscending, CardBoard.instance.Config.Tasks.CardsInARowAscending);
                break;
            case TaskType.CardsInaRowDescending:
                Text = string.Format(LocalizationManager.GetTranslation("task4"), CardBoard.instance.Config.Tasks.CardsInARowDescending, Completed ? CardBoard.instance.Config.Tasks.CardsInARowDescending : CardBoard.instance.Stats.CardsInARowDescending, CardBoard.instance.Config.Tasks.CardsInARowDescending);
                TextFull = string.Format(LocalizationManager.GetTranslation("task4_full"), CardBoard.instance.Config.Tasks.CardsInARowDescending, Completed ? CardBoard.instance.Config.Tasks.CardsInARowDescending : CardBoard.instance.Stats.CardsInARowDescending, CardBoard.instance.Config.Tasks.CardsInARowDescending);
                break;
            case TaskType.ClubsInaRow:
                Text = string.Format(LocalizationManager.GetTranslation("task5"), CardBoard.instance.Config.Tasks.ClubsInaRow, Completed ? CardBoard.instance.Config.Tasks.ClubsInaRow : CardBoard.instance.Stats.ClubsInaRow, CardBoard.instance.Config.Tasks.ClubsInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task5_full"), CardBoard.instance.Config.Tasks.ClubsInaRow, Completed ? CardBoard.instance.Config.Tasks.ClubsInaRow : CardBoard.instance.Stats.ClubsInaRow, CardBoard.instance.Config.Tasks.ClubsInaRow);
                break;
            case TaskType.HeartsInaRow:
                Text = string.Format(LocalizationManager.GetTranslation("task6"), CardBoard.instance.Config.Tasks.HeartsInaRow, Completed ? CardBoard.instance.Config.Tasks.HeartsInaRow : CardBoard.instance.Stats.HeartsInaRow, CardBoard.instance.Config.Tasks.HeartsInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task6_full"), CardBoard.instance.Config.Tasks.HeartsInaRow, Completed ? CardBoard.instance.Config.Tasks.HeartsInaRow : CardBoard.instance.Stats.HeartsInaRow, CardBoard.instance.Config.Tasks.HeartsInaRow);
                break;
            case TaskType.SpadesInaRow:
                Text = string.Format(LocalizationManager.GetTranslation("task7"), CardBoard.instance.Config.Tasks.SpadesInaRow, Completed ? CardBoard.instance.Config.Tasks.SpadesInaRow : CardBoard.instance.Stats.SpadesInaRow, CardBoard.instance.Config.Tasks.SpadesInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task7_full"), CardBoard.instance.Config.Tasks.SpadesInaRow, Completed ? CardBoard.instance.Config.Tasks.SpadesInaRow : CardBoard.instance.Stats.SpadesInaRow, CardBoard.instance.Config.Tasks.SpadesInaRow);
                break;
            case TaskType.DiamondsInaRow:
                Text = string.Format(LocalizationManager.GetTranslation("task8"), CardBoard.instance.Config.Tasks.DiamondsInaRow, Completed ? CardBoard.instance.Config.Tasks.DiamondsInaRow : CardBoard.instance.Stats.DiamondsInaRow, CardBoard.instance.Config.Tasks.DiamondsInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task8_full"), CardBoard.instance.Config.Tasks.DiamondsInaRow, Completed ? CardBoard.instance.Config.Tasks.DiamondsInaRow : CardBoard.instance.Stats.DiamondsInaRow, CardBoard.instance.Config.Tasks.DiamondsInaRow);
                break;
            case TaskType.BlackCardsInaRow:
                Text = string.Format(LocalizationManager.GetTranslation("task9"), CardBoard.instance.Config.Tasks.BlackCardsInaRow, Completed ? CardBoard.instance.Config.Tasks.BlackCardsInaRow : CardBoard.instance.Stats.BlackCardsInaRow, CardBoard.instance.Config.Tasks.BlackCardsInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task9_full"), CardBoard.instance.Config.Tasks.BlackCardsInaRow, Completed ? CardBoard.instance.Config.Tasks.BlackCardsInaRow : CardBoard.instance.Stats.BlackCardsInaRow, CardBoard.instance.Config.Tasks.BlackCardsInaRow);
                break;
            case TaskType.RedCardsInaRow:
                Text = string.Format(LocalizationManager.GetTranslation("task10"), CardBoard.instance.Config.Tasks.RedCardsInaRow, Completed ? CardBoard.instance.Config.Tasks.RedCardsInaRow : CardBoard.instance.Stats.RedCardsInaRow, CardBoard.instance.Config.Tasks.RedCardsInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task10_full"), CardBoard.instance.Config.Tasks.RedCardsInaRow, Completed ? CardBoard.instance.Config.Tasks.RedCardsInaRow : CardBoard.instance.Stats.RedCardsInaRow, CardBoard.instance.Config.Tasks.RedCardsInaRow);
                break;
            // The translations are used as they are, without string.Format, so this text carries
            // no counters.
            case TaskType.NoMistakes:
                Text = LocalizationManager.GetTranslation("task11");
                TextFull = LocalizationManager.GetTranslation("task11_full");
                break;
            case TaskType.NoClubs:
                Text = string.Format(LocalizationManager.GetTranslation("task12"), CardBoard.instance.Config.Tasks.NoClubsInaRow, Completed ? CardBoard.instance.Config.Tasks.NoClubsInaRow : CardBoard.instance.Stats.NoClubsInaRow, CardBoard.instance.Config.Tasks.NoClubsInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task12_full"), CardBoard.instance.Config.Tasks.NoClubsInaRow, Completed ? CardBoard.instance.Config.Tasks.NoClubsInaRow : CardBoard.instance.Stats.NoClubsInaRow, CardBoard.instance.Config.Tasks.NoClubsInaRow);
                break;
            case TaskType.NoHearts:
                Text = string.Format(LocalizationManager.GetTranslation("task13"), CardBoard.instance.Config.Tasks.NoHeartsInaRow, Completed ? CardBoard.instance.Config.Tasks.NoHeartsInaRow : CardBoard.instance.Stats.NoHeartsInaRow, CardBoard.instance.Config.Tasks.NoHeartsInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task13_full"), CardBoard.instance.Config.Tasks.NoHeartsInaRow, Completed ? CardBoard.instance.Config.Tasks.NoHeartsInaRow : CardBoard.instance.Stats.NoHeartsInaRow, CardBoard.instance.Config.Tasks.NoHeartsInaRow);
                break;
            case TaskType.NoSpades:
                Text = string.Format(LocalizationManager.GetTranslation("task14"), CardBoard.instance.Config.Tasks.NoSpadesInaRow, Completed ? CardBoard.instance.Config.Tasks.NoSpadesInaRow : CardBoard.instance.Stats.NoSpadesInaRow, CardBoard.instance.Config.Tasks.NoSpadesInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task14_full"), CardBoard.instance.Config.Tasks.NoSpadesInaRow, Completed ? CardBoard.instance.Config.Tasks.NoSpadesInaRow : CardBoard.instance.Stats.NoSpadesInaRow, CardBoard.instance.Config.Tasks.NoSpadesInaRow);
                break;
            case TaskType.NoDiamonds:
                Text = string.Format(LocalizationManager.GetTranslation("task15"), CardBoard.instance.Config.Tasks.NoDiamondsInaRow, Completed ? CardBoard.instance.Config.Tasks.NoDiamondsInaRow : CardBoard.instance.Stats.NoDiamondsInaRow, CardBoard.instance.Config.Tasks.NoDiamondsInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task15_full"), CardBoard.instance.Config.Tasks.NoDiamondsInaRow, Completed ? CardBoard.instance.Config.Tasks.NoDiamondsInaRow : CardBoard.instance.Stats.NoDiamondsInaRow, CardBoard.instance.Config.Tasks.NoDiamondsInaRow);
                break;
            case TaskType.NoFacedCards:
                Text = string.Format(LocalizationManager.GetTranslation("task16"), CardBoard.instance.Config.Tasks.NoFacedCardsInaRow, Completed ? CardBoard.instance.Config.Tasks.NoFacedCardsInaRow : CardBoard.instance.Stats.NoFacedCardsInaRow, CardBoard.instance.Config.Tasks.NoFacedCardsInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task16_full"), CardBoard.instance.Config.Tasks.NoFacedCardsInaRow, Completed ? CardBoard.instance.Config.Tasks.NoFacedCardsInaRow : CardBoard.instance.Stats.NoFacedCardsInaRow, CardBoard.instance.Config.Tasks.NoFacedCardsInaRow);
                break;
            case TaskType.FacedCards:
                Text = string.Format(LocalizationManager.GetTranslation("task17"), CardBoard.instance.Config.Tasks.FacedCardsInaRow, Completed ? CardBoard.instance.Config.Tasks.FacedCardsInaRow : CardBoard.instance.Stats.FacedCardsInaRow, CardBoard.instance.Config.Tasks.FacedCardsInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task17_full"), CardBoard.instance.Config.Tasks.FacedCardsInaRow, Completed ? CardBoard.instance.Config.Tasks.FacedCardsInaRow : CardBoard.instance.Stats.FacedCardsInaRow, CardBoard.instance.Config.Tasks.FacedCardsInaRow);
                break;
            case TaskType.MinPoints:
                // Only two arguments, the target and the raw Score, with no Completed
                // substitution, so the score shown can exceed the target.
                Text = string.Format(LocalizationManager.GetTranslation("task18"), CardBoard.instance.Config.Tasks.MinScore, CardBoard.instance.Stats.Score);
                TextFull = string.Format(LocalizationManager.GetTranslation("task18_full"), CardBoard.instance.Config.Tasks.MinScore, CardBoard.instance.Stats.Score);
                break;
            case TaskType.AlternatingColors:
                // Reads the AlterningColorsInaRow members on both Config.Tasks and Stats, spelled
                // as those members are declared.
                Text = string.Format(LocalizationManager.GetTranslation("task19"), CardBoard.instance.Config.Tasks.AlterningColorsInaRow, Completed ? CardBoard.instance.Config.Tasks.AlterningColorsInaRow : CardBoard.instance.Stats.AlterningColorsInaRow, CardBoard.instance.Config.Tasks.AlterningColorsInaRow);
                TextFull = string.Format(LocalizationManager.GetTranslation("task19_full"), CardBoard.instance.Config.Tasks.AlterningColorsInaRow, Completed ? CardBoard.instance.Config.Tasks.AlterningColorsInaRow : CardBoard.instance.Stats.AlterningColorsInaRow, CardBoard.instance.Config.Tasks.AlterningColorsInaRow);
                break;
        }

        // A completed row turns black at 30% alpha, and an open row stays opaque black.
        label.color = Completed ? new Color(0, 0, 0, 0.3f) : Color.black;
        // TextMeshPro's <s> rich-text tag strikes through the completed objective.
        label.text = Completed ? "<s>" + TextFull + "</s>" : TextFull;
        // Sets the auto-size floor to the current font size each time Configure runs.
        label.fontSizeMin = label.fontSize;
    }

    /// <summary>
    /// Runs on the fixed timestep rather than once per frame. The text is rebuilt before the check,
    /// so a goal met during this step appears struck through only from the next step.
    /// </summary>
    public void FixedUpdate()
    {
        Configure();
        CheckTask();
    }

    /// <summary>
    /// Compares this TaskType's stat counter with its target and latches Completed. No branch
    /// clears it, so a streak that later breaks leaves the task done.
    /// </summary>
    public void CheckTask()
    {
        switch (TaskType)
        {
            case TaskType.ClearAllCards:
                // ClearAllCards depends only on the board's LevelCompleted flag.
                if (CardBoard.instance.Stats.LevelCompleted)
                {
                    Completed = true;
                }

                break;
            case TaskType.CardsInaRow:
                // The comparisons use >=, so overshooting counts: a target of 5 with a stat of 6
                // completes. A target of 0 is met as soon as the stat is zero or more.
                if (CardBoard.instance.Stats.CardsInARow >= CardBoard.instance.Config.Tasks.CardsInARow)
                {
                    Completed = true;
                }

                break;
            case TaskType.CardsInaRowAscending:
                if (CardBoard.instance.Stats.CardsInARowAscending >= CardBoard.instance.Config.Tasks.CardsInARowAscending)
                {
                    Completed = true;
                }

                break;
            case TaskType.CardsInaRowDescending:
                if (CardBoard.instance.Stats.CardsInARowDescending >= CardBoard.instance.Config.Tasks.CardsInARowDescending)
                {
                    Completed = true;
                }

                break;
            case TaskType.ClubsInaRow:
                if (CardBoard.instance.Stats.ClubsInaRow >= CardBoard.instance.Config.Tasks.ClubsInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.HeartsInaRow:
                if (CardBoard.instance.Stats.HeartsInaRow >= CardBoard.instance.Config.Tasks.HeartsInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.SpadesInaRow:
                if (CardBoard.instance.Stats.SpadesInaRow >= CardBoard.instance.Config.Tasks.SpadesInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.DiamondsInaRow:
                if (CardBoard.instance.Stats.DiamondsInaRow >= CardBoard.instance.Config.Tasks.DiamondsInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.BlackCardsInaRow:
                if (CardBoard.instance.Stats.BlackCardsInaRow >= CardBoard.instance.Config.Tasks.BlackCardsInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.RedCardsInaRow:
                if (CardBoard.instance.Stats.RedCardsInaRow >= CardBoard.instance.Config.Tasks.RedCardsInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.NoClubs:
                if (CardBoard.instance.Stats.NoClubsInaRow >= CardBoard.instance.Config.Tasks.NoClubsInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.NoHearts:
                if (CardBoard.instance.Stats.NoHeartsInaRow >= CardBoard.instance.Config.Tasks.NoHeartsInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.NoSpades:
                if (CardBoard.instance.Stats.NoSpadesInaRow >= CardBoard.instance.Config.Tasks.NoSpadesInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.NoDiamonds:
                if (CardBoard.instance.Stats.NoDiamondsInaRow >= CardBoard.instance.Config.Tasks.NoDiamondsInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.NoFacedCards:
                if (CardBoard.instance.Stats.NoFacedCardsInaRow >= CardBoard.instance.Config.Tasks.NoFacedCardsInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.FacedCards:
                if (CardBoard.instance.Stats.FacedCardsInaRow >= CardBoard.instance.Config.Tasks.FacedCardsInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.MinPoints:
                if (CardBoard.instance.Stats.Score >= CardBoard.instance.Config.Tasks.MinScore)
                {
                    Completed = true;
                }

                break;
            case TaskType.AlternatingColors:
                if (CardBoard.instance.Stats.AlterningColorsInaRow >= CardBoard.instance.Config.Tasks.AlterningColorsInaRow)
                {
                    Completed = true;
                }

                break;
            case TaskType.NoMistakes:
                // NoMistakes never completes from a counter. A positive Mistakes count instead
                // opens the mistake dialog.
                if (CardBoard.instance.Stats.Mistakes > 0)
                {
                    // Setting Mistakes to -1 makes the > 0 test false on later steps, so the
                    // dialog opens once, not on every fixed step, until Mistakes is set positive
                    // again.
                    CardBoard.instance.Stats.Mistakes = -1;
                    Level.instance.dialogMistake.Show();
                }

                // Completion comes from the separate Stats.NoMistakes flag, not from the Mistakes
                // count.
                if (CardBoard.instance.Stats.NoMistakes)
                {
                    Completed = true;
                }

                break;
        }
    }
}
