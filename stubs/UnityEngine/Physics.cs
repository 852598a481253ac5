// Stand-in for Unity's physics, plain: axis-aligned collider boxes that the scene sizes, trigger enters after each frame
// (see Engine), Physics.OverlapSphere, and a CharacterController that moves with the ground at local y = 0.
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        private static int _next;
        internal readonly int id = ++_next;
        [SerializeField] private bool _enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        protected abstract Vector3 Size { get; }
        public Bounds bounds { get { return new Bounds(transform.position + center, Size); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 Size { get { return size; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        protected override Vector3 Size { get { return new Vector3(radius * 2, Mathf.Max(height, radius * 2), radius * 2); } }
    }

    public enum CollisionFlags { None = 0, Below = 4 }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public bool isGrounded { get; private set; }
        protected override Vector3 Size { get { return new Vector3(radius * 2, height, radius * 2); } }

        public CollisionFlags Move(Vector3 motion)
        {
            // Motion is stopped only by the ground plane at local y = 0. Unity's
            // CharacterController tests against the other colliders in world space, and none of
            // them are consulted here.
            Vector3 p = transform.localPosition + motion;
            isGrounded = p.y <= 0;
            if (isGrounded) p.y = 0;
            transform.localPosition = p;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Engine.ActiveColliders().Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }
    }
}
