// Stand-in for UnityEngine's Rigidbody2D (no engine here): a body that Physics2D.Simulate moves by its velocity; its position is its transform's.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool simulated = true;
        public Vector2 velocity;
        public float angularVelocity;   // degrees per second
        public float gravityScale = 1f;
        public float mass = 1f;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints2D constraints;

        const float Rad2Deg = 180f / System.MathF.PI;

        Vector2 _force;
        float _torque;
        internal List<Collider2D> _colliders = new List<Collider2D>();   // live colliders of this step

        internal override void OnAttached()
        {
            base.OnAttached();
            velocity = Vector2.zero;
            angularVelocity = 0;
            _force = Vector2.zero;
            _torque = 0;
            _colliders = new List<Collider2D>();
            Physics2D.Register(this);
        }

        internal override void OnDetached()
        {
            base.OnDetached();
            Physics2D.Unregister(this);
        }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }

        // Setting the position moves the transform at once (z kept).
        public Vector2 position
        {
            get { return (Vector2)transform.position; }
            // The Transform changes at once here. Unity instead applies a set Rigidbody2D.position
            // to the Transform only after the next simulation step.
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            // Like position, this writes the Transform at once, where Unity waits for the next
            // simulation step.
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        // Centre of the attached colliders' bounds (the position when it has none).
        public Vector2 worldCenterOfMass
        {
            get
            {
                Vector2 sum = Vector2.zero;
                int n = 0;
                foreach (var c in Physics2D.CollidersOf(this))
                {
                    sum += c.WorldShape().Center;
                    n++;
                }
                return n > 0 ? sum / n : position;
            }
        }

        float Inertia()
        {
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (var c in Physics2D.CollidersOf(this))
            {
                var s = c.WorldShape();
                x0 = System.MathF.Min(x0, s.Min.x);
                y0 = System.MathF.Min(y0, s.Min.y);
                x1 = System.MathF.Max(x1, s.Max.x);
                y1 = System.MathF.Max(y1, s.Max.y);
            }
            Vector2 size = x0 <= x1 ? new Vector2(x1 - x0, y1 - y0) : new Vector2(1, 1);
            return System.MathF.Max(1e-4f, mass * (size.x * size.x + size.y * size.y) / 12f);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
                return;
            if (mode == ForceMode2D.Impulse)
                velocity += force / mass;
            else
                _force += force;
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
                return;
            AddForce(force, mode);
            AddTorque(Geometry2D.Cross(position - worldCenterOfMass, force), mode);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
                return;
            if (mode == ForceMode2D.Impulse)
                angularVelocity += torque / Inertia() * Rad2Deg;
            else
                _torque += torque;
        }

        // ---- stepping, called by Physics2D.Simulate ----

        internal bool IsMoving
        {
            get { return simulated && bodyType != RigidbodyType2D.Static && gameObject.activeInHierarchy; }
        }

        internal bool IsDynamic { get { return bodyType == RigidbodyType2D.Dynamic; } }

        internal float InverseMass { get { return IsDynamic && mass > 0 ? 1f / mass : 0f; } }

        // Gravity, forces and angular drag for the whole step.
        internal void BeginStep(float step)
        {
            if (IsDynamic)
            {
                velocity += (Physics2D.gravity * gravityScale + _force / mass) * step;
                if (_torque != 0)
                    angularVelocity += _torque / Inertia() * Rad2Deg * step;
                angularVelocity *= 1f / (1f + step * angularDrag);
            }
            _force = Vector2.zero;
            _torque = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
                velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
                velocity.y = 0;
            if (freezeRotation)
                angularVelocity = 0;
        }

        internal void Integrate(float h)
        {
            if (velocity.x != 0 || velocity.y != 0)
                Translate(velocity * h);
            if (angularVelocity != 0)
            {
                // Turn about the centre of mass (centre of the colliders' boxes).
                Vector2 c = position;
                if (_colliders.Count > 0)
                {
                    c = Vector2.zero;
                    foreach (var col in _colliders)
                        c += col._shape.Center;
                    c /= _colliders.Count;
                }
                float angle = angularVelocity * h;
                Vector2 p = position;
                rotation = rotation + angle;
                position = c + Geometry2D.Rotate(p - c, angle);
                foreach (var col in _colliders)
                    col.WorldShape();
            }
        }

        // Moves the transform and the step's shapes of its colliders.
        internal void Translate(Vector2 d)
        {
            position = position + d;
            foreach (var c in _colliders)
                c._shape.Translate(d);
        }
    }
}
