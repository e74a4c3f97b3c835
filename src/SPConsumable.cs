using UnityEngine;

/// <summary>
/// A health consumable: it stands in SPGameManager.consumablesList while it exists.
/// </summary>
public class SPConsumable : MonoBehaviour
{
    void Awake()
    {
        SPGameManager.consumablesList.Add(GetInstanceID(), gameObject);
    }

    void OnDestroy()
    {
        SPGameManager.consumablesList.Remove(GetInstanceID());
    }
}
