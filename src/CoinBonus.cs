/*
 * Pooled coins fly from a point to the level's coin counter, and each adds its share of the gold
 * when it lands. Spawn splits a value across five coins, and TotalCoinBonus counts coins still in
 * flight.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class CoinBonus : MonoBehaviour
{
	public int Value;
	
	/// <summary>
	/// Goes up and down through the pool's spawn and despawn callbacks, so it counts live coins.
	/// </summary>
	public static int TotalCoinBonus = 0;
	
	void Start()
	{
	}

	void Update()
	{
	}
	
	void OnSpawned()
	{
		TotalCoinBonus++;
	}

	void OnDespawned()
	{
		TotalCoinBonus--;
	}

	public static void Spawn(int value, Vector3 pos)
	{
		float delay = 0;
		for (int coin = 1; coin <= 5; coin++)
		{
			Transform transform = PoolManager.Pools ["level"].Spawn ("CoinBonus", pos, Quaternion.identity);
			// The first coin also carries the remainder. With value 23, the first coin gets 23/5 +
			// 3 = 7 and the other four get 4 each, for 23 in total.
			transform.GetComponent<CoinBonus>().Play(value / 5 + (coin == 1 ? value % 5 : 0), delay);
			delay += 0.2f;
		}
	}

	private void Play(int value, float delay)
	{
		Value = value;
		
		transform.localScale = new Vector3( 0, 0, 1 );
		
		Vector3 middle = Vector3.Lerp(transform.position, Level.instance.CoinGameObject.transform.position, 0.5f);
		// The curve bends through the midpoint, shifted by a random offset of up to 100 units on x
		// and y.
		Vector3[] arr_path = {transform.position, new Vector3(middle.x + Random.Range(-100, 100), middle.y + Random.Range(-100, 100), 0), Level.instance.CoinGameObject.transform.position};
		transform.DOPath( arr_path, 1.5f + delay, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.InOutSine).OnComplete(Completed);
		transform.DOScale(Vector3.one * 0.7f, 0.6f).SetEase(Ease.OutBack);
		// The shrink starts at 1.2 s + delay and ends with the path at 1.5 s + delay.
		transform.DOScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f).SetEase(Ease.OutBack).SetDelay(1.2f + delay);
	}

	private void Completed()
	{
		PoolManager.Pools ["level"].Despawn(transform);
		
		// Gold is credited on arrival, not at spawn.
		Main.main.Player.SaveData.Gold += Value;
		
		MasterAudio.PlaySound("sfx-coins");
	}
}
