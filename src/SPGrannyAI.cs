/*
 * Runs an AI-driven granny as a per-frame state machine. She walks paths to task or dementia items
 * picked by the task manager, and breaks off to kick or shoot the toddler, fetch a weapon, fetch
 * health, or stand frozen, depending on distance, visibility, energy and cooldowns. Task-manager,
 * health, kick and inventory events push her between these states. The AIPath target and
 * destination are shared by every state and are also overwritten by the search coroutines while
 * they probe candidates one at a time. Doors she bumps are briefly passed through, and doors
 * blocking the line to her task item are opened and then shut again.
 */
using RootMotion.Dynamics;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Awake fetches every helper with GetComponent on this same object, so they must all sit beside
/// this script.
/// </summary>
public class SPGrannyAI : MonoBehaviour
{
    SPIMS IMS;
    Animator animator;
    AIPath aIPath;
    /// <summary>
    /// Is copied into the path target by OnPursueTask. ProgressTask sets it to null once a dementia
    /// item with a BoxCollider is collected.
    /// </summary>
    public Transform currentTaskObject;
    public GameObject granny, toddler;
    Rigidbody rb;
    SPThirdPersonUserControl userControler;
    SPHealthScript healthScript;
    SPGrannyKickingScript kickScript;
    SPGrannySprintScript sprintScript;
    public LayerMask taskRaycastLayerMask;
    /// <summary>
    /// Holds the seconds left in a kick or shoot chase. It is set to 12 or 15 on entry and counted
    /// down per frame, and the chase ends when it reaches zero.
    /// </summary>
    float chaseDuration;
    /// <summary>
    /// Recomputed at the start of each Update. While it is false, MoveToTarget still drives walking
    /// input but leaves the facing alone.
    /// </summary>
    bool canRotate;
    /// <summary>
    /// Acts as a sprint latch with hysteresis. PursueTask sets it at energy 100 or more with over 6
    /// units to go, and clears it at energy 5 or less or within 4 units.
    /// </summary>
    bool sprintUntilNoEnergy;
    public enum AIState { FINDWEAPON, KICK, SHOOT, THROW, PURSUETASK, FINDHEALTH, FREEZEMOVEMENT }
    public AIState aiState;
    /// <summary>
    /// Holds the state seen last frame, so a change is noticed once. It starts at the first enum
    /// member, so the PURSUETASK set in Awake counts as a change on the first Update.
    /// </summary>
    AIState oldAIState;
    /// <summary>
    /// The last grenade spawned. CheckIfToddlerIsClose spawns another only when this is missing or
    /// destroyed, or when health is a multiple of 50.
    /// </summary>
    public SPGrenade grenade;
    /// <summary>
    /// Lists door colliders whose collisions with this body are ignored until
    /// ResetCollisionWithDoors restores them all together.
    /// </summary>
    List<Collider> listOfDoors = new List<Collider>();
    /// <summary>
    /// Lists doors opened by ProgressTask that CloseDoors will shut.
    /// </summary>
    List<SPDoorScript> listOfDoorsToClose = new List<SPDoorScript>();
    /// <summary>
    /// Update calls this after spotting a change. Leaving FREEZEMOVEMENT by any route restores the
    /// animation speed. A state set and replaced within one frame is never seen here.
    /// </summary>
    void OnAIStateChanged()
    {
        if (oldAIState == AIState.FREEZEMOVEMENT)
            OnFreezeEnd();
    }

    /// <summary>
    /// Ends by entering pursuit with whatever currentTaskObject holds at that moment. The real
    /// target comes later from a search coroutine.
    /// </summary>
    private void Awake()
    {
        IMS = GetComponent<SPIMS>();
        animator = GetComponent<Animator>();
        healthScript = GetComponent<SPHealthScript>();
        kickScript = GetComponent<SPGrannyKickingScript>();
        sprintScript = GetComponent<SPGrannySprintScript>();
        aIPath = GetComponent<AIPath>();
        rb = GetComponent<Rigidbody>();
        userControler = GetComponent<SPThirdPersonUserControl>();
        OnPursueTask();
    }

