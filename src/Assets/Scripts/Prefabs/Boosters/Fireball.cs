/*
 * Pooled fireball that tweens to a target card in 0.5 s. On arrival it stops its fire, clears the
 * card's obstacle and spawns a CardExplode on the card. Update later despawns it once its
 * particles have died out.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class Fireball : MonoBehaviour
{
    public ParticleSystem Fire;
    public Card card;
    public bool Playing;

    private void Start()
    {
    }

    private void Update()
    {
        // Playing is set on spawn and cleared on impact, so a fireball still in flight is not
        // despawned even if its particle count drops to zero.
        if (Fire.particleCount <= 0 && !Playing) PoolManager.Pools["level"].Despawn(transform);
    }

    public void OnSpawned()
    {
        Playing = true;
    }

    public void Kill(Card _card)
    {
        card = _card;
        Fire.Play(true);

        var path = new[] {transform.position,
            new Vector3(Random.Range(-200,200), Random.Range(-200,200)),
            card.transform.position};

        GameUtils.ChangeAlpha(GetComponent<SpriteRenderer>(), 1);
        transform.DOMove(card.transform.position, 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            Fire.Stop();
            Playing = false;
            MasterAudio.PlaySound("sfx-burn");
            card.KillObstacleIfHaveAny();

            PoolManager.Pools["level"]
                .Spawn("CardExplode", gameObject.transform.position, Quaternion.identity)
                .GetComponent<CardExplode>().Play(card);
        });
        GetComponent<SpriteRenderer>().DOFade(0, 0.1f).SetDelay(0.4f);
    }
}
