/*
 * Builds, in code, every scene object a run needs, and returns a Level that holds the objects the
 * driver later reads or calls. SinglePlayer makes the single-player manager, the toddler, task
 * items, doors, a taser and Granny with her body, movement and AI components. Multiplayer makes
 * only a server LevelManager. Both make a NetworkController and a spawn manager from
 * BuildSpawnManager, whose flag decides whether the multiplayer-only groups are added. Spawn
 * locations are named groups of child markers, laid out in rows away from the hand-placed objects.
 */
using System.Collections.Generic;
using Pathfinding;
using RootMotion.Dynamics;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Builds a level the way its scene holds it: objects, tags, components, inspector values, prefabs (which
/// never run) and spawn markers, each with a preview child. Nothing runs until the player loop does.
/// </summary>
public class Level
{
    /// <summary>
    /// The door objects and the AI's task raycast mask both use this layer, so changing it here
    /// changes both together.
    /// </summary>
    public const int DoorLayer = 8;
    /// <summary>
    /// SinglePlayer fills every field below; Multiplayer sets only spawnManager, so the rest stay
    /// null or empty there.
    /// </summary>
    public SpawnManager spawnManager;
    public GameObject granny, toddler, taser;
    public SPGrannyAI ai;
    public SPGrannyTaskManager taskManager;
    public List<GameObject> doors = new List<GameObject>();

    public static Level SinglePlayer()
    {
        Level level = new Level();
        new GameObject("SPLevelManager").AddComponent<SPLevelManager>();
        new GameObject("NetworkController").AddComponent<NetworkController>();
        level.spawnManager = BuildSpawnManager(false);

        // The "Toddler" tag is how the kicking script and shootables find it with FindWithTag, and
        // a shot counts as a hit only on a collider with that tag. The collider added below is
        // what lets such a raycast hit it.
        level.toddler = Place(new GameObject("Toddler") { tag = "Toddler" }, new Vector3(-3, 0, 21), new Vector3(0.5f, 3, 0.5f));
        level.toddler.AddComponent<BoxCollider>();
        level.toddler.AddComponent<SPHealthScript>();

        level.taskManager = new GameObject("TaskManager").AddComponent<SPGrannyTaskManager>();
        // The pills go in the dementia list, which the task manager searches by object name when
        // the medication is collected, so the name must match.
        level.taskManager.spawnedDementiaList.Add(Item<BoxCollider>("Pills", new Vector3(0, 0.5f, 10)));
        // Two tasks of two items each: task 0 is Book and Vase, task 1 is Cup and Photo.
        // OnItemCollected finds items by name within the current task, so names in one task must
        // differ.
        level.taskManager.TaskList.Add(Task(Item<MeshCollider>("Book", new Vector3(-6, 0.5f, 18)), Item<MeshCollider>("Vase", new Vector3(6, 0.5f, 24))));
        level.taskManager.TaskList.Add(Task(Item<MeshCollider>("Cup", new Vector3(12, 0.5f, 12)), Item<MeshCollider>("Photo", new Vector3(12, 0.5f, 0))));
        // The Animator's "Open" bool is the door's state. The hall door starts open and the
        // bedroom door starts closed.
        level.doors.Add(Door("HallDoor", new Vector3(0, 1, 5), true));
        level.doors.Add(Door("BedroomDoor", new Vector3(12, 1, 0.8f), false));

        level.taser = Place(new GameObject("Taser"), new Vector3(4, 0.5f, 14), new Vector3(0.2f, 0.2f, 0.2f));
        SPTaser taser = level.taser.AddComponent<SPTaser>();
        // Both values are set, so the taser starts full with two shots.
        taser.ammo = taser.maxAmmo = 2;

        // Granny is never placed, so she stands at the origin.
        level.granny = new GameObject("Granny") { tag = "Granny" };
        level.granny.AddComponent<Rigidbody>();
        level.granny.AddComponent<BoxCollider>();
        Animator animator = level.granny.AddComponent<Animator>();
        // This is the state KickFinished returns her to.
        animator.Play("Grounded Directional");
        SPIMS ims = level.granny.AddComponent<SPIMS>();
        // With no inspector, the body's references are wired here by hand.
        ims.animator = animator;
        ims.Puppet = level.granny.AddComponent<BehaviourPuppet>();
        ims.PM = level.granny.AddComponent<PuppetMaster>();
        // The Hips child sits at world (0,1,0) under Granny, and PickUpObject parents held items
        // to it at zero local offset.
        ims.hipTarget = Place(new GameObject("Hips"), new Vector3(0, 1, 0), Vector3.one, level.granny.transform).transform;
        SPHealthScript health = level.granny.AddComponent<SPHealthScript>();
        // She starts at 60 of a maximum of 500, so AddHealth(100) gives 160, and only amounts past
        // 440 are cut off by the cap.
        health.health = 60;
        health.MaxHealth = 500;
        // SPIMS is added above these because their Awake looks it up with GetComponent. Unity runs
        // Awake as the component is added to an active object.
        level.granny.AddComponent<SPGrannyKickingScript>();
        level.granny.AddComponent<SPGrannySprintScript>();
        level.granny.AddComponent<AIPath>();
        // This also reads SPGrannySprintScript in Awake, so it must come after the sprint script.
        level.granny.AddComponent<SPThirdPersonUserControl>();
        level.ai = level.granny.AddComponent<SPGrannyAI>();
        level.ai.granny = level.granny;
        level.ai.toddler = level.toddler;
        // 1 << 8 = 256, a mask that selects only the door layer.
        level.ai.taskRaycastLayerMask = 1 << DoorLayer;
        return level;
    }

    public static Level Multiplayer()
    {
        new GameObject("LevelManager").AddComponent<LevelManager>().isServer = true;
        new GameObject("NetworkController").AddComponent<NetworkController>();
        // Only spawnManager is set; the player joins later from the driver.
        return new Level { spawnManager = BuildSpawnManager(true) };
    }

    /// <summary>
    /// The parent is set first, and position is world space, so the object lands at the given world
    /// point whatever the parent is. Scale is local. A null parent makes it a root object.
    /// </summary>
    static GameObject Place(GameObject gameObject, Vector3 position, Vector3 scale, Transform parent = null)
    {
        gameObject.transform.SetParent(parent);
        gameObject.transform.position = position;
        gameObject.transform.localScale = scale;
        return gameObject;
    }

    /// <summary>
    /// Every task item is 0.3 on each side. T picks its collider: BoxCollider for the pills,
    /// MeshCollider for the others.
    /// </summary>
    static GameObject Item<T>(string name, Vector3 position) where T : Collider, new()
    {
        GameObject item = Place(new GameObject(name), position, new Vector3(0.3f, 0.3f, 0.3f));
        item.AddComponent<SPTaskItem>();
        item.AddComponent<T>();
        return item;
    }

    static SPPickUpItemsTask Task(params GameObject[] items)
    {
        // The params array is copied into a fresh list owned by the task.
        return new SPPickUpItemsTask { spawnedGameObjects = new List<GameObject>(items) };
    }

    static GameObject Door(string name, Vector3 position, bool open)
    {
        // Tag and layer are set in the initializer, before Place. Each door is 2 wide, 3 tall and
        // 0.2 deep.
        GameObject door = Place(new GameObject(name) { tag = "Door", layer = DoorLayer }, position, new Vector3(2, 3, 0.2f));
        door.AddComponent<SPDoorScript>();
        door.AddComponent<Animator>().SetBool("Open", open);
        door.AddComponent<BoxCollider>();
        return door;
    }

    static GameObject Prefab(string name)
    {
        return new GameObject(name) { isPrefab = true };
    }

    static GameObject[] Prefabs(params string[] names)
    {
        // ConvertAll keeps the order of the names.
        return System.Array.ConvertAll(names, Prefab);
    }

    /// <summary>
    /// A marker group under the spawn manager, each marker with a preview child.
    /// </summary>
    static void Markers(Transform spawnManager, string group, params Vector3[] positions)
    {
        // The group sits at the origin with unit scale, so each marker's world position equals the
        // position given.
        Transform parent = Place(new GameObject(group), Vector3.zero, Vector3.one, spawnManager).transform;
        for (int i = 0; i < positions.Length; i++)
        {
            // Markers are named group plus index, for example "ChestSpawnLocations0". Child order
            // follows the index, which the door tweaks rely on.
            GameObject marker = Place(new GameObject(group + i), positions[i], Vector3.one, parent);
            Place(new GameObject("Preview"), positions[i], Vector3.one, marker.transform);
        }
    }

    /// <summary>
    /// Positions run along x from 40 in steps of 2, at height 0 and the given z. For example,
    /// Row(3, 3) gives (40,0,3), (42,0,3) and (44,0,3). Hand-placed objects lie between x -8 and
    /// 12.
    /// </summary>
    static Vector3[] Row(float z, int count)
    {
        Vector3[] positions = new Vector3[count];
        for (int i = 0; i < count; i++)
            positions[i] = new Vector3(40 + 2 * i, 0, z);
        return positions;
    }

    static SpawnManager BuildSpawnManager(bool multiplayer)
    {
        SpawnManager spawner = new GameObject("SpawnManager").AddComponent<SpawnManager>();
        Transform tr = spawner.transform;

        GameObject candles = Place(new GameObject("CandleSpawner"), Vector3.zero, Vector3.one, tr);
        // Deactivated before its component is added, so the spawner's Awake does not run when it
        // is added.
        candles.SetActive(false);
        ObjectSpawner candleSpawner = candles.AddComponent<ObjectSpawner>();
        candleSpawner.prefabMP = Prefab("CandleMP");
        candleSpawner.prefabSP = Prefab("CandleSP");
        // These are plain children with no preview, and ObjectSpawner spawns at every child
        // transform: two candles, at (40,0,0) and (42,0,0).
        foreach (Vector3 position in Row(0, 2))
            Place(new GameObject("CandleMarker"), position, Vector3.one, candles.transform);

        spawner.chestPrefabMP = Prefab("ChestMP");
        spawner.chestPrefabSP = Prefab("ChestSP");
        spawner.knifeObjectsMP = Prefabs("KnifeMP", "CleaverMP");
        spawner.knifeObjectsSP = Prefabs("KnifeSP", "CleaverSP");
        spawner.toolObjectsMP = Prefabs("HammerMP", "WrenchMP", "ScrewdriverMP");
        spawner.toolObjectsSP = Prefabs("HammerSP", "WrenchSP", "ScrewdriverSP");
        Markers(tr, "ChestSpawnLocations", Row(3, 3));
        spawner.bigChestPrefabMP = Prefab("BigChestMP");
        spawner.bigChestPrefabSP = Prefab("BigChestSP");
        spawner.molotovPrefabMP = Prefab("MolotovMP");
        spawner.molotovPrefabSP = Prefab("MolotovSP");
        spawner.grenadePrefabMP = Prefab("GrenadeMP");
        spawner.grenadePrefabSP = Prefab("GrenadeSP");
        // Only the single-player grenade carries the script; with no arm times set it waits as a
        // pickup.
        spawner.grenadePrefabSP.AddComponent<SPGrenade>();
        Markers(tr, "BigChestSpawnLocations", Row(6, 2));
        spawner.secretBookcasePrefab = Prefab("SecretBookcase");
        Markers(tr, "SecretDoorBookCaseSpawnLocations", Row(9, 1));
        spawner.lockerPrefab = Prefab("Locker");
        Markers(tr, "LockerSpawnLocations", Row(12, 2));
        spawner.coffinPrefab = Prefab("Coffin");
        Markers(tr, "CoffinSpawnLocations", Row(15, 1));
        spawner.grannysItemsMP = Prefabs("BroomMP", "PanMP");
        spawner.grannysItemsSP = Prefabs("BroomSP", "PanSP");
        spawner.grannysItemsSpawnAmount = 3;
        Markers(tr, "GrannysItemsSpawnLocations", Row(18, 3));
        spawner.keyPrefabMP = Prefab("KeyMP");
        spawner.keyPrefabSP = Prefab("KeySP");
        spawner.keySpawnAmount = 2;
        Markers(tr, "KeySpawnLocations", Row(21, 2));
        spawner.healthObjectMP = Prefab("HealthPackMP");
        spawner.healthObjectSP = Prefab("HealthPackSP");
        // Only spawned copies run Awake, so only they enter SPGameManager.consumablesList, whose
        // count the driver watches.
        spawner.healthObjectSP.AddComponent<SPConsumable>();
        spawner.healthSpawnAmount = 2;
        Markers(tr, "HealthSpawnLocations", new Vector3(-8, 0.5f, 14), new Vector3(9, 0.5f, 18));
        spawner.tikiPrefabMP = Prefab("TikiTorchMP");
        spawner.tikiPrefabSP = Prefab("TikiTorchSP");
        // The driver recognises a torch as a Rigidbody with a child named "Tiki", and reports it
        // standing while it stays kinematic.
        spawner.tikiPrefabSP.tag = "Interactable";
        spawner.tikiPrefabSP.transform.localScale = new Vector3(0.3f, 2, 0.3f);
        spawner.tikiPrefabSP.AddComponent<Rigidbody>().isKinematic = true;
        spawner.tikiPrefabSP.AddComponent<BoxCollider>();
        Place(new GameObject("Tiki"), Vector3.zero, Vector3.one, spawner.tikiPrefabSP.transform);
        spawner.tikiSpawnAmount = 0;
        // Each spawn adds 2 to the torch amount; the second (ForceSpawnForTesting on a server) needs 4 markers.
        Markers(tr, "TikiSpawnLocations", multiplayer ? Row(24, 4) : new[] { new Vector3(0.3f, 0, 7), new Vector3(44, 0, 24) });
        spawner.rockPrefabMP = Prefab("RockMP");
        spawner.rockPrefabSP = Prefab("RockSP");
        spawner.rockSpawnAmount = 2;
        Markers(tr, "RocksSpawnLocations", Row(27, 2));
        // Single-player stops here, before the breakables and multiplayer-only groups.
        if (!multiplayer)
            return spawner;

        spawner.breakableCabinet = Prefab("Cabinet");
        spawner.breakableChair = Prefab("Chair");
        spawner.breakableOfficeChair = Prefab("OfficeChair");
        spawner.breakableLamp = Prefab("Lamp");
        spawner.breakableSingleCouch = Prefab("SingleCouch");
        spawner.breakableTV = Prefab("TV");
        spawner.breakableSpeaker = Prefab("Speaker");
        string[] throwables = { "Cabinet", "Chair", "OfficeChair", "Lamp", "SingleCouch", "TV", "Speaker" };
        for (int i = 0; i < throwables.Length; i++)
            Markers(tr, throwables[i] + "SpawnLocations", Row(30 + 3 * i, 1));
        spawner.buffedItemsMP = Prefabs("GoldenKnifeMP", "GoldenPanMP");
        spawner.buffedItemsSP = Prefabs("GoldenKnifeSP", "GoldenPanSP");
        spawner.buffedItemsSpawnAmount = 2;
        Markers(tr, "BuffedItemsSpawnLocations", Row(51, 2));
        spawner.toddlersClosetPrefabMP = Prefab("ToddlersCloset");
        Markers(tr, "ToddlersDoor", Row(54, 1));
        spawner.closetPrefabMP = Prefab("Closet");
        Markers(tr, "ClosetSpawnLocations", Row(57, 2));
        spawner.fireExtinguisherMP = Prefab("FireExtinguisherMP");
        spawner.fireExtinguisherSP = Prefab("FireExtinguisherSP");
        Markers(tr, "FireExtinguisherSpawnLocations", Row(60, 2));
        spawner.doorPrefab = Prefab("Door");
        // DoorScript's Awake adds each running copy to GameManager.doorObjectList.
        spawner.doorPrefab.AddComponent<DoorScript>();
        spawner.victorianDoorPrefab = Prefab("VictorianDoor");
        spawner.victorianDoorPrefab.AddComponent<DoorScript>();
        Markers(tr, "DoorSpawnLocations", Row(63, 3));
        // Doors take their marker's rotation and scale; one scaled below 0.5 on x is locked.
        Transform doorMarkers = tr.Find("DoorSpawnLocations");
        // The first door marker is turned 90 degrees about y.
        doorMarkers.GetChild(0).localRotation = Quaternion.Euler(0, 90, 0);
        doorMarkers.GetChild(1).localScale = new Vector3(0.3f, 1, 1);
        // With x at 1.5 this door is wider and taller, and stays unlocked.
        doorMarkers.GetChild(2).localScale = new Vector3(1.5f, 2, 1);
        return spawner;
    }
}
