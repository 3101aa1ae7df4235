// Stand-in for Unity's 2D physics: Collider2D, BoxCollider2D, CircleCollider2D, Rigidbody2D, Physics2D and
// RaycastHit2D (the engine can't be had here). Shapes ignore rotation. Trigger Enter/Exit messages come from
// overlap changes once per frame; the overlap queries are geometric.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parentT) { var rb = t.go.GetComponent<Rigidbody2D>(); if (rb != null) return rb; }
                return null;
            }
        }
        internal Vector2 center { get { return transform.TransformPoint(offset); } }
        internal Vector2 scale { get { var s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
        /// <summary>Half extents of the box, or (radius, radius) of the circle, in world units.</summary>
        internal virtual Vector2 half { get { return Vector2.zero; } }
        internal virtual bool round { get { return false; } }
        public Bounds bounds { get { return new Bounds(center, half * 2); } }

    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 half { get { var s = scale; return new Vector2(size.x * s.x / 2, size.y * s.y / 2); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 half { get { var s = scale; float r = radius * Math.Max(s.x, s.y); return new Vector2(r, r); } }
        internal override bool round { get { return true; } }
    }

    /// <summary>Simplified body. Each frame a non-kinematic body on an active object moves by its velocity.
    /// A body with gravityScale != 0 stands on flat ground at its own height: pushed up (a jump), it rises
    /// and falls back to that height under gravity; on the ground its vertical velocity is dropped each step
    /// and ground friction slows it horizontally. gravityScale 0 (flying) bodies move freely, slowed only by
    /// drag. Left out: collisions between bodies, rotation, kinematic movement, sleeping.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float mass = 1, drag, gravityScale = 1;
        /// <summary>Ground friction (deceleration per second = friction * 9.81 * gravityScale).</summary>
        public float friction = 0.4f;

        /// <summary>A Force adds force/mass over one of Unity's fixed steps (0.02 s), as Unity would.</summary>
        public void AddForce(Vector2 force) { if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }

        /// <summary>Height above the flat ground the body left with an upward push (0: on the ground).</summary>
        float lift;

        internal void Step(float dt)
        {
            if (isKinematic || dt <= 0) return;
            var p = transform.position;
            float dy = 0;
            if (gravityScale != 0)
            {
                if (velocity.y > 0 || lift > 0)
                {
                    velocity.y -= 9.81f * gravityScale * dt;
                    dy = velocity.y * dt;
                    lift += dy;
                    if (lift <= 0) { dy -= lift; lift = 0; velocity.y = 0; }
                }
                else velocity.y = 0;
                float slow = lift > 0 ? 0 : friction * 9.81f * Math.Abs(gravityScale) * dt;
                velocity.x = Math.Abs(velocity.x) <= slow ? 0 : velocity.x - Math.Sign(velocity.x) * slow;
            }
            if (drag > 0) velocity *= 1f / (1f + drag * dt);
            transform.position = new Vector3(p.x + velocity.x * dt, p.y + (gravityScale != 0 ? dy : velocity.y * dt), p.z);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 centroid { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public static bool queriesHitTriggers = true;
        static readonly Dictionary<(int, int), (Collider2D a, Collider2D b)> touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Live(int mask)
        {
            return LiveObjects.colliders.Where(c => !c.destroyed && c.enabled && c.go.activeInHierarchy
                && (mask & (1 << c.go.layer)) != 0 && (queriesHitTriggers || !c.isTrigger)).ToList();
        }

        /// <summary>Does collider c overlap the circle (round) or box (half extents) at p?</summary>
        internal static bool Overlaps(Collider2D c, Vector2 p, Vector2 half, bool round)
        {
            Vector2 cc = c.center, ch = c.half;
            if (c.round && round) return Vector2.Distance(cc, p) <= ch.x + half.x;
            if (!c.round && !round) return Math.Abs(cc.x - p.x) <= ch.x + half.x && Math.Abs(cc.y - p.y) <= ch.y + half.y;
            Vector2 circle = round ? p : cc, boxC = round ? cc : p, boxH = round ? ch : half;
            float r = round ? half.x : ch.x;
            var near = new Vector2(Mathf.Clamp(circle.x, boxC.x - boxH.x, boxC.x + boxH.x), Mathf.Clamp(circle.y, boxC.y - boxH.y, boxC.y + boxH.y));
            return Vector2.Distance(near, circle) <= r;
        }

        static int Fill(IEnumerable<Collider2D> found, Collider2D[] results)
        {
            int n = 0;
            foreach (var c in found) { if (n >= results.Length) break; results[n++] = c; }
            return n;
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results)
        { return OverlapCircleNonAlloc(point, radius, results, DefaultRaycastLayers); }
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            return Fill(Live(layerMask).Where(c => Overlaps(c, point, new Vector2(radius, radius), true)), results);
        }
        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            var center = (pointA + pointB) / 2;
            var half = new Vector2(Math.Abs(pointA.x - pointB.x) / 2, Math.Abs(pointA.y - pointB.y) / 2);
            return Fill(Live(layerMask).Where(c => Overlaps(c, center, half, false)), results);
        }

        /// <summary>Sweeps the circle along direction (in small steps); hits sorted by distance.</summary>
        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results,
            float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var dir = direction.normalized;
            if (float.IsInfinity(distance)) distance = 1000;
            float step = Math.Max(radius * 0.25f, 0.01f);
            int steps = Math.Min(2000, (int)Math.Ceiling(distance / step));
            var hits = new List<RaycastHit2D>();
            foreach (var c in Live(layerMask))
                for (int i = 0; i <= steps; i++)
                {
                    float t = Math.Min(distance, i * step);
                    var p = origin + dir * t;
                    if (!Overlaps(c, p, new Vector2(radius, radius), true)) continue;
                    Vector2 cc = c.center, ch = c.half;
                    var near = new Vector2(Mathf.Clamp(p.x, cc.x - ch.x, cc.x + ch.x), Mathf.Clamp(p.y, cc.y - ch.y, cc.y + ch.y));
                    hits.Add(new RaycastHit2D { collider = c, point = near, centroid = p, distance = t, fraction = distance > 0 ? t / distance : 0 });
                    break;
                }
            int n = 0;
            foreach (var h in hits.OrderBy(h => h.distance)) { if (n >= results.Length) break; results[n++] = h; }
            return n;
        }

        /// <summary>Moves bodies, then sends OnTriggerEnter2D/OnTriggerExit2D for overlap changes (pairs
        /// where at least one is a trigger, not on the same object or body).</summary>
        internal static void Step(float dt)
        {
            foreach (var rb in LiveObjects.bodies.ToArray())
                if (!rb.destroyed && rb.go.activeInHierarchy) rb.Step(dt);

            var live = LiveObjects.colliders.Where(c => !c.destroyed && c.enabled && c.go.activeInHierarchy).ToList();
            var shape = live.Select(c => (center: c.center, half: c.half)).ToList();
            var body = new Dictionary<Collider2D, Rigidbody2D>();
            var now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger || a.go == b.go) continue;
                    Vector2 d = shape[i].center - shape[j].center, reach = shape[i].half + shape[j].half;
                    if (Math.Abs(d.x) > reach.x || Math.Abs(d.y) > reach.y || !Overlaps(a, shape[j].center, shape[j].half, b.round)) continue;
                    if (!body.ContainsKey(a)) body[a] = a.attachedRigidbody;
                    if (!body.ContainsKey(b)) body[b] = b.attachedRigidbody;
                    if (body[a] != null && body[a] == body[b]) continue;
                    now[a.id < b.id ? (a.id, b.id) : (b.id, a.id)] = a.id < b.id ? (a, b) : (b, a);
                }
            foreach (var kv in touching.ToList())
                if (!now.ContainsKey(kv.Key)) { touching.Remove(kv.Key); Send(kv.Value.a, kv.Value.b, "OnTriggerExit2D"); }
            foreach (var kv in now)
                if (!touching.ContainsKey(kv.Key)) { touching[kv.Key] = kv.Value; Send(kv.Value.Item1, kv.Value.Item2, "OnTriggerEnter2D"); }
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            Deliver(a, b, message);
            Deliver(b, a, message);
        }

        /// <summary>To every script (enabled or not, as Unity) on the collider's object and its body's object.</summary>
        static void Deliver(Collider2D self, Collider2D other, string message)
        {
            if (Object.Dead(self) || !self.go.activeInHierarchy) return;
            var targets = new List<GameObject> { self.go };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.go != self.go) targets.Add(rb.go);
            foreach (var g in targets)
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy) Messages.Send(mb, message, other);
        }

        internal static void ResetState() { touching.Clear(); }
    }
}
