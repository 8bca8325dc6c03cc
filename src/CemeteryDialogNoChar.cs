/*
 * Works like CemeteryDialog's line queue and typewriter reveal, without voice-over or a continue
 * label, and adds a pointing arrow and a highlight mask. Show hides the arrow. Callers place the
 * arrow and mask in onShow, which runs when ShowCompleted is called. OnDisable turns the mask off
 * and runs OnHide. Close lets the player dismiss the hint early while still recording its tag.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ToJ;
using UnityEngine;
using DG.Tweening;

public class CemeteryDialogNoChar : MonoBehaviour
{
    public TextMeshProUGUI labelDialogText;
    public List<string> DialogsList;
    public string Tag;
    public bool ShowintText = false;
    public bool First = true;
    public Action OnShow;
    public Action OnHide;

    public Animator ArrowHelp;
    public Mask Mask;
    public void Show(string tag, string[] dialogs, Action onShow = null, Action onHide = null)
    {
        ArrowHelp.gameObject.SetActive(false);
        Tag = tag;
        DialogsList = dialogs.ToList();
        Dialogs.ShowDialog(gameObject);
        First = true;
        OnShow = onShow;
        OnHide = onHide;
        ShowNext();
    }

    public void ShowCompleted()
    {
        OnShow?.Invoke();
    }

    public void ShowMask(Vector3 pos, Vector2 size)
    {
        // The size is set in rect units and the position in world space, so the mask can be
        // centred on a button's position.
        Mask.GetComponent<RectTransform>().sizeDelta = size;
        Mask.transform.position = pos;
        Mask.gameObject.SetActive(true);
        Mask.IsMaskingEnabled = true;
    }

    public void ShowArrowHelp(Vector3 pos, int rotation = 0)
    {

        // The arrow's parent is moved and the arrow rotated around Z, so -180 points it the
        // opposite way from 0.
        ArrowHelp.transform.parent.transform.position = pos;
        ArrowHelp.transform.localEulerAngles = new Vector3(0, 0, rotation);
        ArrowHelp.gameObject.SetActive(true);
        ArrowHelp.SetTrigger("Show");
    }

    private void OnDisable()
    {
        Mask.gameObject.SetActive(false);
        Mask.IsMaskingEnabled = false;

        OnHide?.Invoke();
    }
    public void ShowNext()
    {
        // First makes the call from Show always load a line. Later calls complete a running reveal
        // before advancing.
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
                labelDialogText.text = string.Format(LocalizationManager.GetTranslation(DialogsList[0]), Main.main.Player.SaveData.Name);
                labelDialogText.maxVisibleCharacters = 0;
                DialogsList.RemoveAt(0);
                ShowintText = true;

                labelDialogText.useMaxVisibleDescender = true;
                // Reveals 35 characters per second after a 0.2 s delay.
                labelDialogText.DOMaxVisibleCharacters(labelDialogText.text.Length, 35f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    ShowintText = false;
                }).SetSpeedBased().SetDelay(.2f);
            }
            else
            {
                Main.main.Player.SaveData.PlayerDialog.Dialogs.Add(Tag);

                Dialogs.CloseDialog(gameObject);
            }
        }
    }

    /// <summary>
    /// Records the tag even if lines remain, so the hint never reappears.
    /// </summary>
    public void Close()
    {
        ArrowHelp.SetTrigger("Hide");
        Main.main.Player.SaveData.PlayerDialog.Dialogs.Add(Tag);
        Dialogs.CloseDialog(gameObject);
    }
}
