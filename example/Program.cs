/*
 * Runs the game from the command line: the argument "mp" picks the multiplayer level, anything
 * else the single-player one. After one frame it lists root clones. Multiplayer then adds a
 * player, prints the doors and counts what a forced spawn hands to the network. Single-player
 * registers watches and steps frames to set times, calling into Granny's health, AI and ragdoll
 * between them. Watches are polled after every frame and print only when their value changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the level, runs it frame by frame and prints what happens. Where another
/// part of the game starts a job (the toddler, the ragdoll, Granny's senses), it makes that call at a set time.
/// </summary>
public static class Program
{
    /// <summary>
    /// At 0.02 s a frame is 50 frames per game second, so RunUntil(24) from 0.02 runs about 1199
    /// frames.
    /// </summary>
    const float FrameLength = 0.02f;
    static readonly List<(string label, Func<object> value, object last)> watches = new List<(string, Func<object>, object)>();

    public static void Main(string[] args)
    {
        bool multiplayer = args.Length > 0 && args[0] == "mp";
        Console.WriteLine(multiplayer ? "Multiplayer server level, one player joining" : "Single-player level");
        Level level = multiplayer ? Level.Multiplayer() : Level.SinglePlayer();
        // One frame runs Awake and Start on everything built, before the clones are listed.
        PlayerLoop.Run(FrameLength);
        PrintSpawned();
        if (multiplayer)
        {
            RunUntil(2);
            Debug.Log("A player joins");
            GameManager.playersList.Add(new GameObject("Player"));
            RunUntil(4);
            foreach (GameObject door in GameManager.doorObjectList)
                Debug.Log(door.name + " stands at " + door.transform.position + ", rotation " + door.transform.rotation.eulerAngles +
                    ", scale " + door.transform.lossyScale + (door.GetComponent<DoorScript>().isLocked ? ", locked" : ""));
            // The count is taken before the forced spawn, so the log shows only what that spawn
            // added.
            int handed = NetworkController.instance.networkObjects.Count;
            level.spawnManager.ForceSpawnForTesting();
            Debug.Log("ForceSpawnForTesting: the server spawn hands " + (NetworkController.instance.networkObjects.Count - handed) + " more objects to the network");
            return;
        }

        Watch("Granny's state", () => level.ai.aiState);
        foreach (GameObject door in level.doors)
            Watch(door.name, () => door.GetComponent<Animator>().GetBool("Open") ? "open" : "closed");
        foreach (Rigidbody torch in UnityEngine.Object.FindObjectsOfType<Rigidbody>())
            if (torch.transform.Find("Tiki"))
                Watch(torch.name + " at " + torch.transform.position, () => torch.isKinematic ? "standing" : "knocked over (not kinematic)");
        Watch("Consumables in the level", () => SPGameManager.consumablesList.Count);

        RunUntil(24);
        Debug.Log("The toddler hits Granny");
        level.granny.GetComponent<SPHealthScript>().TakeDamage(10, "Toddler", "Slingshot");
        RunUntil(30);
        Debug.Log("Granny notices the taser");
        level.ai.FoundShootable(level.taser.transform);
        RunUntil(33);
        Debug.Log("Granny's ragdoll loses balance");
        level.granny.GetComponent<SPIMS>().Puppet.state = RootMotion.Dynamics.BehaviourPuppet.State.Unpinned;
        level.granny.GetComponent<SPIMS>().Puppet.onLoseBalance.unityEvent.Invoke();
        RunUntil(35);
        Debug.Log("Granny gets up");
        level.granny.GetComponent<SPIMS>().Puppet.state = RootMotion.Dynamics.BehaviourPuppet.State.Puppet;
        RunUntil(65);
    }

    static void Watch(string label, Func<object> value)
    {
        // The first reading is kept as the last value, so only later changes print.
        watches.Add((label, value, value()));
        Debug.Log(label + ": " + value());
    }

    static void RunUntil(float time)
    {
        // Half a frame of slack absorbs float drift: summed 0.02 steps may reach 23.9999 or
        // 24.0001, and the loop stops on the frame nearest the target.
        while (Time.time < time - FrameLength / 2)
        {
            PlayerLoop.Run(FrameLength);
            for (int i = 0; i < watches.Count; i++)
            {
                object now = watches[i].value();
                // Equals compares boxed values, so an unchanged count or state does not print
                // again.
                if (!now.Equals(watches[i].last))
                    Debug.Log(watches[i].label + ": " + now);
                watches[i] = (watches[i].label, watches[i].value, now);
            }
        }
    }

    static void PrintSpawned()
    {
        foreach (Transform spawned in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (spawned.parent == null && spawned.name.EndsWith("(Clone)"))
                Debug.Log("Spawned " + spawned.name + " at " + spawned.position +
                    (NetworkController.instance.networkObjects.Contains(spawned.gameObject) ? ", handed to the network" : ""));
    }
}
