using UnityEngine;

public static class AnimationCurveExtensions {
  /// Get the total time of a single cycle of the Animation Curve.
  public static float Duration(this AnimationCurve c) {
    int count = c.length;

    if (count > 0) {
      // Keyframes are ordered by time, so the last key's time is the length; an empty curve gives
      // 0.
      Keyframe key = c.keys[count - 1];
      return key.time;
    }

    return 0f;
  }
}
