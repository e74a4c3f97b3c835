using UnityEngine;

/// <summary>
/// While AISprint is set she runs and spends energy; with no energy left it clears itself.
/// </summary>
public class SPGrannySprintScript : MonoBehaviour
{
    public bool AISprint;
    public float sprintEnergyCost = 25;
    SPIMS IMS;

    void Awake()
    {
        IMS = GetComponent<SPIMS>();
    }

    void Update()
    {
        if (!AISprint)
            return;
        IMS.energy = Mathf.Max(0, IMS.energy - sprintEnergyCost * Time.deltaTime);
        if (IMS.energy <= 0)
            AISprint = false;
    }
}
