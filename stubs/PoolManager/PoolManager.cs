// Stand-in for Path-o-logical PoolManager (PoolManager, SpawnPool, PrefabPool, SpawnPoolsDict), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		private Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string key]
		{
			get
			{
				SpawnPool pool;
				if (!pools.TryGetValue(key, out pool) || pool == null)
					throw new KeyNotFoundException("A SpawnPool with the name '" + key + "' not found.");
				return pool;
			}
		}

		internal void Add(SpawnPool spawnPool)
		{
			pools[spawnPool.poolName] = spawnPool;
		}

		internal void Remove(SpawnPool spawnPool)
		{
			SpawnPool pool;
			if (pools.TryGetValue(spawnPool.poolName, out pool) && pool == spawnPool)
				pools.Remove(spawnPool.poolName);
		}
	}

	// A pool: its prefabs come from _perPrefabPoolOptions (set in the scene) or from CreatePrefabPool / Spawn(prefab, ...) at run time.
	// Spawned instances are clones of the prefab, reused after Despawn; they are parented under the pool unless dontReparent.
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		public bool dontReparent = false;
		public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

		private List<PrefabPool> prefabPools = new List<PrefabPool>();
		private Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName))
				poolName = gameObject.name.Replace("Pool", "").Replace("(Clone)", "");
			foreach (PrefabPool prefabPool in _perPrefabPoolOptions)
			{
				if (prefabPool != null && prefabPool.prefab != null)
					CreatePrefabPool(prefabPool);
			}
			PoolManager.Pools.Add(this);
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		public PrefabPool CreatePrefabPool(PrefabPool prefabPool)
		{
			if (GetPrefabPool(prefabPool.prefab) != null)
				return prefabPool;
			prefabPools.Add(prefabPool);
			prefabs[prefabPool.prefab.name] = prefabPool.prefab;
			return prefabPool;
		}

		PrefabPool GetPrefabPool(Transform prefab)
		{
			foreach (PrefabPool prefabPool in prefabPools)
			{
				if (prefabPool.prefab == prefab)
					return prefabPool;
			}
			return null;
		}

		public Transform Spawn(string prefabName)
		{
			Transform prefab;
			if (!prefabs.TryGetValue(prefabName, out prefab))
				throw new KeyNotFoundException("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'.");
			return Spawn(prefab, Vector3.zero, Quaternion.identity);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			PrefabPool prefabPool = GetPrefabPool(prefab);
			if (prefabPool == null)
				prefabPool = CreatePrefabPool(new PrefabPool(prefab));

			Transform inst = prefabPool.SpawnInstance(pos, rot);
			if (inst == null)
				return null;
			if (!dontReparent)
				inst.SetParent(transform, true);
			inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			foreach (PrefabPool prefabPool in prefabPools)
			{
				if (prefabPool.spawned.Contains(instance))
				{
					instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
					prefabPool.DespawnInstance(instance);
					if (!dontReparent)
						instance.SetParent(transform, true);
					return;
				}
			}
			Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " not found in SpawnPool");
		}
	}

	[System.Serializable]
	public class PrefabPool
	{
		public Transform prefab;
		public int preloadAmount = 1;
		public bool limitInstances = false;
		public int limitAmount = 100;

		internal List<Transform> spawned = new List<Transform>();
		internal List<Transform> despawned = new List<Transform>();

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}

		internal Transform SpawnInstance(Vector3 pos, Quaternion rot)
		{
			despawned.RemoveAll(t => t == null);
			spawned.RemoveAll(t => t == null);
			Transform inst;
			if (despawned.Count > 0)
			{
				inst = despawned[0];
				despawned.RemoveAt(0);
				inst.position = pos;
				inst.rotation = rot;
				inst.gameObject.SetActive(true);
			}
			else
			{
				if (limitInstances && spawned.Count >= limitAmount)
					return null;
				inst = Object.Instantiate(prefab, pos, rot);
				inst.name += (spawned.Count + 1).ToString("#000");
			}
			spawned.Add(inst);
			return inst;
		}

		internal void DespawnInstance(Transform inst)
		{
			spawned.Remove(inst);
			despawned.Add(inst);
			inst.gameObject.SetActive(false);
		}
	}
}
