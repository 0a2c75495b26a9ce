// Stands in for UnityEngine's 2D physics components: Collider2D, BoxCollider2D, CircleCollider2D, Rigidbody2D, Collision2D, RaycastHit2D; and the 3D Collider type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        protected Collider2D() { all.Add(this); }
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public Bounds bounds { get { var s = Shape; return new Bounds(s.c, s.h * 2); } }
        public bool OverlapPoint(Vector2 point) => Shape.Contains(point);
        internal Vector3 Scale { get { var l = transform.lossyScale; return new Vector3(Mathf.Abs(l.x), Mathf.Abs(l.y), 1); } }
        internal Vector2 Center { get { var l = transform.lossyScale; return (Vector2)transform.position + (Vector2)(transform.rotation * new Vector3(offset.x * l.x, offset.y * l.y)); } }
        internal abstract Shape2D Shape { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// The box's size ignores the transform's rotation and stays axis-aligned; in Unity a
        /// BoxCollider2D turns with its transform.
        /// </summary>
        internal override Shape2D Shape { get { var s = Scale; return Shape2D.Box(Center, new Vector2(size.x * s.x, size.y * s.y) / 2); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Shape2D Shape { get { var s = Scale; return Shape2D.Circle(Center, radius * Mathf.Max(s.x, s.y)); } }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
    }

    public class Rigidbody2D : Component
    {
        internal Vector2 force;
        public Vector2 velocity;
        public float angularVelocity, drag, angularDrag = 0.05f, mass = 1, gravityScale = 1;
        public bool simulated = true;
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public float rotation { get => transform.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }
        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            // An impulse changes velocity here whatever the bodyType, and Integrate later moves
            // Kinematic bodies by it; in Unity forces and impulses only affect Dynamic bodies.
            if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody2D rigidbody => collider ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }
}
