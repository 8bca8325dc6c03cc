/*
 * Shows the unlock dialog for a newly gained booster card and fills its name and description from
 * localization keys built from the card type. It marks the unlock message as shown in the player
 * save. On Close it hands the card on to the store move.
 */
using TMPro;
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.UI;
public class formNewBooster : MonoBehaviour
{
    public Image BoosterCard;
    public Image BoosterImage;
    public TextMeshProUGUI labelBooster;
    public TextMeshProUGUI labelBoosterDescription;
    public Card Card;
    
    public void Show(Card card)
    {
        MasterAudio.PlaySound("sfx_new_booster");
        Card = card;
        // The card type's name is the localization key; the description key is that name plus
        // "_info".
        labelBooster.text = I2.Loc.LocalizationManager.GetTranslation(Card.CardConfig.CardType.ToString()); 
        BoosterCard.sprite = card.CardConfig.CardSprite;
        BoosterImage.sprite = card.CardConfig.CardItemSprite;
        // Native size is set first, so the configured scale applies to the sprite's own pixel
        // size.
        BoosterImage.SetNativeSize();
        BoosterImage.transform.localScale = card.CardConfig.Scale;
        labelBoosterDescription.text = I2.Loc.LocalizationManager.GetTranslation(Card.CardConfig.CardType.ToString() + "_info");
        Main.main.Player.SaveData.BoosterSave(card.Info.CardType).ShowedUnlockedMessage = true;
        Dialogs.ShowDialog(gameObject);
    }
    public void Close()
    {
        Dialogs.CloseDialog(gameObject);
        Card.MoveNewBoosterCardToStore(Card,true);
    }
}
