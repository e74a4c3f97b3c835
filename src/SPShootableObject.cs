using UnityEngine;

/// <summary>
/// A weapon Granny can hold. While AIShoot is set it fires at the toddler once AIDelayShot has run down
/// and effectCD is over. Each shot starts effectCD; a hit raises the holder's ToddlerAffectedEvent. The
/// AI takes the ammo off.
/// </summary>
public class SPShootableObject : MonoBehaviour
{
    public int ammo, maxAmmo;
    public float effectCD, effectCooldown = 3, AIDelayShot, range = 30;
    public bool AIShoot;
    public SPIMS holder;
    protected bool hitToddler;
    GameObject toddler;

    void Start()
    {
        toddler = GameObject.FindWithTag("Toddler");
    }

    void Update()
    {
        if (effectCD > 0)
            effectCD -= Time.deltaTime;
        if (!AIShoot || holder == null)
            return;
        AIDelayShot -= Time.deltaTime;
        if (AIDelayShot <= 0 && effectCD <= 0)
            Fire();
    }

    void Fire()
    {
        effectCD = effectCooldown;
        RaycastHit hit;
        bool hitsToddler = Physics.Raycast(transform.position, toddler.transform.position + Vector3.up - transform.position, out hit, range) && hit.collider.tag == "Toddler";
        Debug.Log(holder.name + " fires the " + name + (hitsToddler ? " and hits the toddler" : " and misses"));
        if (hitsToddler)
        {
            hitToddler = true;
            holder.ToddlerAffectedEvent.Invoke();
        }
    }

    /// <summary>
    /// Turns the weapon at the toddler.
    /// </summary>
    public void AimMace()
    {
        transform.rotation = Quaternion.LookRotation(toddler.transform.position - transform.position);
    }

    /// <summary>
    /// Stops the shot.
    /// </summary>
    public void ResetObject()
    {
        AIShoot = false;
        AIDelayShot = 0;
        hitToddler = false;
        Debug.Log(name + " is reset");
    }

    public void DropObject()
    {
        transform.SetParent(null);
        holder.equippedItem = null;
        Debug.Log(holder.name + " drops the " + name);
        holder = null;
    }
}
