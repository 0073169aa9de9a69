// Stand-in for the Unity engine (UnityEngine): the vector, colour and maths types, the random
// source, the log and the crash call that the mod uses, each doing a plain version of its work.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new(0f, 0f);
        public static Vector2 up => new(0f, 1f);
        public static Vector2 right => new(1f, 0f);
        public static Vector2 left => new(-1f, 0f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1E-05f ? this / magnitude : zero;

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => new(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);

        public override string ToString() => $"({x:0.0}, {y:0.0})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new(1f, 1f, 1f);
        public static Color red => new(1f, 0f, 0f);
        public static Color yellow => new(1f, 0.92f, 0.016f);
        public static Color grey => new(0.5f, 0.5f, 0.5f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float InverseLerp(float a, float b, float value) => a == b ? 0f : Clamp01((value - a) / (b - a));
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public static class Random
    {
        /// <summary>
        /// Values come from System.Random.NextDouble, so value is never exactly 1. Unity's
        /// Random.value includes 1 in its range.
        /// </summary>
        private static readonly System.Random source = new();

        /// <summary>A float from 0 to 1.</summary>
        public static float value => (float)source.NextDouble();

        /// <summary>An int from min up to, not including, max.</summary>
        public static int Range(int min, int max) => source.Next(min, max);
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output through Console.WriteLine, not to Unity's log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// Empty and based on object, unlike Unity's MonoBehaviour, which is a component the engine
    /// drives with messages such as Awake and Update.
    /// </summary>
    public class MonoBehaviour
    {
    }
}

namespace UnityEngine.Diagnostics
{
    public enum ForcedCrashCategory
    {
        AccessViolation,
        FatalError,
        Abort,
        PureVirtualFunction
    }

    public static class Utils
    {
        /// <summary>The engine ends the process here; the stand-in throws instead.</summary>
        public static void ForceCrash(ForcedCrashCategory crashCategory) =>
            throw new InvalidOperationException($"Forced crash: {crashCategory}");
    }
}
