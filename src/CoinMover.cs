using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coins flying from one label to another while a payment counts: Spawn starts a stream of coins,
/// Stop ends the stream and lets the coins in the air land, Reset clears everything at once.
/// </summary>
public class CoinMover : MonoBehaviour
{
	public GameObject prefabCoin;
	public float spawnInterval = 0.1f;
	public float flightTime = 0.5f;

	Transform from;
	Transform to;
	bool spawning;
	float spawnTimer;
	List<Transform> coins = new List<Transform>();
	List<float> coinProgress = new List<float>();

	public void Spawn(Transform from_, Transform to_)
	{
		from = from_;
		to = to_;
		spawning = true;
		spawnTimer = 0f;
	}

	public void Stop()
	{
		spawning = false;
	}

	public void Reset()
	{
		spawning = false;
		foreach (Transform coin in coins)
		{
			if (coin != null)
			{
				Destroy(coin.gameObject);
			}
		}
		coins.Clear();
		coinProgress.Clear();
	}

	/// <summary>
	/// Coins are spawning or in the air. A hidden mover shows none.
	/// </summary>
	public bool IsActive()
	{
		return isActiveAndEnabled && (spawning || coins.Count > 0);
	}

	void Update()
	{
		if (from == null || to == null)
		{
			Reset();
			return;
		}
		if (spawning)
		{
			spawnTimer -= Time.deltaTime;
			if (spawnTimer <= 0f)
			{
				spawnTimer += spawnInterval;
				GameObject coin = prefabCoin != null ? Instantiate(prefabCoin, transform) : new GameObject("Coin");
				coin.transform.SetParent(transform, false);
				coin.transform.position = from.position;
				coins.Add(coin.transform);
				coinProgress.Add(0f);
			}
		}
		for (int i = coins.Count - 1; i >= 0; i--)
		{
			coinProgress[i] += flightTime > 0f ? Time.deltaTime / flightTime : 1f;
			if (coins[i] == null || coinProgress[i] >= 1f)
			{
				if (coins[i] != null)
				{
					Destroy(coins[i].gameObject);
				}
				coins.RemoveAt(i);
				coinProgress.RemoveAt(i);
				continue;
			}
			coins[i].position = Vector3.Lerp(from.position, to.position, coinProgress[i]);
		}
	}
}
