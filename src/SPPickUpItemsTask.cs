using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A task: the items Granny must pick up.
/// </summary>
public class SPPickUpItemsTask
{
    public List<GameObject> spawnedGameObjects = new List<GameObject>();
}
