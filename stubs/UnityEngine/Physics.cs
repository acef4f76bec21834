// Stands in for the engine (Unity 4): colliders and Physics.Raycast against sphere and capsule colliders (treated as spheres).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public float radius = 0.5f;
    }

    public sealed class SphereCollider : Collider { }
    public sealed class CapsuleCollider : Collider { }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; internal set; }
        /// <summary>
        /// This always returns the collider's transform; Unity returns the transform of the
        /// attached rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Physics
    {
        /// <summary>
        /// Both of these overloads search every layer by passing -1, including layer 2, whereas
        /// Unity's own defaults use DefaultRaycastLayers, which leaves that layer out.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo, distance, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, -1); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = distance;
            foreach (GameObject go in EngineHost.All())
            {
                if (go.destroyed || go.prefab || !go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0) continue;
                foreach (Component comp in go.components)
                {
                    Collider c = comp as Collider;
                    if (c == null || !c.enabled) continue;
                    Vector3 s = go.transform.lossyScale, center = go.transform.localToWorldMatrix.MultiplyPoint3x4(c.center);
                    float r = c.radius * System.Math.Max(Mathf.Abs(s.x), System.Math.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                    Vector3 oc = ray.origin - center;
                    float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r, disc = b * b - q;
                    if (disc < 0f) continue;
                    float d = -b - (float)System.Math.Sqrt(disc);
                    if (d < 0f || d > best) continue;
                    best = d;
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), collider = c };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
