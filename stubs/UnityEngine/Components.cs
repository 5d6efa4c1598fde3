// Plain stand-in for the Unity engine, which is not rebuilt: the physics, camera, animator and
// rect-transform components, as plain state that the frame loop reads.
using System;

namespace UnityEngine
{
    /// <summary>Moved each fixed step by its velocity, with gravity, above a flat ground at y = 0.</summary>
    public class Rigidbody : Component
    {
        public bool useGravity = true;

        /// <summary>Run-time state, so Instantiate does not copy it.</summary>
        public Vector3 velocity { get; set; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>
    /// As a trigger, sends OnTriggerEnter to its object's scripts when a rigidbody's position enters
    /// the box at transform.position + center, size times the lossy scale (rotation ignored).
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>The first enabled camera on an active scene object.</summary>
        public static Camera main => Engine.cameras.Find(c => !c.destroyed && c.enabled && c.gameObject.Live);

        /// <summary>A plain perspective projection onto the 1080x1920 screen; z is the depth.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float depth = Math.Abs(v.z) < 1e-5f ? 1e-5f : v.z;
            return new Vector3(Screen.width / 2f + v.x * focal / depth, Screen.height / 2f + v.y * focal / depth, v.z);
        }
    }

    /// <summary>Plays nothing; keeps the last trigger set.</summary>
    public class Animator : Behaviour
    {
        public string lastTrigger { get; private set; }

        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class RectTransform : Component
    {
        public Vector2 offsetMax;
    }
}
