// Plain stand-in for the Unity engine, which is not rebuilt: Unity's serialization rules, used by
// Instantiate to copy fields and by JsonUtility to pick them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's serialization rules. KindOf sorts types and Fields picks and caches each
    /// type's serialized fields, and CopyValue with CopyFields copies values by those rules. Clone
    /// first rebuilds the whole hierarchy with CloneTree, recording every original object,
    /// transform and component against its copy in one map. Only after that does it copy component
    /// fields, so references inside the cloned hierarchy point to the copies. ForJson and
    /// OnlySerializedFields make System.Text.Json read and write only these fields.
    /// </summary>
    internal static class Serialization
    {
        enum Kind { None, Value, Text, Reference, Array, List, Class }

        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// How Unity serializes a field of type t: value types and strings as values, engine
        /// objects as references, arrays and List&lt;T&gt; of those, and [Serializable] classes.
        /// </summary>
        static Kind KindOf(Type t, bool element = false)
        {
            // Any value type counts as serializable here, unlike Unity, where a custom struct
            // needs [Serializable] to be serialized.
            if (t.IsValueType)
            {
                return Kind.Value;
            }
            if (t == typeof(string))
            {
                return Kind.Text;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return Kind.Reference;
            }
            if (t.IsArray)
            {
                return !element && t.GetArrayRank() == 1 && KindOf(t.GetElementType(), true) != Kind.None ? Kind.Array : Kind.None;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return !element && KindOf(t.GetGenericArguments()[0], true) != Kind.None ? Kind.List : Kind.None;
            }
            bool serializable = t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsClass && !t.IsAbstract && serializable && !typeof(Delegate).IsAssignableFrom(t) &&
                t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System")
                ? Kind.Class : Kind.None;
        }

        /// <summary>
        /// The fields Unity serializes: public or [SerializeField], not [NonSerialized], static,
        /// readonly or const, and of a serializable kind.
        /// </summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t is not null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance |
                    BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
                        (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && KindOf(f.FieldType) != Kind.None)
                    {
                        list.Add(f);
                    }
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        internal static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        /// <summary>
        /// A copy of value as Unity's serializer makes it: arrays, lists and [Serializable] objects
        /// deeply (null ones become empty or default ones, null strings ""), engine objects through
        /// map (when they are in it), everything else as is.
        /// </summary>
        static object CopyValue(object value, Type declared, Dictionary<object, object> map, int depth)
        {
            switch (KindOf(declared))
            {
                case Kind.Text:
                    return value ?? "";
                case Kind.Reference:
                    return value is not null && map is not null && map.TryGetValue(value, out object copy) ? copy : value;
                case Kind.Array:
                    Type elementType = declared.GetElementType();
                    Array source = value as Array;
                    Array array = Array.CreateInstance(elementType, source?.Length ?? 0);
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(CopyValue(source.GetValue(i), elementType, map, depth + 1), i);
                    }
                    return array;
                case Kind.List:
                    Type itemType = declared.GetGenericArguments()[0];
                    IList list = (IList)Activator.CreateInstance(declared);
                    foreach (object item in value as IList ?? list)
                    {
                        list.Add(CopyValue(item, itemType, map, depth + 1));
                    }
                    return list;
                case Kind.Class:
                    if (depth > MaxDepth)
                    {
                        return null;
                    }
                    object made = Create(value?.GetType() ?? declared);
                    CopyFields(value ?? made, made, map, depth + 1);
                    return made;
                default:
                    return value;
            }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
            }
        }

        /// <summary>Instantiate: copies the whole hierarchy of original into a new scene root.</summary>
        internal static Object Clone(Object original)
        {
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (root is null)
            {
                Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                foreach (FieldInfo f in AllFields(original.GetType()))
                {
                    f.SetValue(copy, f.GetValue(original));
                }
                copy.id = Engine.NewId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject made = CloneTree(root, null, map);
            made.name = root.name + "(Clone)";
            made.transform.localPosition = root.transform.position;
            made.transform.localRotation = root.transform.rotation;
            made.transform.localScale = root.transform.localScale;
            foreach (var pair in map)
            {
                if (pair.Key is Component c && c is not Transform)
                {
                    CopyFields(c, pair.Value, map, 0);
                }
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject made = new GameObject(source.name) { layer = source.layer };
            if (!source.activeSelf)
            {
                made.SetActive(false);
            }
            map[source] = made;
            map[source.transform] = made.transform;
            if (parent is not null)
            {
                made.transform.SetParentRaw(parent);
                made.transform.localPosition = source.transform.localPosition;
                made.transform.localRotation = source.transform.localRotation;
                made.transform.localScale = source.transform.localScale;
            }
            foreach (Component c in source.components.ToArray())
            {
                if (c is not Transform && !c.destroyed)
                {
                    map[c] = made.AddComponent(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                if (!child.gameObject.destroyed)
                {
                    CloneTree(child.gameObject, made.transform, map);
                }
            }
            return made;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t is not null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance |
                    BindingFlags.Public | BindingFlags.NonPublic))
                {
                    yield return f;
                }
            }
        }

        /// <summary>ToJson: value as Unity writes it, with null strings, lists and objects filled in.</summary>
        internal static object ForJson(object value)
        {
            Type t = value.GetType();
            if (t.IsValueType || KindOf(t) != Kind.None)
            {
                return CopyValue(value, t, null, 0);
            }
            object made = Create(t);
            CopyFields(value, made, null, 0);
            return made;
        }

        static bool HoldsReferences(Type t) =>
            KindOf(t) == Kind.Reference ||
            (t.IsArray && KindOf(t.GetElementType(), true) == Kind.Reference) ||
            (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) &&
             KindOf(t.GetGenericArguments()[0], true) == Kind.Reference);

        /// <summary>
        /// JSON contract modifier: an object's members are its serialized fields (no properties,
        /// no engine-object references), including [SerializeField] private ones.
        /// </summary>
        internal static void OnlySerializedFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            List<FieldInfo> fields = Fields(info.Type).Where(f => !HoldsReferences(f.FieldType)).ToList();
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                FieldInfo match = info.Properties[i].AttributeProvider is FieldInfo f
                    ? fields.Find(g => g.DeclaringType == f.DeclaringType && g.Name == f.Name) : null;
                if (match is null)
                {
                    info.Properties.RemoveAt(i);
                }
                else
                {
                    fields.Remove(match);
                }
            }
            if (!info.Type.IsValueType)
            {
                foreach (FieldInfo f in fields)
                {
                    JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = f.GetValue;
                    p.Set = f.SetValue;
                    info.Properties.Add(p);
                }
            }
        }
    }
}
