// Plain stand-in for the Unity engine, which is not rebuilt: objects, game objects, components and
// scripts. A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal int id = Engine.NewId();
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static implicit operator bool(Object o) => o != null;

        /// <summary>Null and destroyed objects are all equal to each other; live ones by reference.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroys obj at the end of the frame.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0);

        /// <summary>Destroys obj at the end of the first frame at least t seconds from now.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj is not null && !obj.destroyed)
            {
                Engine.destroys.Add((obj, Engine.now + t));
            }
        }

        /// <summary>
        /// A live root copy of original's whole hierarchy (original being a GameObject or one of
        /// its components; for a component the copy's matching component is returned).
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Serialization.Clone(original);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t is not null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool activeSelf => active;

        /// <summary>Active itself and under active parents.</summary>
        public bool activeInHierarchy =>
            !destroyed && active && (transform.parentTransform is null || transform.parentTransform.gameObject.activeInHierarchy);

        /// <summary>Active in the hierarchy, in the scene (not an asset) and not destroyed.</summary>
        internal bool Live =>
            !destroyed && active && (transform.parentTransform is null ? !asset : transform.parentTransform.gameObject.Live);

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            bool wasLive = Live;
            active = value;
            if (wasLive && !value)
            {
                Engine.StopOfflineCoroutines();
            }
        }

        /// <summary>
        /// The first component that is a T; for the stand-in's own component types one is added
        /// when there is none, since no scene file supplies them.
        /// </summary>
        public T GetComponent<T>()
        {
            if (TryGetComponent(out T found))
            {
                return found;
            }
            return !destroyed && Engine.autoAdded.Contains(typeof(T)) ? (T)(object)AddComponent(typeof(T)) : default;
        }

        /// <summary>Like GetComponent, but never adds one.</summary>
        public bool TryGetComponent<T>(out T component)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    component = t;
                    return true;
                }
            }
            component = default;
            return false;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Serialization.Create(type);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            Engine.Register(c);
        }

        /// <summary>The first active object in the scene with this name, or null.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.objects)
            {
                if (g.name == name && g.Live)
                {
                    return g;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;

        public override string name
        {
            get => owner is null ? base.name : owner.name;
            set
            {
                if (owner is null)
                {
                    base.name = value;
                }
                else
                {
                    owner.name = value;
                }
            }
        }

        public T GetComponent<T>() => owner is null ? default : owner.GetComponent<T>();

        public bool TryGetComponent<T>(out T component)
        {
            component = default;
            return owner is not null && owner.TryGetComponent(out component);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }
    }

    /// <summary>
    /// A game script. Its messages (Awake, Start, FixedUpdate, Update, OnGUI, OnDestroy,
    /// OnApplicationPause, OnTriggerEnter) are found by name and run by Engine.Frame.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, started;

        /// <summary>Runs the first step at once, the rest as its yields come due.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        /// <summary>Calls the method with this name, public or not, time seconds from now.</summary>
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingOn;
        internal double resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Counted on the same simulated clock as WaitForSeconds.</summary>
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForFixedUpdate
    {
    }
}
