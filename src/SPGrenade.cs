using UnityEngine;

/// <summary>
/// A grenade given arm times is live: it goes off between minArmTime and maxArmTime, passing damage to
/// every SPHealthScript within radius, and is gone. One with no arm times (a pickup) waits.
/// </summary>
public class SPGrenade : MonoBehaviour
{
    public float minArmTime, maxArmTime, damage, radius;

    void Start()
    {
        if (maxArmTime > 0)
        {
            Debug.Log("Grenade armed at " + transform.position);
            Invoke("Explode", Random.Range(minArmTime, maxArmTime));
        }
    }

    void Explode()
    {
        Debug.Log("Grenade goes off at " + transform.position);
        foreach (SPHealthScript healthScript in FindObjectsOfType<SPHealthScript>())
            if (Vector3.Distance(healthScript.transform.position, transform.position) <= radius)
                healthScript.TakeDamage(damage, "Granny", "Grenade");
        Destroy(gameObject);
    }
}
