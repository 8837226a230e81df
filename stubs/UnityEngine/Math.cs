// Stand-in for the Unity engine's value types (not Unity): vectors, colours, rectangles, Mathf and
// a Random with a fixed seed, so that the same commands give the same run.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y); } }

        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? new Vector2(x / m, y / m) : new Vector2(0f, 0f);
            }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", x, y);
        }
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
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity { get { return new Quaternion { w = 1f }; } }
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

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static int Abs(int value)
        {
            return System.Math.Abs(value);
        }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0 here and reseeded with 0 by EngineLoop.Reset, so every run draws the same
        /// numbers, whereas Unity picks a varying seed at startup.
        /// </summary>
        internal static System.Random state = new System.Random(0);

        /// <summary>min inclusive, max exclusive.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : state.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max itself is never returned, whereas Unity's float
            // Range includes max.
            return min + (float)state.NextDouble() * (max - min);
        }
    }
}
