// Stand-in for Unity's UnityEngine.Rigidbody, RigidbodyConstraints and ForceMode (engine not rebuilt):
// only the members the game calls. The body is moved by the plain stepper in Physics.cs.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezePosition = 14,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        static Rigidbody()
        {
            Physics.EnsureStepper();
        }

        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag = 0f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private RigidbodyConstraints m_Constraints = RigidbodyConstraints.None;

        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;
        // Acceleration gathered from Force/Acceleration calls, applied at the next physics step.
        [NonSerialized] private Vector3 m_PendingAcceleration;
        [NonSerialized] private bool m_HasMovePosition;
        [NonSerialized] private Vector3 m_MovePosition;
        [NonSerialized] private bool m_HasMoveRotation;
        [NonSerialized] private Quaternion m_MoveRotation;

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public float drag
        {
            get { return m_Drag; }
            set { m_Drag = value; }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            // This stub writes the transform at once; Unity moves the body and updates the
            // transform only after the next physics step.
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float m = m_Mass > 0f ? m_Mass : 1f;
            switch (mode)
            {
                case ForceMode.Force:
                    m_PendingAcceleration += force / m;
                    break;
                case ForceMode.Acceleration:
                    m_PendingAcceleration += force;
                    break;
                // Unity ignores forces on a kinematic body; here Impulse and VelocityChange still
                // change the stored velocity, which moves the body once it stops being kinematic.
                case ForceMode.Impulse:
                    m_Velocity += force / m;
                    break;
                case ForceMode.VelocityChange:
                    m_Velocity += force;
                    break;
            }
        }

        /// <summary>AddForce with the force given in this body's local axes.</summary>
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }

        /// <summary>Moves the body to the position at the next physics step.</summary>
        public void MovePosition(Vector3 position)
        {
            m_HasMovePosition = true;
            m_MovePosition = position;
        }

        /// <summary>Turns the body to the rotation at the next physics step.</summary>
        public void MoveRotation(Quaternion rot)
        {
            m_HasMoveRotation = true;
            m_MoveRotation = rot;
        }

        /// <summary>One physics step for this body: pending moves, then (unless kinematic) gravity, forces, drag, constraints and integration.</summary>
        internal void Integrate(float dt)
        {
            if (m_HasMovePosition)
            {
                transform.position = m_MovePosition;
                m_HasMovePosition = false;
            }
            if (m_HasMoveRotation)
            {
                transform.rotation = m_MoveRotation;
                m_HasMoveRotation = false;
            }
            if (m_IsKinematic)
            {
                m_PendingAcceleration = Vector3.zero;
                return;
            }

            Vector3 v = m_Velocity;
            if (m_UseGravity)
                v += Physics.gravity * dt;
            v += m_PendingAcceleration * dt;
            m_PendingAcceleration = Vector3.zero;
            if (m_Drag > 0f)
                v *= Math.Max(0f, 1f - m_Drag * dt);

            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            m_Velocity = v;
            transform.position = transform.position + v * dt;

            Vector3 w = m_AngularVelocity;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            m_AngularVelocity = w;
            if (w.x != 0 || w.y != 0 || w.z != 0)
                transform.rotation = Quaternion.Euler(w * (Mathf.Rad2Deg * dt)) * transform.rotation;
        }
    }
}
