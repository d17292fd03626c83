// Stand-in for Unity's engine (UnityEngine), not the engine: vectors, rotations, colours, Mathf and Random.
using System;

namespace UnityEngine {
  public struct Vector2 {
    public float x, y;
    public Vector2 (float x, float y) { this.x = x; this.y = y; }
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
    public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
    public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
    public float magnitude { get { return (float) Math.Sqrt (x * x + y * y + z * z); } }
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

    public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
    public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }
    public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
    public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp (t, 0, 1); }
  }

  public struct Quaternion {
    public float x, y, z, w;
    public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

    public static Quaternion AngleAxis (float angle, Vector3 axis) {
      axis = axis.normalized;
      float s = (float) Math.Sin (angle * Math.PI / 360);
      return new Quaternion (axis.x * s, axis.y * s, axis.z * s, (float) Math.Cos (angle * Math.PI / 360));
    }

    // Unity's order: about z, then x, then y.
    public static Quaternion Euler (float x, float y, float z) {
      return AngleAxis (y, new Vector3 (0, 1, 0)) * AngleAxis (x, new Vector3 (1, 0, 0)) * AngleAxis (z, Vector3.forward);
    }
    public static Quaternion Euler (Vector3 euler) { return Euler (euler.x, euler.y, euler.z); }
    public static Quaternion Inverse (Quaternion q) { return new Quaternion (-q.x, -q.y, -q.z, q.w); }

    public static Quaternion operator * (Quaternion a, Quaternion b) {
      var q = new Quaternion (
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
      // Kept at unit length, as rotations add up step after step.
      float n = (float) Math.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
      // Unity returns the raw product of two quaternions without renormalizing it. This stub
      // divides by the length, so a product of non-unit quaternions comes out at unit length here
      // but not in Unity.
      return new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
    }

    public static Vector3 operator * (Quaternion q, Vector3 v) {
      var u = new Vector3 (q.x, q.y, q.z);
      Vector3 t = Vector3.Cross (u, v) * 2;
      return v + t * q.w + Vector3.Cross (u, t);
    }
  }

  public struct Color {
    public float r, g, b, a;
    public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white { get { return new Color (1, 1, 1); } }
  }

  public static class Mathf {
    public static float Clamp (float value, float min, float max) { return Math.Min (Math.Max (value, min), max); }
    public static int Clamp (int value, int min, int max) { return Math.Min (Math.Max (value, min), max); }
    public static float Abs (float f) { return Math.Abs (f); }
    public static float Max (float a, float b) { return Math.Max (a, b); }
    public static int CeilToInt (float f) { return (int) Math.Ceiling (f); }
  }

  public static class Random {
    static System.Random random = new System.Random ();
    public static void InitState (int seed) { random = new System.Random (seed); }
    // The max is excluded; Range (0, 0) gives 0.
    public static int Range (int min, int max) { return max > min ? random.Next (min, max) : min; }
    /// <summary>
    /// Unity's float Range can return max itself. Here NextDouble stays below 1, so max is never
    /// returned.
    /// </summary>
    public static float Range (float min, float max) { return min + (float) random.NextDouble () * (max - min); }
  }
}
