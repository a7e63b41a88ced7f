/*
 * Each time the pool spawns this effect, schedules its despawn for `time` seconds later.
 */
using UnityEngine;

public class DestroyEffect : MonoBehaviour
{

	public float time;

	void Start ()
	{}

	void OnSpawned()
	{
		PoolManagerHelper.Despawn(transform, PoolManagerHelper.Pool.transform, time);
	}
}
