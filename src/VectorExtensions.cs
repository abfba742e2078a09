/*
 * Component-wise helpers for Unity vectors and floats. They clamp every component to one range,
 * take the float remainder and compare values axis by axis within a tolerance.
 */
using UnityEngine;

public static class VectorExtensions {
  // Vectors

  #region Vectors
  public static Vector2 Clamp(this Vector2 v, float min, float max) {
    return new Vector2(
      Mathf.Clamp(v.x, min, max),
      Mathf.Clamp(v.y, min, max));
  }

  public static Vector3 Clamp(this Vector3 v, float min, float max) {
    return new Vector3(
      Mathf.Clamp(v.x, min, max),
      Mathf.Clamp(v.y, min, max),
      Mathf.Clamp(v.z, min, max));
  }

  public static Vector4 Clamp(this Vector4 v, float min, float max) {
    return new Vector4(
      Mathf.Clamp(v.x, min, max),
      Mathf.Clamp(v.y, min, max),
      Mathf.Clamp(v.z, min, max),
      Mathf.Clamp(v.w, min, max));
  }

  public static Vector2 Modulo(this Vector2 v, float value) {
    // C# float % keeps the sign of the dividend, so (-3.5, 5) % 2 gives (-1.5, 1), and a value of
    // 0 yields NaN.
    return new Vector2(v.x % value, v.y % value);
  }

  public static Vector3 Modulo(this Vector3 v, float value) {
    return new Vector3(v.x % value, v.y % value, v.z % value);
  }

  public static Vector4 Modulo(this Vector4 v, float value) {
    return new Vector4(v.x % value, v.y % value, v.z % value, v.w % value);
  }
  #endregion

  // Floats

  #region Floats
  public static bool NearlyEqual(this float a, float b, float threshold) {
    // The comparison is strict less-than, so a threshold of 0 never matches, even for equal
    // values.
    return Mathf.Abs(a - b) < threshold;
  }

  public static bool NearlyEqual(this Vector2 a, Vector2 b, float threshold) {
    return Mathf.Abs(a.x - b.x) < threshold &&
           Mathf.Abs(a.y - b.y) < threshold;
  }

  public static bool NearlyEqual(this Vector3 a, Vector3 b, float threshold) {
    // Each axis is tested alone, which gives a box rather than a distance. (0.09, 0.09, 0.09)
    // against zero passes with 0.1, though its length is about 0.156.
    return Mathf.Abs(a.x - b.x) < threshold &&
           Mathf.Abs(a.y - b.y) < threshold &&
           Mathf.Abs(a.z - b.z) < threshold;
  }

  public static bool NearlyEqual(this Vector4 a, Vector4 b, float threshold) {
    return Mathf.Abs(a.x - b.x) < threshold &&
           Mathf.Abs(a.y - b.y) < threshold &&
           Mathf.Abs(a.z - b.z) < threshold &&
           Mathf.Abs(a.w - b.w) < threshold;
  }
  #endregion
}
