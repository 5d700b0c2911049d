// Stand-in for Unity (UnityEngine): physics with boxes along the axes (rotation ignored). Walls may be passed:
// a character controller only lands on what is below it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds => new Bounds
        {
            center = transform.position + Vector3.Scale(transform.lossyScale, center),
            extents = Vector3.Scale(transform.lossyScale, size) * 0.5f
        };
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2, radius = 0.5f;
        public bool isGrounded { get; private set; }

        public override Bounds bounds => new Bounds { center = transform.position + center, extents = new Vector3(radius, height / 2, radius) };

        // moves, and lands on top of the highest solid collider that the bottom passed or touches
        public void Move(Vector3 motion)
        {
            float oldBottom = bounds.min.y;
            transform.position += motion;
            Bounds now = bounds;
            float top = float.NegativeInfinity;
            foreach (Collider c in Physics.Colliders(~0))
            {
                Bounds b = c.bounds;
                if (c != this && !c.isTrigger && b.max.y <= oldBottom + 0.001f && b.max.y >= now.min.y
                    && now.min.x < b.max.x && now.max.x > b.min.x && now.min.z < b.max.z && now.max.z > b.min.z)
                {
                    top = Math.Max(top, b.max.y);
                }
            }
            isGrounded = top > float.NegativeInfinity;
            if (isGrounded)
            {
                transform.position += new Vector3(0, top - now.min.y, 0);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        /// <summary>
        /// The force mode is ignored, and no mass divides the force. In Unity an impulse changes
        /// velocity by force over mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
        /// <summary>
        /// No gravity or drag acts on the body in this stub, unlike Unity's default rigidbody,
        /// which falls under gravity.
        /// </summary>
        internal override void Tick(float deltaTime) => transform.position += velocity * deltaTime;
    }

    // marks a visible mesh; nothing is drawn
    public class MeshRenderer : Component { }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<Collider> Colliders(int layerMask) =>
            Engine.objects.Where(go => go.activeInHierarchy && (layerMask & 1 << go.layer) != 0).SelectMany(go => go.components.OfType<Collider>());

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation) =>
            Colliders(DefaultRaycastLayers).Where(c => c.bounds.Intersects(new Bounds { center = center, extents = halfExtents })).ToArray();

        // the stand-in's colliders read their transforms directly: nothing to apply
        public static void SyncTransforms() { }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        // the nearest hit, triggers included; never a collider that holds the origin
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            foreach (Collider c in Colliders(layerMask))
            {
                float distance = c.bounds.Enter(origin, direction);
                if (distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo = new RaycastHit { collider = c, point = origin + direction * distance };
                }
            }
            return hitInfo.collider != null;
        }

        // OnTriggerEnter on both objects when a collider starts to overlap a trigger
        internal static void Triggers()
        {
            List<Collider> all = Colliders(~0).ToList();
            List<Bounds> bounds = all.Select(c => c.bounds).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    // Unity sends trigger messages only when at least one of the pair has a
                    // rigidbody; this stub sends them for any overlapping pair with a trigger. It
                    // also sends no OnTriggerStay or OnTriggerExit.
                    if ((all[i].isTrigger || all[j].isTrigger) && bounds[i].Intersects(bounds[j]) && now.Add((all[i], all[j])) && !touching.Contains((all[i], all[j])))
                    {
                        all[i].SendMessage("OnTriggerEnter", all[j], SendMessageOptions.DontRequireReceiver);
                        all[j].SendMessage("OnTriggerEnter", all[i], SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            touching = now;
        }
    }
}
