/*
 * Pooled key effect spawned on a locked card. It plays the Unlock animation from the given key
 * position and hides the card's obstacle sprite. After 5.5 seconds it clears the card's Obstacle
 * and despawns.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class KeyUnlock : MonoBehaviour
{
    public Card Card;
    public Animator Animator;
    public GameObject Key;


    void Awake()
    {
    }

    public void UnlockCard(Card card, Vector3 keyPos)
    {
        Key.transform.position = keyPos;
        Animator.gameObject.SetActive(true);
        Animator.SetTrigger("Unlock");
        Card = card;
        card.ObstacleSprite.gameObject.SetActive(false);
        // The card's Obstacle stays set until this delayed call runs.
        DOVirtual.DelayedCall(5.5f, UnlockCard);
    }

    void UnlockCard()
    {
        Card.Obstacle = "";
        PoolManager.Pools["level"].Despawn(transform);
    }

    public static void Unlock(Vector3 keyPos, Card card)
    {
        PoolManager.Pools["level"].Spawn("KeyUnlock", card.transform.position, Quaternion.identity).GetComponent<KeyUnlock>().UnlockCard(card, keyPos);
    }
}
