/*
 * Spawns a pooled text from the "level" pool that shows a diamond amount. It also adds that amount
 * to the active player's saved diamonds at the moment of spawning.
 */
using PathologicalGames;
using TMPro;
using UnityEngine;

public class DiamondBonusText : MonoBehaviour
{
	public TextMeshPro text;
	public int Diamond;

	public static void Spawn(int _diamond, Vector3 _position)
	{
		Transform effect = PoolManager.Pools [ "level" ].Spawn(  "DiamondBonusText", _position, Quaternion.identity  );
		effect.GetComponent<DiamondBonusText>(  ).PlayAnim(_diamond);
	}

	private void PlayAnim(int _diamond)
	{
		text.text = _diamond.ToString();
		Diamond = _diamond;
		Main.main.Player.SaveData.Diamond += Diamond;
	}
}
