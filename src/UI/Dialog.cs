/*
 * Per-dialog settings read by Dialogs: backdrop images, buttons, focus target, show and hide
 * callbacks and backdrop alpha. Awake adds a CanvasGroup, which the fade effect needs, in edit
 * mode too.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class Dialog : MonoBehaviour
{
    [Header("Editor")]
    public Image Black;
    public Image Black2;
    public Button EscapeButton;
    public Button OkButton;
    public Selectable FocusOnShow;
    [Header("Runtime")]
    public UnityEvent AfterShow;
    public UnityEvent AfterHide;
    public ShowDialogEffect ShowEffect;
    public float BlackAlpha = 0.7f;

    public void Awake()
    {
        if (!GetComponent<CanvasGroup>())
            gameObject.AddComponent<CanvasGroup>();
    }

    public void CloseDialog()
    {
        Dialogs.CloseDialog(this);
    }
}
