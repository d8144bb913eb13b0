// A plain stand-in for the Unity engine: vectors, rotations and the maths that the game's scripts
// call.
namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => System.MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        // Turns the direction from a's to b's and moves the length from a's to b's, t clamped to
        // [0, 1].
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            if (t == 1)
                return b;
            float angle = System.MathF.Acos(Mathf.Clamp(Dot(a.normalized, b.normalized), -1, 1));
            if (angle < 1e-4f)
                return a + (b - a) * t;
            float length = a.magnitude + (b.magnitude - a.magnitude) * t;
            float sin = System.MathF.Sin(angle);
            return (a.normalized * (System.MathF.Sin((1 - t) * angle) / sin) + b.normalized * (System.MathF.Sin(t * angle) / sin)) * length;
        }

        // For the host's display.
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>
        /// For opposite vectors the axis and w both come out zero here, so dividing by a length of
        /// 0 gives NaN parts, whereas Unity returns a half turn about a perpendicular axis.
        /// </summary>
        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 axis = Vector3.Cross(from, to);
            var q = new Quaternion(axis.x, axis.y, axis.z, from.magnitude * to.magnitude + Vector3.Dot(from, to));
            float length = System.MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        internal static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 v = axis.normalized * Mathf.Sin(angle * Mathf.Deg2Rad / 2);
            return new Quaternion(v.x, v.y, v.z, Mathf.Cos(angle * Mathf.Deg2Rad / 2));
        }

        internal Quaternion inverse => new Quaternion(-x, -y, -z, w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = System.MathF.PI / 180;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Sin(float f) => System.MathF.Sin(f);
        public static float Cos(float f) => System.MathF.Cos(f);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        // For the host: the same seed gives the same garden.
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }
}
