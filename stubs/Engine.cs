// Stand-in for the Unity engine (UnityEngine): time, logging, player prefs, the animator (no controller
// asset here: it holds the state the scene or Play gives it) and the player loop that runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine($"[{Time.time,6:F2}] {message}"); }
        public static void LogError(object message) { Log("Error: " + message); }
        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the Scene view for duration seconds.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration) { }
    }

    /// <summary>Nothing is stored here, so every key reads as its default.</summary>
    public static class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue = 0) { return defaultValue; }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        string state = "";
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        /// <summary>Nothing is rendered here, so a float parameter such as the animation speed changes nothing.</summary>
        public void SetFloat(string name, float value) { }
        public void Play(string stateName) { state = stateName; }
        /// <summary>
        /// The layer index is ignored and one state serves every layer, unlike Unity, which keeps a
        /// state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here; Unity keeps it and shows it above the field in the
        /// Inspector.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    /// <summary>
    /// Stand-in only: the engine's player loop. Run advances the game by one frame: Awake, Start, collisions,
    /// Update, then due Invoke timers and coroutines. Reset unloads the scene and clears the engine's state.
    /// </summary>
    public static class PlayerLoop
    {
        class Timer { public MonoBehaviour owner; public string method; public float due; }
        static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy; }

        static MonoBehaviour[] Behaviours()
        {
            return GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(Runs).ToArray();
        }

        /// <summary>Awake for each component of an active scene object, and its children, that has not had it.</summary>
        internal static void Wake(GameObject gameObject)
        {
            if (!gameObject.inScene || !gameObject.activeInHierarchy)
                return;
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (!behaviour.awoken && !behaviour.destroyed)
                {
                    behaviour.awoken = true;
                    behaviour.Send("Awake");
                }
            foreach (Transform child in gameObject.transform)
                Wake(child.gameObject);
        }

        public static void Run(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            // Awake waits for the next Run in this stub; Unity calls it at once when a component
            // is added to an active object or an active object is instantiated.
            foreach (GameObject gameObject in GameObject.all.ToArray())
                if (gameObject.transform.parent == null)
                    Wake(gameObject);
            foreach (MonoBehaviour behaviour in Behaviours())
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            Physics.Step();
            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.started && Runs(behaviour))
                    behaviour.Send("Update");
            for (Timer timer; (timer = timers.Where(t => t.due <= Time.time).OrderBy(t => t.due).FirstOrDefault()) != null;)
            {
                timers.Remove(timer);
                if (!timer.owner.destroyed)
                    timer.owner.Send(timer.method);
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (coroutines.Contains(coroutine) && Time.frameCount >= coroutine.resumeFrame && Time.time >= coroutine.resumeTime)
                    Resume(coroutine);
        }

        internal static void Resume(Coroutine coroutine)
        {
            if (coroutine.owner.destroyed || !coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.resumeFrame = Time.frameCount + 1;
            coroutine.resumeTime = Time.time + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        internal static void Schedule(MonoBehaviour owner, string method, float delay)
        {
            timers.Add(new Timer { owner = owner, method = method, due = Time.time + delay });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.owner == owner && t.method == method);
        }

        public static void Reset()
        {
            foreach (GameObject gameObject in GameObject.all.ToArray())
                if (gameObject.transform.parent == null)
                    Object.Destroy(gameObject);
            GameObject.all.Clear();
            timers.Clear();
            coroutines.Clear();
            Physics.Reset();
            Random.Reset();
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
        }
    }
}
