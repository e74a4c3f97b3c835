// Stand-in for the ragdoll package (RootMotion.Dynamics), a paid asset that no registry serves: plain
// components holding the puppet's state and its lose-balance event, which the package itself would raise.
using UnityEngine;
using UnityEngine.Events;

namespace RootMotion.Dynamics
{
    public class BehaviourPuppet : MonoBehaviour
    {
        public enum State { Puppet, Unpinned, GetUp }
        public State state;
        public PuppetEvent onLoseBalance = new PuppetEvent();

        public class PuppetEvent
        {
            public UnityEvent unityEvent = new UnityEvent();
        }
    }

    public class PuppetMaster : MonoBehaviour
    {
        public enum State { Alive, Dead, Frozen }
        public State state;
    }
}
