/*
 * A purchasable decoration placed in the cemetery, with three visual variants as child objects.
 * Load fetches its save record, sets the lock flag from the info asset when the record still holds
 * -1, and shows only the variant matching BoughtItem. BuyNow plays the coin sound, subtracts the
 * price, spawns the reward text, saves, then calls ChangeNow. ChangeNow stores the chosen variant
 * and switches to it. In the editor, Update renames the object and its children after the info
 * asset.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CemeteryItem : MonoBehaviour
{
    public CemeteryItemInfo CemeteryItemInfo;
    public GameObject Item01;
    public GameObject Item02;
    public GameObject Item03;

    [Header("Runtime")]
    public StoreItemSave StoreItemSave;
    private GameObject itemToShow;

    private void Update()
    {
        // The renaming runs only in edit mode. It assumes at least three children, and a fourth is
        // named as the shadow.
        if (!Application.isPlaying)
        {
            if (!CemeteryItemInfo)
            {
                return;
            }

            name = "Store " + CemeteryItemInfo.name;
            transform.GetChild(0).name = CemeteryItemInfo.name + "_01";
            transform.GetChild(1).name = CemeteryItemInfo.name + "_02";
            transform.GetChild(2).name = CemeteryItemInfo.name + "_03";
            if (transform.childCount > 3)
            {
                transform.GetChild(3).name = CemeteryItemInfo.name + "_shadow";
            }
        }
    }

    public void OnMouseDown()
    {
        if (!Dialogs.IsThereAnyVisible)
        {
            Cemetery.Instance.FormBuyItem.Show(CemeteryItemInfo);
        }
    }



    public void Load()
    {

        StoreItemSave = Main.main.Player.SaveData.StoreItemSave(CemeteryItemInfo.name);


        if (StoreItemSave.Locked == -1)
        {
            StoreItemSave.Locked = CemeteryItemInfo.StartLocked ? 1 : 0;
        }

        // BoughtItem 0 means nothing bought; 1 to 3 select Item01 to Item03.
        gameObject.SetActive(StoreItemSave.BoughtItem >= 1);
        Item01.gameObject.SetActive(StoreItemSave.BoughtItem == 1);
        Item02.gameObject.SetActive(StoreItemSave.BoughtItem == 2);
        Item03.gameObject.SetActive(StoreItemSave.BoughtItem == 3);
        gameObject.SetActive(StoreItemSave.IsBought);
    }

    public GameObject ChangeNow(int whichOne)
    {


        // ChangeNow does not call Main.main.Save itself.
        StoreItemSave.BoughtItem = whichOne;

        Item01.gameObject.SetActive(false);
        Item02.gameObject.SetActive(false);
        Item03.gameObject.SetActive(false);

        UpdateItemToShow(whichOne);
        // For a value outside 1 to 3, UpdateItemToShow leaves itemToShow unchanged, so the
        // previous variant, or null, is shown.
        itemToShow.gameObject.SetActive(true);
        gameObject.SetActive(true);
        return itemToShow;
    }

    public GameObject BuyNow(int whichOne)
    {

        UpdateItemToShow(whichOne);
        MasterAudio.PlaySound("sfx_use_coin");
        Main.main.Player.SaveData.Gold -= CemeteryItemInfo.ItemPrice;

        DiamondBonusText.Spawn(CemeteryItemInfo.DiamondReward, GameCursor.RealMousePosition());

        Main.main.Save();

        return ChangeNow(whichOne);
    }

    private void UpdateItemToShow(int whichOne)
    {
        switch (whichOne)
        {
            default:
                return;
            case 1:
                itemToShow = Item01;
                break;
            case 2:
                itemToShow = Item02;
                break;
            case 3:
                itemToShow = Item03;
                break;
        }
    }


}
