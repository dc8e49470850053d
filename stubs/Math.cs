// Stand-in for the Unity engine's math and transforms: vectors, quaternions (Unity's Z, X, Y Euler order),
// Mathf, Random, Color and the Transform hierarchy. Scale is kept but not passed on to children.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
   public struct Vector2
   {
      public float x, y;
      public Vector2(float x, float y) { this.x = x; this.y = y; }
      public static Vector2 zero => new Vector2(0, 0);
      public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
      public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
      public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
      public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2})");
   }

   public struct Vector3
   {
      public float x, y, z;
      public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
      public static Vector3 zero => new Vector3(0, 0, 0);
      public static Vector3 one => new Vector3(1, 1, 1);
      public static Vector3 up => new Vector3(0, 1, 0);
      public static Vector3 down => new Vector3(0, -1, 0);
      public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
      public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
      public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
      public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
      public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
      public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
      public static Vector3 operator *(float d, Vector3 a) => a * d;
      public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
      public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
      public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
   }

   public struct Quaternion
   {
      public float x, y, z, w;
      public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
      public static Quaternion identity => new Quaternion(0, 0, 0, 1);

      public static Quaternion AngleAxis(float degrees, Vector3 axis)
      {
         var half = degrees * Mathf.Deg2Rad / 2;
         var a = axis.normalized * (float)Math.Sin(half);
         return new Quaternion(a.x, a.y, a.z, (float)Math.Cos(half));
      }

      public static Quaternion Euler(float x, float y, float z) =>
         AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, new Vector3(0, 0, 1));
      public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

      public static Quaternion LookRotation(Vector3 forward) =>
         Euler((float)Math.Asin(-forward.normalized.y) * Mathf.Rad2Deg, (float)Math.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 0);

      public Vector3 eulerAngles
      {
         get
         {
            var sinX = Mathf.Clamp(-2 * (y * z - w * x), -1, 1);
            float Angle(double radians) => (float)(radians * Mathf.Rad2Deg % 360 + 360) % 360;
            return new Vector3(Angle(Math.Asin(sinX)), Angle(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
               Angle(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
         }
      }

      internal Quaternion normalized
      {
         get
         {
            var n = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
            return n < 1e-6f ? identity : new Quaternion(x / n, y / n, z / n, w / n);
         }
      }

      public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

      /// <summary>Normalized linear blend, along the shorter way.</summary>
      public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
      {
         var s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
         return new Quaternion(a.x + (s * b.x - a.x) * t, a.y + (s * b.y - a.y) * t, a.z + (s * b.z - a.z) * t, a.w + (s * b.w - a.w) * t).normalized;
      }

      public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
         a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
         a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
         a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
         a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

      public static Vector3 operator *(Quaternion q, Vector3 v)
      {
         var p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
         return new Vector3(p.x, p.y, p.z);
      }
   }

   public static class Mathf
   {
      public const float PI = (float)Math.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
      public static float Sin(float f) => (float)Math.Sin(f);
      public static float Abs(float f) => Math.Abs(f);
      public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
      public static float Clamp01(float value) => Clamp(value, 0, 1);
      public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
   }

   /// <summary>Seeded anew by Engine.Reset, so that a scene plays the same way each time.</summary>
   public static class Random
   {
      /// <summary>
      /// A fixed seed of 1, while Unity seeds its generator differently on each run.
      /// </summary>
      internal static System.Random generator = new System.Random(1);
      public static float value => (float)generator.NextDouble();
      /// <summary>
      /// NextDouble stays below 1, so max itself never comes out, while Unity's float Range can
      /// return max.
      /// </summary>
      public static float Range(float min, float max) => min + (max - min) * value;
   }

   public struct Color
   {
      /// <summary>
      /// A struct with no fields, not Unity's opaque magenta (1, 0, 1, 1).
      /// </summary>
      public static Color magenta => new Color();
   }

   public class Transform : Component
   {
      public Vector3 localPosition;
      public Quaternion localRotation = Quaternion.identity;
      public Vector3 localScale = Vector3.one;
      Transform _parent;
      internal readonly List<Transform> children = new List<Transform>();

      public Transform parent { get => _parent; set => SetParent(value); }

      public Vector3 position
      {
         get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
         set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
      }

      public Quaternion rotation
      {
         get => _parent == null ? localRotation : _parent.rotation * localRotation;
         set => localRotation = (_parent == null ? value.normalized : Quaternion.Inverse(_parent.rotation) * value.normalized).normalized;
      }

      public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

      /// <summary>Keeps the world position and rotation.</summary>
      public void SetParent(Transform parent)
      {
         var (pos, rot) = (position, rotation);
         _parent?.children.Remove(this);
         _parent = parent;
         parent?.children.Add(this);
         (position, rotation) = (pos, rot);
      }

      public void LookAt(Vector3 worldPosition)
      {
         var direction = worldPosition - position;
         if (direction.magnitude > 1e-5f) rotation = Quaternion.LookRotation(direction);
      }
   }
}
