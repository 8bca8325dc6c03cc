/*
 * Pooled rocket that flies 2000 units over 6 seconds in the direction set by its rocket CardType.
 * Every Card-tagged collider it crosses gets BombaVaiExplodir(0). It despawns 5 seconds after its
 * flight ends.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class RocketExplode : MonoBehaviour
{
    public void Play(CardType _direction)
    {
        // Any other CardType starts no movement, and only the sound below plays.
        switch (_direction)
        {
            case CardType.RocketLeft:
                // Left and up pair their rotation with a Y scale of -1. For left, 180 degrees plus
                // that flip amounts to a plain horizontal mirror.
                transform.localEulerAngles = new Vector3(0, 0, 180);
                transform.localScale = new Vector3(1, -1, 1);
                transform.DOMoveX(-2000, 6).SetRelative().OnComplete(Die);
                break;
            case CardType.RocketRight:
                transform.localEulerAngles = new Vector3(0, 0, 0);
                transform.localScale = new Vector3(1, 1, 1);
                transform.DOMoveX(2000, 6).SetRelative().OnComplete(Die);
                break;
            case CardType.RocketUp:
                transform.localEulerAngles = new Vector3(0, 0, 90);
                transform.localScale = new Vector3(1, -1, 1);
                transform.DOMoveY(2000, 6).SetRelative().OnComplete(Die);
                break;
            case CardType.RocketDown:
                transform.localEulerAngles = new Vector3(0, 0, 270);
                transform.localScale = new Vector3(1, 1, 1);
                transform.DOMoveY(-2000, 6).SetRelative().OnComplete(Die);
                break;
        }
        
        MasterAudio.PlaySound("sfx_rocket");
    }
    
    public void Die()
    {
        PoolManager.Pools["level"].Despawn(transform, 5);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Card")) return;
        
        {
            other.transform.GetComponent<Card>().BombaVaiExplodir(0);
            MasterAudio.PlaySound("sfx_rocket_explode");
        }
    }
}
