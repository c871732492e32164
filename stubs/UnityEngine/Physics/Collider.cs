// Stand-in for Unity's UnityEngine.Collider, BoxCollider and CapsuleCollider (engine not rebuilt):
// only the members the game calls. Every collider is an axis-aligned box in world space.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        internal override bool IsEnabledFlag
        {
            get { return m_Enabled; }
        }

        /// <summary>World-space axis-aligned box of the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 c, h;
                GetWorldBox(out c, out h);
                return new Bounds(c, h * 2f);
            }
        }

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }

        /// <summary>Enabled, on an active object and not destroyed.</summary>
        internal bool IsLive
        {
            get { return this != null && m_Enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>World centre and half extents of the box around this collider.</summary>
        internal virtual void GetWorldBox(out Vector3 center, out Vector3 halfExtents)
        {
            center = transform.position;
            halfExtents = Vector3.zero;
        }

        /// <summary>Half extents of the axis-aligned box around a box of local half extents h turned by q.</summary>
        internal static Vector3 RotatedHalf(Quaternion q, Vector3 h)
        {
            Vector3 ax = q * new Vector3(h.x, 0, 0);
            Vector3 ay = q * new Vector3(0, h.y, 0);
            Vector3 az = q * new Vector3(0, 0, h.z);
            return new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = new Vector3(1, 1, 1);

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>
        /// A turned box collides and is queried as the world-axis box around it, which is larger
        /// than the box itself at any angle that is not a multiple of 90 degrees; Unity tests the
        /// turned box itself.
        /// </summary>
        internal override void GetWorldBox(out Vector3 c, out Vector3 h)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            c = t.TransformPoint(m_Center);
            Vector3 local = new Vector3(
                Math.Abs(m_Size.x * s.x) * 0.5f,
                Math.Abs(m_Size.y * s.y) * 0.5f,
                Math.Abs(m_Size.z * s.z) * 0.5f);
            h = RotatedHalf(t.rotation, local);
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private int m_Direction = 1;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        /// <summary>Axis of the capsule: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction
        {
            get { return m_Direction; }
            set { m_Direction = value; }
        }

        /// <summary>
        /// The capsule collides and is queried as a box, so its corners reach past the rounded ends
        /// and sides; Unity uses the capsule's own shape.
        /// </summary>
        internal override void GetWorldBox(out Vector3 c, out Vector3 h)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            float sx = Math.Abs(s.x), sy = Math.Abs(s.y), sz = Math.Abs(s.z);
            c = t.TransformPoint(m_Center);
            float axisScale = m_Direction == 0 ? sx : m_Direction == 2 ? sz : sy;
            float radialScale = m_Direction == 0 ? Math.Max(sy, sz) : m_Direction == 2 ? Math.Max(sx, sy) : Math.Max(sx, sz);
            float r = Math.Abs(m_Radius) * radialScale;
            float half = Math.Max(Math.Abs(m_Height) * axisScale * 0.5f, r);
            Vector3 local = m_Direction == 0 ? new Vector3(half, r, r)
                : m_Direction == 2 ? new Vector3(r, r, half)
                : new Vector3(r, half, r);
            h = RotatedHalf(t.rotation, local);
        }
    }
}
