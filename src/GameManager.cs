using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    // A player has joined when the list holds one.
    public static List<GameObject> playersList = new List<GameObject>();
    // The multiplayer doors, in spawn order.
    public static List<GameObject> doorObjectList = new List<GameObject>();
}
