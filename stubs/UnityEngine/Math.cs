// Stand-in for UnityEngine's math types (Vector2, Vector3, Quaternion, Color, Rect, Mathf, Random): only what the game calls.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Plain value types and static helpers, computed with System.Math in single precision. Random
    /// wraps one System.Random, which InitState reseeds and Reset replaces.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }

        public float sqrMagnitude { get { return x * x + y * y; } }
        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

        public Vector2 normalized
        {
            get
            {
                Vector2 v = this;
                v.Normalize();
                return v;
            }
        }

        public void Normalize()
        {
            float fMag = magnitude;
            this = fMag > 1e-5f ? this / fMag : zero;
        }

        public static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        public static float Angle(Vector2 from, Vector2 to)
        {
            float fDenominator = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            if (fDenominator < 1e-15f)
                return 0f;

            return (float)Math.Acos(Mathf.Clamp(Dot(from, to) / fDenominator, -1f, 1f)) * Mathf.Rad2Deg;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
        public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.x * f, a.y * f); }
        public static Vector2 operator *(float f, Vector2 a) { return new Vector2(a.x * f, a.y * f); }
        public static Vector2 operator /(Vector2 a, float f) { return new Vector2(a.x / f, a.y / f); }
        public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public override bool Equals(object other) { return other is Vector2 v && x == v.x && y == v.y; }
        public override int GetHashCode() { return HashCode.Combine(x, y); }
        public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")"; }
    }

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

        public Vector3(float x, float y) : this(x, y, 0f)
        {
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

        public Vector3 normalized
        {
            get
            {
                Vector3 v = this;
                v.Normalize();
                return v;
            }
        }

        public void Normalize()
        {
            float fMag = magnitude;
            this = fMag > 1e-5f ? this / fMag : zero;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return a + (b - a) * t;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public static Vector3 operator *(float f, Vector3 a) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")"; }
    }

    /// <summary>
    /// A unit quaternion; Euler angles are applied z first, then x, then y, as Unity does.
    /// </summary>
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

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        static Quaternion AngleAxis(float fDegrees, float ax, float ay, float az)
        {
            double fHalf = fDegrees * Mathf.Deg2Rad * 0.5;
            float fSin = (float)Math.Sin(fHalf);
            return new Quaternion(ax * fSin, ay * fSin, az * fSin, (float)Math.Cos(fHalf));
        }

        public static Quaternion Euler(float fX, float fY, float fZ)
        {
            return AngleAxis(fY, 0, 1, 0) * AngleAxis(fX, 1, 0, 0) * AngleAxis(fZ, 0, 0, 1);
        }

        public static Quaternion Euler(Vector3 vEuler)
        {
            return Euler(vEuler.x, vEuler.y, vEuler.z);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public Vector3 eulerAngles
        {
            get
            {
                float fSinX = Mathf.Clamp(2f * (w * x - y * z), -1f, 1f);
                float fX = (float)Math.Asin(fSinX);
                float fY = (float)Math.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y));
                float fZ = (float)Math.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z));
                return new Vector3(Wrap(fX * Mathf.Rad2Deg), Wrap(fY * Mathf.Rad2Deg), Wrap(fZ * Mathf.Rad2Deg));
            }
        }

        static float Wrap(float fDegrees)
        {
            fDegrees %= 360f;
            return fDegrees < 0f ? fDegrees + 360f : fDegrees;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 vAxis = new Vector3(q.x, q.y, q.z);
            Vector3 vT = 2f * Vector3.Cross(vAxis, v);
            return v + q.w * vT + Vector3.Cross(vAxis, vT);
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

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static Color green { get { return new Color(0f, 1f, 0f); } }
        public static Color yellow { get { return new Color(1f, 0.92f, 0.016f); } }
        public static Color magenta { get { return new Color(1f, 0f, 1f); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>
        /// Compares exactly, while Unity's Color equality allows a tiny difference, as its vectors
        /// do.
        /// </summary>
        public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public override bool Equals(object other) { return other is Color c && this == c; }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
        public override string ToString() { return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")"; }
    }

    /// <summary>
    /// Holds only the four edges as plain fields; Unity's Rect stores position and size and also
    /// offers width, height and Contains.
    /// </summary>
    public struct Rect
    {
        public float xMin;
        public float yMin;
        public float xMax;
        public float yMax;
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Clamp(float f, float fMin, float fMax) { return f < fMin ? fMin : (f > fMax ? fMax : f); }
        public static float Clamp01(float f) { return Clamp(f, 0f, 1f); }

        public static float PingPong(float t, float fLength)
        {
            // Negative t differs from Unity, which first wraps t into the range 0 to twice the
            // length. PingPong(-1, 2) gives 1 in Unity, but here the cycle is -1 and the result is
            // 2 - |-1 - 2| = -1.
            float fCycle = t % (fLength * 2f);
            return fLength - Math.Abs(fCycle - fLength);
        }
    }

    public static class Random
    {
        /// <summary>
        /// This draws from System.Random, so a seed given to InitState yields a different sequence
        /// than Unity's generator gives for the same seed.
        /// </summary>
        static System.Random rng = new System.Random();

        public static void InitState(int iSeed)
        {
            rng = new System.Random(iSeed);
        }

        internal static void Reset()
        {
            rng = new System.Random();
        }

        public static int Range(int iMin, int iMax)
        {
            return iMax <= iMin ? iMin : rng.Next(iMin, iMax);
        }

        public static float Range(float fMin, float fMax)
        {
            // NextDouble never reaches 1, so fMax itself is never returned, while Unity's float
            // Range can return its maximum.
            return fMin + (float)rng.NextDouble() * (fMax - fMin);
        }

        /// <summary>
        /// This lies in [0, 1), whereas Unity's value can also be exactly 1.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float fAngle = value * 2f * Mathf.PI;
                float fRadius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(fAngle) * fRadius, Mathf.Sin(fAngle) * fRadius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float fZ = value * 2f - 1f;
                float fAngle = value * 2f * Mathf.PI;
                float fRing = Mathf.Sqrt(1f - fZ * fZ);
                return new Vector3(Mathf.Cos(fAngle) * fRing, Mathf.Sin(fAngle) * fRing, fZ);
            }
        }
    }
}
