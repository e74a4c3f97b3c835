using UnityEngine;

/// <summary>
/// The single-player level manager. Its presence makes a level single-player.
/// </summary>
public class SPLevelManager : MonoBehaviour
{
    public static SPLevelManager instance;

    void Awake()
    {
        instance = this;
    }
}
