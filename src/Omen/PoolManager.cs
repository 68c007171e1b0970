/*
 * For each prefab name, the pool keeps a free list of inactive objects and a used list of
 * handed-out ones. The component makes itself SharedInstance in Awake, so callers need that object
 * awake first. GetObject reuses the most recently freed object or instantiates the prefab, and
 * callers must activate and place what it returns. Recycle deactivates the object and moves it
 * back under the pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Omen
{
    /// <summary>
    /// Pools of objects made from the prefabs under Resources "Prefabs/NAME", kept inactive under
    /// this object while they are not in use.
    /// </summary>
    public class PoolManager : MonoBehaviour
    {
        public static PoolManager SharedInstance;

        private Dictionary<string, List<GameObject>> _free = new Dictionary<string, List<GameObject>>();
        private Dictionary<string, List<GameObject>> _used = new Dictionary<string, List<GameObject>>();

        void Awake()
        {
            SharedInstance = this;
        }

        /// <summary>
        /// The first lookup of a name creates an empty list, so both dictionaries gain entries even
        /// for names with no prefab.
        /// </summary>
        private static List<GameObject> Pool(Dictionary<string, List<GameObject>> pools, string name)
        {
            if (!pools.TryGetValue(name, out List<GameObject> pool))
            {
                pool = new List<GameObject>();
                pools[name] = pool;
            }
            return pool;
        }

        // Returns an inactive object, or null when there is no prefab of that name.
        public GameObject GetObject(string name)
        {
            List<GameObject> free = Pool(_free, name);
            GameObject go = null;
            // Destroyed objects are dropped.
            while (go == null && free.Count > 0)
            {
                go = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
            if (go == null)
            {
                GameObject prefab = Resources.Load<GameObject>("Prefabs/" + name);
                if (prefab == null)
                {
                    return null;
                }
                go = Instantiate(prefab);
                go.SetActive(false);
                go.transform.parent = transform;
            }
            Pool(_used, name).Add(go);
            return go;
        }

        public void Recycle(string name, GameObject go)
        {
            // The object is taken off the used list before the null test, so a destroyed one
            // leaves that list without being pooled. Nothing checks that go came from this name's
            // used list; it joins the free list either way.
            Pool(_used, name).Remove(go);
            if (go == null)
            {
                return;
            }
            go.SetActive(false);
            go.transform.parent = transform;
            Pool(_free, name).Add(go);
        }

        public void RecycleAll(string name)
        {
            // Walks a copy because Recycle removes entries from the used list.
            foreach (GameObject go in Pool(_used, name).ToArray())
            {
                Recycle(name, go);
            }
        }
    }
}
