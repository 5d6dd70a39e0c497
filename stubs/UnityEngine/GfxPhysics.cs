// Stand-in for the engine (UnityEngine): physics — bodies, colliders, character controller, terrain, ray queries. No simulation: queries find nothing.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 linearVelocity { get => velocity; set => velocity = value; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float drag { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += mode == ForceMode.Force ? force * Time.fixedDeltaTime : force;
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero);
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }
    public class SphereCollider : Collider { public float radius { get; set; } = 0.5f; }
    public class CapsuleCollider : Collider { public float radius { get; set; } = 0.5f; }
    public class MeshCollider : Collider { }
    public class TerrainCollider : Collider { }
    public class PolygonCollider2D : Behaviour { }

    // Move moves the transform; grounded when the last move went down (there is no ground to hit).
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            isGrounded = motion.y < 0;
        }
    }

    public class TerrainData : Object { public Vector3 size { get; set; } }
    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
        public float detailObjectDensity { get; set; } = 1f;
        public float detailObjectDistance { get; set; } = 80f;
    }

    public static class Physics
    {
        const float Far = float.PositiveInfinity;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Far, int layerMask = -1) => false;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = -1) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, float maxDistance = Far, int layerMask = -1) => false;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = -1) { hitInfo = default; return false; }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = -1) { hitInfo = default; return false; }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = -1) => false;
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = -1) { hitInfo = default; return false; }
        public static Collider[] OverlapSphere(Vector3 position, float radius) => new Collider[0];
    }
}
