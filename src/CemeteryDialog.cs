/*
 * Plays a queue of localized character lines with a typewriter reveal and voice-over. Show stores
 * the tag and callbacks, copies the line keys, opens the dialog and calls ShowNext for the first
 * line. Each later ShowNext either completes the current reveal or advances to the next line. When
 * the queue is empty, it records the tag in save data and closes the dialog, and OnDisable then
 * runs OnHide.
 */
using DarkTonic.MasterAudio;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CemeteryDialog : MonoBehaviour
{

    public TextMeshProUGUI labelDialogText;
    public TextMeshProUGUI labelClickToContinue;
    public Button btNext;
    public List<string> DialogsList;
    public string Tag;
    /// <summary>
    /// True while a reveal tween runs. ShowNext then finishes the line instead of skipping to the
    /// next one.
    /// </summary>
    public bool ShowintText = false;
    public bool First = true;
    public Action OnShow;
    public Action OnHide;
    public string CurrentDialogVoiceOver = "";
    public void Show(string tag, string[] dialogs, Action onShow = null, Action onHide = null)
    {
        Tag = tag;
        DialogsList = dialogs.ToList();
        Dialogs.ShowDialog(gameObject);
        First = true;
        OnShow = onShow;
        OnHide = onHide;
        ShowNext();
    }

    /// <summary>
    /// OnShow runs only when ShowCompleted is called, not from Show itself.
    /// </summary>
    public void ShowCompleted()
    {
        OnShow?.Invoke();
    }

    private void OnEnable()
    {
        MasterAudio.SetGroupVolume("gamedialog", 1f);
    }

    public void OnDisable()
    {
        MasterAudio.FadeOutAllOfSound("gamedialog", .5f);
        OnHide?.Invoke();

    }
    public void ShowNext()
    {
        // First makes the call from Show always load a line, even if an earlier reveal left
        // ShowintText true.
        if (!First && ShowintText == true)
        {
            labelDialogText.DOKill(true);
            ShowintText = false;
        }
        else
        {
            First = false;

            if (DialogsList.Count > 0)
            {
                // Any {0} in the translation is replaced with the player's name.
                labelDialogText.text = string.Format(LocalizationManager.GetTranslation(DialogsList[0]), Main.main.Player.SaveData.Name);


                CurrentDialogVoiceOver = DialogsList[0];
                // The line key doubles as the variation name in the "gamedialog" group, played
                // with a 0.2 s delay.
                MasterAudio.PlaySound("gamedialog", 1f, null, 0.2f, CurrentDialogVoiceOver);

                labelDialogText.maxVisibleCharacters = 0;
                DialogsList.RemoveAt(0);
                ShowintText = true;

                labelClickToContinue.DOKill();
                GameUtils.ChangeAlpha(labelClickToContinue, 0f);


                // Speed-based at 35 characters per second after a 1 s delay, so a 70-character
                // line finishes 2 s after the delay. The continue label fades in only when the
                // reveal completes.
                labelDialogText.DOMaxVisibleCharacters(labelDialogText.text.Length, 35f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    ShowintText = false;
                    labelClickToContinue.DOFade(1f, 0.5f);
                }).SetSpeedBased().SetDelay(1f); ;

            }
            else
            {
                Main.main.Player.SaveData.PlayerDialog.Dialogs.Add(Tag);

                Dialogs.CloseDialog(gameObject);
            }
        }
    }


}
