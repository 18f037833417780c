// Stand-in for the Unity engine (Unity 3 API): the value types and maths the game's scripts use.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

        public Vector3 normalized
        {
            get
            {
                float fLength = magnitude;
                return fLength > 1e-5f ? this * (1 / fLength) : zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion AngleAxis(float fAngle, Vector3 vAxis)
        {
            vAxis.Normalize();
            float fHalf = fAngle * Mathf.Deg2Rad * 0.5f;
            float fSin = (float)Math.Sin(fHalf);
            return new Quaternion(vAxis.x * fSin, vAxis.y * fSin, vAxis.z * fSin, (float)Math.Cos(fHalf));
        }

        // Unity's order: Z first, then X, then Y.
        public static Quaternion Euler(float fX, float fY, float fZ)
        {
            return AngleAxis(fY, Vector3.up) * AngleAxis(fX, new Vector3(1, 0, 0)) * AngleAxis(fZ, new Vector3(0, 0, 1));
        }

        public static Quaternion Euler(Vector3 v)
        {
            return Euler(v.x, v.y, v.z);
        }

        internal Quaternion Inverse()
        {
            float fNorm = x * x + y * y + z * z + w * w;
            return fNorm > 0 ? new Quaternion(-x / fNorm, -y / fNorm, -z / fNorm, w / fNorm) : identity;
        }

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 vRight = this * new Vector3(1, 0, 0);
                Vector3 vUp = this * Vector3.up;
                Vector3 vForward = this * new Vector3(0, 0, 1);
                float fSinX = Mathf.Clamp(-vForward.y, -1, 1);
                Vector3 v;
                v.x = (float)Math.Asin(fSinX);
                if (Math.Abs(fSinX) < 0.9999f)
                {
                    v.y = (float)Math.Atan2(vForward.x, vForward.z);
                    v.z = (float)Math.Atan2(vRight.y, vUp.y);
                }
                else
                {
                    v.y = (float)Math.Atan2(-vRight.z, vRight.x);
                    v.z = 0;
                }
                return new Vector3(Wrap(v.x * Mathf.Rad2Deg), Wrap(v.y * Mathf.Rad2Deg), Wrap(v.z * Mathf.Rad2Deg));
            }
            set
            {
                this = Euler(value);
            }
        }

        static float Wrap(float fDegree)
        {
            fDegree %= 360f;
            if (fDegree < 0)
            {
                fDegree += 360f;
            }
            return fDegree >= 359.9995f ? 0 : fDegree;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Cross(u, v) * 2;
            return v + t * q.w + Cross(u, t);
        }

        static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }

        public static bool operator ==(Color c1, Color c2) { return c1.r == c2.r && c1.g == c2.g && c1.b == c2.b && c1.a == c2.a; }
        public static bool operator !=(Color c1, Color c2) { return !(c1 == c2); }
        public override bool Equals(object o) { return o is Color && this == (Color)o; }
        public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// Kept as translation, rotation and scale, which is all TRS gives; GUI uses the translation
    /// and scale.
    /// </summary>
    public struct Matrix4x4
    {
        internal Vector3 m_vPosition;
        internal Quaternion m_qRotation;
        internal Vector3 m_vScale;

        public static Matrix4x4 TRS(Vector3 vPosition, Quaternion qRotation, Vector3 vScale)
        {
            Matrix4x4 m;
            m.m_vPosition = vPosition;
            m.m_qRotation = qRotation;
            m.m_vScale = vScale;
            return m;
        }

        public static bool operator ==(Matrix4x4 a, Matrix4x4 b)
        {
            return a.m_vPosition == b.m_vPosition && a.m_vScale == b.m_vScale && a.m_qRotation.x == b.m_qRotation.x
                && a.m_qRotation.y == b.m_qRotation.y && a.m_qRotation.z == b.m_qRotation.z && a.m_qRotation.w == b.m_qRotation.w;
        }
        public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Matrix4x4 && this == (Matrix4x4)o; }
        public override int GetHashCode() { return m_vScale.GetHashCode(); }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        internal const float Deg2Rad = PI / 180f;
        internal const float Rad2Deg = 180f / PI;

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int i) { return Math.Abs(i); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Acos(float f) { return (float)Math.Acos(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Clamp(float f, float fMin, float fMax) { return f < fMin ? fMin : (f > fMax ? fMax : f); }
        public static float Clamp01(float f) { return Clamp(f, 0, 1); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    /// <summary>
    /// Seeded anew by Player.Reset, so runs repeat.
    /// </summary>
    public static class Random
    {
        internal static System.Random g_Random = new System.Random(1);

        public static float Range(float fMin, float fMax)
        {
            // NextDouble stays below 1, so fMax itself is never returned, unlike Unity, whose
            // float Range includes its maximum.
            return fMin + (float)g_Random.NextDouble() * (fMax - fMin);
        }

        public static int Range(int iMin, int iMax)
        {
            return iMax > iMin ? g_Random.Next(iMin, iMax) : iMin;
        }
    }
}
