using UnityEngine;

/// <summary>
/// Spawns its prefab at each of its child markers: the single-player copy in single-player, else the
/// multiplayer copy, handed to the NetworkController.
/// </summary>
public class ObjectSpawner : MonoBehaviour, ISpawner
{
    public GameObject prefabMP, prefabSP;

    public void SpawnObjects()
    {
        foreach (Transform marker in transform)
        {
            GameObject spawned = Instantiate(SpawnManager.IsSinglePlayer ? prefabSP : prefabMP, marker.position, marker.rotation);
            if (!SpawnManager.IsSinglePlayer)
                NetworkController.instance.SpawnObjectForSpawnManager(spawned);
        }
    }
}
