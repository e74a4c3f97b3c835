using UnityEngine;

/// <summary>
/// A single-player door. Its Animator's Open bool is the door's state.
/// </summary>
public class SPDoorScript : MonoBehaviour
{
}
