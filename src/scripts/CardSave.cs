/*
 * Serializable state of one card: type, number, suit, face, obstacle, fixed flag, character and
 * transform. It adds tests derived from the type and the obstacle.
 */
using UnityEngine;

[System.Serializable]
public class CardSave
{
    public CardType CardType;
    public int CardNumber;
    public Naipe CardSuit;
    public bool Flipped;
    public string Obstacle = "";
    public bool FixedCard;
    public string CharInCard = "";
    public Vector3 Position;
    public Vector3 Rotation;

    /// <summary>
    /// Obstacles are matched by exact string, "lock" here and "rock_1" or "rock_2" below, so the
    /// default empty string matches none.
    /// </summary>
    public bool IsLockedNeedKey => Obstacle == "lock";

    public bool IsWithRockObstacle => Obstacle == "rock_1" || Obstacle == "rock_2";

    public bool IsRocket => CardType == CardType.RocketLeft || CardType == CardType.RocketRight ||
                            CardType == CardType.RocketUp || CardType == CardType.RocketDown;

    public bool IsBoardPowerUp => CardType == CardType.Dynamite || CardType == CardType.Tesla || IsRocket;

    /// <summary>
    /// This also counts every CardType from Joker to MagicWand inclusive, so it depends on the
    /// enum's order, as GameUtils.IsSpecialCard does.
    /// </summary>
    public bool IsPowerUp => IsBoardPowerUp || (CardType >= CardType.Joker && CardType <= CardType.MagicWand);
}
