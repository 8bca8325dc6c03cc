/*
 * Serializable snapshot of a card's place, face and transform, for undo.
 */
using UnityEngine;

[System.Serializable]
public class CardUndo
{
    public bool CanUndo;
    public bool Flipped;
    public CardPosition CardPosition;
    public Vector3 Position;
    public Vector3 Rotation;
}
