/*
 * Cannon booster that fires one pooled fireball per card in LevelBoosters.CardsBoosterWillAffect,
 * up to numBalls shots, then fades its sprite out. With numBalls 3, Play fills that list itself
 * and fires at once while invisible. Otherwise it slides in visibly and fires after the slide,
 * using whatever the list already holds.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class Cannon : MonoBehaviour
{
    public GameObject Boca;

    public void Play(Vector3 position, int numBalls)
    {
        gameObject.SetActive(true);
        transform.position = position;
        transform.localScale = Vector3.one;
        
        if (numBalls == 3)
        {
            foreach (Card card in CardBoard.instance.Mesa)
            {
                if (card.Info.CardType != CardType.Card) continue;
                if (!card.Info.Flipped) continue;
                // Picks only face-up plain cards that have no obstacle or a water obstacle and
                // nothing stacked on top.
                if (card.Info.Obstacle != "" && card.Info.Obstacle != "water") continue;
                if (card.HasCardOnTop) continue;

                LevelBoosters.instance.CardsBoosterWillAffect.Add(card);
            }

            GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
            StartCoroutine(FireBalls(numBalls));
            return;
        }
                    
        GetComponent<SpriteRenderer>().color = Color.white;
        
        // Relative move of (-100, 100) over 0.5 s; the shots start only when it completes.
        transform.DOLocalMove(new Vector3(-100, 100, 0), 0.5f).SetRelative().SetEase(Ease.OutBack).OnComplete(() =>
        {
            StartCoroutine(FireBalls(numBalls));
        });
        
        Main.main.SetBlockedUITickCount(4);
    }

    public IEnumerator FireBalls(int numBalls)
    {
        var total = 0;
        foreach (Card card in LevelBoosters.instance.CardsBoosterWillAffect)
        {
            total ++;
            // The cannon stays unrotated for targets to its left and otherwise turns 190 degrees
            // about Y. The scale yoyo squashes it for each shot.
            transform.DOLocalRotate(card.transform.position.x < transform.position.x ? Vector3.zero : new Vector3(0,190,0), 0.1f);
            transform.DOScale(new Vector3(0.9f, 1,1), 0.25f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutSine);
            yield return new WaitForSeconds(0.25f);

            var fireball = PoolManager.Pools["level"]
                .Spawn("Fireball", GameUtils.Translate(Boca.transform.position, -5, 10, 0), Quaternion.identity)
                .GetComponent<Fireball>(); 

            fireball.Kill(card);
            
            Transform smoke = PoolManager.Pools["level"]
                .Spawn("CannonSmoke", GameUtils.Translate(Boca.transform.position,8,1,0), Quaternion.Euler(-156.2f,76.59f,6.2f));
            PoolManager.Pools["level"].Despawn(smoke, 6);
            
            MasterAudio.PlaySound("sfx-cannon");
            yield return new WaitForSeconds(0.25f);

            // The count is checked after firing, so numBalls 3 stops after the third shot even if
            // more cards are listed. A shorter list simply fires fewer shots.
            if (total >= numBalls) break;
        }

        DOTween.ToAlpha(() => GetComponent<SpriteRenderer>().color, x => GetComponent<SpriteRenderer>().color = x, 0, 0.5f);
        yield return null;
    }

}
