/*
 * Shares live consumables, keyed by their component's instance ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class SPGameManager : MonoBehaviour
{
    public static Dictionary<int, GameObject> consumablesList = new Dictionary<int, GameObject>();
}
