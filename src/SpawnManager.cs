/*
 * Fills a level with objects at runtime by reading empty marker children grouped under named child
 * transforms of this object, then instantiating prefabs at each marker's position and rotation.
 * Start picks a path: in single player, detected by an SPLevelManager instance, it spawns local
 * single-player prefabs; on a multiplayer server it spawns multiplayer prefabs and passes them to
 * NetworkController. Fixed spawners put one object on every marker, while amount-driven spawners
 * pick random markers and remove each used one from their pool. Afterwards DelayMPSpawns waits for
 * players and then SyncDoorScale fits networked doors to their markers.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    [Header("Big Throwable Items")]
    public GameObject breakableCabinet;
    public GameObject breakableChair;
    public GameObject breakableOfficeChair;
    public GameObject breakableLamp;
    public GameObject breakableSingleCouch;
    public GameObject breakableTV;
    public GameObject breakableSpeaker;
    /// <summary>
    /// Shared by all seven big-throwable spawners, each of which overwrites it with its own marker
    /// group before looping, so after Start it holds only the speaker markers.
    /// </summary>
    public List<GameObject> bigThrowableItemsSpawnPoints = new List<GameObject>();

    [Header("Grannys defensive item")]
    public int grannysItemsSpawnAmount;
    public List<GameObject> grannysItemsSpawnPoints = new List<GameObject>();
    /// <summary>
    /// Parallel arrays read with the same itemIndex, whose bound is checked against grannysItemsMP
    /// only, so grannysItemsSP needs at least as many entries.
    /// </summary>
    public GameObject[] grannysItemsMP, grannysItemsSP;

    [Header("Fire Extinguisher")]
    public GameObject fireExtinguisherMP;
    [Header("Fire Extinguisher")]
    public GameObject fireExtinguisherSP;
    public List<GameObject> fireExtinguisherSpawnPoints = new List<GameObject>();

    [Header("Item Buffs")]
    public int buffedItemsSpawnAmount;
    public List<GameObject> buffedItemsSpawnPoints = new List<GameObject>();
    /// <summary>
    /// Same pairing as the granny items: the index is bounded by buffedItemsMP.Length and also used
    /// to read buffedItemsSP.
    /// </summary>
    public GameObject[] buffedItemsMP, buffedItemsSP;

    [Header("Windows")]
    public int windowSpawnAmount;
    public List<GameObject> windowSpawnPoints = new List<GameObject>();
    public GameObject windowPrefab;

    [Header("Door")]
    public bool useVictorianDoor;
    public GameObject victorianDoorPrefab;
    public GameObject doorPrefab;
    public List<GameObject> doorSpawnPoints = new List<GameObject>();
    /// <summary>
    /// Filled by SyncDoorScale with door markers in child order, and never cleared; entry i is
    /// paired with door i in GameManager.doorObjectList.
    /// </summary>
    public List<Transform> doorScaleList = new List<Transform>();

    [Header("Coffin")]
    public GameObject coffinPrefab;
    public List<GameObject> coffinSpawnPoints = new List<GameObject>();

    [Header("Locker")]
    public GameObject lockerPrefab;
    public List<GameObject> lockerSpawnPoints = new List<GameObject>();

    [Header("Keys")]
    public int keySpawnAmount;
    public GameObject keyPrefabMP, keyPrefabSP;
    public List<GameObject> keySpawnPoints = new List<GameObject>();

    [Header("Health Objects")]
    public int healthSpawnAmount;
    public GameObject healthObjectMP, healthObjectSP;
    public List<GameObject> healthSpawnPoints = new List<GameObject>();

    [Header("Tiki Torch")]
    public int tikiSpawnAmount;
    public GameObject tikiPrefabMP, tikiPrefabSP;
    public List<GameObject> tikiSpawnPoints = new List<GameObject>();

    [Header("Chests and items")]
    public GameObject chestPrefabMP, chestPrefabSP;
    public GameObject[] knifeObjectsMP, knifeObjectsSP;
    public GameObject[] toolObjectsMP, toolObjectsSP;
    public List<GameObject> chestSpawnPoints = new List<GameObject>();
    public List<GameObject> chestItemSpawnPoints = new List<GameObject>();
    /// <summary>
    /// Persists between SpawnChestItem calls and cycles 0, 1, 0, 1, so consecutive chests alternate
    /// a knife and a tool, continuing across repeated SpawnChests calls.
    /// </summary>
    private int smallChestIndex;

    [Header("Big chest for good items")]
    public GameObject bigChestPrefabMP, bigChestPrefabSP;
    public int molotovAmount, grenadeAmount;
    public GameObject molotovPrefabMP, molotovPrefabSP, grenadePrefabMP, grenadePrefabSP;
    public List<GameObject> bigChestSpawnPoints = new List<GameObject>();
    private int bigChestItemIndex;

    [Header("Closet")]
    public GameObject closetPrefabMP;
    public List<GameObject> closetSpawnPoints = new List<GameObject>();

    [Header("Toddlers Closet")]
    public GameObject toddlersClosetPrefabMP;

    [Header("Secret Bookcase")]
    public GameObject secretBookcasePrefab;

    [Header("Rocks")]
    public int rockSpawnAmount;
    public GameObject rockPrefabMP, rockPrefabSP;
    public List<GameObject> rockSpawnPoints = new List<GameObject>();

    // Each town's settings, read at PlayerPrefs "QueuedTown". The game has one town.
    public static List<Town> towns = new List<Town> { new Town { dementiaMeter = 500 } };

    /// <summary>
    /// Assigned only in the single-player branch of Start.
    /// </summary>
    public static GameObject publicGrenadePrefabSP;//Used for the NPC to spawn grenades. Cant acces them otherwise, easier this way instead of finding the placeholder.

    /// <summary>
    /// Every single-player versus multiplayer choice in this class goes through this check, so it
    /// only depends on whether SPLevelManager.instance is set when the call happens.
    /// </summary>
    public static bool IsSinglePlayer { get { return SPLevelManager.instance != null; } }

    #region SPAWN EDITOR ONLY
    /// <summary>
    /// Same spawn sequence as the server branch of Start, gated on a LevelManager that reports
    /// isServer, with DelayMPSpawns started in any case. No spawner checks for existing objects, so
    /// calling this after Start spawns a second full set.
    /// </summary>
    public void ForceSpawnForTesting()
    {
        if (LevelManager.instance != null && LevelManager.instance.isServer)
        {
            // ISpawner children run their own SpawnObjects before any named marker group is
            // processed here.
            foreach (Transform child in transform)
            {
                if (child.GetComponent<ISpawner>() != null)
                    child.GetComponent<ISpawner>().SpawnObjects();
            }

//Big throwable items
            SpawnBigThrowableCabinet();
            SpawnBigThrowableChair();
            SpawnBigThrowableOfficeChair();
            SpawnBigThrowableLamp();
            SpawnBigThrowableSingleCouch();
            SpawnBigThrowableTV();
            SpawnBigThrowableSpeaker();

//Other objects to spawn
            SpawnBuffedItems();
            SpawnChests();
            SpawnBigChest();

            SpawnToddlersCloset();
            SpawnSecretBookcase();
            SpawnCloset();
            SpawnLockers();
            SpawnDoors();
            SpawnCoffins();
            SpawnGrannysItems();
            SpawnKeys();
            SpawnHealthObjects();
            SpawnTikiTorch();

//debug spawn objects
            SpawnFireExtinguisher(); 
            SpawnRocks();
        }
        DelayMPSpawns();
    }
    #endregion

    /// <summary>
    /// The single-player branch leaves out the big throwables, buffed items, toddlers closet,
    /// closet and fire extinguisher, and its SpawnDoors call returns without spawning. A
    /// multiplayer peer that is not the server spawns nothing here but still starts DelayMPSpawns.
    /// </summary>
    void Start()
    {
        if (IsSinglePlayer)
        {
            publicGrenadePrefabSP = grenadePrefabSP;

            foreach (Transform child in transform)
            {
                // Only this branch activates the children; the server branch runs ISpawner on them
                // as they are.
                child.gameObject.SetActive(true);
                if (child.GetComponent<ISpawner>() != null)
                    child.GetComponent<ISpawner>().SpawnObjects();
            }

            SpawnChests();
            SpawnBigChest();

            SpawnSecretBookcase();
            SpawnLockers();
            SpawnDoors();
            SpawnCoffins();
            SpawnGrannysItems();
            SpawnKeys();
            SpawnHealthObjects();
            SpawnTikiTorch();
            SpawnRocks();
        }
        else if (LevelManager.instance != null && LevelManager.instance.isServer)
        {
            foreach (Transform child in transform)
            {
                if (child.GetComponent<ISpawner>() != null)
                    child.GetComponent<ISpawner>().SpawnObjects();
            }
//Big throwable items
            SpawnBigThrowableCabinet();
            SpawnBigThrowableChair();
            SpawnBigThrowableOfficeChair();
            SpawnBigThrowableLamp();
            SpawnBigThrowableSingleCouch();
            SpawnBigThrowableTV();
            SpawnBigThrowableSpeaker();

//Other objects to spawn
            SpawnBuffedItems();
            SpawnChests();
            SpawnBigChest();

            SpawnToddlersCloset();
            SpawnSecretBookcase();
            SpawnCloset();
            SpawnLockers();
            SpawnDoors();
            SpawnCoffins();
            SpawnGrannysItems();
            SpawnKeys();
            SpawnHealthObjects();
            SpawnTikiTorch();

//debug spawn objects
            SpawnFireExtinguisher(); 
            SpawnRocks();
        }
        DelayMPSpawns();
    }

    /// <summary>
    /// Reschedules itself every second while GameManager.playersList is empty; once a player is
    /// listed it schedules SyncDoorScale one second later. CancelInvoke before each Invoke leaves
    /// at most one pending call of each method, even when both Start and ForceSpawnForTesting start
    /// the chain.
    /// </summary>
    private void DelayMPSpawns()
    {
        if (GameManager.playersList.Count <= 0)
        {
            //Start has to run after the PlayerManager in MP
            CancelInvoke("DelayMPSpawns");
            Invoke("DelayMPSpawns", 1f);
        }
        else
        {
            CancelInvoke("SyncDoorScale");
            Invoke("SyncDoorScale", 1f);
        }
    }

    /// <summary>
    /// Returns null when no child has this name, and an empty list for a group with no markers.
    /// Otherwise it lists the group's direct children in hierarchy order and hides each marker's
    /// first child, so every marker needs at least one child. Only SpawnFireExtinguisher,
    /// SpawnCoffins and SpawnRocks check for null; the other callers need the group to exist.
    /// </summary>
    private List<GameObject> GetNewList(string childName)
    {
        List<GameObject> childObjectList = new List<GameObject>();
        if (transform.Find(childName) == null)
            return null;
        foreach (Transform child in transform.Find(childName))
        {
            childObjectList.Add(child.gameObject);
            child.transform.GetChild(0).gameObject.SetActive(false);
        }
        return childObjectList;
    }

    /// <summary>
    /// The created object is not returned, so callers that need it, such as the chest item
    /// spawners, call Instantiate themselves.
    /// </summary>
    private void SpawnCorrectGameobject(GameObject mpObject, GameObject spObject, Transform spawnPoint)
    {
        if (IsSinglePlayer)
        {
            Instantiate(spObject, spawnPoint.position, spawnPoint.rotation);
        }
        else
        {
            GameObject newObj = Instantiate(mpObject, spawnPoint.position, spawnPoint.rotation);
            NetworkController.instance.SpawnObjectForSpawnManager(newObj);
        }
    }

    /// <summary>
    /// One extinguisher per marker; a missing group spawns nothing.
    /// </summary>
    private void SpawnFireExtinguisher()
    {
        fireExtinguisherSpawnPoints = GetNewList("FireExtinguisherSpawnLocations");
        if (fireExtinguisherSpawnPoints != null)
        {
            foreach (GameObject spawnPoint in fireExtinguisherSpawnPoints)
            {
                SpawnCorrectGameobject(fireExtinguisherMP, fireExtinguisherSP, spawnPoint.transform);
            }
        }
    }

    /// <summary>
    /// One cabinet per marker, always registered with NetworkController, so the six spawners that
    /// follow use the same pattern with their own group and prefab and are reached only from the
    /// server paths.
    /// </summary>
    private void SpawnBigThrowableCabinet()
    {
        bigThrowableItemsSpawnPoints = GetNewList("CabinetSpawnLocations");
        for (int i = 0; i < bigThrowableItemsSpawnPoints.Count; i++)
        {
            Transform spawnPoint = bigThrowableItemsSpawnPoints[i].transform;

            GameObject breakable = Instantiate(breakableCabinet, spawnPoint.position, spawnPoint.rotation);
            NetworkController.instance.SpawnObjectForSpawnManager(breakable);
        }
    }

    private void SpawnBigThrowableChair()
    {
        bigThrowableItemsSpawnPoints = GetNewList("ChairSpawnLocations");
        for (int i = 0; i < bigThrowableItemsSpawnPoints.Count; i++)
        {
            Transform spawnPoint = bigThrowableItemsSpawnPoints[i].transform;

            GameObject breakable = Instantiate(breakableChair, spawnPoint.position, spawnPoint.rotation);
            NetworkController.instance.SpawnObjectForSpawnManager(breakable);
        }
    }

    private void SpawnBigThrowableOfficeChair()
    {
        bigThrowableItemsSpawnPoints = GetNewList("OfficeChairSpawnLocations");
        for (int i = 0; i < bigThrowableItemsSpawnPoints.Count; i++)
        {
            Transform spawnPoint = bigThrowableItemsSpawnPoints[i].transform;

            GameObject breakable = Instantiate(breakableOfficeChair, spawnPoint.position, spawnPoint.rotation);
            NetworkController.instance.SpawnObjectForSpawnManager(breakable);
        }
    }

    private void SpawnBigThrowableLamp()
    {
        bigThrowableItemsSpawnPoints = GetNewList("LampSpawnLocations");
        for (int i = 0; i < bigThrowableItemsSpawnPoints.Count; i++)
        {
            Transform spawnPoint = bigThrowableItemsSpawnPoints[i].transform;

            GameObject breakable = Instantiate(breakableLamp, spawnPoint.position, spawnPoint.rotation);
            NetworkController.instance.SpawnObjectForSpawnManager(breakable);
        }
    }

    private void SpawnBigThrowableSingleCouch()
    {
        bigThrowableItemsSpawnPoints = GetNewList("SingleCouchSpawnLocations");
        for (int i = 0; i < bigThrowableItemsSpawnPoints.Count; i++)
        {
            Transform spawnPoint = bigThrowableItemsSpawnPoints[i].transform;

            GameObject breakable = Instantiate(breakableSingleCouch, spawnPoint.position, spawnPoint.rotation);
            NetworkController.instance.SpawnObjectForSpawnManager(breakable);
        }
    }

    private void SpawnBigThrowableTV()
    {
        bigThrowableItemsSpawnPoints = GetNewList("TVSpawnLocations");
        for (int i = 0; i < bigThrowableItemsSpawnPoints.Count; i++)
        {
            Transform spawnPoint = bigThrowableItemsSpawnPoints[i].transform;

            GameObject breakable = Instantiate(breakableTV, spawnPoint.position, spawnPoint.rotation);
            NetworkController.instance.SpawnObjectForSpawnManager(breakable);
        }
    }

    private void SpawnBigThrowableSpeaker()
    {
        bigThrowableItemsSpawnPoints = GetNewList("SpeakerSpawnLocations");
        for (int i = 0; i < bigThrowableItemsSpawnPoints.Count; i++)
        {
            Transform spawnPoint = bigThrowableItemsSpawnPoints[i].transform;

            GameObject breakable = Instantiate(breakableSpeaker, spawnPoint.position, spawnPoint.rotation);
            NetworkController.instance.SpawnObjectForSpawnManager(breakable);
        }
    }

    /// <summary>
    /// Uses the first child of "ToddlersDoor" directly, without GetNewList, so that marker is not
    /// hidden and both the group and its child must exist.
    /// </summary>
    private void SpawnToddlersCloset()
    {
        Transform spawnPoint = transform.Find("ToddlersDoor").GetChild(0);

        GameObject toddlerCloset = Instantiate(toddlersClosetPrefabMP, spawnPoint.position, spawnPoint.rotation);
        NetworkController.instance.SpawnObjectForSpawnManager(toddlerCloset);
    }

    /// <summary>
    /// A missing group is skipped, and only its first child is used. The bookcase is registered
    /// with NetworkController in both modes, unlike objects placed through SpawnCorrectGameobject.
    /// </summary>
    private void SpawnSecretBookcase()
    {
        Transform spawnPoint = null;
        if (transform.Find("SecretDoorBookCaseSpawnLocations") != null)
            spawnPoint = transform.Find("SecretDoorBookCaseSpawnLocations").GetChild(0);

        if (spawnPoint != null)
        {
            GameObject hidingPlace = Instantiate(secretBookcasePrefab, spawnPoint.position, spawnPoint.rotation);
            NetworkController.instance.SpawnObjectForSpawnManager(hidingPlace);
        }
    }

    /// <summary>
    /// Each marker gets a big chest and, at the same position, one separate item, which in
    /// multiplayer is registered on its own.
    /// </summary>
    private void SpawnBigChest()
    {
        bigChestSpawnPoints = GetNewList("BigChestSpawnLocations");

        for (int i = 0; i < bigChestSpawnPoints.Count; i++)
        {
            Transform sP = bigChestSpawnPoints[i].transform;

            SpawnCorrectGameobject(bigChestPrefabMP, bigChestPrefabSP, sP);

            GameObject chestItem = SpawnBigChestItem(sP);
            if (!IsSinglePlayer)
                NetworkController.instance.SpawnObjectForSpawnManager(chestItem);

        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the maximum, so it returns 0 or 1 with equal
    /// chance: 1 gives a molotov and 0 a grenade.
    /// </summary>
    private GameObject SpawnBigChestItem(Transform spawnPoint)
    {
        GameObject item;
        if (Random.Range(0, 2) == 1)
            item = Instantiate(IsSinglePlayer ? molotovPrefabSP : molotovPrefabMP, spawnPoint.position, spawnPoint.rotation);
        else
            item = Instantiate(IsSinglePlayer ? grenadePrefabSP : grenadePrefabMP, spawnPoint.position, spawnPoint.rotation);

        if (item == null)
            Debug.LogError("Chest item is null");

        return item;
    }

    /// <summary>
    /// With three markers the items come out knife, tool, knife, and the next call begins with a
    /// tool because smallChestIndex carries over.
    /// </summary>
    private void SpawnChests()
    {
        chestSpawnPoints = GetNewList("ChestSpawnLocations");

        for (int i=0; i<chestSpawnPoints.Count; i++)
        {
            Transform sP = chestSpawnPoints[i].transform;

            SpawnCorrectGameobject(chestPrefabMP, chestPrefabSP, sP);

            GameObject chestItem = SpawnChestItem(sP);
            if (!IsSinglePlayer)
                NetworkController.instance.SpawnObjectForSpawnManager(chestItem);
        }
    }

    /// <summary>
    /// Values of 2 or more wrap to 0 on entry, so the index only takes the values 0 and 1. An empty
    /// knife or tool array makes Random.Range return 0, and the indexing that follows then throws.
    /// </summary>
    private GameObject SpawnChestItem(Transform spawnPoint)
    {
        GameObject itemClone = null;
        if (smallChestIndex >= 2)
            smallChestIndex = 0;

        if (smallChestIndex == 0)
        {
            int knife = Random.Range(0, knifeObjectsMP.Length);//OBS!! This is the length of sp and mp, i.e. they length have to be the same
            // Knives ignore the marker rotation and spawn upright with identity rotation.
            itemClone = Instantiate(IsSinglePlayer ? knifeObjectsSP[knife] : knifeObjectsMP[knife], spawnPoint.position, Quaternion.identity);
        }
        else if (smallChestIndex == 1)
        {
            // The tool index is also drawn from the MP array's length, so toolObjectsSP needs at
            // least as many entries.
            int tool = Random.Range(0, toolObjectsMP.Length);
            itemClone = Instantiate(IsSinglePlayer ? toolObjectsSP[tool] : toolObjectsMP[tool], spawnPoint.position, spawnPoint.rotation);
            // The item has no parent, so these local angles replace the marker rotation entirely
            // for tools 0 and 1; other tools keep the marker rotation.
            if (tool == 0)
                itemClone.transform.localEulerAngles = new Vector3(0, 90, 0);
            else if (tool == 1)
                itemClone.transform.localEulerAngles = new Vector3(0, -90, -90);
        }

        smallChestIndex += 1;
        return itemClone;
    }

    /// <summary>
    /// Uses only the MP prefab and always registers it with NetworkController; it is reached only
    /// from the server paths.
    /// </summary>
    private void SpawnCloset()
    {
        closetSpawnPoints = GetNewList("ClosetSpawnLocations");
        for (int i = 0; i < closetSpawnPoints.Count; i++)
        {
            Transform spawnPoint = closetSpawnPoints[i].transform;

            GameObject closet = Instantiate(closetPrefabMP, spawnPoint.position, spawnPoint.rotation);
            NetworkController.instance.SpawnObjectForSpawnManager(closet);
        }
    }

    /// <summary>
    /// Windows are created as children of their marker through the fourth Instantiate argument,
    /// unlike every other spawner here.
    /// </summary>
    private void SpawnWindows()
    {
        windowSpawnPoints = GetNewList("WindowSpawnLocations");

        for (int i= 0; i < windowSpawnAmount; i++)
        {
            int sP = Random.Range(0, windowSpawnPoints.Count);
            Transform spawnPoint = windowSpawnPoints[sP].transform;

            Instantiate(windowPrefab, spawnPoint.position, spawnPoint.rotation, spawnPoint);
            windowSpawnPoints.Remove(spawnPoint.gameObject); //To avoid that more windows get spawned at the same place
            RemoveNullObjectsFromList(windowSpawnPoints);
        }
    }

    /// <summary>
    /// Lockers are registered with NetworkController in both modes.
    /// </summary>
    private void SpawnLockers()
    {
        lockerSpawnPoints = GetNewList("LockerSpawnLocations");

        for (int i = 0; i < lockerSpawnPoints.Count; i++)
        {
            Transform spawnPoint = lockerSpawnPoints[i].transform;

            GameObject locker = Instantiate(lockerPrefab, spawnPoint.position, spawnPoint.rotation);
            NetworkController.instance.SpawnObjectForSpawnManager(locker);
        }
    }

    /// <summary>
    /// Doors are spawned in marker child order; SyncDoorScale later pairs door i in
    /// GameManager.doorObjectList with marker child i.
    /// </summary>
    private void SpawnDoors()
    {
        if (!IsSinglePlayer)
        {
            doorSpawnPoints = GetNewList("DoorSpawnLocations");

            for (int i = 0; i < doorSpawnPoints.Count; i++)
            {
                Transform spawnPoint = doorSpawnPoints[i].transform;

                GameObject door = Instantiate(useVictorianDoor ? victorianDoorPrefab : doorPrefab, spawnPoint.position, spawnPoint.rotation);
                NetworkController.instance.SpawnObjectForSpawnManager(door);
            }
        }
    }

    /// <summary>
    /// Markers whose x scale is below 0.5 get a locked door. Parenting the door to its marker,
    /// resetting local scale and position, then unparenting keeps its world transform, so the door
    /// ends at the marker's position and rotation with the marker's world scale. For example, a
    /// marker scaled (0.4, 1, 1) under unscaled parents gives a locked door 0.4 wide.
    /// GameManager.doorObjectList must not hold more doors than doorScaleList holds entries.
    /// </summary>
    private void SyncDoorScale()
    {
        if (!IsSinglePlayer)
        {
            Transform doorSpawnSpots = transform.Find("DoorSpawnLocations");
            for (int i = 0; i < doorSpawnSpots.childCount; i++)
                doorScaleList.Add(doorSpawnSpots.GetChild(i)); //Keep track of the scale before pushdoor child

            for (int i = 0; i < GameManager.doorObjectList.Count; i++)
            {
                Transform dObj = GameManager.doorObjectList[i].transform;
                Transform sP = doorScaleList[i];
                if (sP.localScale.x < 0.5f)
                    dObj.GetComponent<DoorScript>().LockDoor();

                dObj.SetParent(sP);
                dObj.localScale = Vector3.one;
                dObj.localPosition = Vector3.zero;
                dObj.rotation = sP.rotation;
                dObj.SetParent(null);
            }
        }
    }

    /// <summary>
    /// Coffins are registered with NetworkController in both modes; a missing group spawns nothing.
    /// </summary>
    private void SpawnCoffins()
    {
        coffinSpawnPoints = GetNewList("CoffinSpawnLocations");
        if (coffinSpawnPoints != null)
        {
            for (int i = 0; i < coffinSpawnPoints.Count; i++)
            {
                Transform spawnPoint = coffinSpawnPoints[i].transform;

                GameObject coffin = Instantiate(coffinPrefab, spawnPoint.position, spawnPoint.rotation);
                NetworkController.instance.SpawnObjectForSpawnManager(coffin);
            }
        }
    }

    /// <summary>
    /// Picks distinct random markers by removing each one after use. With five markers and
    /// keySpawnAmount 3, the picks come from 0 to 4, then 0 to 3, then 0 to 2, leaving two markers
    /// empty. The amount must not exceed the marker count: on an empty list Random.Range returns 0
    /// and indexing throws.
    /// </summary>
    private void SpawnKeys()
    {
        keySpawnPoints = GetNewList("KeySpawnLocations");

        for (int i = 0; i < keySpawnAmount; i++)
        {
            int sP = Random.Range(0, keySpawnPoints.Count);
            Transform spawnPoint = keySpawnPoints[sP].transform;

            SpawnCorrectGameobject(keyPrefabMP, keyPrefabSP, spawnPoint);

            keySpawnPoints.Remove(spawnPoint.gameObject);//Avoid multiple on same place
            RemoveNullObjectsFromList(keySpawnPoints);
        }
    }

    /// <summary>
    /// Same distinct-marker picking as SpawnKeys, limited by the marker count in the same way.
    /// </summary>
    private void SpawnHealthObjects()
    {
        healthSpawnPoints = GetNewList("HealthSpawnLocations");

        for (int i = 0; i < healthSpawnAmount; i++)
        {
            int sP = Random.Range(0, healthSpawnPoints.Count);
            Transform spawnPoint = healthSpawnPoints[sP].transform;

            SpawnCorrectGameobject(healthObjectMP, healthObjectSP, spawnPoint);


            healthSpawnPoints.Remove(spawnPoint.gameObject);//Avoid multiple on same place
            RemoveNullObjectsFromList(healthSpawnPoints);
        }
    }

    /// <summary>
    /// Adds markers to the serialized list instead of replacing it, so entries set in the inspector
    /// stay in the pool and a repeated call adds the markers again.
    /// </summary>
    private void SpawnGrannysItems()
    {
        foreach (Transform child in transform.Find("GrannysItemsSpawnLocations"))
        {
            grannysItemsSpawnPoints.Add(child.gameObject);
            child.transform.GetChild(0).gameObject.SetActive(false);
        }

        int itemIndex = 0;
        // itemIndex cycles through the prefab array: with three items and an amount of 5, the
        // items are 0, 1, 2, 0, 1, each placed on a different random marker.
        for (int i = 0; i < grannysItemsSpawnAmount; i++)
        {
            if (itemIndex > grannysItemsMP.Length - 1)
                itemIndex = 0;//reset

            int sP = Random.Range(0, grannysItemsSpawnPoints.Count);
            Transform spawnPoint = grannysItemsSpawnPoints[sP].transform;

            SpawnCorrectGameobject(grannysItemsMP[itemIndex], grannysItemsSP[itemIndex], spawnPoint);

            grannysItemsSpawnPoints.Remove(spawnPoint.gameObject);//Avoid multiple on same place
            RemoveNullObjectsFromList(grannysItemsSpawnPoints);

            itemIndex++;//Goes through list as long as spawnAmount is bigger than spawnPoint list
        }
    }

    /// <summary>
    /// Same append-then-cycle scheme as SpawnGrannysItems, with the same rules on the list and on
    /// array lengths.
    /// </summary>
    private void SpawnBuffedItems()
    {
        foreach (Transform child in transform.Find("BuffedItemsSpawnLocations"))
        {
            buffedItemsSpawnPoints.Add(child.gameObject);
            child.transform.GetChild(0).gameObject.SetActive(false);
        }

        int itemIndex = 0;
        for (int i = 0; i < buffedItemsSpawnAmount; i++)
        {
            if (itemIndex > buffedItemsMP.Length - 1)
                itemIndex = 0;//reset

            int sP = Random.Range(0, buffedItemsSpawnPoints.Count);
            Transform spawnPoint = buffedItemsSpawnPoints[sP].transform;

            SpawnCorrectGameobject(buffedItemsMP[itemIndex], buffedItemsSP[itemIndex], spawnPoint);

            buffedItemsSpawnPoints.Remove(spawnPoint.gameObject);//Avoid multiple on same place
            RemoveNullObjectsFromList(buffedItemsSpawnPoints);

            itemIndex++;//Goes through list as long as spawnAmount is bigger than spawnPoint list
        }
    }

    /// <summary>
    /// Spawns tikiSpawnAmount + 2 torches on every call, so amount 3 gives 5 torches.
    /// </summary>
    private void SpawnTikiTorch()
    {
        tikiSpawnPoints = GetNewList("TikiSpawnLocations");

        int tikiAmount = tikiSpawnAmount + 2;//For the rooftop SecondFloor LIGHT CANDLES
        // The group needs at least tikiSpawnAmount + 2 markers, because each pick removes one.
        for (int i = 0; i < tikiAmount; i++)
        {
            int sP = Random.Range(0, tikiSpawnPoints.Count);
            Transform spawnPoint = tikiSpawnPoints[sP].transform;

            SpawnCorrectGameobject(tikiPrefabMP, tikiPrefabSP, spawnPoint);


            tikiSpawnPoints.Remove(spawnPoint.gameObject);//Avoid multiple on same place
            RemoveNullObjectsFromList(tikiSpawnPoints);
        }
    }

    /// <summary>
    /// A missing group spawns nothing; otherwise this uses the same distinct-marker picking as
    /// SpawnKeys.
    /// </summary>
    private void SpawnRocks()
    {
        rockSpawnPoints = GetNewList("RocksSpawnLocations");
        if (rockSpawnPoints != null)
        {
            for (int i = 0; i < rockSpawnAmount; i++)
            {
                int sP = Random.Range(0, rockSpawnPoints.Count);
                Transform spawnPoint = rockSpawnPoints[sP].transform;

                SpawnCorrectGameobject(rockPrefabMP, rockPrefabSP, spawnPoint);

                rockSpawnPoints.Remove(spawnPoint.gameObject);//Avoid multiple on same place
                RemoveNullObjectsFromList(rockSpawnPoints);
            }
        }
    }

    /// <summary>
    /// Rebuilds the list in place, so the caller's field reference sees the result, and keeps the
    /// order of the remaining entries. Unity's overloaded null test also drops objects that have
    /// been destroyed.
    /// </summary>
    private void RemoveNullObjectsFromList(List<GameObject> objectList)
    {
        List<GameObject> tempList = new List<GameObject>();
        foreach (GameObject obj in objectList)
            if (obj != null)
                tempList.Add(obj);
        objectList.Clear();
        objectList.AddRange(tempList);
    }
}
