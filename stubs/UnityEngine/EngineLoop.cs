// Stand-in for the Unity engine: the frame loop that Unity runs for the scripts, and its clock.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The scene's objects and the frames that run them
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string methodName, float time)> Invokes = new List<(MonoBehaviour, string, float)>();

        /// <summary>
        /// Begin a fresh scene: no objects, no pending Invoke, the clock at 0
        /// </summary>
        public static void NewScene()
        {
            Objects.Clear();
            Invokes.Clear();
            Time.time = 0f;
        }

        /// <summary>
        /// Run frames of a fixed step: Start once before a component's first Update, then Update and
        /// LateUpdate on every enabled component of every object active in the hierarchy, then the
        /// Invoke calls that have come due
        /// </summary>
        public static void RunFrames(int count, float step)
        {
            Time.deltaTime = step;
            for (int frame = 0; frame < count; ++frame)
            {
                var behaviours = new List<MonoBehaviour>();
                foreach (var gameObject in Objects.ToArray())
                {
                    if (gameObject.activeInHierarchy)
                    {
                        behaviours.AddRange(gameObject.components.OfType<MonoBehaviour>());
                    }
                }
                foreach (var behaviour in behaviours)
                {
                    if (Runs(behaviour) && !behaviour.started)
                    {
                        behaviour.started = true;
                        behaviour.Call("Start");
                    }
                }
                behaviours.ForEach(behaviour => { if (Runs(behaviour)) behaviour.Call("Update"); });
                behaviours.ForEach(behaviour => { if (Runs(behaviour)) behaviour.Call("LateUpdate"); });
                foreach (var due in Invokes.FindAll(invoke => invoke.time <= Time.time))
                {
                    Invokes.Remove(due);
                    due.target.Call(due.methodName);
                }
                Time.time += step;
            }
        }

        private static bool Runs(MonoBehaviour behaviour) => behaviour.enabled && behaviour.gameObject.activeInHierarchy;
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float timeSinceLevelLoad => time;
    }
}
