/*
 * Plays a pooled hammer animation over a card and lowers its rock obstacle one step. UseHammer
 * closes the help dialog if it is open, then spawns the hammer. Animate swings and moves it onto
 * the card, and after 0.75 s SpawnRock1 plays the break effect. The hammer shrinks away and
 * despawns at 2.5 s.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class Hammer : MonoBehaviour
{
	public SpriteRenderer spriteHammer;
	public Vector3 originalHammerPos;
	public Card RockCard;

	public void Awake()
	{
		// The start position is recorded once, so each reuse from the pool can return to it.
		originalHammerPos = spriteHammer.transform.localPosition;
	}

	void OnSpawned()
	{
		// Resets the position and the mirrored scale that the previous use tweened away.
		spriteHammer.transform.localPosition = originalHammerPos;
		spriteHammer.transform.localScale = new Vector3(-1, 1, 1);
	}

	private void Animate(Vector3 position, Card card)
	{
		RockCard = card;
		
		spriteHammer.transform.DOLocalRotate( new Vector3( 0, 0, -30 ), 0.75f, RotateMode.Fast ).SetEase(Ease.InOutBack);
		// The hammer lands 70 units right of and 10 below the card, at z -100.
		spriteHammer.transform.DOMove(new Vector3(RockCard.transform.position.x + 70, RockCard.transform.position.y - 10, -100), 0.75f).SetEase(Ease.InOutSine);
		spriteHammer.transform.DOLocalRotate( new Vector3( 0, 0, 40 ), 0.25f ).SetEase(Ease.InOutBounce).SetDelay(0.5f).SetLoops(2, LoopType.Yoyo);
		spriteHammer.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(2f).OnComplete(Despawn);

		// Invoke finds the method by its name string, so renaming SpawnRock1 would silently stop
		// the hit. Its 0.75 s delay matches the end of the swing, as does the delay passed to the
		// sound.
		Invoke("SpawnRock1", 0.75f);
		MasterAudio.PlaySound("rockbreak1", 1, null, 0.75f);
	}

	private void Despawn()
	{
		PoolManager.Pools ["level"].Despawn( transform );
	}

	public void SpawnRock1()
	{
		PoolManager.Pools ["level"].Spawn( "rock_break", RockCard.transform.position, RockCard.transform.rotation );
		// "rock_2" becomes "rock_1"; any other value, "rock_1" included, clears the obstacle.
		RockCard.Obstacle = RockCard.Obstacle == "rock_2" ? "rock_1" : "";
	}

	public static void UseHammer(Vector3 position, Card _card)
	{
		if (Level.instance.dialogHelp.gameObject.activeSelf)
		{
			Level.instance.dialogHelp.Close();
		}
		
		PoolManager.Pools[ "level" ].Spawn("HammerUse", position, Quaternion.identity).GetComponent<Hammer>().Animate(position, _card);
	}
}
