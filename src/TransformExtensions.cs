/*
 * Tolerance tests for poses. Rotations match when Quaternion.Angle, in degrees, is strictly below
 * the limit, and transforms also need each position axis within the threshold.
 */
using UnityEngine;

public static class TransformExtensions {
  public static bool NearlyEqual(this Quaternion a, Quaternion b, float angle) {
    return Quaternion.Angle(a, b) < angle;
  }

  public static bool NearlyEqual(this Transform a, Transform b, float threshold, float angle) {
    return a.position.NearlyEqual(b.position, threshold) &&
           a.rotation.NearlyEqual(b.rotation, angle);
  }

  public static bool NearlyEqual(this Transform a, Vector3 v, Quaternion q, float threshold, float angle) {
    return a.position.NearlyEqual(v, threshold) &&
           a.rotation.NearlyEqual(q, angle);
  }
}
