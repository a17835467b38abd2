// A plain stand-in for the Unity engine: vectors, rotations, colours, curves and the maths helpers
// the game calls. The arithmetic is handed on to System.Numerics.
using System.Globalization;
using Num = System.Numerics;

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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        internal Num.Vector3 num => new Num.Vector3(x, y, z);
        internal static Vector3 from(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => from(a.num + b.num);
        public static Vector3 operator -(Vector3 a, Vector3 b) => from(a.num - b.num);
        public static Vector3 operator *(Vector3 a, float d) => from(a.num * d);
        public static Vector3 operator *(float d, Vector3 a) => from(a.num * d);

        public static float Dot(Vector3 a, Vector3 b) => Num.Vector3.Dot(a.num, b.num);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => from(Num.Vector3.Lerp(a.num, b.num, Mathf.Clamp01(t)));
    }

    public struct Quaternion
    {
        Num.Quaternion q;

        public static Quaternion identity => new Quaternion { q = Num.Quaternion.Identity };

        /// <summary>Degrees about z, then x, then y.</summary>
        public static Quaternion Euler(Vector3 euler)
        {
            const float rad = (float)(System.Math.PI / 180);
            return new Quaternion { q = Num.Quaternion.CreateFromYawPitchRoll(euler.y * rad, euler.x * rad, euler.z * rad) };
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
        public static Vector3 operator *(Quaternion r, Vector3 v) => Vector3.from(Num.Vector3.Transform(v.num, r.q));
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion { q = Num.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t)) };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color green => new Color(0, 1, 0, 1);
        public static Color yellow => new Color(1, 1, 0, 1);
        public static Color red => new Color(1, 0, 0, 1);

        /// <summary>
        /// Prints at most two decimals with trailing zeros dropped, e.g. RGBA(0.5, 0.8, 1, 1);
        /// Unity prints three fixed decimals, RGBA(0.500, 0.800, 1.000, 1.000).
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a);
    }

    public class AnimationCurve
    {
        /// <summary>
        /// Keeps only the two end keys, so Evaluate is always smoothstep between them, unlike
        /// Unity's curve, which holds any list of keyframes with tangents.
        /// </summary>
        float timeStart, valueStart, timeEnd, valueEnd;

        /// <summary>Eases from the first key to the second, flat at both ends.</summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
        }

        public float Evaluate(float time)
        {
            float u = Mathf.Clamp01((time - timeStart) / (timeEnd - timeStart));
            return Mathf.Lerp(valueStart, valueEnd, u * u * (3 - 2 * u));
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Max(float a, float b) => a > b ? a : b;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>An int from min up to, but not including, max.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }
}
