using UnityEngine;

/// <summary>
/// A multiplayer door. It adds itself to GameManager.doorObjectList.
/// </summary>
public class DoorScript : MonoBehaviour
{
    public bool isLocked;

    void Awake()
    {
        GameManager.doorObjectList.Add(gameObject);
    }

    public void LockDoor()
    {
        isLocked = true;
        Debug.Log(name + " is locked");
    }
}
