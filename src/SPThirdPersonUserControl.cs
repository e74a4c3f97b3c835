using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    /// <summary>
    /// Walks the body forward at v while autoWalk is set, faster while sprinting. The speed eases in and
    /// out over dampTime, as the animator's damped forward blend does, so she does not stop dead.
    /// </summary>
    public class SPThirdPersonUserControl : MonoBehaviour
    {
        public float v;
        public bool autoWalk;
        public float walkSpeed = 2.5f, sprintSpeed = 5f, dampTime = 0.5f;
        float speed;
        SPIMS IMS;
        SPGrannySprintScript sprintScript;

        void Awake()
        {
            IMS = GetComponent<SPIMS>();
            sprintScript = GetComponent<SPGrannySprintScript>();
        }

        void Update()
        {
            float wantedSpeed = autoWalk && IMS.canMove ? v * (sprintScript.AISprint ? sprintSpeed : walkSpeed) : 0;
            speed = Mathf.Lerp(speed, wantedSpeed, Time.deltaTime / dampTime);
            transform.position += transform.forward * speed * Time.deltaTime;
        }
    }
}
