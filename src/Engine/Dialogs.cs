/*
 * Static registry of open modal dialogs. ShowDialog registers a Dialog, activates it, plays a
 * sound, animates it in with a fade-and-scale or a slide, fades in its backdrop images and blocks
 * UI input briefly. CloseDialog unregisters it, slides it down, deactivates it and restores the
 * selection saved by the last show. IsThereAnyVisible is true while the list is non-empty.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public static class Dialogs
{
    public static List<Dialog> Modals = new List<Dialog>();
    public static GameObject LastSelectedGameObject;
    public static bool IsThereAnyVisible
    {
        get { return Modals.Count > 0; }
    }

    public static void ShowDialog(GameObject _dialog)
    {
        ShowDialog(_dialog.GetComponent<Dialog>());
    }

    public static void ShowDialog(RectTransform _dialog)
    {
        ShowDialog(_dialog.GetComponent<Dialog>());
    }

    public static void ShowDialog(Dialog _dialog, float Delay = 0, ShowDialogEffect effect = ShowDialogEffect.Fade)
    {
        // The selection is saved before the duplicate check, so showing an open dialog again still
        // replaces it.
        LastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
        // A dialog already in the list is not shown again.
        if (!Modals.Contains(_dialog))
        {
            Modals.Add(_dialog);
            _dialog.gameObject.SetActive(true);
            _dialog.FocusOnShow?.Select();
            MasterAudio.PlaySound("sfx_show", 1f, null, Delay);
            switch (effect)
            {
                case ShowDialogEffect.Fade:
                    {
                        // Alpha goes from 0 to 1 and scale from 0.9 to 1 over 0.5 s after Delay;
                        // AfterShow runs when the scale tween ends.
                        _dialog.GetComponent<CanvasGroup>().alpha = 0;
                        _dialog.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetDelay(Delay);
                        _dialog.transform.localScale = Vector3.one * 0.9f;
                        _dialog.transform.DOScale(Vector3.one, 0.5f).SetDelay(Delay).OnComplete(() =>
                        {
                            _dialog.AfterShow?.Invoke();
                        }).SetEase(Ease.OutBounce);
                        _dialog.ShowEffect = ShowDialogEffect.Fade;
                        break;
                    }
                case ShowDialogEffect.Move:
                    {
                        _dialog.ShowEffect = ShowDialogEffect.Move;
                        // The dialog moves down 1000 units at once, then tweens 1000 back up in
                        // 0.25 s.
                        _dialog.transform.Translate(0, -1000, 0);
                        _dialog.transform.DOMoveY(1000, 0.25f).SetRelative().SetEase(Ease.OutBack).OnComplete(() =>
                        {
                            _dialog.AfterShow?.Invoke();
                        }); ;

                        break;
                    }
            }

            if (_dialog.Black != null)
            {
                // The backdrop is set transparent at once and fades to BlackAlpha from 0.5 s to
                // 0.7 s after Delay; the 0.7 + Delay UI block below ends with it.
                DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, _dialog.BlackAlpha, 0.2f).SetDelay(0.5f + Delay);
                _dialog.Black.color = new Color(_dialog.Black.color.r, _dialog.Black.color.g, _dialog.Black.color.b, 0);
            }
            if (_dialog.Black2 != null)
            {
                DOTween.ToAlpha(() => _dialog.Black2.color, x => _dialog.Black2.color = x, _dialog.BlackAlpha, 0.2f).SetDelay(0.5f + Delay);
                _dialog.Black2.color = new Color(_dialog.Black2.color.r, _dialog.Black2.color.g, _dialog.Black2.color.b, 0);
            }
            Main.main.SetBlockedUITickCount(0.7f + Delay);

        }
    }

    public static void CloseDialog(GameObject _dialog)
    {
        CloseDialog(_dialog.GetComponent<Dialog>());
    }

    public static void CloseDialog(Dialog _dialog)

    {
        // Closing goes on even if the dialog was not registered.
        if (Modals.Contains(_dialog))
        {
            Modals.Remove(_dialog);
        }
        if (_dialog.Black != null)
            DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, 0, 0.2f);

        MasterAudio.PlaySound("sfx_show");
        // After 0.2 s the dialog slides down 1000 units over 0.5 s. It is then moved back up, so
        // the next show starts from its normal place, deactivated, and AfterHide is invoked.
        _dialog.transform.DOMoveY(-1000, 0.5f).SetEase(Ease.InBack).SetDelay(0.2f).OnComplete(() =>
        {
            _dialog.transform.Translate(0, 1000, 0);
            _dialog.gameObject.SetActive(false);
            _dialog.AfterHide.Invoke();
        });
        if (LastSelectedGameObject != null)
            EventSystem.current.SetSelectedGameObject(LastSelectedGameObject);

        Main.main.SetBlockedUITickCount(0.7f);
    }

    /// <summary>
    /// Deactivates at once, with no animation or events, skips destroyed entries through Unity's
    /// null check, and empties the list.
    /// </summary>
    internal static void CloseModals()
    {
        foreach (var item in Modals)
        {
            if (item)
                item.gameObject.SetActive(false);
        }
        Modals.Clear();
    }
}
