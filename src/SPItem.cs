using UnityEngine;

/// <summary>
/// The item a character holds.
/// </summary>
public class SPItem
{
    public Transform Tr;
}
