/*
 * Pooled root-removal effect. Spawning it plays the kill-root sound, and after 5 seconds it
 * shrinks over 0.1 s and despawns itself.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class RootUnlock : MonoBehaviour
{
    private void OnSpawned()
    {
        // Resets the zero scale left by an earlier use of this pooled instance.
        transform.localScale = Vector3.one;
        transform.DOScale(new Vector3(0,0,1), 0.1f).SetEase(Ease.OutBounce).SetDelay(5).OnComplete(() =>
        {
            PoolManager.Pools["level"].Despawn(transform);
        });
    }

    public static void Spawn(Vector3 pos, Quaternion rotation)
    {
        PoolManager.Pools["level"].Spawn("RootUnlock", pos, rotation);
        DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_killroot");  
    }
}
