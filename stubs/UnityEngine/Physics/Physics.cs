// Stand-in for Unity's UnityEngine.Physics, RaycastHit, LayerMask and QueryTriggerInteraction
// (engine not rebuilt): only the members the game calls. Plain world-space physics: every collider is
// an axis-aligned box (see Collider.cs); rigidbodies fall, move by their velocity and stop on the
// boxes they hit; trigger boxes send OnTriggerEnter/Stay/Exit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public Rigidbody rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }
    }

    [Serializable]
    public struct LayerMask
    {
        // Built-in layer names of a new Unity project; the game names no other layer.
        private static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
        };

        [SerializeField] private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m = new LayerMask();
            m.m_Mask = intVal;
            return m;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? s_Names[layer] : "";
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            return Array.IndexOf(s_Names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 1 << 2;

        private static Vector3 s_Gravity = new Vector3(0, -9.81f, 0);

        public static Vector3 gravity
        {
            get { return s_Gravity; }
            set { s_Gravity = value; }
        }

        // ---------- queries ----------

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>Nearest collider hit by the ray within maxDistance; a collider the ray starts inside is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            float len = direction.magnitude;
            if (len < 1e-9f)
                return false;
            Vector3 dir = direction / len;
            bool found = false;
            foreach (Collider c in QueryColliders(layerMask, queryTriggerInteraction))
            {
                Vector3 center, half;
                c.GetWorldBox(out center, out half);
                float t;
                Vector3 normal;
                if (RayBox(origin, dir, center, half, out t, out normal) && t <= maxDistance
                    && (!found || t < hitInfo.distance))
                {
                    found = true;
                    RaycastHit h = new RaycastHit();
                    h.distance = t;
                    h.point = origin + dir * t;
                    h.normal = normal;
                    h.collider = c;
                    hitInfo = h;
                }
            }
            return found;
        }

        /// <summary>True when the box (turned by orientation, then boxed along the world axes) touches a collider in the mask.</summary>
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion),
            int layermask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 half = IsZero(orientation) ? Abs(halfExtents) : Collider.RotatedHalf(orientation, Abs(halfExtents));
            foreach (Collider c in QueryColliders(layermask, queryTriggerInteraction))
            {
                Vector3 cc, ch;
                c.GetWorldBox(out cc, out ch);
                if (Touches(center, half, cc, ch))
                    return true;
            }
            return false;
        }

        private static List<Collider> QueryColliders(int layerMask, QueryTriggerInteraction q)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                // Unity's default (UseGlobal with queriesHitTriggers on) hits triggers.
                if (c.isTrigger && q == QueryTriggerInteraction.Ignore)
                    continue;
                result.Add(c);
            }
            return result;
        }

        private static List<Collider> LiveColliders()
        {
            List<Collider> result = new List<Collider>();
            foreach (GameObject go in new List<GameObject>(EngineHook.AllObjects))
            {
                if (go == null || !go.activeInHierarchy)
                    continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.IsLive)
                        result.Add(c);
                }
            }
            return result;
        }

        /// <summary>Slab test. Misses when the origin is inside the box or the box is behind.</summary>
        private static bool RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 h, out float tHit, out Vector3 normal)
        {
            tHit = 0;
            normal = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), lo = Get(c, i) - Get(h, i), hi = Get(c, i) + Get(h, i);
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2)
                {
                    float tmp = t1; t1 = t2; t2 = tmp;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    axis = i;
                }
                if (t2 < tmax)
                    tmax = t2;
                if (tmin > tmax)
                    return false;
            }
            if (axis < 0 || tmin < 0)
                return false;
            tHit = tmin;
            float s = Get(d, axis) > 0 ? -1f : 1f;
            normal = axis == 0 ? new Vector3(s, 0, 0) : axis == 1 ? new Vector3(0, s, 0) : new Vector3(0, 0, s);
            return true;
        }

        // ---------- the fixed step ----------

        private static bool s_Hooked;
        private static List<KeyValuePair<Collider, Collider>> s_TriggerPairs = new List<KeyValuePair<Collider, Collider>>();
        private const float LandTolerance = 0.05f;
        private const float Eps = 1e-5f;

        /// <summary>Subscribes the physics step to the engine's fixed step once (called when the first Rigidbody exists).</summary>
        internal static void EnsureStepper()
        {
            if (s_Hooked)
                return;
            s_Hooked = true;
            EngineHook.FixedStepped += Step;
        }

        private static void Step(float dt)
        {
            List<Collider> colliders = LiveColliders();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Collider c in colliders)
            {
                Rigidbody rb = c.gameObject.GetComponent<Rigidbody>();
                if (rb != null && !bodies.Contains(rb))
                    bodies.Add(rb);
            }
            foreach (GameObject go in new List<GameObject>(EngineHook.AllObjects))
            {
                if (go == null || !go.activeInHierarchy)
                    continue;
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb != null && !bodies.Contains(rb))
                    bodies.Add(rb);
            }

            foreach (Rigidbody rb in bodies)
            {
                if (rb == null)
                    continue;
                Vector3 before = rb.transform.position;
                rb.Integrate(dt);
                if (!rb.isKinematic)
                    Resolve(rb, rb.transform.position - before, colliders);
            }

            Triggers(bodies, colliders);
        }

        /// <summary>Pushes the body out of the solid boxes it moved into: onto the top when it came from above, under the bottom when it rose into it, else sideways along the shallower axis.</summary>
        private static void Resolve(Rigidbody rb, Vector3 moved, List<Collider> colliders)
        {
            // Only colliders on the body's own object are pushed out here, and only those take
            // part as the body's side in Triggers below; unlike Unity, where colliders on child
            // objects of a Rigidbody are part of that body, a child's collider is treated as a
            // separate, unmoving box.
            foreach (Collider a in rb.gameObject.GetComponents<Collider>())
            {
                if (!a.IsLive || a.isTrigger)
                    continue;
                foreach (Collider o in colliders)
                {
                    if (o.isTrigger || o.gameObject == rb.gameObject || o.attachedRigidbody == rb)
                        continue;
                    Vector3 ac, ah, oc, oh;
                    a.GetWorldBox(out ac, out ah);
                    o.GetWorldBox(out oc, out oh);
                    float px = ah.x + oh.x - Math.Abs(ac.x - oc.x);
                    float py = ah.y + oh.y - Math.Abs(ac.y - oc.y);
                    float pz = ah.z + oh.z - Math.Abs(ac.z - oc.z);
                    if (px <= Eps || py <= Eps || pz <= Eps)
                        continue;

                    Vector3 v = rb.velocity;
                    Vector3 shift = Vector3.zero;
                    float top = oc.y + oh.y, bottom = oc.y - oh.y;
                    float prevBottom = ac.y - ah.y - moved.y, prevTop = ac.y + ah.y - moved.y;
                    if (v.y <= 0 && prevBottom >= top - LandTolerance)
                    {
                        shift.y = top - (ac.y - ah.y);
                        v.y = 0;
                    }
                    else if (v.y > 0 && prevTop <= bottom + LandTolerance)
                    {
                        shift.y = bottom - (ac.y + ah.y);
                        v.y = 0;
                    }
                    else if (px <= pz)
                    {
                        float sign = ac.x >= oc.x ? 1f : -1f;
                        shift.x = sign * px;
                        if (v.x * sign < 0) v.x = 0;
                    }
                    else
                    {
                        float sign = ac.z >= oc.z ? 1f : -1f;
                        shift.z = sign * pz;
                        if (v.z * sign < 0) v.z = 0;
                    }
                    // Only this body is moved, whatever the masses of the two sides; Unity's
                    // solver shares the separation between two dynamic bodies according to their
                    // masses.
                    rb.transform.position = rb.transform.position + shift;
                    rb.velocity = v;
                }
            }
        }

        /// <summary>Pairs of a body's collider and another collider, one of them a trigger, that touch; sends Enter for new pairs, Stay for kept ones, Exit for ended ones.</summary>
        private static void Triggers(List<Rigidbody> bodies, List<Collider> colliders)
        {
            List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
            foreach (Rigidbody rb in bodies)
            {
                if (rb == null || !rb.gameObject.activeInHierarchy)
                    continue;
                foreach (Collider a in rb.gameObject.GetComponents<Collider>())
                {
                    if (!a.IsLive)
                        continue;
                    foreach (Collider b in colliders)
                    {
                        if (!(a.isTrigger || b.isTrigger) || b.gameObject == rb.gameObject || b.attachedRigidbody == rb)
                            continue;
                        if (IndexOfPair(now, a, b) >= 0)
                            continue;
                        Vector3 ac, ah, bc, bh;
                        a.GetWorldBox(out ac, out ah);
                        b.GetWorldBox(out bc, out bh);
                        if (Touches(ac, ah, bc, bh))
                            now.Add(new KeyValuePair<Collider, Collider>(a, b));
                    }
                }
            }

            List<KeyValuePair<Collider, Collider>> before = s_TriggerPairs;
            s_TriggerPairs = now;
            foreach (KeyValuePair<Collider, Collider> p in before)
            {
                if (IndexOfPair(now, p.Key, p.Value) < 0 && p.Key != null && p.Value != null)
                    SendPair(p.Key, p.Value, "OnTriggerExit");
            }
            foreach (KeyValuePair<Collider, Collider> p in now)
            {
                bool kept = IndexOfPair(before, p.Key, p.Value) >= 0;
                SendPair(p.Key, p.Value, kept ? "OnTriggerStay" : "OnTriggerEnter");
            }
        }

        private static int IndexOfPair(List<KeyValuePair<Collider, Collider>> list, Collider a, Collider b)
        {
            for (int i = 0; i < list.Count; i++)
            {
                KeyValuePair<Collider, Collider> p = list[i];
                if ((ReferenceEquals(p.Key, a) && ReferenceEquals(p.Value, b)) || (ReferenceEquals(p.Key, b) && ReferenceEquals(p.Value, a)))
                    return i;
            }
            return -1;
        }

        /// <summary>Each object's behaviours get the other object's collider.</summary>
        private static void SendPair(Collider a, Collider b, string message)
        {
            Send(a.gameObject, message, b);
            if (a != null && b != null)
                Send(b.gameObject, message, a);
        }

        private static void Send(GameObject go, string message, Collider other)
        {
            if (go == null)
                return;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb != null)
                    EngineHook.CallMessage(mb, message, other);
            }
        }

        // ---------- helpers ----------

        private static bool Touches(Vector3 ac, Vector3 ah, Vector3 bc, Vector3 bh)
        {
            return Math.Abs(ac.x - bc.x) <= ah.x + bh.x
                && Math.Abs(ac.y - bc.y) <= ah.y + bh.y
                && Math.Abs(ac.z - bc.z) <= ah.z + bh.z;
        }

        private static float Get(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }

        private static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        private static bool IsZero(Quaternion q)
        {
            return q.x == 0 && q.y == 0 && q.z == 0 && q.w == 0;
        }
    }
}
