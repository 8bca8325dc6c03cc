/*
 * Asset holding a cemetery item's store sprite, its three variant sprites, price, diamond reward
 * and starting lock state. The asset's name keys its save record and its localized label.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CemeteryItemInfo", menuName = "Cemetery Item Info", order = 1)]
public class CemeteryItemInfo : ScriptableObject
{
    public Sprite SpriteStore;
    public Sprite Item1;
    public Sprite Item2;
    public Sprite Item3;

    [Header("Config")]
    public int ItemPrice = 100;
    public int DiamondReward = 20;
    public bool StartLocked = true;
}
