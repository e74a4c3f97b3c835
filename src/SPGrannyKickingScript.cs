/*
 * Runs Granny's kick. Each frame it counts the cooldown down, and if the AI set AIKick and CanKick
 * holds, it kicks once: it spends energy, damages the toddler and schedules the end after
 * kickingDuration. AIKick is cleared every frame, so the AI must set it again on each frame it
 * wants a kick.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Granny's kick. The AI asks for one with AIKick when CanKick allows it.
/// </summary>
public class SPGrannyKickingScript : MonoBehaviour
{
    public UnityEvent OnKickingAnimFinished = new UnityEvent();
    public bool AIKick;
    public float kickingCD;
    public float kickingCooldown = 3, kickingEnergyCost = 20, kickingReach = 3, kickingDamage = 10, kickingDuration = 1;
    bool kicking;
    SPIMS IMS;
    GameObject toddler;

    void Awake()
    {
        IMS = GetComponent<SPIMS>();
    }

    void Start()
    {
        toddler = GameObject.FindWithTag("Toddler");
    }

    /// <summary>
    /// Off cooldown, not kicking, and the toddler within reach in front of her.
    /// </summary>
    public bool CanKick
    {
        get
        {
            Vector3 toToddler = toddler.transform.position - transform.position;
            // Height is dropped, so only ground distance counts. A dot above 0.5 means within 60
            // degrees of forward: a toddler 2 ahead and 2 aside gives 0.707, so the kick goes
            // ahead.
            toToddler.y = 0;
            return kickingCD <= 0 && !kicking && toToddler.magnitude <= kickingReach && Vector3.Dot(transform.forward, toToddler.normalized) > 0.5f;
        }
    }

    void Update()
    {
        if (kickingCD > 0)
            kickingCD -= Time.deltaTime;
        if (AIKick && CanKick)
            Kick();
        AIKick = false;
    }

    void Kick()
    {
        kicking = true;
        kickingCD = kickingCooldown;
        IMS.energy -= kickingEnergyCost;
        IMS.animator.Play("KickingAnimation");
        Debug.Log(name + " kicks the toddler");
        toddler.GetComponent<SPHealthScript>().TakeDamage(kickingDamage, tag, "Kick");
        // KickFinished runs by name after one second; it clears kicking and raises
        // OnKickingAnimFinished.
        Invoke("KickFinished", kickingDuration);
    }

    void KickFinished()
    {
        kicking = false;
        IMS.animator.Play("Grounded Directional");
        OnKickingAnimFinished.Invoke();
    }
}
