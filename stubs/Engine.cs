// Stand-in for the Unity engine's own loop, the part that no script calls: it loads the scenes that the
// host registers and runs one frame at a time, sending the messages in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        // The scene builders in build order, as the host registers them.
        public static readonly List<Action> Scenes = new List<Action>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static int? pendingLevel;

        class Routine
        {
            public IEnumerator steps;
            public float wait;
        }

        static List<Routine> routines = new List<Routine>();
        static HashSet<(Collider trigger, Collider other)> touching = new HashSet<(Collider, Collider)>();

        // Builds the scene, then wakes every script in it.
        public static void Load(int index)
        {
            Objects.Clear();
            routines.Clear();
            touching.Clear();
            pendingLevel = null;
            Scenes[index]();
            foreach (MonoBehaviour script in Scripts())
                script.Send("Awake");
        }

        public static void Frame()
        {
            foreach (MonoBehaviour script in Scripts())
                if (!script.started && script.enabled && script.gameObject.activeSelf)
                {
                    script.started = true;
                    script.Send("Start");
                }
            if (Time.timeScale > 0)
            {
                foreach (MonoBehaviour script in Running())
                    script.Send("FixedUpdate");
                Triggers();
            }
            foreach (MonoBehaviour script in Running())
                script.Send("Update");
            foreach (NavMeshAgent agent in Objects.SelectMany(o => o.components.OfType<NavMeshAgent>()).ToList())
                agent.Move(Time.deltaTime);
            foreach (Routine routine in routines.ToList())
            {
                routine.wait -= Time.deltaTime;
                if (routine.wait <= 1e-4f)
                    Step(routine);
            }
            if (pendingLevel != null)
                Load(pendingLevel.Value);
        }

        // Runs the coroutine to its first yield now, the rest as its waits run out in scaled time.
        internal static void StartCoroutine(IEnumerator steps)
        {
            Routine routine = new Routine { steps = steps };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            if (routine.steps.MoveNext())
                routine.wait += (routine.steps.Current as WaitForSeconds)?.seconds ?? 0;
            else
                routines.Remove(routine);
        }

        static List<MonoBehaviour> Scripts() { return Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList(); }

        static IEnumerable<MonoBehaviour> Running() { return Scripts().Where(s => s.started && s.enabled && s.gameObject.activeSelf); }

        internal static IEnumerable<Collider> Colliders() { return Objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<Collider>()); }

        // Enter, Stay and Exit go to the scripts of both objects while a trigger overlaps a non-trigger
        // collider of another object.
        static void Triggers()
        {
            List<Collider> colliders = Colliders().ToList();
            var now = new HashSet<(Collider trigger, Collider other)>(
                from trigger in colliders
                where trigger.isTrigger
                from other in colliders
                where !other.isTrigger && other.gameObject != trigger.gameObject
                      && Vector3.Distance(trigger.transform.position, other.transform.position) < trigger.radius + other.radius
                select (trigger, other));
            foreach (var pair in now)
                Message(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)))
                Message(pair, "OnTriggerExit");
            touching = now;
        }

        static void Message((Collider trigger, Collider other) pair, string message)
        {
            foreach (MonoBehaviour script in pair.trigger.gameObject.components.OfType<MonoBehaviour>().ToList())
                script.Send(message, pair.other);
            foreach (MonoBehaviour script in pair.other.gameObject.components.OfType<MonoBehaviour>().ToList())
                script.Send(message, pair.trigger);
        }
    }
}
