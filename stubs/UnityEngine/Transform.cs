// Plain stand-in for the Unity engine, which is not rebuilt: the transform hierarchy, with world
// values composed through the parents (translation, rotation, scale).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = value;
        }

        public Vector3 localScale
        {
            get => localScl;
            set => localScl = value;
        }

        public Vector3 localEulerAngles
        {
            get => localRot.eulerAngles;
            set => localRot = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => parentTransform is null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        /// <summary>The scales of this transform and its parents multiplied per axis (rotation ignored).</summary>
        public Vector3 lossyScale =>
            parentTransform is null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>Setting it keeps the world position, rotation and scale, as in Unity.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (ReferenceEquals(value, parentTransform))
                {
                    return;
                }
                for (Transform t = value; t is not null; t = t.parentTransform)
                {
                    if (ReferenceEquals(t, this))
                    {
                        Debug.LogError("Cannot make " + name + " a child of its own child " + value.name);
                        return;
                    }
                }
                bool wasLive = gameObject.Live;
                Vector3 worldPos = position, worldScale = lossyScale;
                Quaternion worldRot = rotation;
                SetParentRaw(value);
                position = worldPos;
                rotation = worldRot;
                localScale = value is null ? worldScale : Vector3.Unscale(worldScale, value.lossyScale);
                if (wasLive && !gameObject.Live)
                {
                    Engine.StopOfflineCoroutines();
                }
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// The direct child with this name ("a/b" goes down a level per name). No scene file is
        /// written, so a missing child is made on first look-up: active, at local zero, scale one.
        /// </summary>
        public Transform Find(string n)
        {
            Transform at = this;
            foreach (string part in n.Split('/'))
            {
                at = at.FindOrMakeChild(part);
            }
            return at;
        }

        Transform FindOrMakeChild(string n)
        {
            foreach (Transform child in children)
            {
                if (child.name == n)
                {
                    return child;
                }
            }
            Transform made = new GameObject(n).transform;
            made.SetParentRaw(this);
            return made;
        }

        /// <summary>Moves this transform under p (null: to the root), keeping its local values.</summary>
        internal void SetParentRaw(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        internal Vector3 TransformPoint(Vector3 local)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, local);
            return parentTransform is null ? p : parentTransform.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 p = parentTransform is null ? world : parentTransform.InverseTransformPoint(world);
            return Vector3.Unscale(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }
    }
}
