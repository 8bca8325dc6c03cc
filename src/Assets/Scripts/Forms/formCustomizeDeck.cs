/*
 * Dialog for arranging the deck's card characters. OnEnable saves the player's thirteen
 * CardCharConfig card fields into OldCardCharConfig, and Cancel writes them back and closes, which
 * undoes changes made while open. On the player's first visit a help dialog appears after 1 s and
 * its arrow after 1.5 s. Left and Right move the horizontal scroll by 0.05. UpdateAllCanDrag
 * refreshes each CardChar's drag state and reorders the cards so unlocked ones come first.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class formCustomizeDeck : MonoBehaviour
{
    public RectTransform CardsDisabled;
    public RectTransform CardsEnabled;
    public ScrollRect ScrollRect;
    public Image CharDragging;
    public List<CardChar> CardCharList;
    /// <summary>
    /// Holds the card values as they were when the form was enabled; only Cancel reads them back.
    /// </summary>
    public CardCharConfig OldCardCharConfig;
    public Dialog HelpCustom2;
    public Animator HelpCustom2Arrow;

    public static formCustomizeDeck Instance;

    public void Awake()
    {
        Instance = this;
    }

    public void OnEnable()
    {
        if (!Main.main.Player.SaveData.PlayerDialog.Dialogs.Contains("help_custom2"))
        {
            DOVirtual.DelayedCall(1f, () => {
                Dialogs.ShowDialog(HelpCustom2, 0, ShowDialogEffect.Fade);
                // The "help_custom2" key is stored when the dialog shows, which limits the help to
                // once per player.
                Main.main.Player.SaveData.PlayerDialog.Dialogs.Add("help_custom2");
            });
            DOVirtual.DelayedCall(1.5f, () => {
                HelpCustom2Arrow.SetTrigger("Show");
            });
        }

        if (Main.main)
        {
            // The thirteen fields are copied one by one, and Cancel repeats the same list, so a
            // new card field must be added in both places.
            OldCardCharConfig.Card1 = Main.main.Player.SaveData.CardCharConfig.Card1;
            OldCardCharConfig.Card2 = Main.main.Player.SaveData.CardCharConfig.Card2;
            OldCardCharConfig.Card3 = Main.main.Player.SaveData.CardCharConfig.Card3;
            OldCardCharConfig.Card4 = Main.main.Player.SaveData.CardCharConfig.Card4;
            OldCardCharConfig.Card5 = Main.main.Player.SaveData.CardCharConfig.Card5;
            OldCardCharConfig.Card6 = Main.main.Player.SaveData.CardCharConfig.Card6;
            OldCardCharConfig.Card7 = Main.main.Player.SaveData.CardCharConfig.Card7;
            OldCardCharConfig.Card8 = Main.main.Player.SaveData.CardCharConfig.Card8;
            OldCardCharConfig.Card9 = Main.main.Player.SaveData.CardCharConfig.Card9;
            OldCardCharConfig.Card10 = Main.main.Player.SaveData.CardCharConfig.Card10;
            OldCardCharConfig.Card11 = Main.main.Player.SaveData.CardCharConfig.Card11;
            OldCardCharConfig.Card12 = Main.main.Player.SaveData.CardCharConfig.Card12;
            OldCardCharConfig.Card13 = Main.main.Player.SaveData.CardCharConfig.Card13;
        }
    }

    public void Cancel()
    {
        Main.main.Player.SaveData.CardCharConfig.Card1 = OldCardCharConfig.Card1;
        Main.main.Player.SaveData.CardCharConfig.Card2 = OldCardCharConfig.Card2;
        Main.main.Player.SaveData.CardCharConfig.Card3 = OldCardCharConfig.Card3;
        Main.main.Player.SaveData.CardCharConfig.Card4 = OldCardCharConfig.Card4;
        Main.main.Player.SaveData.CardCharConfig.Card5 = OldCardCharConfig.Card5;
        Main.main.Player.SaveData.CardCharConfig.Card6 = OldCardCharConfig.Card6;
        Main.main.Player.SaveData.CardCharConfig.Card7 = OldCardCharConfig.Card7;
        Main.main.Player.SaveData.CardCharConfig.Card8 = OldCardCharConfig.Card8;
        Main.main.Player.SaveData.CardCharConfig.Card9 = OldCardCharConfig.Card9;
        Main.main.Player.SaveData.CardCharConfig.Card10 = OldCardCharConfig.Card10;
        Main.main.Player.SaveData.CardCharConfig.Card11 = OldCardCharConfig.Card11;
        Main.main.Player.SaveData.CardCharConfig.Card12 = OldCardCharConfig.Card12;
        Main.main.Player.SaveData.CardCharConfig.Card13 = OldCardCharConfig.Card13;
        Dialogs.CloseDialog(gameObject);
    }

    public void Left()
    {
        // Each step is 5% of the scroll range over 0.3 s. The guard checks the current position,
        // not the target, so Right from 0.98 aims at 1.03, and quick repeated presses start from
        // the position partway through the tween.
        if (ScrollRect.horizontalNormalizedPosition > 0)
        {
            ScrollRect.DOHorizontalNormalizedPos(ScrollRect.horizontalNormalizedPosition - 0.05f, 0.3f, false).SetEase(Ease.InOutSine);
        }
    }

    public void Right()
    {
        if (ScrollRect.horizontalNormalizedPosition < 1)
        {
            ScrollRect.DOHorizontalNormalizedPos(ScrollRect.horizontalNormalizedPosition + 0.05f, 0.3f, false).SetEase(Ease.InOutSine);
        }
    }

    public void UpdateAllCanDrag()
    {
        // CardsEnabled is switched off while each card updates and back on afterwards, so its
        // children pass through a disable and enable before the reorder.
        CardsEnabled.gameObject.SetActive(false);

        foreach (CardChar cardChar in CardCharList)
        {
            cardChar.UpdateCanDrag();
        }

        CardsEnabled.gameObject.SetActive(true);

        // OrderBy sorts false before true, so unlocked cards get the lowest sibling indices. Its
        // sort is stable, so each group keeps its CardCharList order.
        var orderSeq = CardCharList.OrderBy(o => o.Locked).ToList();

        for (int i = 0; i < orderSeq.Count; i++)  
        {  
            // A sibling index counts within each card's own parent, so for cards under different
            // parents, i gives an order only inside that parent.
            orderSeq[i].GetComponent<RectTransform>().SetSiblingIndex(i);  
        } 
    }
}
