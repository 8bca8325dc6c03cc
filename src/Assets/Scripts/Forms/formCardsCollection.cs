/*
 * Card-collection screen. When enabled it registers the static instance and, on the player's first
 * visit, shows a help dialog after 4 s and its arrow after 4.5 s. ShowHide opens or closes a
 * zoomed copy of a card. The copy flies from the card with a spin and grows to 203x289 over a
 * dimmed backdrop, and a second call sends it back. A card set in CardToZoom makes Update start
 * MoveBoosterCardToVisible, which scrolls until the card reaches the lower edge of the view.
 * MovingToCard keeps two scroll coroutines from running at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using I2.Loc;
using UnityEngine.Jobs;

public class formCardsCollection : MonoBehaviour
{
    public static formCardsCollection instance;

    public ScrollRect ScrollRect;
    public RectTransform ScrollRectContent;

    public RectTransform SelectedCardRect;
    public Image SelectedCardChar;
    public Image Black;

    public Dialog formCardSelection;
    public Dialog HelpCustom1;
    public Animator HelpCustom1Arrow;

    [Header("Runtime")]
    public CardCollection SelectedCard;
    /// <summary>
    /// Used up by the next Update, which starts one scroll attempt and clears the field.
    /// </summary>
    public CardCollection CardToZoom;
    /// <summary>
    /// Refreshed every frame from the content's anchored y; nothing in this class reads it.
    /// </summary>
    public float AnchoredScrollRectPosY;
    public bool MovingToCard = false;

    private void OnEnable()
    {
        instance = this;

        // The "help_custom1" key is added when the delayed dialog shows, so the help appears once
        // per player.
        if (!Main.main.Player.SaveData.PlayerDialog.Dialogs.Contains("help_custom1"))
        {
            Main.main.SetBlockedUITickCount(5);
            DOVirtual.DelayedCall(4f, () => {
                Dialogs.ShowDialog(HelpCustom1, 0, ShowDialogEffect.Fade);
                Main.main.Player.SaveData.PlayerDialog.Dialogs.Add("help_custom1");
            });
            DOVirtual.DelayedCall(4.5f, () => {
                HelpCustom1Arrow.SetTrigger("Show");
            });
        }
    }

    private void OnDisable()
    {
        // MovingToCard is reset here so that a scroll coroutine stopped partway cannot leave it
        // set.
        instance = null;
        MovingToCard = false;
    }

    private void Update()
    {
        AnchoredScrollRectPosY = ScrollRectContent.GetComponent<RectTransform>().anchoredPosition.y;

        if (CardToZoom != null)
        {
            StartCoroutine(MoveBoosterCardToVisible(CardToZoom));
            CardToZoom = null;
        }
    }

    public void ShowHide(CardCollection card)
    {
        Main.main.SetBlockedUITickCount(1);

        // While a card is zoomed, any call closes it and the card argument is ignored.
        if (SelectedCard)
        {
            // The backdrop fades out in 0.1 s. Then the copy returns to the original card's
            // position, rotation and size over 1 s. Only when that ends is the original card shown
            // again, the overlays hidden and SelectedCard cleared.
            Black.DOFade(0, 0.1f).OnComplete(()=> {
                SelectedCardRect.DOMove(SelectedCard.transform.position, 1f, false).SetEase(Ease.InOutSine);
                SelectedCardRect.DORotate(Vector3.zero, 1f, RotateMode.FastBeyond360);
                SelectedCardRect.DOSizeDelta(SelectedCard.GetComponent<RectTransform>().sizeDelta, 1f, false).SetEase(Ease.InOutSine).OnComplete(()=> {
                    SelectedCard.GetComponent<CanvasGroup>().alpha = 1;
                    SelectedCardRect.gameObject.SetActive(false);
                    Black.gameObject.SetActive(false);
                    SelectedCard = null;
                });
            });
        }
        else
        {
            SelectedCard = card;
            SelectedCardChar.sprite = card.CharImage.sprite;
            // The original card is hidden at alpha 0 while the copy stands in its place.
            SelectedCard.GetComponent<CanvasGroup>().alpha = 0;
            Black.gameObject.SetActive(true);
            // The backdrop starts fully clear and fades to 0.5 alpha over 0.5 s after a 0.5 s
            // delay, so it finishes with the 1 s fly-in.
            Black.color = new Color(0, 0, 0, 0);
            SelectedCardRect.gameObject.SetActive(true);
            SelectedCardRect.sizeDelta = card.GetComponent<RectTransform>().sizeDelta;
            SelectedCardRect.transform.position = card.transform.position;
            SelectedCardRect.DOMove(Vector3.zero, 1f, false).SetEase(Ease.InOutSine);
            // FastBeyond360 makes the copy turn 720 degrees around y and 360 around z instead of
            // taking the shortest path.
            SelectedCardRect.DORotate(new Vector3(0, 720, 360), 1f, RotateMode.FastBeyond360);
            SelectedCardRect.DOSizeDelta(new Vector2(203, 289), 1f, false).SetEase(Ease.InOutSine);
            Black.DOFade(0.5f, 0.5f).SetDelay(0.5f);
        }
    }

    public IEnumerator MoveBoosterCardToVisible(CardCollection cardCollection)
    {
        if (!MovingToCard)
        {
            MovingToCard = true;

            // The card's position is treated as screen coordinates and turned into viewport space,
            // where y is 0 at the bottom and 1 at the top.
            if (Camera.main.ScreenToViewportPoint(cardCollection.transform.position).y < 0.05f)
            {
                while (Camera.main.ScreenToViewportPoint(cardCollection.transform.position).y < 0.05f)
                {
                    // Lowering verticalNormalizedPosition by Time.deltaTime each frame scrolls
                    // toward the bottom of the content, so the full range takes about one second.
                    ScrollRect.verticalNormalizedPosition -= Time.deltaTime;
                    yield return new WaitForEndOfFrame();

                    // Stops once the content's anchored y leaves the range 0 to 793, even if the
                    // card is still off target.
                    if (ScrollRectContent.anchoredPosition.y < 0 || ScrollRectContent.anchoredPosition.y > 793)
                    {
                        break;
                    }
                }
            }
            else if (Camera.main.ScreenToViewportPoint(cardCollection.transform.position).y > 0.03f)
            {
                // The first branch takes every y below 0.05, so this one runs for any y of 0.05 or
                // more. It scrolls toward the top, moving the card down the screen until its y is
                // at or below 0.03.
                while (Camera.main.ScreenToViewportPoint(cardCollection.transform.position).y > 0.03f)
                {
                    ScrollRect.verticalNormalizedPosition += Time.deltaTime;
                    yield return new WaitForEndOfFrame();

                    if (ScrollRectContent.anchoredPosition.y < 0 || ScrollRectContent.anchoredPosition.y > 793)
                    {
                        break;
                    }
                }
            }

            MovingToCard = false;
        }

        yield return null;
    }

    public void ShowCollection()
    {
        Dialogs.ShowDialog(formCardSelection, 0, ShowDialogEffect.Fade);
    }
}
