// Plain stand-in for the Unity engine, which is not rebuilt: the host-facing frame loop, with the
// scripts' messages, coroutines, Invoke, the physics step and the deferred destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// The engine's side for the host (the example program and the tests): one Frame call a frame.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Each Frame call moves the clock by exactly this step and runs FixedUpdate exactly once,
        /// unlike Unity, whose frames vary in length and may run FixedUpdate zero, one or several
        /// times per frame.
        /// </summary>
        const float Step = 0.02f;
        const double Slack = 1e-6;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<BoxCollider> boxes = new List<BoxCollider>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour script, MethodInfo method, double due, int frame)> invokes =
            new List<(MonoBehaviour, MethodInfo, double, int)>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static HashSet<(int box, int body)> contacts = new HashSet<(int, int)>();
        internal static int frame;
        internal static double now;
        static int lastId;

        /// <summary>The stand-in's component types that GetComponent adds when missing.</summary>
        internal static readonly HashSet<Type> autoAdded = new HashSet<Type>
        {
            typeof(Text), typeof(Image), typeof(Button), typeof(Toggle), typeof(Slider), typeof(Rigidbody),
            typeof(Collider), typeof(BoxCollider), typeof(Animator), typeof(RectTransform), typeof(Camera),
        };

        enum Msg { Awake, Start, FixedUpdate, Update, OnGUI, OnDestroy, OnApplicationPause, OnTriggerEnter }

        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();

        /// <summary>
        /// Runs one frame of 0.02 s: Awake, Start, FixedUpdate, physics, WaitForFixedUpdate
        /// coroutines, Update, the other coroutines and due Invokes, OnGUI, then the destroys.
        /// </summary>
        public static void Frame()
        {
            frame++;
            // The clock here ignores Time.timeScale. WaitForSeconds, WaitForSecondsRealtime and
            // Invoke are all counted on it. In Unity, WaitForSeconds and Invoke follow scaled
            // time, and WaitForSecondsRealtime follows unscaled real time.
            now = frame * (double)Step;
            int n = scripts.Count;
            // Awake waits for the next Frame call here. Unity calls Awake at once when a script is
            // added to an active object or instantiated on one, so fields set in Awake are still
            // unset right after AddComponent or Instantiate in this stub.
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour s = scripts[i];
                if (!s.awakened && !s.destroyed && s.gameObject.Live)
                {
                    s.awakened = true;
                    Send(s, Msg.Awake);
                }
            }
            n = scripts.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour s = scripts[i];
                if (s.awakened && !s.started && !s.destroyed && s.enabled && s.gameObject.Live)
                {
                    s.started = true;
                    Send(s, Msg.Start);
                }
            }
            SendToRunning(Msg.FixedUpdate);
            Physics();
            Resume(true);
            SendToRunning(Msg.Update);
            Resume(false);
            RunInvokes();
            SendToRunning(Msg.OnGUI);
            RunDestroys();
            objects.RemoveAll(g => g.destroyed);
            scripts.RemoveAll(s => s.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            boxes.RemoveAll(b => b.destroyed);
            cameras.RemoveAll(c => c.destroyed);
        }

        /// <summary>Sends OnApplicationPause(paused) to every active script that has it.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour s in scripts.ToArray())
            {
                if (s.awakened && !s.destroyed && s.enabled && s.gameObject.Live)
                {
                    Send(s, Msg.OnApplicationPause, paused);
                }
            }
        }

        /// <summary>
        /// Marks go and its hierarchy as an asset (a prefab): out of the scene, its scripts never
        /// run, and Instantiate makes live copies of it. Returns go.
        /// </summary>
        public static GameObject MakeAsset(GameObject go)
        {
            go.transform.parent = null;
            go.asset = true;
            StopOfflineCoroutines();
            return go;
        }

        /// <summary>The scene's root objects (not assets, not destroyed) in creation order.</summary>
        public static IReadOnlyList<GameObject> Roots =>
            objects.FindAll(g => !g.destroyed && !g.asset && g.transform.parent is null);

        /// <summary>
        /// Unloads the scene as Unity does (OnDestroy to the awakened scripts), then forgets
        /// everything (scene, assets, registered prefabs, clock, pending coroutines, invokes and
        /// destroys, input axes) so a fresh scene can be built; old objects count as destroyed.
        /// </summary>
        public static void Reset()
        {
            foreach (MonoBehaviour s in scripts.ToArray())
            {
                if (s.awakened && !s.destroyed)
                {
                    Send(s, Msg.OnDestroy);
                }
            }
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            scripts.Clear();
            bodies.Clear();
            boxes.Clear();
            cameras.Clear();
            coroutines.ForEach(c => c.done = true);
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            contacts.Clear();
            Resources.registered.Clear();
            Input.axes.Clear();
            frame = 0;
            now = 0;
            Time.timeScale = 1;
        }

        internal static int NewId() => ++lastId;

        internal static void Register(Component c)
        {
            switch (c)
            {
                case MonoBehaviour s: scripts.Add(s); break;
                case Rigidbody b: bodies.Add(b); break;
                case BoxCollider b: boxes.Add(b); break;
                case Camera cam: cameras.Add(cam); break;
            }
        }

        internal static void Report(Exception e)
        {
            Console.Error.WriteLine(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static MethodInfo FindMethod(Type type, string name, params Type[] parameters)
        {
            for (Type t = type; t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance |
                    BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
                if (m is not null)
                {
                    return m;
                }
            }
            return null;
        }

        static object Call(MonoBehaviour s, MethodInfo m, params object[] args)
        {
            try
            {
                return m.Invoke(s, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        static object Send(MonoBehaviour s, Msg msg, params object[] args)
        {
            Type type = s.GetType();
            if (!messages.TryGetValue(type, out MethodInfo[] table))
            {
                table = new MethodInfo[8];
                foreach (Msg m in Enum.GetValues<Msg>())
                {
                    Type[] parameters = m == Msg.OnApplicationPause ? new[] { typeof(bool) }
                        : m == Msg.OnTriggerEnter ? new[] { typeof(Collider) } : Type.EmptyTypes;
                    table[(int)m] = FindMethod(type, m.ToString(), parameters);
                }
                messages[type] = table;
            }
            MethodInfo method = table[(int)msg];
            return method is null ? null : Call(s, method, args);
        }

        static void SendToRunning(Msg msg)
        {
            int n = scripts.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour s = scripts[i];
                if (s.started && !s.destroyed && s.enabled && s.gameObject.Live)
                {
                    Send(s, msg);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            coroutines.ForEach(c => c.done |= c.owner == owner);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine is null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (owner.destroyed || owner.gameObject is null || !owner.gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs one step of the coroutine and notes what it waits on next.</summary>
        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
                co.done = true;
                return;
            }
            co.waitingOn = co.routine.Current;
            co.yieldFrame = frame;
            co.resumeAt = co.waitingOn switch
            {
                WaitForSeconds w => now + w.seconds,
                WaitForSecondsRealtime w => now + w.seconds,
                _ => now,
            };
        }

        static bool Alive(Coroutine co) => !co.owner.destroyed && co.owner.gameObject.Live;

        /// <summary>Ends the coroutines of scripts that are now destroyed or inactive in the hierarchy.</summary>
        internal static void StopOfflineCoroutines()
        {
            foreach (Coroutine co in coroutines)
            {
                if (!co.done && !Alive(co))
                {
                    co.done = true;
                }
            }
        }

        static void Resume(bool fixedStep)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (!Alive(co))
                {
                    co.done = true;
                    continue;
                }
                bool due = co.waitingOn is WaitForFixedUpdate
                    ? fixedStep
                    : !fixedStep && co.yieldFrame < frame && now >= co.resumeAt - Slack;
                if (due)
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Invoke(MonoBehaviour s, string methodName, float time)
        {
            MethodInfo m = FindMethod(s.GetType(), methodName, Type.EmptyTypes);
            if (m is null)
            {
                Debug.LogError("Trying to Invoke method: " + s.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            invokes.Add((s, m, now + time, frame));
        }

        static void RunInvokes()
        {
            var due = invokes.FindAll(i => i.frame < frame && now >= i.due - Slack);
            invokes.RemoveAll(i => i.frame < frame && now >= i.due - Slack);
            foreach (var i in due)
            {
                if (!i.script.destroyed)
                {
                    Call(i.script, i.method);
                }
            }
        }

        /// <summary>
        /// Moves the rigidbodies (gravity, flat ground at y = 0), then sends OnTriggerEnter for each
        /// rigidbody position that has newly entered a trigger box.
        /// </summary>
        static void Physics()
        {
            // Each rigidbody moves as a point under gravity only. Bodies never collide with
            // colliders or with each other, and mass, drag and rotation play no part, unlike
            // Unity's physics.
            foreach (Rigidbody b in bodies.ToArray())
            {
                if (b.destroyed || !b.gameObject.Live)
                {
                    continue;
                }
                Vector3 v = b.velocity;
                if (b.useGravity)
                {
                    v.y -= 9.81f * Step;
                }
                Vector3 p = b.transform.position + v * Step;
                if (p.y <= 0)
                {
                    p.y = 0;
                    v.y = Math.Max(v.y, 0);
                }
                b.velocity = v;
                b.transform.position = p;
            }
            var inside = new HashSet<(int, int)>();
            var entered = new List<(BoxCollider box, Rigidbody body)>();
            foreach (BoxCollider box in boxes)
            {
                if (box.destroyed || !box.isTrigger || !box.gameObject.Live)
                {
                    continue;
                }
                Vector3 c = box.transform.position + box.center;
                Vector3 h = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
                foreach (Rigidbody b in bodies)
                {
                    if (b.destroyed || ReferenceEquals(b.gameObject, box.gameObject) || !b.gameObject.Live)
                    {
                        continue;
                    }
                    Vector3 p = b.transform.position;
                    // A body enters a trigger here only when its position point lies inside the
                    // box. The box's rotation and the body's own collider size are ignored. Unity
                    // instead tests whether the two colliders' rotated volumes overlap.
                    if (Math.Abs(p.x - c.x) <= Math.Abs(h.x) && Math.Abs(p.y - c.y) <= Math.Abs(h.y) &&
                        Math.Abs(p.z - c.z) <= Math.Abs(h.z) && inside.Add((box.id, b.id)) && !contacts.Contains((box.id, b.id)))
                    {
                        entered.Add((box, b));
                    }
                }
            }
            contacts = inside;
            foreach (var (box, body) in entered)
            {
                Collider other = body.GetComponent<Collider>();
                // Only the scripts on the trigger's own object get OnTriggerEnter here. Unity also
                // sends it to the scripts on the other collider's object.
                foreach (Component c in box.gameObject.components.ToArray())
                {
                    if (c is MonoBehaviour s && s.awakened && !s.destroyed)
                    {
                        Send(s, Msg.OnTriggerEnter, other);
                    }
                }
            }
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = destroys.FindAll(d => d.due <= now + Slack);
                if (due.Count == 0)
                {
                    return;
                }
                destroys.RemoveAll(d => d.due <= now + Slack);
                foreach (var d in due)
                {
                    DestroyNow(d.obj);
                }
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go is not null && IsAsset(go))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss: " + o.name);
                return;
            }
            switch (o)
            {
                case GameObject g:
                    g.transform.SetParentRaw(null);
                    DestroyTree(g);
                    break;
                case Transform:
                    Debug.LogError("Can't destroy the Transform component of " + o.name);
                    break;
                case Component c:
                    if (c is MonoBehaviour s && s.awakened)
                    {
                        Send(s, Msg.OnDestroy);
                    }
                    c.destroyed = true;
                    c.gameObject?.components.Remove(c);
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour s && s.awakened && !s.destroyed)
                {
                    Send(s, Msg.OnDestroy);
                }
            }
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            foreach (Transform child in g.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        static bool IsAsset(GameObject g)
        {
            Transform t = g.transform;
            while (t.parentTransform is not null)
            {
                t = t.parentTransform;
            }
            return t.gameObject.asset;
        }
    }
}
