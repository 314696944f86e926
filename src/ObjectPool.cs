/*
 * Keeps pools of inactive clones of prefabs so objects can be handed out by reactivating them
 * instead of being instantiated each time. ObjectPool is the scene component that owns the pools
 * and counts frames; PoolDescription holds one prefab's clones, which are children of the owner. A
 * request is matched to a pool by prefab name and served by the first inactive clone found,
 * scanning round-robin. When no clone is free, a growable pool doubles up to a size cap and serves
 * from the new clones; otherwise it refuses every request for the next 30 frames.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PoolDescription
{
	public GameObject prefab;
	public int poolSize;
	[System.NonSerializedAttribute]
	public GameObject[] pool;
	[HideInInspector]
	public int denyUntilFrame;
	[HideInInspector]
	public int iterator;
	[HideInInspector]
	public ObjectPool owner;
	public bool growable;
	public int maxGrowSize = 128;
	public int maxInitialSize = 32;

	public int MaxInitialSize{
		get{
			return maxInitialSize;
		}
	}
	/// <summary>
	/// The owner's limits overwrite this pool's own serialized maxGrowSize and maxInitialSize. All
	/// poolSize clones are built up front, so poolSize must be set before this call.
	/// </summary>
	public void Initialize(ObjectPool owner, int maxGrowSize, int maxInitialSize)
	{
		this.owner = owner;
		this.maxGrowSize = maxGrowSize;
		this.maxInitialSize = maxInitialSize;
		pool = new GameObject[poolSize];
		for (int i = 0; i < poolSize; ++i)
		{
			pool[i] = Instantiate(i);
		}
	}

	public void GrowUp()
	{
		// Doubling starts from at least 1, so an empty pool grows to 1; with maxGrowSize 128, a
		// pool of 100 grows to 128 and then stops.
		int newPoolSize = Mathf.Max(1, poolSize*2);

		if(newPoolSize>maxGrowSize)
		{
			newPoolSize = maxGrowSize;
		}

		if(newPoolSize > poolSize)
		{
			GameObject[] newPool = new GameObject[newPoolSize];
			for (int i = 0; i < poolSize; ++i)
			{
				newPool[i] = pool[i];
			}
			for (int i = poolSize; i < newPoolSize; ++i)
			{
				newPool[i] = Instantiate(i);
			}

			poolSize = newPoolSize;
			pool = newPool;
		}
		else
		{
			// Clearing growable once the cap is reached makes the retry in Create fail over to the
			// 30-frame deny instead of recursing again.
			growable = false;
		}
	}

	/// <summary>
	/// Grows by a fixed amount, clipped to maxGrowSize; for example poolSize 30 plus 25 gives 55.
	/// When the clip leaves the size unchanged, the pool stops being growable.
	/// </summary>
	public void GrowUp(int amount)
	{
		int newPoolSize = poolSize+amount;

		if(newPoolSize>maxGrowSize)
		{
			newPoolSize = maxGrowSize;
		}

		if(newPoolSize != poolSize)
		{
			GameObject[] newPool = new GameObject[newPoolSize];
			for (int i = 0; i < poolSize; ++i)
			{
				newPool[i] = pool[i];
			}
			for (int i = poolSize; i < newPoolSize; ++i)
			{
				newPool[i] = Instantiate(i);
			}

			poolSize = newPoolSize;
			pool = newPool;
		}
		else
		{
			growable = false;
		}
	}

	/// <summary>
	/// The clone is parented under the owner and starts inactive. Its name gets the slot index as
	/// four digits, so slot 3 of a clone named "Spark(Clone)" becomes "Spark(Clone) 0003".
	/// </summary>
	GameObject Instantiate(int index)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		go.transform.parent = owner.transform;
		go.SetActiveRecursively(false);
		go.name = go.name + " " + index.ToString("0000");
		return go;
	}

	public GameObject Create(string name, Vector3 position)
	{

		// While the deny window set below is open, requests return null without scanning the pool.
		if (denyUntilFrame > owner.frame)
			return null;

		for(int i = 0; i < pool.Length; ++i)
		{
			// The scan starts at iterator and wraps around. For a pool of 4 with iterator 3, the
			// slots are tried in the order 3, 0, 1, 2.
			int idx = (iterator + i)%pool.Length;
			GameObject go = pool[idx];
			if (go != null && go.active == false)
			{
				go.transform.position = position;
				go.SetActiveRecursively(true);
				VisualEffect effect = go.GetComponent<VisualEffect>();
				if (effect != null)
					effect.Emit();

				// The next scan begins just after the clone handed out, which spreads reuse over
				// all slots.
				iterator = (idx + 1)%pool.Length;
				return go;
			}
		}

		if (growable)
		{
			GrowUp();
			// After a real growth the new clones are inactive, so this retry finds one. If growth
			// hit the cap, growable is now false and the retry falls through to the deny.
			return Create(name, position);
		}
		else
		{
			// owner.frame advances once per Update, so this blocks requests for about 30 rendered
			// frames.
			denyUntilFrame = owner.frame + 30;
		}

		return null;
	}
}

public class ObjectPool : MonoBehaviour
{
	public PoolDescription[] pools;

	public static ObjectPool instance;

	public int maxGrowSize = 128;
	public int maxInitialSize = 32;

	private List<PoolDescription> _poolList;

	void Awake()
	{
		// The static instance points at the most recent pool that woke up, and OnDestroy clears
		// it.
		instance = this;

		_poolList = new List<PoolDescription>();

		// In the HomeCastleBuilding state the configured pools are skipped and the list stays
		// empty. Requests by GameObject then create pools on demand, and requests by name log an
		// error.
		if(GameManager.Instance != null && GameManager.Instance.CurrentState == GameManager.State.HomeCastleBuilding)
		{
			return;
		}

		foreach (var poolInfo in pools)
		{
			_poolList.Add(poolInfo);
			poolInfo.Initialize(this, maxGrowSize, maxInitialSize);
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public GameObject Create(GameObject obj)
	{
		return Create(obj, Vector3.zero);
	}

	/// <summary>
	/// A prefab with no matching pool gets a new growable pool of one clone. A later miss then
	/// doubles it.
	/// </summary>
	public GameObject Create(GameObject obj, Vector3 position)
	{
		foreach (var pool in _poolList)
		{
			if (pool.prefab.name == obj.name)
			{
				return pool.Create(obj.name, position);
			}
		}

		//not found we are gonna add it to the pool
		PoolDescription newPool = AddPoolElement(obj, 1);
		return newPool.Create(obj.name, position);
	}
	
	public GameObject Create(string name)
	{
		return Create(name, Vector3.zero);
	}

	public GameObject Create(string name, Vector3 position)
	{
		foreach (var pool in _poolList)
		{
			if (pool.prefab.name == name)
			{
				return pool.Create(name, position);
			}
		}
		Debug.LogError("Prefab not found: "+name);
		return null;
	}

	/// <summary>
	/// Returns null when a pool with that name already exists. In that case the pool only grows
	/// while it is still below its initial-size limit, so the result can pass that limit, for
	/// example 30 + 25 = 55.
	/// </summary>
	public PoolDescription TryAddPoolElement(GameObject obj, int size=25)
	{
		foreach (var pool in _poolList)
		{
			if (pool.prefab.name == obj.name)
			{
				// We already have a pool with this name

				if(pool.poolSize<pool.MaxInitialSize)
				{
					pool.GrowUp(size);
				}
				return null;
			}
		}

		return AddPoolElement(obj, size);
	}

	public PoolDescription AddPoolElement(GameObject obj, int size)
	{
		PoolDescription newPool = new PoolDescription();
		newPool.prefab = obj;
		newPool.poolSize = size;
		// growable is set after Initialize, so the first clones are built without it, and this
		// pool can grow on misses.
		newPool.Initialize(this,maxGrowSize, maxInitialSize);
		newPool.growable = true;
		_poolList.Add(newPool);
		return newPool;
	}

	public int frame;

	void Update()
	{
		frame++;
	}
}