    /// <summary>
    /// Relies on the task manager singleton existing by Start. Unless dementia is skipped, the
    /// first pursuit waits for DementiaTaskEvent; otherwise a normal task search starts at once.
    /// </summary>
    private void Start()
    {
        SPGrannyTaskManager.instance.NewTaskEvent.AddListener(NewTask);
        healthScript.TakeDamageEvent.AddListener(OnTakeDamage);
        kickScript.OnKickingAnimFinished.AddListener(OnKickingAnimFinished);
        IMS.ToddlerAffectedEvent.AddListener(OnToddlerAffected);
        IMS.Puppet.onLoseBalance.unityEvent.AddListener(OnLoseBalance);
        if (!SPGrannyTaskManager.instance.skipDementia)
            SPGrannyTaskManager.instance.DementiaTaskEvent.AddListener(NewDementia);
        else
            NewTask();
    }

    private void OnCollisionEnter(Collision collision)
    {
        // An interactable that has a child named "Tiki" is made non-kinematic, so physics can
        // knock it around on contact.
        if (collision.gameObject.tag == "Interactable")
        {
            Transform interactable = collision.transform;
            if (interactable.childCount >= 1)
            {
                if (interactable.Find("Tiki") != null)
                {
                    interactable.GetComponent<Rigidbody>().isKinematic = false;
                }
            }
        }

        // Door handling: the door is closed if open, and this body is then allowed to pass through
        // the touched collider for a while.
        if (collision.gameObject.tag == "Door")
        {
            if (collision.transform.root.tag == "Door")
            {
                SPDoorScript door = collision.transform.root.GetComponent<SPDoorScript>();
                if (door.GetComponent<Animator>().GetBool("Open"))
                    door.GetComponent<Animator>().SetBool("Open", false);
            }
            Physics.IgnoreCollision(GetComponent<Collider>(), collision.collider, true);
            listOfDoors.Add(collision.collider);
            // Cancelling before re-invoking restarts the 5 second window on each new door hit.
            // Every door collected so far is then restored together when it runs out.
            CancelInvoke("ResetCollisionWithDoors");
            Invoke("ResetCollisionWithDoors", 5f);
        }
    }

    /// <summary>
    /// Restores collisions with every recorded door collider, then empties the list so the next
    /// window starts fresh.
    /// </summary>
    void ResetCollisionWithDoors()
    {
        foreach (Collider door in listOfDoors)
            Physics.IgnoreCollision(GetComponent<Collider>(), door, false);
        listOfDoors.Clear();
    }

    /// <summary>
    /// Runs 0.5 s after the most recent door opening in ProgressTask. The null check skips doors
    /// destroyed in the meantime.
    /// </summary>
    void CloseDoors()
    {
        foreach (SPDoorScript door in listOfDoorsToClose)
            if (door != null && door.GetComponent<Animator>().GetBool("Open"))
                door.GetComponent<Animator>().SetBool("Open", false);
        listOfDoorsToClose.Clear();
    }

    /// <summary>
    /// Losing balance costs 5 health and resets any equipped shootable.
    /// </summary>
    void OnLoseBalance()
    {
        healthScript.TakeDamage(5f, "", "");
        if (IMS.equippedItem != null)
            if (IMS.equippedItem.Tr.GetComponent<SPShootableObject>())
                IMS.equippedItem.Tr.GetComponent<SPShootableObject>().ResetObject();
    }

    /// <summary>
    /// Called when an attack lands on the toddler. An equipped shootable loses half its max ammo,
    /// for example ammo 10 with maxAmmo 10 becomes 5.
    /// </summary>
    void OnToddlerAffected()
    {
        if (IMS.equippedItem.Tr.GetComponent<SPShootableObject>() != null)
        {
            IMS.equippedItem.Tr.GetComponent<SPShootableObject>().ammo -= IMS.equippedItem.Tr.GetComponent<SPShootableObject>().maxAmmo / 2;
            // After a taser hit she freezes, and EndShooting returns her to pursuit 1.5 s later.
            // If the kick cooldown will have run out by then (kickingCD of 1.5 or less), a kick is
            // also scheduled for the same moment.
            if (IMS.equippedItem.Tr.GetComponent<SPTaser>())
            {
                OnFreezeMovement();
                Invoke("EndShooting", 1.5f);
                if (kickScript.kickingCD - 1.5f <= 0)
                    Invoke("SwitchToKickState", 1.5f);
                return;
            }
        }

        // Other weapons stop shooting at once. A kick follows only when it is off cooldown, she is
        // in the locomotion animation state, and the toddler is at kick height and in line of
        // sight.
        if (aiState == AIState.SHOOT)
            EndShooting();

        if (kickScript.kickingCD <= 0)
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Grounded Directional"))
                if (CheckIfToddlerIsKickable() && ToddlerIsVisible())
                    SwitchToKickState();
    }

