/*
 * Reuses instantiated prefabs through caller-owned lists: each list is the pool, and this class
 * holds no lists itself. Create instantiates an object inactive, names it exactly like its prefab
 * and appends it to the list. Lookups return the first inactive entry, or create a new one when
 * none is free. Returned objects stay inactive until the caller activates them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    /// <summary>
    ///   <para>This is a singleton class, this return the singleton instance of the object pool.</para>
    /// </summary>
    public static ObjectPool Get;

    private void Awake()
    {
        // Only the first instance to wake becomes Get; later instances leave it unchanged.
        if (ObjectPool.Get == null)
        {
            ObjectPool.Get = this;
        }
    }

    public static void PreloadObjects(int totalPreloadObjects, GameObject prefab, Transform parent, List<GameObject> list)
    {
        for (int index = 0; index < totalPreloadObjects; ++index)
            ObjectPool.Create(prefab, parent, list);
    }

    private static GameObject Create(GameObject prefab, Transform parent, List<GameObject> list)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(prefab);
        // Dropping the "(Clone)" suffix lets Object match entries to their prefab by name.
        gameObject.name = prefab.name;
        // Assigning the parent this way keeps the object's world position.
        gameObject.transform.parent = parent;
        gameObject.SetActive(false);
        list.Add(gameObject);
        return gameObject;
    }

    public GameObject Object(GameObject prefab, Transform parent, List<GameObject> list)
    {
        int index = 0;
        while (index < list.Count)
        {
            // An object that is returned but not activated stays inactive, so the next call
            // returns the same one.
            if (!list[index].activeSelf && prefab.name == list[index].name)
                return list[index];
            ++index;
        }
        return ObjectPool.Create(prefab, parent, list);
    }

    public GameObject RandomObject(GameObject prefab, Transform parent, List<GameObject> list)
    {
        int index = 0;
        while (index < list.Count)
        {
            // Any inactive entry qualifies, whatever prefab it came from; prefab is used only when
            // a new object must be created.
            if (!list[index].activeSelf)
                return list[index];
            ++index;
        }
        return ObjectPool.Create(prefab, parent, list);
    }
}
