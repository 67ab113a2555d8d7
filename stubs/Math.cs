// Stand-in for Unity's engine (UnityEngine), not the engine: only the maths members that the
// scripts in src/ call. The work is handed on to System.Numerics.
using System;
using System.Globalization;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator System.Numerics.Vector3(Vector3 v) => new System.Numerics.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(System.Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion {
        private const float Degree = MathF.PI / 180f;
        public float x, y, z, w;

        public static Quaternion identity => System.Numerics.Quaternion.Identity;

        // Unity's order: Z first, then X, then Y, in degrees.
        public static Quaternion Euler(float x, float y, float z) {
            return System.Numerics.Quaternion.CreateFromYawPitchRoll(y * Degree, x * Degree, z * Degree);
        }

        // The angles of Euler, each from 0 to 360.
        public Vector3 eulerAngles => new Vector3(
            Angle(MathF.Asin(Math.Clamp(2f * (w * x - y * z), -1f, 1f))),
            Angle(MathF.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y))),
            Angle(MathF.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z))));

        private static float Angle(float radians) {
            float degrees = radians / Degree % 360f;
            return degrees < 0f ? degrees + 360f : degrees;
        }

        public static implicit operator System.Numerics.Quaternion(Quaternion q) => new System.Numerics.Quaternion(q.x, q.y, q.z, q.w);
        public static implicit operator Quaternion(System.Numerics.Quaternion q) => new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W };

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
        }
    }

    public static class Mathf {
        public static float Lerp(float a, float b, float t) {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        // Eases in and out: 3t² - 2t³.
        public static float SmoothStep(float from, float to, float t) {
            t = Math.Clamp(t, 0f, 1f);
            return from + (to - from) * t * t * (3f - 2f * t);
        }
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();

        // max is excluded.
        public static int Range(int minInclusive, int maxExclusive) {
            return random.Next(minInclusive, maxExclusive);
        }

        /// <summary>
        /// NextDouble stays below 1, so maxInclusive itself is never returned, unlike Unity, whose
        /// float Range includes max.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) {
            return minInclusive + (maxInclusive - minInclusive) * (float)random.NextDouble();
        }
    }
}
