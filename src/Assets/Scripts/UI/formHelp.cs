/*
 * Controls a help dialog. Show positions and fills it, blocks card clicks and marks LevelHelp as
 * showing help. It closes on a key or mouse press after two seconds, or through Close, and
 * OnDisable fires a one-shot OnHelpClosed callback.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using DarkTonic.MasterAudio;

public class formHelp : MonoBehaviour
{
    public TextMeshProUGUI label;
    public Action OnHelpClosed;
    public float OriginalX = 0;
    public float OriginalY = 250;
    public RectTransform Base;
    public Image BlackCardBoard;
    public bool CloseOnClick = true;
    public float OpenTickCount = 0;
    public bool Closing = false;

    private void Awake()
    {
        // Resetting here overrides any values set in the Inspector, so the default position is (0,
        // 250).
        OriginalX = 0;
        OriginalY = 250;
    }
    private void OnEnable()
    {
        OpenTickCount = 0;
    }
    private void Update()
    {
        OpenTickCount += Time.deltaTime;
        // OpenTickCount counts seconds since the dialog was enabled or closed, so input in the
        // first two seconds cannot dismiss it; Input.anyKey also covers mouse buttons.
        if (Input.anyKey && !Main.main.IsUiBlocked && OpenTickCount > 2 && CloseOnClick)
            Close();
    }
    public void Show(string text, bool closeCollider = false, int customY = -1, int customX = -1, bool closeOnClick = true)
    {
        CloseOnClick = closeOnClick;
        CardBoard.instance.CanClickOnCardNow = false;
        Closing = false;
        // A custom coordinate of -1 means "use the default", so -1 itself cannot be requested as a
        // position.
        Base.transform.position = new Vector3(customX != -1 ? customX : OriginalX, customY != -1 ? customY : OriginalY, transform.position.z);
        label.text = text;
        Dialogs.ShowDialog(gameObject);
        LevelHelp.instance.ShowingHelp = true;
        GetComponent<Button>().interactable = closeCollider;
    }
    public void Close()
    {
        // Card clicks are re-enabled before the Closing guard, so a repeated Close still restores
        // them while the rest runs once per Show.
        CardBoard.instance.CanClickOnCardNow = true;
        if (Closing)
            return;
        Closing = true;
        BlackCardBoard.transform.parent.gameObject.SetActive(false);
        Dialogs.CloseDialog(gameObject);
        LevelHelp.instance.ShowingHelp = false;
        OpenTickCount = 0;
        Main.main.SetBlockedUITickCount(1);
        LevelHelp.instance.WaitHelp = 2;
    }
    public void ShowBlackCardBoard()
    {
        BlackCardBoard.transform.parent.gameObject.SetActive(true);
        BlackCardBoard.color = new Color(0, 0, 0, 0);
        // The black overlay starts fully transparent and fades to 90% over 0.5 s after a 0.5 s
        // delay.
        BlackCardBoard.DOFade(.9f, .5f).SetDelay(.5f);
    }
    private void OnDisable()
    {
        OpenTickCount = 0;
        GetComponent<Image>().enabled = true;
        // The callback is cleared after it runs, so it fires once and must be set again for the
        // next showing.
        if (OnHelpClosed != null)
            OnHelpClosed();
        OnHelpClosed = null;
    }
}
