using UnityEngine;

/// <summary>
/// Each pool is a child of this object, named after the pool, that holds its idle objects.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public static PoolManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public GameObject Spawn(string poolName, Transform parent)
    {
        GameObject spawned = transform.Find(poolName).GetChild(0).gameObject;
        spawned.transform.SetParent(parent);
        spawned.SetActive(true);
        return spawned;
    }

    public void Despawn(string poolName, GameObject despawned)
    {
        despawned.SetActive(false);
        despawned.transform.SetParent(transform.Find(poolName));
    }
}
