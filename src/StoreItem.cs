/*
 * A store tile bound to a CemeteryItemInfo. Awake sets its sprite and hides the padlock and check.
 * Start binds its save record, and Update feeds the bought and locked flags to the animator every
 * frame. Click opens the buy form, or plays locked feedback if the item is locked. Pointer enter
 * and exit show and hide the name label through Cemetery.Instance. Unlocking comes from the
 * Cemetery milestone groups through UnlockItem.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoreItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public CemeteryItemInfo CemeteryItemInfo;

    [Header("Editor")]
    public Image ItemImage;
    public Image PadLock;
    public Image Check;

    public StoreItemSave StoreItemSave;
    public Animator Animator;

    public void Awake()
    {
        ItemImage.sprite = CemeteryItemInfo.SpriteStore;
        PadLock.gameObject.SetActive(false);
        Check.gameObject.SetActive(false);
    }

    private void Start()
    {
        if (Application.isPlaying)
        {
            StoreItemSave = Main.main.Player.SaveData.StoreItemSave(CemeteryItemInfo.name);
        }
    }

    public void Update()
    {
        // With cheats enabled, pressing U unlocks this tile by setting Locked to 0.
        if (Main.main.IsCheatEnabled() && Input.GetKeyDown(KeyCode.U))
        {
            StoreItemSave.Locked = 0;
        }

        Animator.SetBool("IsBought", StoreItemSave.IsBought);
        Animator.SetBool("IsLocked", StoreItemSave.IsLocked);
    }

    public void UnlockItem()
    {
        StoreItemSave.UnLock();
    }

    public void Click()
    {
        if (StoreItemSave.IsLocked)
        {
            MasterAudio.PlaySound("sfx_locked", 1f, null, 0.5f);
            Animator.SetTrigger("Locked");
        }
        else
        {
            Cemetery.Instance.FormBuyItem.Show(CemeteryItemInfo);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Locked tiles show no name, but exit still calls HideInfo.
        if (!StoreItemSave.IsLocked)
        {
            Cemetery.Instance.ShowInfo(this);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Cemetery.Instance.HideInfo();
    }
}
