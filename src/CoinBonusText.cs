/*
 * Pooled floating number that shows a gold amount, fades in and out while rising, and despawns
 * itself.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;

public class CoinBonusText : MonoBehaviour
{
	public TextMeshPro text;
	public int Gold;
	
	void Start()
	{
	}

	void Update()
	{
	}

	public static void Spawn(int _gold, Vector3 _position)
	{
		Transform effect = PoolManager.Pools [ "level" ].Spawn(  "CoinBonusText", _position, Quaternion.identity  );
		effect.GetComponent<CoinBonusText>(  ).PlayAnim(_gold);
	}

	private void PlayAnim(int _gold)
	{
		text.text = _gold.ToString();
		Gold = _gold;
		// Unlike CoinBonus, the gold is credited at once, when the text appears.
		Main.main.Player.SaveData.Gold += Gold;
	}

	public void OnSpawned()
	{
		// The alpha is reset to 0 each time, because pooled instances keep the color from their
		// last use.
		text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
		
		DOTween.ToAlpha(() => text.color, x => text.color = x, 1f, 0.3f);
		DOTween.ToAlpha(() => text.color, x => text.color = x, 0f, 0.3f).SetDelay(1f);
		
		// The number rises to world Y 200, not by a relative amount, and returns itself to the
		// pool when the move ends.
		transform.DOMoveY (200, 1.6f, true).OnComplete(() => PoolManager.Pools ["level"].Despawn(transform));
	}
}
