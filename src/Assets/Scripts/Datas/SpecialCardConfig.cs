/*
 * Asset holding display data for one special card type: its card and item sprites, transform
 * offsets for the character drawn without a number, and the unlock level and three price tiers
 * used when it is sold as a booster.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "SpecialCardConfig", menuName = "Special Card Config", order = 1)]
public class SpecialCardConfig : ScriptableObject
{
    public CardType CardType;

    /// <summary>
    /// FormerlySerializedAs keeps values that existing assets saved under the earlier field name.
    /// </summary>
    [FormerlySerializedAs("Sprite")] public Sprite CardSprite;
    public Sprite CardItemSprite;

    public Vector3 Scale;
    public Vector3 Position;
    [Header("Character Without Number")]
    [FormerlySerializedAs("ScaleCharacterInCardWithNumber")] public Vector3 ScaleCharacterInCardWithoutNumber;
    [FormerlySerializedAs("PositionCharacterInCardWithNumber")] public Vector3 PositionCharacterInCardWithOutNumber;

    [Header("Level Booster")]
    public int UnlockOnLevel;
    public int Price;
    public int Price2X;
    public int Price5X;
}