    void OnKickingAnimFinished()
    {
        OnKickEnd();
    }

    /// <summary>
    /// Every hit taken re-evaluates whether to attack the toddler.
    /// </summary>
    void OnTakeDamage()
    {
        CheckIfToddlerIsClose();
    }

    /// <summary>
    /// Acts only while she is standing, the kick is off cooldown and energy covers a kick.
    /// </summary>
    void CheckIfToddlerIsClose()
    {
        float distanceFromToddler = Vector3.Distance(toddler.transform.position, transform.position);
        if (IMS.isStanding)
        {
            if (kickScript.kickingCD <= 0)
            {
                if (IMS.energy >= kickScript.kickingEnergyCost)
                {
                    // The grenade range shrinks as health rises. With dementiaMeter 400 and health
                    // 150, (400 − 150) / 12.5 = 20 units. Once health exceeds dementiaMeter the
                    // range is negative and no grenade spawns.
                    if (distanceFromToddler < (SpawnManager.towns[PlayerPrefs.GetInt("QueuedTown")].dementiaMeter - healthScript.health)/12.5f)
                    {
                        if (!grenade || healthScript.health % 50 == 0)
                        {
                            grenade = Instantiate(SpawnManager.publicGrenadePrefabSP).GetComponent<SPGrenade>();
                            grenade.gameObject.transform.position = toddler.transform.position;
                            grenade.minArmTime = 0.5f;
                            grenade.maxArmTime = 1.5f;
                            grenade.damage = -5f;
                            grenade.radius = 1f;
                        }
                    }
                    // Near means under 20 units or under health / 5, for example 30 units at
                    // health 150. When near and unarmed she kicks, checking only height and not
                    // visibility. When far, only an armed check follows.
                    if (distanceFromToddler < 20f || distanceFromToddler < healthScript.health / 5)
                    {
                        if (IMS.equippedItem != null)
                        {
                            CheckIfWeCanShoot();
                            return;
                        }
                        else
                        {
                            if (!CheckIfToddlerIsKickable())
                                return;
                            SwitchToKickState();
                            return;
                        }
                    }
                    else
                    {
                        if (IMS.equippedItem != null)
                            CheckIfWeCanShoot();
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Each new task grants 4 health and starts an asynchronous search for the nearest item.
    /// </summary>
    void NewTask()
    {
        healthScript.AddHealth(4);
        aiState = AIState.PURSUETASK;
        StartCoroutine(SearchForClosestObject());
    }
    void GetNextTaskTarget()
    {
    }

    /// <summary>
    /// Probes each active item of the current task in turn. It retargets the path, requests a path,
    /// and polls every 0.05 s until the path is computed, keeping the item with the smallest
    /// remaining distance. Nothing happens when the task list is empty.
    /// </summary>
    IEnumerator SearchForClosestObject()
    {
        if (SPGrannyTaskManager.instance.TaskList.Count > 0)
        {
            SPPickUpItemsTask currentTask = SPGrannyTaskManager.instance.TaskList[SPGrannyTaskManager.instance.CurrentTaskIndex];
            float closestDistance = Mathf.Infinity;
            // Freezing holds her still while the path target flips between candidates during
            // probing.
            OnFreezeMovement();
            SPTaskItem currentClosestItem = null;
            foreach (GameObject item in currentTask.spawnedGameObjects)
            {
                if (item.activeInHierarchy)
                {
                    aIPath.target = item.transform;
                    aIPath.destination = item.transform.position;
                    aIPath.SearchPath();
                    while (aIPath.pathPending)
                    {
                        yield return new WaitForSeconds(0.05f);
                    }
                    // Remaining distance is measured along the computed path, so a reachable item
                    // can beat a nearer one that needs a detour.
                    if (aIPath.remainingDistance < closestDistance)
                    {
                        closestDistance = aIPath.remainingDistance;
                        currentClosestItem = item.GetComponent<SPTaskItem>();
                    }
                }
            }
            if (currentClosestItem == null)
            {
                StopCoroutine(SearchForClosestObject());
                Debug.LogError("Object is null?");
                // Searches again a frame later, so a task with no active item does not restart
                // the search within itself without end.
                yield return null;
                StartCoroutine(SearchForClosestObject());
            }
            else
            {
                currentTaskObject = currentClosestItem.transform;
                aIPath.target = currentClosestItem.transform;
                aIPath.destination = currentClosestItem.transform.position;
            }
            // Pursuit then copies the chosen item from currentTaskObject into the path target, and
            // the state change also ends the freeze.
            OnFreezeEnd();
            OnPursueTask();
        }
        yield return null;
    }

    /// <summary>
    /// Works like NewTask but grants 5 health and searches the spawned dementia items.
    /// </summary>
    void NewDementia()
    {
        healthScript.AddHealth(5);
        aiState = AIState.PURSUETASK;
        StartCoroutine(SearchForClosestDementia());
    }

    void GetDementiaTaskTarget()
    {
    }

    /// <summary>
    /// Probes dementia items like SearchForClosestObject, but first waits in 0.25 s polls for any
    /// path still pending. When no item is found it only logs and resumes pursuit without retrying.
    /// </summary>
    IEnumerator SearchForClosestDementia()
    {
        if(SPGrannyTaskManager.instance.spawnedDementiaList.Count > 0)
        {
            float closestDistance = Mathf.Infinity;
            OnFreezeMovement();
            SPTaskItem currentClosestItem = null;
            foreach (GameObject item in SPGrannyTaskManager.instance.spawnedDementiaList)
            {
                if (item.activeInHierarchy)
                {
                    while (aIPath.pathPending)
                    {
                        yield return new WaitForSeconds(0.25f);
                    }
                    aIPath.target = item.transform;
                    aIPath.destination = item.transform.position;
                    aIPath.SearchPath();
                    while (aIPath.pathPending)
                    {
                        yield return new WaitForSeconds(0.05f);
                    }
                    if (aIPath.remainingDistance < closestDistance)
                    {
                        closestDistance = aIPath.remainingDistance;
                        currentClosestItem = item.GetComponent<SPTaskItem>();
                    }
                }
            }
            if (currentClosestItem == null)
            {
                Debug.LogError("Object is null?");
            }
            else
            {
                currentTaskObject = currentClosestItem.transform;
                aIPath.target = currentClosestItem.transform;
                aIPath.destination = currentClosestItem.transform.position;
            }
            OnFreezeEnd();
            OnPursueTask();
            yield return null;
        }
    }

    /// <summary>
    /// The order matters. Rotation permission and state-change handling run before the early
    /// returns, and the distance checks can switch state before the dispatch in the same frame.
    /// </summary>
    void Update()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("KickingAnimation") ||
            IMS.Puppet.state != BehaviourPuppet.State.Puppet)
            canRotate = false;
        else
            canRotate = true;

        if (aiState != oldAIState)
        {
            OnAIStateChanged();
            oldAIState = aiState;
        }

        // With no path target nothing else runs, so she idles until a search sets one.
        if (aIPath.target == null)
        {
            if (SPGrannyTaskManager.instance.TaskList.Count == 0)
            {
                return;
            }

            return;
        }

        // While the puppet is not in its normal Puppet state, for example ragdolled, every AI
        // handler is skipped.
        if (IMS.Puppet.state != BehaviourPuppet.State.Puppet)
            return;

        if (aiState != AIState.FREEZEMOVEMENT)
            CheckToddlersDistance();

        switch (aiState)
        {
            case AIState.FINDWEAPON:
                FindWeapon();
                break;
            case AIState.KICK:
                Kick();
                break;
            case AIState.SHOOT:
                Shoot();
                break;
            case AIState.THROW:
                Throw();
                break;
            case AIState.PURSUETASK:
                PursueTask();
                // At 200 health or more she runs the damage reaction every frame during pursuit,
                // so she can spawn grenades or attack without being hit.
                if (healthScript.health >= 200)
                    CheckIfToddlerIsClose();
                break;
            case AIState.FINDHEALTH:
                MoveToHealth();
                break;
            case AIState.FREEZEMOVEMENT:
                FreezeMovement();
                break;
        }
    }

    /// <summary>
    /// Blends the facing toward the path direction by deltaTime × 2 per frame (about 3.3 % of the
    /// remaining angle at 60 fps), keeping only yaw. Forward input is on while more than 3 units
    /// remain.
    /// </summary>
    void MoveToTarget()
    {
        float speedMultiplier = 2;
        if (canRotate)
        {
            Quaternion lookDir = Quaternion.LookRotation(aIPath.targetDirection);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookDir, Time.deltaTime * speedMultiplier);
            transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
        }

        if (aIPath.remainingDistance > 3)
        {
            userControler.v = 1; userControler.autoWalk = true;
        }
        else
        {
            userControler.v = 0; userControler.autoWalk = false;
        }
    }

    /// <summary>
    /// The common return point for most states. It uses a slower 0.5 s repath than the 0.1 s used
    /// while chasing the toddler.
    /// </summary>
    void OnPursueTask()
    {
        aIPath.repathRate = 0.5f;
        aIPath.target = currentTaskObject;
        aIPath.SearchPath();

        aiState = AIState.PURSUETASK;
    }

    /// <summary>
    /// Does nothing until the path is computed. For example, at energy 100 with 20 units to go she
    /// sprints and keeps sprinting until energy drops to 5 or she comes within 4 units.
    /// </summary>
    void PursueTask()
    {
        if (!aIPath.pathPending)
        {
            if (IMS.energy >= 100 && aIPath.remainingDistance > 6)
                sprintUntilNoEnergy = true;
            if (IMS.energy <= 5 || aIPath.remainingDistance < 4)
                sprintUntilNoEnergy = false;
            if (sprintUntilNoEnergy)
                sprintScript.AISprint = true;

            // Within 3 units she stops and tries to progress the task every frame, which needs an
            // SPTaskItem on the target.
            if (aIPath.remainingDistance < 3)
            {
                userControler.v = 0; userControler.autoWalk = false;

                if (aIPath.target.GetComponent<SPTaskItem>() == null || aIPath.pathPending)
                {
                    Debug.LogError("Caught");
                    return;
                }
                ProgressTask();
                return;
            }

            MoveToTarget();
        }
    }

    /// <summary>
    /// Casts a ray up to 10 units from the hip toward the item on the task layers. A closed door in
    /// the way is opened and queued for CloseDoors.
    /// </summary>
    public void ProgressTask()
    {
        if (currentTaskObject != null && currentTaskObject.gameObject.activeInHierarchy)
        {
            Vector3 raycastVector = currentTaskObject.position - IMS.hipTarget.position;
            RaycastHit hit;
            if (Physics.Raycast(IMS.hipTarget.position, raycastVector, out hit, 10f, taskRaycastLayerMask.value))
            {
                if (hit.collider.transform.root.tag == "Door")
                {
                    SPDoorScript door = hit.collider.transform.root.GetComponent<SPDoorScript>();
                    if (!door.GetComponent<Animator>().GetBool("Open"))
                    {
                        door.GetComponent<Animator>().SetBool("Open", true);
                        listOfDoorsToClose.Add(door);
                        CancelInvoke("CloseDoors");
                        Invoke("CloseDoors", 0.5f);
                    }
                }
            }

            // An item with a BoxCollider is reported as dementia medication, along with this
            // object's tag. Clearing currentTaskObject makes later calls do nothing until a new
            // search sets it.
            if (currentTaskObject.GetComponent<BoxCollider>() != null)
            {
                SPGrannyTaskManager.instance.OnDementiaMedicationCollected(currentTaskObject.name, tag);
                currentTaskObject = null;
                return;
            }

            // PickingUpTaskItem is called every frame in range. When it returns true, disabling
            // the mesh collider the first time makes OnItemCollected fire once per item.
            if (currentTaskObject.GetComponent<SPTaskItem>().PickingUpTaskItem(5f, transform))
            {
                if (currentTaskObject.GetComponent<MeshCollider>().enabled)
                { 
                    currentTaskObject.GetComponent<MeshCollider>().enabled = false;
                    SPGrannyTaskManager.instance.OnItemCollected(currentTaskObject.name);
                }
            }
        }
    }

    /// <summary>
    /// Searches only when the current target is not already a consumable, so a target given by
    /// DetectedNearbyHealth is kept.
    /// </summary>
    void OnFindHealth()
    {
        aiState = AIState.FINDHEALTH;
        sprintScript.AISprint = true;
        if (aIPath.target.GetComponent<SPConsumable>() == null)
        {
            StopCoroutine(SearchForHealth());
            StartCoroutine(SearchForHealth());
        }
    }

    /// <summary>
    /// Disables character movement while probing, then picks the consumable with the shortest path,
    /// as the task search does. If no consumable is active, the target is left unchanged.
    /// </summary>
    IEnumerator SearchForHealth()
    {
        IMS.CanCharacterMove(false);
        float closestDistance = Mathf.Infinity;
        SPConsumable currentClosestConsumable = null;
        foreach (var item in SPGameManager.consumablesList)
        {
            SPConsumable curItem = item.Value.GetComponent<SPConsumable>();
            if (curItem.gameObject.activeInHierarchy && curItem != null)
            {
                aIPath.target = curItem.transform;
                aIPath.destination = curItem.transform.position;
                aIPath.SearchPath();
                while (aIPath.pathPending)
                {
                    yield return new WaitForSeconds(0.05f);
                }
                float distance = aIPath.remainingDistance;
                if (curItem != null && distance < closestDistance)
                {
                    closestDistance = distance;
                    currentClosestConsumable = curItem;
                }
            }
        }
        if (currentClosestConsumable != null)
        {
            aIPath.target = currentClosestConsumable.transform;
            aIPath.destination = currentClosestConsumable.transform.position;
        }
        IMS.CanCharacterMove(true);
    }

    /// <summary>
    /// Compares positions with height dropped. A destination of (10,5,0) and a position of (11,0,1)
    /// are √2 ≈ 1.41 apart, which counts as reached.
    /// </summary>
    void MoveToHealth()
    {
        MoveToTarget();

        Vector3 destination = new Vector3(aIPath.destination.x, 0, aIPath.destination.z), currentPosition = new Vector3(transform.position.x, 0, transform.position.z);
        if (Vector3.Distance(destination, currentPosition) < 2f)
        {
            OnHealthFound();
        }
    }

    /// <summary>
    /// Grants 50 health, destroys whatever object the path targets, and resumes the task.
    /// </summary>
    void OnHealthFound()
    {
        int healthGained = 50;
        healthScript.AddHealth(healthGained);
        Destroy(aIPath.target.gameObject);
        OnPursueTask();
    }

    /// <summary>
    /// Switches straight to FINDHEALTH heading for hp, with no search.
    /// </summary>
    public void DetectedNearbyHealth(Transform hp)
    {
        aIPath.target = hp;
        aiState = AIState.FINDHEALTH;
    }

    /// <summary>
    /// Within 3 units she picks the target up only if it is a shootable with ammo, then returns to
    /// the task either way.
    /// </summary>
    void FindWeapon()
    {
        MoveToTarget();

        if (aIPath.remainingDistance <= 3)
        {
            Transform attemptedPickUp = aIPath.target;
            if (attemptedPickUp.GetComponent<SPShootableObject>() != null)
            {
                if (attemptedPickUp.GetComponent<SPShootableObject>().ammo > 0)
                {
                    IMS.PickUpObject(attemptedPickUp.name, tag);
                }
            }
            OnPursueTask();
        }
    }

    /// <summary>
    /// Shootables with no ammo are ignored, while transforms without SPShootableObject are still
    /// accepted as targets.
    /// </summary>
    public void FoundShootable(Transform shootable)
    {
        if (shootable.GetComponent<SPShootableObject>() != null)
        {
            if (shootable.GetComponent<SPShootableObject>().ammo <= 0)
                return;
        }
        aIPath.target = shootable;
        aiState = AIState.FINDWEAPON;
    }

    /// <summary>
    /// Casts from the hip toward a point 1 unit above the toddler's origin, up to 100 units on all
    /// layers. The toddler is visible only when the first thing hit is tagged Toddler.
    /// </summary>
    bool ToddlerIsVisible()
    {
        bool visible = false;

        Vector3 raycastVector = new Vector3(toddler.transform.position.x, toddler.transform.position.y + 1, toddler.transform.position.z) - IMS.hipTarget.position;
        RaycastHit hit;
        if (Physics.Raycast(IMS.hipTarget.position, raycastVector, out hit, 100f))
        {
            if (hit.collider.tag == "Toddler")
            {
                visible = true;
            }
            Debug.DrawRay(IMS.hipTarget.position, raycastVector, Color.red, 5f);
        }

        return visible;
    }

    /// <summary>
    /// Kickable means the toddler's height is within 2.5 units either way, inclusive. With her at y
    /// 0, a toddler at 2.5 qualifies and one at 2.6 does not.
    /// </summary>
    bool CheckIfToddlerIsKickable()
    {
        bool kickable = true;

        float maxVertical = transform.position.y + 2.5f;
        if (toddler.transform.position.y > maxVertical)
            kickable = false;
        float minVertical = transform.position.y - 2.5f;
        if (toddler.transform.position.y < minVertical)
            kickable = false;

        return kickable;
    }

    /// <summary>
    /// The health bonus of ceil(dementiaMeter / 225) is applied even when the kick is abandoned;
    /// for example, 500 gives ceil(2.22) = 3. Beyond the radar radius she takes one pursuit step
    /// and keeps her current state.
    /// </summary>
    void SwitchToKickState()
    {
        healthScript.AddHealth((int)Mathf.Ceil(SpawnManager.towns[PlayerPrefs.GetInt("QueuedTown")].dementiaMeter/225f));
        if (Vector3.Distance(toddler.transform.position, transform.position) > SPGrannyTaskManager.instance.radarRadius)
        {
            PursueTask();
            return;
        }
        aIPath.repathRate = 0.1f;
        aIPath.target = toddler.transform;
        sprintScript.AISprint = true;
        chaseDuration = 12;
        aiState = AIState.KICK;
    }

    /// <summary>
    /// Moves every frame. The chase ends once the kick cooldown is running (for example right after
    /// a kick), when time or energy runs out, when she loses her puppet state, or when the toddler
    /// is beyond 15 units.
    /// </summary>
    void Kick()
    {
        MoveToTarget();

        chaseDuration -= Time.deltaTime;
        float distanceFromToddler = Vector3.Distance(toddler.transform.position, transform.position);

        if (kickScript.kickingCD > 0)
        {
            OnKickEnd();
            return;
        }

        if (chaseDuration <= 0 || IMS.energy < kickScript.kickingEnergyCost || IMS.Puppet.state != BehaviourPuppet.State.Puppet)
        {
            OnKickEnd();
            return;
        }

        if (distanceFromToddler > 15)
        {
            OnKickEnd();
            return;
        }

        if (kickScript.CanKick)
            kickScript.AIKick = true;
    }

    /// <summary>
    /// Shared exit from kicking. It resets any equipped shootable, dropping it when empty. She then
    /// seeks health if she is more than 50 below max and consumables exist; for example, at
    /// MaxHealth 200 and health 140, since 140 &lt; 150.
    /// </summary>
    void OnKickEnd()
    {
        if (IMS.equippedItem != null)
        {
            if (IMS.equippedItem.Tr.GetComponent<SPShootableObject>() != null)
            {
                SPShootableObject shootable = IMS.equippedItem.Tr.GetComponent<SPShootableObject>();
                shootable.AIShoot = false;
                shootable.ResetObject();
                if (shootable.ammo <= 0)
                    shootable.DropObject();
            }
        }

        if (healthScript.health < healthScript.MaxHealth - 50)
        {
            if (SPGameManager.consumablesList.Count > 0)
            {
                OnFindHealth();
                return;
            }
        }
        OnPursueTask();
    }

    /// <summary>
    /// Runs only in PURSUETASK or FINDWEAPON while standing in the locomotion state. Kicking needs
    /// energy strictly above the cost, whereas CheckIfToddlerIsClose accepts equal energy.
    /// </summary>
    void CheckToddlersDistance()
    {
        if (IMS.Puppet.state != BehaviourPuppet.State.Puppet)
            return;

        if (IMS.isStanding)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Grounded Directional"))
            {
                if (aiState == AIState.PURSUETASK || aiState == AIState.FINDWEAPON)
                {
                    float distanceFromToddler = Vector3.Distance(toddler.transform.position, transform.position);
                    if (CheckIfToddlerIsKickable() && ToddlerIsVisible() && distanceFromToddler <= 5f && IMS.energy > kickScript.kickingEnergyCost)
                    {
                        SwitchToKickState();
                        return;
                    }

                    if (IMS.equippedItem != null)
                        CheckIfWeCanShoot();
                }
            }
        }
    }
    /// <summary>
    /// Every caller checks first that an item is equipped. If she cannot act, the shooting
    /// animation flag is cleared.
    /// </summary>
    void CheckIfWeCanShoot()
    {
        if (IMS.Puppet.state != BehaviourPuppet.State.Puppet || IMS.PM.state == PuppetMaster.State.Dead || !animator.GetCurrentAnimatorStateInfo(0).IsName("Grounded Directional"))
        {
            IMS.animator.SetBool("IsShooting", false);
            return;
        }
        float distanceFromToddler = Vector3.Distance(toddler.transform.position, transform.position);
        if (distanceFromToddler <= 80)
        {
            SPShootableObject shootable = IMS.equippedItem.Tr.GetComponent<SPShootableObject>();
            if (shootable.effectCD > 0)
            {
                shootable.AIShoot = false;
                return;
            }
            if (ToddlerIsVisible())
            {
                // The taser fires up to 30 units with no height check. Other weapons need the
                // toddler within the 2.5-unit height band and within 10 units, and otherwise stop
                // firing.
                if (shootable.GetComponent<SPTaser>())
                {
                    if (distanceFromToddler <= 30f)
                    {
                        shootable.GetComponent<SPTaser>().AIShoot = true;
                        SwitchToShootingState();
                        return;
                    }
                    return;
                }

                float maxVertical = transform.position.y + 2.5f;
                if (toddler.transform.position.y <= maxVertical)
                {
                    float minVertical = transform.position.y - 2.5f;
                    if (toddler.transform.position.y >= minVertical)
                    {
                        if (distanceFromToddler <= 10)
                        {
                            shootable.AIShoot = true;
                            SwitchToShootingState();
                            return;
                        }
                        else
                        {
                            shootable.AIShoot = false;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Chases the toddler like the kick state, but for 15 s. The taser waits 1 s before a shot and
    /// other weapons 0.7 s.
    /// </summary>
    void SwitchToShootingState()
    {
        aiState = AIState.SHOOT;
        aIPath.repathRate = 0.1f;
        aIPath.target = toddler.transform;
        sprintScript.AISprint = true;
        chaseDuration = 15;
        if (IMS.equippedItem != null)
        {
            SPShootableObject shootable = IMS.equippedItem.Tr.GetComponent<SPShootableObject>();
            if (shootable.GetComponent<SPTaser>())
            {
                shootable.AIDelayShot = 1f;
            }
            else
            {
                shootable.AIDelayShot = 0.7f;
            }
        }
    }

    /// <summary>
    /// The countdown and the puppet checks run before movement. Losing the weapon returns her to
    /// the task, and shots fire only while the effect cooldown is zero or below.
    /// </summary>
    void Shoot()
    {
        chaseDuration -= Time.deltaTime;

        if (IMS.Puppet.state != BehaviourPuppet.State.Puppet || IMS.PM.state == PuppetMaster.State.Dead)
        {
            EndShooting();
            return;
        }

        if (chaseDuration <= 0)
        {
            EndShooting();
            return;
        }
        MoveToTarget();

        if (IMS.equippedItem == null)
        {
            OnPursueTask();
            return;
        }
        SPShootableObject shootable = IMS.equippedItem.Tr.GetComponent<SPShootableObject>();
        if (shootable.effectCD <= 0)
        {
            if (shootable.GetComponent<SPTaser>())
            {
                shootable.AIShoot = true;
                // A confirmed taser hit freezes her in place, which leaves the SHOOT state.
                if(shootable.GetComponent<SPTaser>().AITasedToddler())
                {
                    shootable.GetComponent<SPTaser>().AIDelayShot = 1f;
                    OnFreezeMovement();
                }
            }
            else
            {
                shootable.AIShoot = true;
                shootable.AimMace();
            }
        }
    }

    /// <summary>
    /// Stops and resets the weapon, clears the shooting animation flag and resumes the task. It
    /// also runs 1.5 s after a taser hit.
    /// </summary>
    void EndShooting()
    {
        if (IMS.equippedItem != null)
        {
            IMS.equippedItem.Tr.GetComponent<SPShootableObject>().AIShoot = false;
            IMS.equippedItem.Tr.GetComponent<SPShootableObject>().ResetObject();
        }
        IMS.animator.SetBool("IsShooting", false);
        OnPursueTask();
    }

    void Throw()
    {
    }

    /// <summary>
    /// Only sets the state. The actual stopping is reapplied every frame by FreezeMovement, and any
    /// later state change ends it through OnAIStateChanged.
    /// </summary>
    void OnFreezeMovement()
    {
        aiState = AIState.FREEZEMOVEMENT;
    }
    /// <summary>
    /// Zeroes walking input and the animation speed on each frame spent frozen.
    /// </summary>
    void FreezeMovement()
    {
        userControler.v = 0; userControler.autoWalk = false;
        animator.SetFloat("AnimationSpeed", 0);
    }
    /// <summary>
    /// Sets the animation speed back to 5. Both the search coroutines and OnAIStateChanged call it.
    /// </summary>
    void OnFreezeEnd()
    {
        animator.SetFloat("AnimationSpeed", 5);
    }
}
