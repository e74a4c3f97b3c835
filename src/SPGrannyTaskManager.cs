using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Hands Granny her tasks: first the dementia medication (unless skipDementia), then each task's items.
/// </summary>
public class SPGrannyTaskManager : MonoBehaviour
{
    public static SPGrannyTaskManager instance;
    public UnityEvent NewTaskEvent = new UnityEvent();
    public UnityEvent DementiaTaskEvent = new UnityEvent();
    public bool skipDementia;
    public List<SPPickUpItemsTask> TaskList = new List<SPPickUpItemsTask>();
    public int CurrentTaskIndex;
    public List<GameObject> spawnedDementiaList = new List<GameObject>();
    public float radarRadius = 30;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Raised once every Start has run, so the listeners are in place.
        if (!skipDementia)
            Invoke("StartDementiaTask", 0);
    }

    void StartDementiaTask()
    {
        DementiaTaskEvent.Invoke();
    }

    void StartTask()
    {
        NewTaskEvent.Invoke();
    }

    /// <summary>
    /// Deactivates the item, moves on to the next task once this one has no active item left, and hands
    /// out the next item. After the last task nothing is left to hand out.
    /// </summary>
    public void OnItemCollected(string itemName)
    {
        List<GameObject> items = TaskList[CurrentTaskIndex].spawnedGameObjects;
        items.Find(item => item.name == itemName).SetActive(false);
        Debug.Log("Task item " + itemName + " collected");
        if (!items.Exists(item => item.activeInHierarchy))
        {
            if (CurrentTaskIndex + 1 >= TaskList.Count)
            {
                Debug.Log("All tasks done");
                return;
            }
            CurrentTaskIndex++;
        }
        NewTaskEvent.Invoke();
    }

    /// <summary>
    /// Deactivates the medication and starts the tasks once the collector's report has returned.
    /// </summary>
    public void OnDementiaMedicationCollected(string medicationName, string collectorTag)
    {
        spawnedDementiaList.Find(item => item.name == medicationName).SetActive(false);
        Debug.Log("Dementia medication " + medicationName + " collected by " + collectorTag);
        Invoke("StartTask", 0);
    }
}
