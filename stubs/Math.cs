// Stand-in for the engine's math, colour and random types: not the engine, only the members that
// src/ calls and example/ needs. A Quaternion here is a rotation about Z, the only kind src/ makes.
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

        public Vector2 normalized => ((Vector3)this).normalized;

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return a + (b - a) * Mathf.Clamp(t, 0f, 1f);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public Vector3 normalized
        {
            get
            {
                float length = MathF.Sqrt(x * x + y * y + z * z);
                return length > 1e-5f ? this * (1f / length) : new Vector3(0f, 0f, 0f);
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
    }

    public struct Quaternion
    {
        /// <summary>Degrees about Z.</summary>
        internal float angle;

        public static Quaternion identity => default;

        /// <summary>
        /// Keeps only z and drops x and y, while the engine's Euler combines all three axes.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { angle = z };
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(0f, 0f, a.angle + b.angle);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float rad = q.angle * MathF.PI / 180f;
            float cos = MathF.Cos(rad), sin = MathF.Sin(rad);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * random.Next(0x1000001) / 0x1000000;

        /// <summary>max excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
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

        public static Color white => new Color(1f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.92f, 0.016f);
        public static Color green => new Color(0f, 1f, 0f);
        public static Color red => new Color(1f, 0f, 0f);
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    public class Gradient
    {
        /// <summary>Set by the scene, in order of time.</summary>
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f) };

        /// <summary>Blends the two keys around time, holding the end keys' colours beyond them.</summary>
        public Color Evaluate(float time)
        {
            // Alpha is blended from the colour keys here. The engine's Gradient takes alpha from
            // its separate alpha keys and ignores the colour keys' alpha.
            var last = colorKeys[0];
            foreach (var key in colorKeys)
            {
                if (key.time >= time)
                {
                    float t = key.time > last.time ? (time - last.time) / (key.time - last.time) : 1f;
                    t = Mathf.Clamp(t, 0f, 1f);
                    return new Color(last.color.r + (key.color.r - last.color.r) * t, last.color.g + (key.color.g - last.color.g) * t,
                        last.color.b + (key.color.b - last.color.b) * t, last.color.a + (key.color.a - last.color.a) * t);
                }
                last = key;
            }
            return last.color;
        }
    }
}
