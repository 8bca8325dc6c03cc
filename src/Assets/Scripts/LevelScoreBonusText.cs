/*
 * Shows a floating bonus number taken from the "level" pool. Spawn places it offset by (0,-100,0).
 * The pool's OnSpawned fades it in, lifts it and flies it to the score display. When the flight
 * ends, the label is despawned and its Score is added to the board stats.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScoreBonusText : MonoBehaviour {
	public TextMeshPro text;
	public int Score;

	/// <summary>
	/// The label is spawned before PlayAnim sets its number. The score is only added when the
	/// flight ends, after about 1.4 s, by which time Score is set.
	/// </summary>
	public static void Spawn(int score, Vector3 position) {
		var cache = PathologicalGames.PoolManager.Pools["level"];
		var spawned = cache.Spawn("ScoreBonusText", GameUtils.Translate(position, 0, -100, 0), Quaternion.identity);
		spawned.GetComponent<ScoreBonusText>().PlayAnim(score);
	}

	void PlayAnim(int _score) {
		transform.localScale = Vector3.one;
		text.text = _score.ToString();
		Score = _score;
	}

	public void OnSpawned() {
		text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
		DOTween.ToAlpha(() => text.color, x => text.color = x, 1, 0.3f);
		transform.DOMoveY(100, 0.4f).SetRelative();
		// The flight starts after the 0.4 s lift and takes 1 s. Its completion despawns the label
		// and adds Score, so a label recycled early never adds its points.
		transform.DOMove(Level.instance.ScoreGameObject.transform.position, 1, true).SetEase(Ease.InOutQuint).SetDelay(0.4f).OnComplete(() => { 
			PathologicalGames.PoolManager.Pools["level"].Despawn(transform);

			CardBoard.instance.Stats.Score += Score;
		});

		transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f).SetEase(Ease.OutBack).SetDelay(0.4f);
		// The 0.5 s grow and the shrink to zero run during the flight, so the label vanishes as it
		// reaches the score.
		transform.DOScale(Vector3.zero, 0.5f).SetDelay(0.9f);
	}
}
