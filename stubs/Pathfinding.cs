// Stand-in for the path-finding package's AIPath (Pathfinding), a paid asset that no registry serves: a
// straight path to the target, ready at once. Like the AI's setup, it does not move the body.
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        public Transform target;
        public float repathRate = 0.5f;
        Vector3 lastDestination;

        /// <summary>The target's current position while a target is set, else the last destination given.</summary>
        public Vector3 destination { get { return target != null ? target.position : lastDestination; } set { lastDestination = value; } }
        public bool pathPending { get { return false; } }
        public float remainingDistance { get { return Vector3.Distance(transform.position, destination); } }
        public Vector3 targetDirection { get { return (destination - transform.position).normalized; } }

        /// <summary>A straight path needs no search: it always runs from the body to the destination.</summary>
        public void SearchPath() { }
    }
}
