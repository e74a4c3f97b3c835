using UnityEngine;

/// <summary>
/// The multiplayer level manager. isServer is true on the server.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;
    public bool isServer;

    void Awake()
    {
        instance = this;
    }
}
