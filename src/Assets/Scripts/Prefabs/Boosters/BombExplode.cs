/*
 * Pooled bomb blast that shakes the board camera when spawned and despawns itself after 3 seconds.
 * Every Card-tagged collider it touches gets BombaVaiExplodir(1).
 */
using PathologicalGames;
using UnityEngine;

public class BombExplode : MonoBehaviour
{
    public void OnSpawned()
    {
        CardBoard.instance.GetComponent<Thinksquirrel.CShake.CameraShake>().Shake();
        PoolManager.Pools["level"].Despawn(transform, 3);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Card")) return;
        if (other != this)
        {
            other.transform.GetComponent<Card>().BombaVaiExplodir(1);
        }
    }
}
