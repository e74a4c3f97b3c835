using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Granny's body: her ragdoll, animator, energy and the item she holds.
/// </summary>
public class SPIMS : MonoBehaviour
{
    public UnityEvent ToddlerAffectedEvent = new UnityEvent();
    public BehaviourPuppet Puppet;
    public PuppetMaster PM;
    public Transform hipTarget;
    public Animator animator;
    public SPItem equippedItem;
    // Kicks and sprinting spend energy; it comes back at energyRegen per second, up to 100.
    public float energy = 100, energyRegen = 10;
    public bool canMove = true;

    public bool isStanding { get { return Puppet.state == BehaviourPuppet.State.Puppet; } }

    void Update()
    {
        energy = Mathf.Min(100, energy + energyRegen * Time.deltaTime);
    }

    public void CanCharacterMove(bool move)
    {
        canMove = move;
    }

    /// <summary>
    /// Holds the named object at the hips and equips it.
    /// </summary>
    public void PickUpObject(string objectName, string pickerTag)
    {
        Transform item = GameObject.Find(objectName).transform;
        item.SetParent(hipTarget);
        item.localPosition = Vector3.zero;
        equippedItem = new SPItem { Tr = item };
        if (item.GetComponent<SPShootableObject>())
            item.GetComponent<SPShootableObject>().holder = this;
        Debug.Log(pickerTag + " picks up " + objectName);
    }
}
