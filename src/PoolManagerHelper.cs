/*
 * Wraps two PoolManager spawn pools: Floor, reached through Pool, and Level, reached through
 * LevelPool. Each pool is created on first access, marked static and kept across scene loads, and
 * afterwards looked up by name. Preload registers a prefab with a preload amount, and spawning
 * picks a pool by flag. Despawning checks that the transform is active and belongs to a pool
 * before returning it, and has delayed forms.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defines new custom pool - Floor.
/// It has own preload amount on first scene load and can create/despawn items on-fly with null prefab.
/// </summary>
public class PoolManagerHelper
{
	private const string FloorPoolName = "Floor"; //It can be any name in string format
    private const string LevelPoolName = "Level";

    /// <summary>
    /// Only stored and returned here; nothing in this class reads it.
    /// </summary>
    private static Setting currentLevelPoolSetting = (Setting)(-1);

    public static Setting CurrentLevelPoolSetting
    {
        get { return currentLevelPoolSetting; }
        set { currentLevelPoolSetting = value; }
    }

    public static SpawnPool LevelPool
    {
        get
        {
            if (PoolManager.Pools.ContainsKey(LevelPoolName))
                return PoolManager.Pools[LevelPoolName];
            
            SpawnPool pool = PoolManager.Pools.Create(LevelPoolName);
            pool.gameObject.isStatic = true;
			pool.dontDestroyOnLoad = true;
            return pool;
        }
    }

	public static SpawnPool Pool
	{
		get
		{
			if (PoolManager.Pools.ContainsKey(FloorPoolName))
				return PoolManager.Pools[FloorPoolName];
			else
			{
				SpawnPool pool = PoolManager.Pools.Create(FloorPoolName);
                pool.dontDestroyOnLoad = true;
                pool.gameObject.isStatic = true;
                return pool;        
			}
		}
	}

    /// <summary>
    /// floor = true selects the Level pool, not Floor. Null or inactive transforms, and transforms
    /// not spawned in the chosen pool, are ignored.
    /// </summary>
    public static void Despawn(Transform t, bool floor = false)
    {
        if ((t == null) || (t.gameObject == null))
            return;

        if (!t.gameObject.activeInHierarchy)
            return;

        SpawnPool p = floor ? LevelPool : Pool;
        if (!p.IsSpawned(t))
            return;

        p.Despawn(t);
    }

    public static void DespawnItem(Transform t)
    {
        if ((t == null) || (t.gameObject == null))
            return;

        if (!t.gameObject.activeInHierarchy)
            return;

        // Tries Floor first, then Level, so the caller need not know which pool owns the
        // transform.
        if (Pool.IsSpawned(t))
            Pool.Despawn(t);
        else if (LevelPool.IsSpawned(t))
            LevelPool.Despawn(t);
    }

    /// <summary>
    /// Despawns t after delay seconds in whichever pool owns it; inactive transforms are skipped.
    /// </summary>
    public static void Despawn(Transform t, float delay)
    {
        if (!t.gameObject.activeInHierarchy)
            return;

        if (Pool.IsSpawned(t))
			Pool.Despawn(t, delay);
        else if(LevelPool.IsSpawned(t))
            LevelPool.Despawn(t, delay);
    }

    /// <summary>
    /// Same as the delayed form, but also passes parent to the pool's Despawn.
    /// </summary>
    public static void Despawn(Transform t, Transform parent, float delay)
    {
        if (!t.gameObject.activeInHierarchy)
            return;

        if (Pool.IsSpawned(t))
            Pool.Despawn(t, delay, parent);
        else if (LevelPool.IsSpawned(t))
            LevelPool.Despawn(t, delay, parent);
    }

    /// <summary>
    /// Spawns the current floor piece, or the transition piece when transition is true, into the
    /// Level pool at (0, 0, z).
    /// </summary>
    public static Transform SpawnFloor(float z, bool transition = false)
    {
        cachedVector.z = z;
        return LevelPool.Spawn(transition ? FloorGenerator.Instance.CurrentTransitionTransform : FloorGenerator.Instance.CurrentFloorTransform, cachedVector, Quaternion.identity);
    }

    /// <summary>
    /// Reused by SpawnFloor instead of creating a new vector per call. Only its z is ever written,
    /// so x and y stay 0.
    /// </summary>
    static Vector3 cachedVector = new Vector3();

    public static Transform Spawn(Transform t, Vector3 pos, bool isLevelItem)
    {
        if (isLevelItem)
        {
            return LevelPool.Spawn(t, pos, Quaternion.identity);
        }
        return Pool.Spawn(t, pos, Quaternion.identity);
    }
	
	/// <summary>
	/// Create new Level pool with prefabs
	/// </summary>
	/// <param name="itemPrefabs">prefabs list</param>
	/// <param name="itemPreloadCount">preload count</param>
	public static void LevelPreload(List<GameObject> itemPrefabs, int itemPreloadCount)
    {
	    // Null entries are skipped without logging.
	    foreach (GameObject prefab in itemPrefabs)
	    {
		    if (prefab == null)
		    {
		        continue;
		    }
		    LevelPreload(prefab.transform, itemPreloadCount);
	    }
    }
	
	/// <summary>
	/// Preload item into Level pool
	/// </summary>
	/// <param name="item">prefab</param>
	/// <param name="itemPreloadCount">preload count</param>
	public static void LevelPreload(Transform item, int itemPreloadCount)
	{
	    if (item == null)
	    {
	        Debug.LogError("Don't try to preload null. It's inhumanely.");
	        return;
	    }
		
		// A prefab that is already pooled keeps its first preload amount; later calls with another
		// count change nothing.
		if (LevelPool.GetPrefabPool(item) != null)
		{
            return;
		}
		
		var prefabPool = new PrefabPool(item);
		prefabPool.preloadAmount = itemPreloadCount;
	    LevelPool.CreatePrefabPool(prefabPool);
	}

    /// <summary>
    /// Create new Floor pool with prefabs
    /// </summary>
    /// <param name="itemPrefabs">prefabs list</param>
    /// <param name="itemPreloadCount">preload count</param>
    public static void Preload(List<GameObject> itemPrefabs, int itemPreloadCount)
    {
        foreach (GameObject prefab in itemPrefabs)
        {
            if (prefab == null)
            {
                continue;
            }
            Preload(prefab.transform, itemPreloadCount);
        }
    }

    /// <summary>
    /// Preload item into Floor pool
    /// </summary>
    /// <param name="item">prefab</param>
    /// <param name="itemPreloadCount">preload count</param>
    public static void Preload(Transform item, int itemPreloadCount)
    {
        if ( item == null)
        {
            Debug.LogError("Don't try to preload null. It's inhumanely.");
            return;
        }

        // Same rule as LevelPreload: an existing prefab pool is left as it is.
        if (Pool.GetPrefabPool(item) != null)
        {
            return;
        }

        var prefabPool = new PrefabPool(item);
        prefabPool.preloadAmount = itemPreloadCount;
        Pool.CreatePrefabPool(prefabPool);
    }

    public static void ClearLevelPool()
	{
		// Going through LevelPool creates the pool first if it does not exist yet.
		LevelPool.Clear();
	}
}
