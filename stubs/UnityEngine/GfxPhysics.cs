// Stand-in for the engine (UnityEngine): physics — bodies, colliders, character controller, terrain, queries.
// Colliders are their world bounds (axis-aligned boxes: a box's turned corners, a sphere's or capsule's radius and height,
// scaled by the transform); meshes and terrain have no shape (a point). Queries look at the enabled colliders of active
// objects whose layer is in the mask, triggers included (the engine's default); a cast finds no collider it starts in.
// CharacterController.Move, and non-kinematic rigidbodies, which move by their velocity (and gravity) once each fixed
// step (EngineLoop calls Step after FixedUpdate), go axis by axis (y, x, z), each axis stopping where their bounds meet a
// solid collider (enabled, not a trigger, with a volume; a rigidbody's velocity into it is zeroed); a solid they overlapped
// before the move holds nothing. Then each trigger and each other collider whose bounds overlap, one of them moving (a
// Rigidbody on it or a parent, or a CharacterController), get OnTriggerEnter/Stay/Exit(Collider other) on their objects'
// components (and the rigidbody's object), disabled components too, as in the engine. A collider that stops (disabled,
// deactivated, destroyed) while inside gets no exit, as in the engine. Motion stops at solid colliders; no other contact
// response.
using System.Collections.Generic;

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
        public Rigidbody() { Physics._bodies.Add(this); }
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
        public Collider() { Physics._colliders.Add(this); }
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero);
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => Physics.Box(transform, center, size);
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get { var s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))))); }
        }
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;   // 0 x, 1 y, 2 z
        public override Bounds bounds => Physics.Capsule(transform, center, radius, height, direction);
    }
    public class MeshCollider : Collider { }
    public class TerrainCollider : Collider { }
    public class PolygonCollider2D : Behaviour { }

    // Move moves the transform as far as solid colliders let it (not its own object's or children's); grounded when the
    // last move, not going up, ended standing on one.
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds => Physics.Capsule(transform, center, radius, height, 1);
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }
        public void Move(Vector3 motion)
        {
            motion = Physics.Sweep(transform, Physics.Body(this, false), new List<Bounds> { bounds }, motion, out _, out bool below);
            transform.position += motion;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            isGrounded = below;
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
        const int DefaultRaycastLayers = ~(1 << 2);   // all but "Ignore Raycast"
        const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        internal static readonly List<Collider> _colliders = new List<Collider>();
        internal static readonly List<Rigidbody> _bodies = new List<Rigidbody>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Far, int layerMask = DefaultRaycastLayers) => Cast(origin, direction, 0f, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = DefaultRaycastLayers) => Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, float maxDistance = Far, int layerMask = DefaultRaycastLayers) => Cast(ray.origin, ray.direction, 0f, out _, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = DefaultRaycastLayers) => Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = DefaultRaycastLayers) => Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) => Cast(start, end - start, 0f, out _, (end - start).magnitude, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) => Cast(start, end - start, 0f, out hitInfo, (end - start).magnitude, layerMask);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var found = new List<Collider>();
            foreach (var c in _colliders)
                if (Live(c, layerMask) && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            return found.ToArray();
        }

        static bool Live(Collider c) => !c._destroyed && !(c._go is null) && c.enabled && c._go.activeInHierarchy;
        static bool Live(Collider c, int mask) => Live(c) && (mask & (1 << c._go.layer)) != 0;

        // The nearest collider the ray (swept by radius) enters within maxDistance.
        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0f) return false;
            bool found = false;
            foreach (var c in _colliders)
            {
                if (!Live(c, layerMask)) continue;
                var b = c.bounds;
                if (!Enter(origin - b.center, d, b.size * 0.5f + Vector3.one * radius, out float t, out Vector3 n) || t > maxDistance) continue;
                maxDistance = t; found = true;
                Vector3 at = origin + d * t;
                hit = new RaycastHit { point = radius > 0f ? b.ClosestPoint(at) : at, normal = n, distance = t, collider = c };
            }
            return found;
        }
        // Where a ray from o (relative to the box's center) enters the box of half size e; none when it starts inside.
        static bool Enter(Vector3 o, Vector3 d, Vector3 e, out float t, out Vector3 n)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity; n = default; t = 0f;
            if (!Slab(o.x, d.x, e.x, Vector3.right, ref near, ref far, ref n) || !Slab(o.y, d.y, e.y, Vector3.up, ref near, ref far, ref n)
                || !Slab(o.z, d.z, e.z, Vector3.forward, ref near, ref far, ref n)) return false;
            t = near;
            return near >= 0f && near <= far;
        }
        static bool Slab(float o, float d, float e, Vector3 axis, ref float near, ref float far, ref Vector3 n)
        {
            if (Mathf.Abs(d) < 1e-8f) return o >= -e && o <= e;
            float t1 = (-e - o) / d, t2 = (e - o) / d;
            if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
            if (t1 > near) { near = t1; n = d > 0f ? -axis : axis; }
            if (t2 < far) far = t2;
            return true;
        }

        internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 c = t.TransformPoint(center), h = size * 0.5f;
            Vector3 x = t.TransformPoint(center + new Vector3(h.x, 0f, 0f)) - c, y = t.TransformPoint(center + new Vector3(0f, h.y, 0f)) - c,
                    z = t.TransformPoint(center + new Vector3(0f, 0f, h.z)) - c;
            return new Bounds(c, 2f * new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                                                  Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z)));
        }
        // A capsule along its direction axis (0 x, 1 y, 2 z): its radius scales by the larger of the other two axes' scales.
        internal static Bounds Capsule(Transform t, Vector3 center, float radius, float height, int direction)
        {
            Vector3 s = t.lossyScale;
            float sx = Mathf.Abs(s.x), sy = Mathf.Abs(s.y), sz = Mathf.Abs(s.z);
            float r = radius * (direction == 0 ? Mathf.Max(sy, sz) : direction == 2 ? Mathf.Max(sx, sy) : Mathf.Max(sx, sz));
            float half = Mathf.Max(height * (direction == 0 ? sx : direction == 2 ? sz : sy) * 0.5f - r, 0f);
            Vector3 a = t.rotation * (direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up) * half;
            return new Bounds(t.TransformPoint(center), 2f * new Vector3(Mathf.Abs(a.x) + r, Mathf.Abs(a.y) + r, Mathf.Abs(a.z) + r));
        }

        // ---- the fixed step ----
        static readonly List<Collider> _live = new List<Collider>();
        static readonly List<Bounds> _liveBounds = new List<Bounds>();
        static readonly List<Component> _liveBody = new List<Component>();
        static Dictionary<long, (Collider a, Collider b)> _touching = new Dictionary<long, (Collider, Collider)>(), _now = new Dictionary<long, (Collider, Collider)>();

        internal static void Reset() { _colliders.Clear(); _bodies.Clear(); _touching.Clear(); _now.Clear(); _live.Clear(); _liveBounds.Clear(); _liveBody.Clear(); }

        internal static void Step(float dt)
        {
            _bodies.RemoveAll(b => b._destroyed);
            foreach (var rb in _bodies)
            {
                if (rb.isKinematic || rb._go is null || !rb._go.activeInHierarchy) continue;
                Vector3 v = rb.velocity;
                if (rb.useGravity) v += gravity * dt;
                if (rb.drag > 0f) v *= Mathf.Clamp01(1f - rb.drag * dt);
                _own.Clear();
                Attached(rb, rb.transform);
                int blocked = 0;
                Vector3 made = _own.Count > 0 ? Sweep(rb.transform, rb, _own, v * dt, out blocked, out _) : v * dt;
                rb.velocity = new Vector3((blocked & 1) != 0 ? 0f : v.x, (blocked & 2) != 0 ? 0f : v.y, (blocked & 4) != 0 ? 0f : v.z);
                rb.transform.position += made;
            }

            _colliders.RemoveAll(c => c._destroyed);
            _live.Clear(); _liveBounds.Clear(); _liveBody.Clear();
            foreach (var c in _colliders)
                if (Live(c)) { _live.Add(c); _liveBounds.Add(c.bounds); _liveBody.Add(Body(c, true)); }
            _now.Clear();
            for (int i = 0; i < _live.Count; i++)
                for (int j = i + 1; j < _live.Count; j++)
                {
                    Collider a = _live[i], b = _live[j];
                    Component ba = _liveBody[i], bb = _liveBody[j];
                    if (!a.isTrigger && !b.isTrigger || ba is null && bb is null || ReferenceEquals(ba, bb) || !Overlap(_liveBounds[i], _liveBounds[j])) continue;
                    _now[a._id < b._id ? ((long)a._id << 32) | (uint)b._id : ((long)b._id << 32) | (uint)a._id] = (a, b);
                }
            foreach (var p in _now) Contact(_touching.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter", p.Value.a, p.Value.b);
            foreach (var p in _touching) if (!_now.ContainsKey(p.Key)) Contact("OnTriggerExit", p.Value.a, p.Value.b);
            var was = _touching; _touching = _now; _now = was;
        }

        // The bounds of the solid colliders attached to rb (on its object and children, no nearer rigidbody between).
        static void Attached(Rigidbody rb, Transform t)
        {
            foreach (var k in t._go._components)
                if (!ReferenceEquals(k, rb) && k is Rigidbody && !k._destroyed) return;
            foreach (var k in t._go._components)
                if (k is Collider c && !c.isTrigger && Live(c)) _own.Add(c.bounds);
            foreach (var ch in t._children) Attached(rb, ch);
        }

        // The part of motion that a body (its colliders' bounds own) makes, axis by axis (y, x, z), each stopping where one of
        // them meets a solid collider that is not under root nor attached to body and that none overlapped before the move.
        // blocked: the axes stopped (1 x, 2 y, 4 z); below: not going up, it ends standing on one.
        const float Skin = 0.001f;
        static readonly List<Bounds> _own = new List<Bounds>(), _solid = new List<Bounds>();
        internal static Vector3 Sweep(Transform root, Component body, List<Bounds> own, Vector3 motion, out int blocked, out bool below)
        {
            _solid.Clear();
            foreach (var c in _colliders)
            {
                if (c.isTrigger || !Live(c) || Under(c.transform, root) || !(body is null) && ReferenceEquals(Body(c, false), body)) continue;
                var b = c.bounds;
                if (b.size.x > 0f && b.size.y > 0f && b.size.z > 0f && !own.Exists(o => Depth(o, b, 0) > Skin && Depth(o, b, 1) > Skin && Depth(o, b, 2) > Skin)) _solid.Add(b);
            }
            blocked = 0; below = false;
            Vector3 made = Vector3.zero;
            foreach (int a in new[] { 1, 0, 2 })
            {
                float d = At(motion, a);
                bool up = d > 0f;
                if (d == 0f && a != 1) continue;
                foreach (var o in own)
                    foreach (var s in _solid)
                    {
                        var m = new Bounds(o.center + made, o.size);
                        if (Depth(m, s, (a + 1) % 3) <= Skin || Depth(m, s, (a + 2) % 3) <= Skin) continue;
                        // The gap from m's face to s's facing face, along the motion (s is ahead within the skin, or behind).
                        float gap = up ? At(s.center, a) - At(s.size, a) * 0.5f - At(m.center, a) - At(m.size, a) * 0.5f
                                           : At(s.center, a) + At(s.size, a) * 0.5f - At(m.center, a) + At(m.size, a) * 0.5f;
                        if (up ? gap < -Skin || gap >= d : gap > Skin || gap < d - Skin) continue;
                        if (up || gap > d) { d = gap; blocked |= a == 0 ? 1 : a == 1 ? 2 : 4; }
                        if (a == 1 && !up) below = true;
                    }
                made += a == 0 ? new Vector3(d, 0f, 0f) : a == 1 ? new Vector3(0f, d, 0f) : new Vector3(0f, 0f, d);
            }
            return made;
        }
        static float At(Vector3 v, int a) => a == 0 ? v.x : a == 1 ? v.y : v.z;
        static float Depth(Bounds x, Bounds y, int a) => (At(x.size, a) + At(y.size, a)) * 0.5f - Mathf.Abs(At(x.center, a) - At(y.center, a));
        static bool Under(Transform t, Transform root) { for (; !(t is null); t = t._parent) if (ReferenceEquals(t, root)) return true; return false; }

        static bool Overlap(Bounds x, Bounds y) =>
            Mathf.Abs(x.center.x - y.center.x) <= (x.size.x + y.size.x) * 0.5f && Mathf.Abs(x.center.y - y.center.y) <= (x.size.y + y.size.y) * 0.5f
            && Mathf.Abs(x.center.z - y.center.z) <= (x.size.z + y.size.z) * 0.5f;

        // The body that moves the collider: the nearest Rigidbody on it or a parent (or, with controller, a CharacterController).
        internal static Component Body(Collider c, bool controller)
        {
            for (var t = c.transform; !(t is null); t = t._parent)
                foreach (var k in t._go._components)
                    if (!k._destroyed && (k is Rigidbody || controller && k is CharacterController)) return k;
            return null;
        }

        // Each collider's object (and its rigidbody's object) hears of the other; a collider that stopped meanwhile hears nothing.
        static void Contact(string message, Collider a, Collider b)
        {
            if (!Live(a) || !Live(b)) return;
            Tell(message, a, b);
            Tell(message, b, a);
        }
        static void Tell(string message, Collider self, Collider other)
        {
            Send(message, self._go, other);
            var rb = Body(self, false);
            if (!(rb is null) && !ReferenceEquals(rb._go, self._go)) Send(message, rb._go, other);
        }
        static void Send(string message, GameObject go, Collider other)
        {
            foreach (var k in go._components.ToArray())
                if (!k._destroyed) EngineLoop.Message(k, message, other);
        }
    }
}
