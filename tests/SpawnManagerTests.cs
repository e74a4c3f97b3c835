/*
 * Checks what the spawn manager places in single- and multiplayer levels. Spawned objects are
 * found as root transforms whose names end in "(Clone)", and markers as the children of named
 * groups under the spawn manager. Counts, positions and chest contents are compared against fixed
 * expectations. The multiplayer tests also check that the spawned objects are handed to the
 * network, that doors go to their markers only after a player joins, and that a forced spawn does
 * nothing on a client.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpawnManagerTests : GameTest
{
    static List<Transform> Spawned()
    {
        return Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name.EndsWith("(Clone)")).ToList();
    }

    static List<Transform> Markers(Level level, params string[] groups)
    {
        return groups.SelectMany(group => level.spawnManager.transform.Find(group).Cast<Transform>()).ToList();
    }

    /// <summary>
    /// The named kinds, each as often as given, and per chest marker its chest and a knife or tool in turn.
    /// </summary>
    static void AssertSpawned(Level level, List<Transform> spawned, Dictionary<string, int> counts)
    {
        foreach (KeyValuePair<string, int> kind in counts)
            Assert.True(kind.Value == spawned.Count(t => t.name == kind.Key + "(Clone)"), kind.Key);
        IEnumerable<string> chestItems = Markers(level, "ChestSpawnLocations")
            .Select(marker => spawned.Single(t => t.position.Equals(marker.position) && !t.name.StartsWith("Chest")).name);
        // The first and third chests must hold a knife or cleaver, and the second something else.
        Assert.Equal(new[] { true, false, true }, chestItems.Select(item => item.StartsWith("Knife") || item.StartsWith("Cleaver")));
    }

    [Fact]
    public void SinglePlayerSpawnsEveryKindAtItsMarkersAndHidesThePreviews()
    {
        Level level = Level.SinglePlayer();
        PlayerLoop.Run(0.02f);
        List<Transform> spawned = Spawned();
        // The bookcase's marker is the first child of its group, so no preview of its own is hidden.
        List<Transform> markers = Markers(level, "ChestSpawnLocations", "BigChestSpawnLocations", "LockerSpawnLocations", "CoffinSpawnLocations",
            "GrannysItemsSpawnLocations", "KeySpawnLocations", "HealthSpawnLocations", "TikiSpawnLocations", "RocksSpawnLocations");

        // Each marker's first child is its preview, which must be inactive once spawning has run.
        Assert.All(markers, marker => Assert.False(marker.GetChild(0).gameObject.activeSelf));
        // The bookcase marker is added here, and every marker needs a spawned clone at exactly its
        // position.
        Assert.All(markers.Append(level.spawnManager.transform.Find("SecretDoorBookCaseSpawnLocations").GetChild(0)),
            marker => Assert.Contains(spawned, t => t.position.Equals(marker.position)));
        AssertSpawned(level, spawned, new Dictionary<string, int> { ["CandleSP"] = 2, ["ChestSP"] = 3, ["BigChestSP"] = 2, ["SecretBookcase"] = 1,
            ["Locker"] = 2, ["Coffin"] = 1, ["BroomSP"] = 2, ["PanSP"] = 1, ["KeySP"] = 2, ["HealthPackSP"] = 2, ["TikiTorchSP"] = 2, ["RockSP"] = 2 });
        // Two throwables in total, whatever the mix of molotovs and grenades.
        Assert.Equal(2, spawned.Count(t => t.name == "MolotovSP(Clone)" || t.name == "GrenadeSP(Clone)"));
        // The counted kinds add up to 24 with the two throwables, so three more clones, as many as
        // the chest markers, make up the 27.
        Assert.Equal(27, spawned.Count);
        Assert.True(SpawnManager.publicGrenadePrefabSP);
    }

    [Fact]
    public void MultiplayerServerSpawnsEveryKindAndHandsEachToTheNetwork()
    {
        Level level = Level.Multiplayer();
        PlayerLoop.Run(0.02f);
        List<Transform> spawned = Spawned();

        AssertSpawned(level, spawned, new Dictionary<string, int> { ["CandleMP"] = 2, ["Cabinet"] = 1, ["Chair"] = 1, ["OfficeChair"] = 1, ["Lamp"] = 1,
            ["SingleCouch"] = 1, ["TV"] = 1, ["Speaker"] = 1, ["GoldenKnifeMP"] = 1, ["GoldenPanMP"] = 1, ["ChestMP"] = 3, ["BigChestMP"] = 2,
            ["ToddlersCloset"] = 1, ["SecretBookcase"] = 1, ["Closet"] = 2, ["Locker"] = 2, ["Door"] = 3, ["Coffin"] = 1, ["BroomMP"] = 2,
            ["PanMP"] = 1, ["KeyMP"] = 2, ["HealthPackMP"] = 2, ["TikiTorchMP"] = 2, ["FireExtinguisherMP"] = 2, ["RockMP"] = 2 });
        Assert.Equal(44, spawned.Count);
        // Sorting both sides by instance ID compares them as sets: every clone is handed to the
        // network, and nothing else is.
        Assert.Equal(spawned.Select(t => t.gameObject).OrderBy(g => g.GetInstanceID()), NetworkController.instance.networkObjects.OrderBy(g => g.GetInstanceID()));
    }

    [Fact]
    public void OnceAPlayerJoinsEachDoorTakesItsMarkerAndASmallMarkerLocksIt()
    {
        Level level = Level.Multiplayer();
        RunFor(2);
        // For two seconds with no player in the list, no door is locked.
        Assert.DoesNotContain(GameManager.doorObjectList, door => door.GetComponent<DoorScript>().isLocked);

        // A bare GameObject in the players list counts as a joined player.
        GameManager.playersList.Add(new GameObject("Player"));
        RunFor(2);
        List<Transform> markers = Markers(level, "DoorSpawnLocations");
        Assert.Equal(markers.Count, GameManager.doorObjectList.Count);
        for (int i = 0; i < markers.Count; i++)
        {
            Transform door = GameManager.doorObjectList[i].transform;
            // Compared as formatted strings, so float noise below the printed precision is
            // ignored.
            Assert.Equal(markers[i].position.ToString(), door.position.ToString());
            Assert.Equal(markers[i].rotation.eulerAngles.ToString(), door.rotation.eulerAngles.ToString());
            Assert.Equal(markers[i].lossyScale.ToString(), door.lossyScale.ToString());
            // A door is locked exactly when its marker's local x scale is below 0.5.
            Assert.Equal(markers[i].localScale.x < 0.5f, door.GetComponent<DoorScript>().isLocked);
        }
    }

    [Fact]
    public void ForceSpawnForTestingDoesTheServerSpawnOnlyOnTheServer()
    {
        Level level = Level.Multiplayer();
        PlayerLoop.Run(0.02f);
        int handed = NetworkController.instance.networkObjects.Count;

        level.spawnManager.ForceSpawnForTesting();
        // A second full spawn doubles the number of networked objects, and all of them are clones.
        Assert.Equal(2 * handed, NetworkController.instance.networkObjects.Count);
        Assert.Equal(Spawned().Count, NetworkController.instance.networkObjects.Count);

        // Once the level is no longer the server, the forced spawn adds nothing.
        LevelManager.instance.isServer = false;
        level.spawnManager.ForceSpawnForTesting();
        Assert.Equal(2 * handed, NetworkController.instance.networkObjects.Count);
    }
}
