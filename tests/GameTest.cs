using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an unloaded engine with no players or doors left from another test.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        PlayerLoop.Reset();
        GameManager.playersList.Clear();
        GameManager.doorObjectList.Clear();
    }

    /// <summary>
    /// Runs frames until the condition holds, for at most the given game seconds; true if it held.
    /// </summary>
    protected static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (float end = Time.time + seconds; !condition(); PlayerLoop.Run(0.02f))
            if (Time.time >= end)
                return false;
        return true;
    }

    protected static void RunFor(float seconds)
    {
        RunUntil(() => false, seconds);
    }
}
