/*
 * Shop dialog for a cemetery item that comes in three variants. Show fills sprites, localized
 * texts and prices from the item info and the item's store save. Buy either buys the chosen
 * variant or switches to it through the Cemetery. AnimateBuy then flies the resulting scene object
 * from its dialog icon back to its place while the dialog fades and closes. Show must run before
 * Buy, since Buy reads the CemeteryItemInfo and StoreItemSave that Show stores.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formBuyItem : MonoBehaviour
{
    public Image Item1;
    public Image Item2;
    public Image Item3;
    public TextMeshProUGUI ItemTitle;
    public TextMeshProUGUI ItemDescription;
    public TextMeshProUGUI LabelReward;
    public TextMeshProUGUI LabelPrice;
    public Toggle Item1Toggle;
    public Toggle Item2Toggle;
    public Toggle Item3Toggle;
    public Animator btBuyAnimator;
    public Button btBuy;
    public Button btChange;
    public CanvasGroup CanvasGroup;
    public RectTransform RewardFrame;

    [Header("Runtime")] public CemeteryItemInfo CemeteryItemInfo;
    public StoreItemSave StoreItemSave;

    public void Show(CemeteryItemInfo item)
    {
        CemeteryItemInfo = item;
        CanvasGroup.alpha = 1;
        // Plays the Hide trigger on the first-item button only while it is showing.
        if (Cemetery.Instance.btFirstItem.gameObject.activeSelf)
        {
            Cemetery.Instance.btFirstItem.SetTrigger("Hide");
        }

        // Undoes the zero-alpha fade that AnimateBuy applies to the chosen icon, since the same
        // dialog object is shown again for other items.
        Item1.color = Color.white;
        Item2.color = Color.white;
        Item3.color = Color.white;
        Item1.transform.localScale = Vector3.one;
        Item2.transform.localScale = Vector3.one;
        Item3.transform.localScale = Vector3.one;

        Item1.sprite = CemeteryItemInfo.Item1;
        Item2.sprite = CemeteryItemInfo.Item2;
        Item3.sprite = CemeteryItemInfo.Item3;

        Item1.gameObject.SetActive(true);
        Item2.gameObject.SetActive(true);
        Item3.gameObject.SetActive(true);

        // Localization keys come from the asset name, with a _desc suffix for the description.
        ItemTitle.text = LocalizationManager.GetTranslation(CemeteryItemInfo.name);
        ItemDescription.text = LocalizationManager.GetTranslation(CemeteryItemInfo.name + "_desc");

        LabelReward.text = $"<sprite=2>+{CemeteryItemInfo.DiamondReward}";
        LabelPrice.text = $"<sprite=0>{CemeteryItemInfo.ItemPrice}";

        // The per-item save record is looked up by asset name. Its BoughtItem selects the variant
        // toggle, and its IsBought picks between the buy and change buttons.
        StoreItemSave = Main.main.Player.SaveData.StoreItemSave(item.name);

        // Any BoughtItem of 1 or less selects the first variant, so a record still at 0 opens on
        // variant 1.
        Item1Toggle.isOn = StoreItemSave.BoughtItem <= 1;
        Item2Toggle.isOn = StoreItemSave.BoughtItem == 2;
        Item3Toggle.isOn = StoreItemSave.BoughtItem == 3;

        // Owned items show the change button in place of buy and hide the reward frame and label.
        btBuy.gameObject.SetActive(!StoreItemSave.IsBought);
        btChange.gameObject.SetActive(StoreItemSave.IsBought);
        RewardFrame.transform.parent.gameObject.SetActive(!StoreItemSave.IsBought);
        LabelReward.gameObject.SetActive(!StoreItemSave.IsBought);

        Dialogs.ShowDialog(transform.gameObject);
    }

    public void Buy()
    {
        // Switching an owned item skips the gold check, while a new purchase needs Gold of at
        // least ItemPrice.
        if (StoreItemSave.IsBought || Main.main.Player.SaveData.Gold >= CemeteryItemInfo.ItemPrice)
        {
            MasterAudio.PlaySound("sfx_changebuy");

            // Decides whether the Cemetery call below is BuyNow, for an item not yet owned, or
            // ChangeNow.
            var buy = !StoreItemSave.IsBought;

            GameObject item = null;

            // The toggles are checked in order, so if more than one is on, the last one wins.
            if (Item1Toggle.isOn)
            {
                StoreItemSave.BoughtItem = 1;
                item = Item1.gameObject;
            }

            if (Item2Toggle.isOn)
            {
                StoreItemSave.BoughtItem = 2;
                item = Item2.gameObject;
            }

            if (Item3Toggle.isOn)
            {
                StoreItemSave.BoughtItem = 3;
                item = Item3.gameObject;
            }

            var cemeteryItem = buy ? 
                Cemetery.Instance.GetCemeteryItem(CemeteryItemInfo.name).BuyNow(StoreItemSave.BoughtItem) : 
                Cemetery.Instance.GetCemeteryItem(CemeteryItemInfo.name).ChangeNow(StoreItemSave.BoughtItem);
            
            // Runs on Main rather than on this object, because AnimateBuy deactivates this dialog
            // partway through, and a deactivated object stops the coroutines it owns.
            Main.main.StartCoroutine(AnimateBuy(gameObject, item, cemeteryItem));
        }
        else
        {
            MasterAudio.PlaySound("sfx_needmorecoins");
            btBuyAnimator.SetTrigger("NeedMoreCoins");
        }
    }

    private IEnumerator AnimateBuy(GameObject formBuyItem, GameObject item, GameObject cemeteryitem)
    {
        // The 3.50 passed here equals the total of the waits below: 0.5 + 1 + 2 seconds.
        Main.main.SetBlockedUITickCount(3.50f);
        GameUtils.DisableShadows(cemeteryitem);
        // For the flight the object is moved to the CemeteryFront layer with shadows off and
        // particles stopped. By the end its layer is back to Default, its shadows are faded in and
        // its particles replayed.
        GameUtils.SetLayer(cemeteryitem, LayerMask.NameToLayer("CemeteryFront"));
        GameUtils.StopAllParticles(cemeteryitem);

        // The object starts at the icon's position at scale 0.3 and grows to 1.3 while the icon
        // fades, then returns over 2 s to this saved position and to scale 1.
        var originalPos = cemeteryitem.transform.position;
        cemeteryitem.transform.localScale = Vector3.one * 0.3f;
        cemeteryitem.transform.position = item.transform.position;
        item.GetComponent<Image>().DOFade(0, 0.5f);
        cemeteryitem.transform.DOScale(Vector3.one * 1.3f, 0.5f);

        yield return new WaitForSeconds(0.5f);
        CanvasGroup.DOFade(0, 0.5f);

        cemeteryitem.transform.localScale = Vector3.one * 1.3f;

        yield return new WaitForSeconds(1);
        cemeteryitem.transform.DOMove(originalPos, 2).SetEase(Ease.InOutSine);
        cemeteryitem.transform.DOScale(Vector3.one, 2).SetEase(Ease.OutBack);

        GameUtils.FadeInShadows(cemeteryitem);


        // The dialog closes while the return tween is still running, because that tween is on the
        // scene object, not on the dialog.
        formBuyItem.SetActive(false);
        Dialogs.CloseModals();

        yield return new WaitForSeconds(2);

        GameUtils.SetLayer(cemeteryitem, LayerMask.NameToLayer("Default"));
        GameUtils.PlayAllParticles(cemeteryitem);
    }
}
