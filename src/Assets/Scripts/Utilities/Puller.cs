/*
 * Reuses a ring of five instances per effect type. The first request for a type instantiates them,
 * inactive, under the pooler. Every request then takes the next instance in turn, moves it and
 * restarts it.
 */
using System.Collections.Generic;
using UnityEngine;

//Pool of effect objects, one per FxType
public class Puller : MSingleton<Puller>
{
    private const int OBJECTS_PER_TYPE = 5;

    //Indexed by (int)FxType
    public GameObject[] prefabs;

    private readonly Dictionary<FxType, List<GameObject>> _pools = new Dictionary<FxType, List<GameObject>>();
    private readonly Dictionary<FxType, int> _nextObject = new Dictionary<FxType, int>();

    public void GetObject(FxType type, Vector3 position, Quaternion rotation)
    {
        List<GameObject> pool = GetPool(type);
        int index = _nextObject[type];
        // Round robin: with five objects, the sixth request reuses the first one, even if that one
        // is still playing.
        _nextObject[type] = (index + 1) % pool.Count;

        GameObject obj = pool[index];
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.SetActive(false);
        // Turning the object off and then on runs its enable logic again, so a reused effect
        // starts over.
        obj.SetActive(true);
    }

    List<GameObject> GetPool(FxType type)
    {
        List<GameObject> pool;
        if (_pools.TryGetValue(type, out pool))
            return pool;

        pool = new List<GameObject>();
        for (int i = 0; i < OBJECTS_PER_TYPE; i++)
        {
            GameObject obj = Instantiate(prefabs[(int)type], transform);
            obj.SetActive(false);
            pool.Add(obj);
        }

        _pools[type] = pool;
        _nextObject[type] = 0;
        return pool;
    }
}
