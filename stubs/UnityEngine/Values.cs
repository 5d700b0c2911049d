// Stand-in for Unity (UnityEngine): the value types, maths and attributes that the scripts use.
// The arithmetic is handed to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 n => new N.Vector3(x, y, z);

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => n.Length();
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(N.Vector3.Lerp(a.n, b.n, Math.Clamp(t, 0, 1)));
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.n * b.n);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.n * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.n / d);
        public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        internal Quaternion(N.Quaternion q) => (x, y, z, w) = (q.X, q.Y, q.Z, q.W);

        internal N.Quaternion n => new N.Quaternion(x, y, z, w);
        internal Quaternion inverse => new Quaternion(N.Quaternion.Inverse(n));
        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

        // Unity's order: z, then x, then y
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public Vector3 eulerAngles
        {
            // Asin and Atan2 give angles from -90 to 90 and from -180 to 180, so this stub can
            // return negative angles. Unity reports each Euler angle between 0 and 360, so a yaw
            // that Unity gives as 270 comes out here as -90.
            get => new Vector3(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1)),
                MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y)),
                MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))) * Mathf.Rad2Deg;
            set => this = Euler(value);
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            return Euler(-MathF.Asin(f.y) * Mathf.Rad2Deg, MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Lerp(a.n, b.n, Math.Clamp(t, 0, 1)));

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = MathF.Acos(Math.Min(Math.Abs(N.Quaternion.Dot(from.n, to.n)), 1)) * 2 * Mathf.Rad2Deg;
            return angle == 0 ? to : new Quaternion(N.Quaternion.Slerp(from.n, to.n, Math.Min(1, maxDegreesDelta / angle)));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.n * b.n);
        public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(N.Vector3.Transform(v.n, q.n));
    }

    public struct Bounds
    {
        public Vector3 center, extents;

        internal Vector3 min => center - extents;
        internal Vector3 max => center + extents;

        internal bool Intersects(Bounds b) =>
            min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        internal Vector3 ClosestPoint(Vector3 point) => new Vector3(N.Vector3.Clamp(point.n, min.n, max.n));

        // distance along a ray to where it enters the box; infinite when it misses or starts inside
        internal float Enter(Vector3 origin, Vector3 direction)
        {
            if (ClosestPoint(origin).n == origin.n)
            {
                return float.PositiveInfinity;
            }
            N.Vector3 a = (min.n - origin.n) / direction.n, b = (max.n - origin.n) / direction.n;
            N.Vector3 near = N.Vector3.Min(a, b), far = N.Vector3.Max(a, b);
            float enter = MathF.Max(near.X, MathF.Max(near.Y, near.Z)), exit = MathF.Min(far.X, MathF.Min(far.Y, far.Z));
            return enter <= exit && enter >= 0 ? enter : float.PositiveInfinity;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Transform transform => collider.transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static Color red => new Color(1, 0, 0, 1);
        /// <summary>
        /// Unity prints each channel with three decimals, as RGBA(1.000, 0.000, 0.000, 1.000). This
        /// stub uses the default float format of the current culture, so red reads RGBA(1, 0, 0,
        /// 1), and under de-DE a fraction is written with a comma.
        /// </summary>
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180f / MathF.PI, Deg2Rad = MathF.PI / 180f;
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public enum KeyCode { Escape }
    public enum CursorLockMode { None, Locked }
    public enum ForceMode { Impulse }
    public enum SendMessageOptions { DontRequireReceiver }

    public class AudioClip : Object { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class HideInInspectorAttribute : Attribute { }
}
