// Stands in for the Unity engine (not on these machines): its vector, rotation, maths and colour types,
// with only the members that the game's scripts and the start call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }
        public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return $"({x:F2}, {y:F2})"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this * (1 / m) : zero; } }
        public void Normalize() { this = normalized; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        /// <summary>
        /// Eases current toward target like a critically damped spring that settles in about smoothTime
        /// seconds, stepping by Time.deltaTime; velocity carries the spring's speed between calls.
        /// </summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
        {
            float dt = Time.deltaTime, omega = 2 / MathF.Max(0.0001f, smoothTime), k = omega * dt;
            float decay = 1 / (1 + k + 0.48f * k * k + 0.235f * k * k * k);
            Vector3 change = current - target, temp = (velocity + change * omega) * dt;
            velocity = (velocity - temp * omega) * decay;
            Vector3 output = target + (change + temp) * decay;
            Vector3 toTarget = target - current, past = output - target;
            // No overshoot: the spring stops at the target rather than swinging past it.
            if (toTarget.x * past.x + toTarget.y * past.y + toTarget.z * past.z > 0)
            {
                output = target;
                velocity = zero;
            }
            return output;
        }
    }

    /// <summary>A rotation about z, all that a 2D game turns by; eulerAngles.z lies in 0..360.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(0, 0, (z % 360 + 360) % 360) }; }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;
        public const float Infinity = float.PositiveInfinity;
        public static float Atan2(float y, float x) { return MathF.Atan2(y, x); }
        public static float Abs(float f) { return MathF.Abs(f); }
        /// <summary>The shortest turn from current to target, in -180..180 degrees.</summary>
        public static float DeltaAngle(float current, float target) { return ((target - current) % 360 + 540) % 360 - 180; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }
}
