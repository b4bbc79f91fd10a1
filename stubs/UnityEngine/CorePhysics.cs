// Stand-in for Unity's physics queries, colliders, Rigidbody and layers: own code written from this
// project's callers. Queries test the enabled colliders of the asked layers; there is no simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide,
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>The host registers the project's own layers (Ground, TrailCollider).</summary>
        public static void RegisterLayer(string name, int index)
        {
            layers[name] = index;
        }

        public static int NameToLayer(string layerName)
        {
            return layers.TryGetValue(layerName, out var index) ? index : -1;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal abstract bool Overlaps(Vector3 center, float radius);
        internal abstract bool Raycast(Ray ray, float maxDistance, out float distance);
    }

    public class SphereCollider : Collider
    {
        /// <summary>In the transform's space.</summary>
        public Vector3 center;
        public float radius = 0.5f;

        Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        internal override bool Overlaps(Vector3 point, float r)
        {
            return (point - WorldCenter).magnitude <= r + WorldRadius;
        }

        internal override bool Raycast(Ray ray, float maxDistance, out float distance)
        {
            var toCenter = WorldCenter - ray.origin;
            float along = Vector3.Dot(toCenter, ray.direction);
            float d2 = toCenter.sqrMagnitude - along * along;
            float r2 = WorldRadius * WorldRadius;
            distance = 0;
            if (d2 > r2) return false;
            distance = Mathf.Max(0, along - Mathf.Sqrt(r2 - d2));
            return along >= 0 && distance <= maxDistance;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        Bounds WorldBounds
        {
            get
            {
                var b = sharedMesh.bounds;
                return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale));
            }
        }

        internal override bool Overlaps(Vector3 point, float r)
        {
            if (sharedMesh == null) return false;
            // Overlap is tested against the mesh's world-space bounds box, not its triangles as
            // Unity's MeshCollider does.
            return (WorldBounds.ClosestPoint(point) - point).magnitude <= r;
        }

        internal override bool Raycast(Ray ray, float maxDistance, out float distance)
        {
            distance = 0;
            if (sharedMesh == null || Mathf.Abs(ray.direction.y) < 1e-6f) return false;
            // The mesh taken as the flat plane through its bounds' center.
            var b = WorldBounds;
            distance = (b.center.y - ray.origin.y) / ray.direction.y;
            var p = ray.GetPoint(distance);
            return distance >= 0 && distance <= maxDistance && Mathf.Abs(p.x - b.center.x) <= b.extents.x && Mathf.Abs(p.z - b.center.z) <= b.extents.z;
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1;

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
            }
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var elementType = results.GetType().GetElementType();
            int count = 0;
            foreach (var c in Colliders(layerMask))
            {
                if (count >= results.Length) break;
                // Trigger colliders are returned whatever queryTriggerInteraction says, since this
                // stub ignores that argument; Unity leaves triggers out when it is Ignore.
                if (elementType.IsInstanceOfType(c) && c.Overlaps(position, radius)) results[count++] = c;
            }
            return count;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            hitInfo = default(RaycastHit);
            float best = float.PositiveInfinity;
            foreach (var c in Colliders(layerMask))
            {
                if (c.Raycast(ray, maxDistance, out var distance) && distance < best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // queryTriggerInteraction is dropped here too, so triggers can be hit.
            return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void MovePosition(Vector3 position)
        {
            // The transform jumps at once; Unity moves a Rigidbody to this position during the
            // next physics step.
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        void FixedUpdate()
        {
            // Only velocity is applied here: no gravity, drag or collisions act on the body,
            // unlike Unity's Rigidbody.
            if (velocity != Vector3.zero) transform.position += velocity * Time.fixedDeltaTime;
        }
    }
}
