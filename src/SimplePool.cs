using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool for every pooled prefab: Spawn reuses an inactive copy kept by Despawn, or instantiates
/// a new one, and starts it with "startBullet" ("setAlive" too when it was reused).
/// </summary>
public class SimplePool : MonoBehaviour {

    public static SimplePool instance = null;

    // Inactive copies of each prefab, and the prefab each spawned copy came from.
    private Dictionary<GameObject, Stack<GameObject>> pool = new Dictionary<GameObject, Stack<GameObject>>();
    private Dictionary<GameObject, GameObject> prefabs = new Dictionary<GameObject, GameObject>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// With a parent the copy is parented and the position is local; without one it stands at the
    /// scene root.
    /// </summary>
    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject obj = null;
        bool reused = false;
        Stack<GameObject> kept;
        if (pool.TryGetValue(prefab, out kept))
        {
            // Copies left in a scene that was unloaded are destroyed, and are skipped here.
            while (kept.Count > 0 && obj == null)
            {
                obj = kept.Pop();
            }
            reused = obj != null;
        }
        if (!reused)
        {
            obj = Instantiate(prefab);
            prefabs[obj] = prefab;
        }

        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = position;
        obj.transform.rotation = rotation;
        obj.SetActive(true);

        obj.SendMessage("startBullet", SendMessageOptions.DontRequireReceiver);
        if (reused)
        {
            obj.SendMessage("setAlive", SendMessageOptions.DontRequireReceiver);
        }
        return obj;
    }

    /// <summary>
    /// Hides the object and keeps it for the next Spawn of its prefab; one that the pool did not
    /// spawn is only hidden.
    /// </summary>
    public void Despawn(GameObject obj)
    {
        obj.SetActive(false);
        GameObject prefab;
        if (prefabs.TryGetValue(obj, out prefab))
        {
            if (!pool.ContainsKey(prefab))
            {
                pool[prefab] = new Stack<GameObject>();
            }
            pool[prefab].Push(obj);
        }
    }
}
