// Stand-in for the Unity engine's player loop and physics queries (UnityEngine.Physics, RaycastHit),
// plus Engine, the stand-in's own entry for the host: it registers the scenes and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine. Each Step is one frame: Awake and Start for new active
    /// components, FixedUpdate and triggers, Update, coroutines, LateUpdate, OnAnimatorIK, then the
    /// frame's Destroy calls and scene load.
    /// </summary>
    public static class Engine
    {
        /// <summary>Builds each scene, by build index.</summary>
        public static readonly List<Action> Scenes = new List<Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static int sceneToLoad = -1;
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;
        }

        /// <summary>Destroys every object of the scene and builds scene index.</summary>
        public static void LoadScene(int index)
        {
            // Objects are only deactivated, with no OnDisable or OnDestroy, unlike a Unity scene
            // unload.
            objects.ForEach(o => o.active = false);
            objects.Clear();
            destroyed.Clear();
            routines.Clear();
            touching.Clear();
            Scenes[index]();
        }

        public static void Step()
        {
            // Routines started during this frame wait from the next one.
            List<Routine> waiting = routines.ToList();
            List<MonoBehaviour> fresh = Live().Where(b => !b.started).ToList();
            fresh.ForEach(b => b.started = true);
            // Awake waits for the next Step and skips disabled scripts; Unity calls it as soon as
            // an active object is created, whether the script is enabled or not.
            fresh.ForEach(b => Send(b, "Awake"));
            fresh.ForEach(b => Send(b, "Start"));
            // Runs once per Step; Unity may run FixedUpdate zero or several times a frame.
            Send("FixedUpdate");
            Triggers();
            Send("Update");
            foreach (Routine routine in waiting)
            {
                if (!routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if ((routine.wait -= Time.deltaTime) < 0.001f)
                {
                    Resume(routine);
                }
            }
            Send("LateUpdate");
            // Sent after LateUpdate whenever the object's Animator is enabled; Unity sends
            // OnAnimatorIK before LateUpdate, and only for layers with IK pass on.
            foreach (MonoBehaviour behaviour in Live().Where(b => b.started && b.GetComponent<Animator>()?.enabled == true))
            {
                Send(behaviour, "OnAnimatorIK", 0);
            }
            foreach (GameObject gone in destroyed.ToList())
            {
                gone.transform.Attach(null);
                gone.active = false;
                objects.RemoveAll(o => !o.activeInHierarchy && Below(o.transform, gone.transform));
            }
            destroyed.Clear();
            if (sceneToLoad >= 0)
            {
                int index = sceneToLoad;
                sceneToLoad = -1;
                LoadScene(index);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) =>
            Resume(new Routine { owner = owner, body = body });

        static void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (routine.body.MoveNext())
            {
                routine.wait = routine.body.Current is WaitForSeconds delay ? delay.seconds : 0;
                routines.Add(routine);
            }
        }

        static bool Below(Transform node, Transform root) => node == root || (node.parent != null && Below(node.parent, root));

        static IEnumerable<MonoBehaviour> Live() => objects.ToList().Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled);

        internal static IEnumerable<Collider> Colliders() => objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled);

        static void Send(string method)
        {
            foreach (MonoBehaviour behaviour in Live().Where(b => b.started))
            {
                Send(behaviour, method);
            }
        }

        /// <summary>Calls a lifecycle method by name, public or private, as Unity does.</summary>
        static void Send(MonoBehaviour behaviour, string method, params object[] args)
        {
            MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (found != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                found.Invoke(behaviour, found.GetParameters().Length == 0 ? null : args);
            }
        }

        /// <summary>OnTriggerEnter goes once to the scripts of an object whose collider starts to overlap a trigger.</summary>
        static void Triggers()
        {
            List<Collider> colliders = Colliders().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider collider in colliders)
            {
                // Needs no Rigidbody and messages only the non-trigger object; Unity needs a
                // Rigidbody on one side and messages both objects.
                foreach (Collider trigger in colliders.Where(t => t.isTrigger && t.gameObject != collider.gameObject && Overlap(collider, t)))
                {
                    now.Add((collider, trigger));
                    if (!touching.Contains((collider, trigger)))
                    {
                        collider.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, "OnTriggerEnter", trigger));
                    }
                }
            }
            touching = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            float[] ca = Physics.Axes(a.transform.position), cb = Physics.Axes(b.transform.position);
            float[] sa = Physics.Axes(a.transform.lossyScale), sb = Physics.Axes(b.transform.lossyScale);
            // Boxes here are the transform's position and lossyScale, axis-aligned; Unity uses the
            // collider's own center, size and rotation.
            return Enumerable.Range(0, 3).All(i => Math.Abs(ca[i] - cb[i]) * 2 < Math.Abs(sa[i]) + Math.Abs(sb[i]));
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// The nearest enabled collider of an active object within maxDistance; a ray that starts
        /// inside a box does not hit it.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            float[] d = Axes(direction);
            float best = maxDistance;
            foreach (Collider collider in Engine.Colliders())
            {
                float[] o = Axes(origin - collider.transform.position), h = Axes(collider.transform.lossyScale);
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int face = 0;
                for (int i = 0; i < 3; i++)
                {
                    float half = Math.Abs(h[i]) / 2;
                    if (d[i] == 0)
                    {
                        far = Math.Abs(o[i]) < half ? far : -1;
                        continue;
                    }
                    float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                    if (Math.Min(t1, t2) > near)
                    {
                        near = Math.Min(t1, t2);
                        face = i;
                    }
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near >= 0 && near <= far && near <= best)
                {
                    best = near;
                    float[] normal = new float[3];
                    normal[face] = -Math.Sign(d[face]);
                    hitInfo = new RaycastHit { point = origin + direction * near, normal = new Vector3(normal[0], normal[1], normal[2]), collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        internal static float[] Axes(Vector3 v) => new[] { v.x, v.y, v.z };
    }
}
