/*
 * Drives a booster purchase dialog. Show copies sprites, sizes, localized title and info, and the
 * three prices from a LevelBooster into the UI, keeps that booster for the later buttons, then
 * opens the dialog. Buy1, Buy2 and Buy5 pass a quantity and their own pair of labels to Buy. Buy
 * asks the booster to complete the purchase and either plays a not-enough-coins label swap or
 * spawns a spend effect. Use spends an owned booster instead of buying one.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuyBooster : MonoBehaviour
{
    public Image BoosterSprite1;
    public Image BoosterSprite2;
    public Image BoosterSprite5;
    public List<Image> Cards;
    public TextMeshProUGUI BoosterInfo;
    public TextMeshProUGUI BoosterTitle;
    public TextMeshProUGUI BoosterPrice1;
    public TextMeshProUGUI BoosterPrice2;
    public TextMeshProUGUI BoosterPrice5;
    public TextMeshProUGUI BoosterPrice1NotEnoughCoins;
    public TextMeshProUGUI BoosterPrice2NotEnoughCoins;
    public TextMeshProUGUI BoosterPrice5NotEnoughCoins;
    
    /// <summary>
    /// Set by Show; Buy and Use read it, so Show must run before any button is pressed.
    /// </summary>
    [Header("Runtime")]
    public LevelBooster LevelBooster;
    
    public void Show(LevelBooster levelBooster)
    {
        LevelBooster = levelBooster;
        
        BoosterSprite1.sprite = levelBooster.SpecialCardConfig.CardItemSprite;
        BoosterSprite2.sprite = levelBooster.SpecialCardConfig.CardItemSprite;
        BoosterSprite5.sprite = levelBooster.SpecialCardConfig.CardItemSprite;

        // Each shown icon takes the RectTransform size of the booster's item sprite, so it keeps
        // the same proportions as the in-level icon.
        BoosterSprite1.GetComponent<RectTransform>().sizeDelta = levelBooster.ItemSprite.GetComponent<RectTransform>().sizeDelta;
        BoosterSprite2.GetComponent<RectTransform>().sizeDelta = levelBooster.ItemSprite.GetComponent<RectTransform>().sizeDelta;
        BoosterSprite5.GetComponent<RectTransform>().sizeDelta = levelBooster.ItemSprite.GetComponent<RectTransform>().sizeDelta;
        
        BoosterTitle.text = I2.Loc.LocalizationManager.GetTranslation(levelBooster.SpecialCardConfig.CardType.ToString());
        // The info text uses the card type name plus "_info" as its translation key.
        BoosterInfo.text = I2.Loc.LocalizationManager.GetTranslation(levelBooster.SpecialCardConfig.CardType + "_info");
        
        BoosterPrice1.text = string.Format("<sprite=2> {0}", levelBooster.SpecialCardConfig.Price);
        BoosterPrice2.text = string.Format("<sprite=2> {0}", levelBooster.SpecialCardConfig.Price2X);
        BoosterPrice5.text = string.Format("<sprite=2> {0}", levelBooster.SpecialCardConfig.Price5X);

        foreach (var card in Cards)
        {
            card.sprite = levelBooster.CardSprite.sprite;
        }
        
        Dialogs.ShowDialog(gameObject);
    }
    
    public void Buy1()
    {
        // The dialog closes only after a purchase succeeds; on failure it stays open with the
        // warning showing.
        if (Buy(1, BoosterPrice1, BoosterPrice1NotEnoughCoins))
        {
            Dialogs.CloseDialog(gameObject);
        }
    }
    
    public void Buy2()
    {
        if (Buy(2, BoosterPrice2, BoosterPrice2NotEnoughCoins))
        {
            Dialogs.CloseDialog(gameObject);
        }
    }

    public void Buy5() 
    {
        if (Buy(5, BoosterPrice5, BoosterPrice5NotEnoughCoins))
        {
            Dialogs.CloseDialog(gameObject);
        }
    }

    bool Buy(int qtde, TextMeshProUGUI labelPrice, TextMeshProUGUI labelNeedCoins)
    {
        // On failure the two labels trade places: the price hides over 0.15 s, the warning types
        // in from 0.5 s to 1.0 s, erases from 2.5 s to 3.0 s, then the price types back from 3.0 s
        // to 3.5 s and the warning is deactivated.
        if (!LevelBooster.BuyBooster(qtde))
        {
            labelNeedCoins.gameObject.SetActive(true);
            labelNeedCoins.maxVisibleCharacters = 0;
            
            // Stops tweens still running on both labels, so a repeated tap restarts the sequence
            // instead of stacking a second one on top.
            labelPrice.DOKill();
            labelNeedCoins.DOKill();

            labelPrice.DOMaxVisibleCharacters(0, 0.15f);
            labelNeedCoins.DOMaxVisibleCharacters(labelNeedCoins.text.Length, 0.5f).SetDelay(0.5f);
            labelNeedCoins.DOMaxVisibleCharacters(0, 0.5f).SetDelay(2.5f);
            labelPrice.DOMaxVisibleCharacters(labelPrice.text.Length, 0.5f).SetDelay(3f).OnComplete(() => labelNeedCoins.gameObject.SetActive(false));

            MasterAudio.PlaySound("sfx_wrongcard");
            return false;
        }
        
        // The spend effect starts at the price label that was tapped and uses the booster's price
        // for this quantity.
        GoldDiamondUse.Spawn(0, LevelBooster.Price(qtde), labelPrice.transform.position);

        return true;
    }

    public void Close()
    {
        Dialogs.CloseDialog(gameObject);
    }

    public void Use()
    {
        // With no boosters left the button does nothing and the dialog stays open.
        if (LevelBooster.BoosterSave.Qtde <= 0) return;

        Dialogs.CloseDialog(gameObject);
        
        LevelBooster.ClickBooster();
    }
}
