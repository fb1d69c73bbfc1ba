// Stand-in for PathologicalGames' PoolManager: named pools of reusable instances. Spawn reuses a
// despawned instance of the prefab or instantiates one under the pool, active; Despawn deactivates it.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {

	public static class PoolManager {
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict : Dictionary<string, SpawnPool> {
		public SpawnPool Create(string poolName) {
			SpawnPool pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
			this[poolName] = pool;
			return pool;
		}
	}

	public class SpawnPool : MonoBehaviour {
		/// <summary>The host fills this with the prefabs, by the names the scripts ask for.</summary>
		public Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
		readonly Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();
		readonly List<Transform> despawned = new List<Transform>();

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) {
			Transform t = despawned.Find(d => d != null && spawned[d] == prefabName);
			if (t != null) {
				despawned.Remove(t);
				t.position = pos;
				t.rotation = rot;
				t.gameObject.SetActive(true);
				return t;
			}
			t = Instantiate(prefabs[prefabName], pos, rot);
			t.parent = transform;
			spawned[t] = prefabName;
			return t;
		}

		public void Despawn(Transform t) {
			t.gameObject.SetActive(false);
			despawned.Add(t);
		}
	}
}
