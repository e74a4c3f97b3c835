using UnityEngine;

public class SPTaskItem : MonoBehaviour
{
    Transform picker;
    float pickingTime;

    /// <summary>
    /// Called each frame while picking; true once the same picker has been at it for duration seconds.
    /// </summary>
    public bool PickingUpTaskItem(float duration, Transform pickedBy)
    {
        if (pickedBy != picker)
        {
            picker = pickedBy;
            pickingTime = 0;
        }
        pickingTime += Time.deltaTime;
        return pickingTime >= duration;
    }
}
