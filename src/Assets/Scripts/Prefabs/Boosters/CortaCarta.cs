/*
 * Pooled card-cut effect that copies a card's suit and letter sprites and their positions, then
 * despawns after 5 seconds. On despawn it removes that card from the board's Mesa and clears
 * AnimatingPowerUp.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class CortaCarta : MonoBehaviour
{
    public SpriteRenderer CardLetter;
    public SpriteRenderer CardNaipe;
    public Card Card;
    
    public static void Spawn(Transform position, Card card)
    {
        var cortaCarta = PoolManager.Pools["level"].Spawn("CortaCarta", position.position, position.rotation).GetComponent<CortaCarta>();
        cortaCarta.CardNaipe.sprite = card.CardNaipeSprite.sprite;
        cortaCarta.CardNaipe.transform.localPosition = card.CardNaipeSprite.transform.localPosition;
        cortaCarta.CardLetter.sprite = card.CardLetterSprite.sprite;
        cortaCarta.CardLetter.transform.localPosition = card.CardLetterSprite.transform.localPosition;
        cortaCarta.Card = card;
        PoolManager.Pools["level"].Despawn(cortaCarta.transform, 5);
    }

    private void OnDespawned()
    {
        // The card leaves Mesa only when the effect ends, not when it starts.
        CardBoard.instance.Mesa.Remove(Card);
        CardBoard.instance.AnimatingPowerUp = false;
    }
}
