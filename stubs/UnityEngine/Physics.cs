// Stand-in for the Unity engine's physics, plain: bodies of mass 1 move by force, gravity and drag;
// colliders are spheres and boxes (a box against a box, and a ray, take the upright box around
// each); a body is pushed out of solid colliders, and contacts and trigger entries are told to the
// scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Physics.Step never applies this, so bodies never turn, unlike Unity, which rotates a
        /// body by its angular velocity.
        /// </summary>
        public Vector3 angularVelocity;
        public float drag;
        public float maxAngularVelocity;
        public bool useGravity = true;
        public bool useConeFriction;
        public bool isKinematic;
        public Quaternion inertiaTensorRotation;
        internal Vector3 m_vForce;

        /// <summary>
        /// Forces add up and act on the next physics step.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            // Step adds the summed force straight to velocity as if the mass were 1, unlike Unity,
            // which divides it by the body's mass.
            m_vForce = m_vForce + force;
        }

        public void WakeUp()
        {
        }

        /// <summary>
        /// True when the body's collider, moved by distance along direction, overlaps another
        /// object's solid collider; hit.transform is the nearest such object.
        /// </summary>
        public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            Collider own = GetComponent<Collider>();
            if (own == null)
            {
                return false;
            }
            Vector3 vCenter = own.WorldShape().m_vCenter;
            Shape moved = own.WorldShape();
            // Only the end position is tested, so a collider the body would pass through on the
            // way is missed, unlike Unity, which sweeps the whole path.
            moved.m_vCenter = vCenter + direction.normalized * distance;
            float fNearest = float.MaxValue;
            foreach (Collider c in Physics.Colliders())
            {
                Vector3 vNormal;
                float fDepth;
                Shape other = c.WorldShape();
                if (c.gameObject != gameObject && !c.isTrigger && Shape.Overlap(moved, other, out vNormal, out fDepth))
                {
                    float fDistance = (other.Closest(vCenter) - vCenter).magnitude;
                    if (fDistance < fNearest)
                    {
                        fNearest = fDistance;
                        hitInfo.transform = c.transform;
                    }
                }
            }
            return hitInfo.transform != null;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;

        internal virtual Shape WorldShape()
        {
            return new Shape();
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Shape WorldShape()
        {
            Shape s = new Shape();
            s.m_vCenter = transform.TransformPoint(center);
            Vector3 vScale = transform.lossyScale;
            s.m_qRotation = transform.rotation;
            s.m_vHalf = new Vector3(Math.Abs(size.x * vScale.x) / 2, Math.Abs(size.y * vScale.y) / 2, Math.Abs(size.z * vScale.z) / 2);
            return s;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Shape WorldShape()
        {
            Shape s = new Shape();
            Vector3 vScale = transform.lossyScale;
            s.m_bSphere = true;
            s.m_vCenter = transform.TransformPoint(center);
            s.m_fRadius = radius * Math.Max(Math.Abs(vScale.x), Math.Max(Math.Abs(vScale.y), Math.Abs(vScale.z)));
            s.m_vHalf = new Vector3(s.m_fRadius, s.m_fRadius, s.m_fRadius);
            s.m_qRotation = Quaternion.identity;
            return s;
        }
    }

    /// <summary>
    /// A sphere, or a box of half extents m_vHalf turned by m_qRotation.
    /// </summary>
    internal struct Shape
    {
        public bool m_bSphere;
        public Vector3 m_vCenter;
        public Vector3 m_vHalf;
        public Quaternion m_qRotation;
        public float m_fRadius;

        /// <summary>
        /// Half extents of the upright box around the shape.
        /// </summary>
        public Vector3 Bounds()
        {
            Vector3 vX = m_qRotation * new Vector3(m_vHalf.x, 0, 0);
            Vector3 vY = m_qRotation * new Vector3(0, m_vHalf.y, 0);
            Vector3 vZ = m_qRotation * new Vector3(0, 0, m_vHalf.z);
            return new Vector3(Math.Abs(vX.x) + Math.Abs(vY.x) + Math.Abs(vZ.x), Math.Abs(vX.y) + Math.Abs(vY.y) + Math.Abs(vZ.y),
                Math.Abs(vX.z) + Math.Abs(vY.z) + Math.Abs(vZ.z));
        }

        public Vector3 Closest(Vector3 v)
        {
            if (m_bSphere)
            {
                Vector3 d = v - m_vCenter;
                return d.magnitude <= m_fRadius ? v : m_vCenter + d.normalized * m_fRadius;
            }
            Vector3 vLocal = m_qRotation.Inverse() * (v - m_vCenter);
            vLocal = new Vector3(Mathf.Clamp(vLocal.x, -m_vHalf.x, m_vHalf.x), Mathf.Clamp(vLocal.y, -m_vHalf.y, m_vHalf.y),
                Mathf.Clamp(vLocal.z, -m_vHalf.z, m_vHalf.z));
            return m_vCenter + m_qRotation * vLocal;
        }

        /// <summary>
        /// The normal points from b to a; a moved by normal * depth no longer overlaps b.
        /// </summary>
        public static bool Overlap(Shape a, Shape b, out Vector3 vNormal, out float fDepth)
        {
            vNormal = Vector3.up;
            fDepth = 0;
            if (a.m_bSphere && b.m_bSphere)
            {
                Vector3 d = a.m_vCenter - b.m_vCenter;
                float fDistance = d.magnitude;
                fDepth = a.m_fRadius + b.m_fRadius - fDistance;
                if (fDistance > 1e-5f)
                {
                    vNormal = d * (1 / fDistance);
                }
                return fDepth > 0;
            }
            if (!a.m_bSphere && b.m_bSphere)
            {
                bool bHit = Overlap(b, a, out vNormal, out fDepth);
                vNormal = -vNormal;
                return bHit;
            }
            if (a.m_bSphere)
            {
                Vector3 p = b.Closest(a.m_vCenter);
                Vector3 d = a.m_vCenter - p;
                float fDistance = d.magnitude;
                if (fDistance > 1e-5f)
                {
                    vNormal = d * (1 / fDistance);
                    fDepth = a.m_fRadius - fDistance;
                    return fDepth > 0;
                }
            }
            // A sphere whose centre is inside the box goes out through the nearest face; a box
            // against a box along the axis of least overlap of their upright boxes.
            Quaternion q = a.m_bSphere ? b.m_qRotation : Quaternion.identity;
            Vector3 vOffset = q.Inverse() * (a.m_vCenter - b.m_vCenter);
            Vector3 vReach = a.m_bSphere ? b.m_vHalf : a.Bounds() + b.Bounds();
            float[] aOverlap = { vReach.x - Math.Abs(vOffset.x), vReach.y - Math.Abs(vOffset.y), vReach.z - Math.Abs(vOffset.z) };
            int iAxis = 0;
            for (int i = 1; i < 3; i++)
            {
                if (aOverlap[i] < aOverlap[iAxis])
                {
                    iAxis = i;
                }
            }
            fDepth = aOverlap[iAxis] + (a.m_bSphere ? a.m_fRadius : 0);
            float fSign = (iAxis == 0 ? vOffset.x : (iAxis == 1 ? vOffset.y : vOffset.z)) < 0 ? -1 : 1;
            vNormal = q * new Vector3(iAxis == 0 ? fSign : 0, iAxis == 1 ? fSign : 0, iAxis == 2 ? fSign : 0);
            return fDepth > 0;
        }
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public struct Ray
    {
        internal Vector3 m_vOrigin;
        internal Vector3 m_vDirection;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_vOrigin = origin;
            m_vDirection = direction.normalized;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<long> g_aContacts = new HashSet<long>();
        static HashSet<long> g_aTriggers = new HashSet<long>();

        internal static List<Collider> Colliders()
        {
            List<Collider> aColliders = new List<Collider>();
            foreach (GameObject go in Player.g_aObjects)
            {
                if (go.active)
                {
                    foreach (Component c in go.m_aComponents)
                    {
                        if (c is Collider)
                        {
                            aColliders.Add((Collider)c);
                        }
                    }
                }
            }
            return aColliders;
        }

        static long Pair(Object a, Object b)
        {
            return a.m_iID < b.m_iID ? ((long)a.m_iID << 32) | (uint)b.m_iID : ((long)b.m_iID << 32) | (uint)a.m_iID;
        }

        /// <summary>
        /// Moves the bodies, pushes them out of solid colliders, then tells the scripts of new
        /// contacts and trigger entries.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider> aColliders = Colliders();
            HashSet<long> aContacts = new HashSet<long>();
            HashSet<long> aTriggers = new HashSet<long>();
            List<KeyValuePair<GameObject, object>> aMessages = new List<KeyValuePair<GameObject, object>>();
            foreach (Collider own in aColliders)
            {
                Rigidbody body = own.rigidbody;
                if (body == null)
                {
                    continue;
                }
                if (!body.isKinematic)
                {
                    body.velocity = body.velocity + (body.m_vForce + (body.useGravity ? gravity : Vector3.zero)) * dt;
                    body.velocity = body.velocity * (1 / (1 + body.drag * dt));
                    body.transform.position = body.transform.position + body.velocity * dt;
                }
                body.m_vForce = Vector3.zero;
                foreach (Collider other in aColliders)
                {
                    Vector3 vNormal;
                    float fDepth;
                    if (other.gameObject == own.gameObject || !Shape.Overlap(own.WorldShape(), other.WorldShape(), out vNormal, out fDepth))
                    {
                        continue;
                    }
                    long lPair = Pair(own, other);
                    if (other.isTrigger || own.isTrigger)
                    {
                        if (aTriggers.Add(lPair) && !g_aTriggers.Contains(lPair))
                        {
                            aMessages.Add(new KeyValuePair<GameObject, object>(own.gameObject, other));
                            aMessages.Add(new KeyValuePair<GameObject, object>(other.gameObject, own));
                        }
                        continue;
                    }
                    if (body.isKinematic)
                    {
                        continue;
                    }
                    Vector3 vVelocity = body.velocity;
                    // The body is only moved out and its velocity into the surface removed, with
                    // no bounce or friction, unlike Unity, which applies the colliders' physic
                    // materials.
                    body.transform.position = body.transform.position + vNormal * fDepth;
                    float fInto = Vector3.Dot(vVelocity, vNormal);
                    if (fInto < 0)
                    {
                        body.velocity = vVelocity - vNormal * fInto;
                    }
                    if (aContacts.Add(lPair) && !g_aContacts.Contains(lPair))
                    {
                        Rigidbody otherBody = other.rigidbody;
                        Vector3 vRelative = vVelocity - (otherBody != null ? otherBody.velocity : Vector3.zero);
                        aMessages.Add(new KeyValuePair<GameObject, object>(own.gameObject, NewCollision(other.gameObject, vNormal, vRelative)));
                        aMessages.Add(new KeyValuePair<GameObject, object>(other.gameObject, NewCollision(own.gameObject, -vNormal, -vRelative)));
                    }
                }
            }
            g_aContacts = aContacts;
            g_aTriggers = aTriggers;
            foreach (KeyValuePair<GameObject, object> msg in aMessages)
            {
                // Only enter messages are sent, and no Stay or Exit message for collisions or
                // triggers is sent here, unlike Unity, which sends those too.
                Player.SendTo(msg.Key, msg.Value is Collision ? "OnCollisionEnter" : "OnTriggerEnter", msg.Value);
            }
        }

        static Collision NewCollision(GameObject go, Vector3 vNormal, Vector3 vRelative)
        {
            Collision c = new Collision();
            c.gameObject = go;
            c.relativeVelocity = vRelative;
            c.contacts = new ContactPoint[1];
            c.contacts[0].normal = vNormal;
            return c;
        }

        /// <summary>
        /// The nearest collider whose bounds the ray meets within maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float fNearest = maxDistance;
            foreach (Collider c in Colliders())
            {
                Shape s = c.WorldShape();
                float fNear = 0;
                float fFar = maxDistance;
                float[] aOrigin = { ray.m_vOrigin.x - s.m_vCenter.x, ray.m_vOrigin.y - s.m_vCenter.y, ray.m_vOrigin.z - s.m_vCenter.z };
                float[] aDirection = { ray.m_vDirection.x, ray.m_vDirection.y, ray.m_vDirection.z };
                Vector3 vHalf = s.Bounds();
                float[] aHalf = { vHalf.x, vHalf.y, vHalf.z };
                for (int i = 0; i < 3 && fNear <= fFar; i++)
                {
                    if (Math.Abs(aDirection[i]) < 1e-8f)
                    {
                        if (Math.Abs(aOrigin[i]) > aHalf[i])
                        {
                            fNear = float.MaxValue;
                        }
                        continue;
                    }
                    float t1 = (-aHalf[i] - aOrigin[i]) / aDirection[i];
                    float t2 = (aHalf[i] - aOrigin[i]) / aDirection[i];
                    fNear = Math.Max(fNear, Math.Min(t1, t2));
                    fFar = Math.Min(fFar, Math.Max(t1, t2));
                }
                // A ray that starts inside a collider's bounds hits it at distance 0, unlike
                // Unity, whose raycast does not report a collider the ray starts inside.
                if (fNear <= fFar && fNear <= fNearest)
                {
                    fNearest = fNear;
                    hitInfo.transform = c.transform;
                }
            }
            return hitInfo.transform != null;
        }
    }
}
