using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands spawned objects to the network. There is no network library here: it keeps the objects handed
/// to it, which the clients would receive.
/// </summary>
public class NetworkController : MonoBehaviour
{
    public static NetworkController instance;
    public List<GameObject> networkObjects = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    public void SpawnObjectForSpawnManager(GameObject spawned)
    {
        networkObjects.Add(spawned);
    }
}
