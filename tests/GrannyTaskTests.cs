/*
 * Checks granny's task cycle: the order she collects items in, waiting for items to return,
 * fetching the medication first, and the doors and tikis on her path. Each test builds a fresh
 * level with the toddler far away at (100, 0, 100), so no attack breaks into the cycle. A
 * collected item shows as inactive, which is what every check looks for. Items flattens the
 * spawned objects of each task and is read again on every use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GrannyTaskTests : GameTest
{
    readonly Level level;

    public GrannyTaskTests()
    {
        level = Level.SinglePlayer();
        level.toddler.transform.position = new Vector3(100, 0, 100);
    }

    List<GameObject> Items { get { return level.taskManager.TaskList.SelectMany(task => task.spawnedGameObjects).ToList(); } }

    [Fact]
    public void WithSkipDementiaTakesClosestItemsTaskAfterTaskAndThenStandsStill()
    {
        level.taskManager.skipDementia = true;
        List<string> collected = new List<string>();
        float firstCollected = 0;
        // Polled every step: each item name is recorded the first time it goes inactive, so the
        // list order is the pickup order, and firstCollected keeps the time of the first pickup.
        RunUntil(() =>
        {
            foreach (GameObject item in Items)
                if (!item.activeSelf && !collected.Contains(item.name))
                {
                    collected.Add(item.name);
                    firstCollected = firstCollected > 0 ? firstCollected : Time.time;
                }
            return collected.Count == 4;
        }, 90);

        Assert.Equal(new[] { "Book", "Vase", "Cup", "Photo" }, collected);
        Assert.True(firstCollected > 5, "an item takes 5 s of pickup");
        // With the skip set, the medication is never picked up.
        Assert.True(level.taskManager.spawnedDementiaList[0].activeSelf);
        Vector3 end = level.granny.transform.position;
        // Five more seconds with the task index held at 1 and under 0.1 units of movement show she
        // has stopped.
        RunFor(5);
        Assert.Equal(1, level.taskManager.CurrentTaskIndex);
        Assert.True(Vector3.Distance(end, level.granny.transform.position) < 0.1f);
    }

    [Fact]
    public void WaitsWhileHerTaskHasNoActiveItemAndGoesForOneThatComesBack()
    {
        level.taskManager.skipDementia = true;
        // Every item is turned off, so she has nothing to go for until item 1 returns a second
        // later.
        Items.ForEach(item => item.SetActive(false));
        RunFor(1);
        Items[1].SetActive(true);

        Assert.True(RunUntil(() => !Items[1].activeSelf, 30));
    }

    [Fact]
    public void WithoutSkipDementiaFetchesTheMedicationBeforeTheTasks()
    {
        GameObject pills = level.taskManager.spawnedDementiaList[0];

        Assert.True(RunUntil(() => !pills.activeSelf, 20));
        // When the pills are gone, no task item has been touched yet.
        Assert.All(Items, item => Assert.True(item.activeSelf));
        Assert.True(RunUntil(() => !Items[0].activeSelf, 30), "the tasks start after the medication");
    }

    [Fact]
    public void OpensAClosedDoorBeforeHerItemClosesItAndBumpedDoorsCloseAndTikisFall()
    {
        level.taskManager.skipDementia = true;
        // The item at z = 12 sits just behind the door placed at z = 11.2, so her path runs
        // through it.
        Items[0].transform.position = new Vector3(0, 0.5f, 12);
        Animator bedroomDoor = level.doors[1].GetComponent<Animator>(), hallDoor = level.doors[0].GetComponent<Animator>();
        level.doors[1].transform.position = new Vector3(0, 1, 11.2f);
        level.granny.GetComponent<SPIMS>().energy = 50; // walking, so she stops short of the door

        Assert.True(RunUntil(() => bedroomDoor.GetBool("Open"), 10));
        float opened = Time.time;
        Assert.True(RunUntil(() => !bedroomDoor.GetBool("Open"), 1));
        // The door shuts about half a second after it opened; the range allows for the 0.02 s
        // frame step.
        Assert.InRange(Time.time - opened, 0.48f, 0.54f);
        Assert.False(hallDoor.GetBool("Open"));
        // A rigidbody holding a Tiki child is no longer kinematic, meaning it has been knocked
        // loose.
        Assert.Contains(Object.FindObjectsOfType<Rigidbody>(), body => body.transform.Find("Tiki") && !body.isKinematic);
    }
}
