/*
 * Keeps inactive copies of one prefab under the pool's transform. InitPool instantiates count more
 * copies. BackToPool deactivates every copy and reparents it back, so copies handed out are found
 * and reset again.
 */
using UnityEngine;
using System.Collections.Generic;

public class P_ObjectPool : MonoBehaviour
{
	// the item the pool copies
	public GameObject Item;
	public List<GameObject> Pool = new List<GameObject>();

	public int Count {
		get { return Pool.Count; }
	}
}

public static class P_PoolHelper
{
	public static void InitPool(P_ObjectPool pool, int count){
		for (int i = 0; i < count; i++) {
			GameObject item = Object.Instantiate(pool.Item);
			item.transform.SetParent(pool.transform, false);
			item.SetActive(false);
			pool.Pool.Add(item);
		}
	}

	public static void BackToPool(P_ObjectPool pool){
		for (int i = 0; i < pool.Count; i++) {
			pool.Pool[i].SetActive(false);
			pool.Pool[i].transform.SetParent(pool.transform, false);
		}
	}
}
