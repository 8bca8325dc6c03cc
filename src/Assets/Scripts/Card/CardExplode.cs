/*
 * Spawns a BurnCard effect and fades all five card sprites over 1 s. When the back sprite's fade
 * completes, it kills the card, shows a 100 bonus and returns this object to the level pool.
 */
using PathologicalGames;
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class CardExplode : MonoBehaviour
{
	public void Play(Card card)
	{
		PoolManager.Pools["level"].Spawn("BurnCard", transform.position, Quaternion.identity);
		
		card.FrontSprite.DOFade(0, 1);
		card.CardChar.DOFade(0, 1);
		card.CardNaipeSprite.DOFade(0, 1);
		card.CardLetterSprite.DOFade(0, 1);
		card.BackSprite.DOFade(0, 1).OnComplete(() => {
			card.Kill();
			ScoreBonusText.Spawn(100, transform.position);
			PoolManager.Pools["level"].Despawn(transform);
		});
	}
}
