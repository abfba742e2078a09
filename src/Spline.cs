/*
 * Stores control points for a chain of Bezier segments (linear, quadratic or cubic) and evaluates
 * positions along it, either by segment and local parameter or by a 0..1 fraction of total length.
 * Segments do not share points: segment s uses NumberOfPointsInSegment consecutive points starting
 * at s times that count, and points past the last full group belong to no counted segment. Awake
 * measures each segment once and builds cumulative distance ranges for the fraction-based
 * Evaluate, so later point edits leave Length and SegmentRanges unchanged. Points are stored in
 * local space for Space.Self and read through the transform, or as world positions for
 * Space.World.
 */
using UnityEngine;
using System;

public class Spline : MonoBehaviour
{
    public enum SplineType
    {
        Linear,
        Quadratic,
        Cubic
    }

    [HideInInspector]
    public SplineType Type = SplineType.Cubic;
    public Space SplineSpace = Space.Self;
    /// <summary>
    /// The default four points form one cubic segment from the origin to one unit along z.
    /// </summary>
    public Vector3[] Points = 
    { 
        Vector3.zero,
        new Vector3(0.5f, 0f, 0.5f),
        new Vector3(-0.5f, 0f, 0.5f),
        new Vector3(0f, 0f, 1f)
    };

    /// <summary>
    /// Samples per segment for the nearest-point searches when no count is given.
    /// </summary>
    private const int defaultNearestMaxIter = 10;
    /// <summary>
    /// Number of chords calculate_length sums per segment.
    /// </summary>
    private const int defaultLengthMaxIter = 100;

    /// <summary>
    /// Cumulative distance span of one segment along the whole spline, filled in Awake.
    /// </summary>
    public struct SegmentRange
    {
        public float StartLength;
        public float EndLength;

        public SegmentRange(float start, float end)
        {
            StartLength = start;
            EndLength = end;
        }

        public bool IsInRange(float distance)
        {
            return distance >= StartLength && distance <= EndLength;
        }

        /// <summary>
        /// The distance into this segment over its span, 0..1 within the range.
        /// </summary>
        public float RelativeT(float distance)
        {
            // Example: for the range 2-5, a distance of 4.5 gives (4.5 - 2) / 3 ≈ 0.833.
            return (distance - StartLength) / (EndLength - StartLength);
        }
    }

    public bool CacheEstimates;
    public float[] SegmentLengths;
    public SegmentRange[] SegmentRanges; // relative
    public float Length;
    
    public struct SegmentParamPair
    {
        public int Segment;
        public float T;
        public SegmentParamPair(int segment, float t)
        {
            Segment = segment;
            T = t;
        }
    }

    public int NumberOfPointsInSegment
    {
        get
        {
            switch (Type)
            {
                case SplineType.Linear: { return 2; }
                case SplineType.Quadratic: { return 3; }
                case SplineType.Cubic: { return 4; }
                default: return 0;
            }
        }
    }

    /// <summary>
    /// Integer division drops incomplete groups: five points give one cubic segment, and four
    /// points give two linear segments, 0-1 and 2-3, with none between points 1 and 2.
    /// </summary>
    public int NumberOfSegments
    {
        get
        {
            int numPoints = Points.Length;
            switch (Type)
            {
                case SplineType.Linear: { return numPoints / 2; }
                case SplineType.Quadratic: { return numPoints / 3; }
                case SplineType.Cubic: { return numPoints / 4; }
                default: return 0;
            }
        }
    }

    /// <summary>
    /// Indices past the end clamp to the last stored point, transformed like every other point.
    /// </summary>
    public Vector3 GetPoint(int n)
    {
        // Just return the last point if n >= Points.Length
        if (n >= Points.Length)
        {
            return GetPoint(Points.Length - 1);
        }

        // Else return it transformed by spline space
        if (SplineSpace == Space.Self)
        {
            return transform.TransformPoint(Points[n]);
        }
        else
        {
            return Points[n];
        }
    }

    public void SetPoint(int n, Vector3 value)
    {
        if (SplineSpace == Space.Self)
        {
            // Inverse of GetPoint: a world position is converted back to local before storing, so
            // a write then a read under the same transform gives the same position.
            Points[n] = transform.InverseTransformPoint(value);
        }
        else
        {
            Points[n] = value;
        }
    }

    public Vector3 this[int n]
    {
        get { return GetPoint(n); }
        set { SetPoint(n, value); }
    }

    public Vector3[] GetPoints(int segment)
    {
        int numPoints = NumberOfPointsInSegment;
        Vector3[] points = new Vector3[numPoints];
        // Both loop conditions stop after numPoints entries; indices past the end come back
        // clamped to the last point by GetPoint.
        for (int n = segment * numPoints, i = 0; n < segment * numPoints + numPoints && i < numPoints; n++, i++)
        {
            points[i] = GetPoint(n);
        }
        return points;
    }

    /// <summary>
    /// Tangents here are the inner control points: index 1 for quadratic, 1 and 2 for cubic; linear
    /// segments have none.
    /// </summary>
    public Vector3[] GetTangents(int segment)
    {
        int numPoints = NumberOfPointsInSegment;
        if (Type == SplineType.Quadratic)
        {
            return new Vector3[] { GetPoint(segment * numPoints + 1) };
        }
        if (Type == SplineType.Cubic)
        {
            return new Vector3[] 
            {
                GetPoint(segment * numPoints + 1), 
                GetPoint(segment * numPoints + 2)
            };
        }
        if (Type == SplineType.Linear)
        {
            return new Vector3[] { };
        }
        Debug.LogWarning("Error getting spline tangents");
        return new Vector3[] { };
    }

    /// <summary>
    /// For cubic, tangents needs at least two entries; linear segments reach the warning and change
    /// nothing.
    /// </summary>
    public void SetTangents(int segment, Vector3[] tangents)
    {
        if (tangents.Length == 0)
        {
            return;
        }

        int numPoints = NumberOfPointsInSegment;
        if (Type == SplineType.Quadratic)
        {
            SetPoint(segment * numPoints + 1, tangents[0]);
            return;
        }
        if (Type == SplineType.Cubic)
        {
            SetPoint(segment * numPoints + 1, tangents[0]);
            SetPoint(segment * numPoints + 2, tangents[1]);
            return;
        }
        Debug.LogWarning("Error setting spline tangents");
        return;
    }

    /// <summary>
    /// Quadratic ignores index since it has one inner point; for cubic, index 0 or 1 selects point
    /// 1 or 2 of the segment.
    /// </summary>
    public void SetTangent(int segment, int index, Vector3 tangent)
    {
        int numPoints = NumberOfPointsInSegment;
        if (Type == SplineType.Quadratic)
        {
            SetPoint(segment * numPoints + 1, tangent);
            return;
        }

        if (Type == SplineType.Cubic)
        {
            SetPoint(segment * numPoints + 1 + index, tangent);
            return;
        }

        Debug.LogWarning("Error setting spline tangents");
        return;
    }

    /// <summary>
    /// Terminals are the first and last points of the segment, e.g. points 4 and 7 for cubic
    /// segment 1.
    /// </summary>
    public Vector3[] GetTerminals(int segment)
    {
        int numPoints = NumberOfPointsInSegment;
        switch (Type)
        {
            case SplineType.Linear: { return new Vector3[] { GetPoint(segment * numPoints), GetPoint(segment * numPoints + 1) }; }
            case SplineType.Quadratic: { return new Vector3[] { GetPoint(segment * numPoints), GetPoint(segment * numPoints + 2) }; }
            case SplineType.Cubic: { return new Vector3[] { GetPoint(segment * numPoints), GetPoint(segment * numPoints + 3) }; }
            default: 
                Debug.LogError("Invalid Spline Type");
                return new Vector3[] {};
        }
    }

    public void SetTerminals(int segment, Vector3[] terminals)
    {
        int numPoints = NumberOfPointsInSegment;
        switch (Type)
        {
            case SplineType.Linear: { SetPoint(segment * numPoints, terminals[0]); SetPoint(segment * numPoints + 1, terminals[1]); break; }
            case SplineType.Quadratic: { SetPoint(segment * numPoints, terminals[0]); SetPoint(segment * numPoints + 2, terminals[1]); break; }
            case SplineType.Cubic: { SetPoint(segment * numPoints, terminals[0]); SetPoint(segment * numPoints + 3, terminals[1]); break; }
            default:
                Debug.LogError("Invalid Spline Type");
                return;
        }
    }

    public void SetTerminal(int segment, int index, Vector3 terminal)
    {
        int numPoints = NumberOfPointsInSegment;
        // The first terminal has the same offset for every type, so no switch is needed.
        if (index == 0)
        {
	        SetPoint(segment * numPoints, terminal);
	        return;
        }
        if (index == 1)
		{
	        switch (Type)
	        {
	            case SplineType.Linear: { SetPoint(segment * numPoints + 1, terminal); break; }
	            case SplineType.Quadratic: { SetPoint(segment * numPoints + 2, terminal); break; }
	            case SplineType.Cubic: { SetPoint(segment * numPoints + 3, terminal); break; }
	            default:
	                Debug.LogWarning("Error setting spline tangents");
	                return;
	        }
		}
        else
        {
        	Debug.LogWarning("Error index must be 0 or 1 for when setting terminals");
	        return;
        }
    }

    /// <summary>
    /// Lengths are measured through Evaluate, which goes through the transform for Space.Self, so
    /// they are world-unit lengths at the time Awake runs; SegmentLengths is filled first because
    /// each range is built from it.
    /// </summary>
    void Awake()
    {
        Length = 0f;
        int numSegments = this.NumberOfSegments;
        SegmentLengths = new float[numSegments];

        for (var i = 0; i < SegmentLengths.Length; i++)
        {
            var length = calculate_length(i);
            SegmentLengths[i] = length;
            Length += length;
        }

        SegmentRanges = new SegmentRange[numSegments];
        for (var i = 0; i < numSegments; i++)
        {
            // Start is where the previous segment ends; for lengths 2, 3, 4 the ranges are 0-2,
            // 2-5, 5-9.
            SegmentRanges[i].StartLength = (i - 1) < 0 ? 0f : SegmentRanges[i - 1].EndLength;
            SegmentRanges[i].EndLength = SegmentRanges[i].StartLength + SegmentLengths[i];
        }
    }

    /// <summary>
    /// t is a fraction of total Length, not a segment parameter. With ranges 0-2, 2-5, 5-9 (Length
    /// 9), t = 0.5 gives distance 4.5, segment 1 and relative parameter 0.833. A distance on a
    /// boundary such as 2 goes to the earlier segment, since ranges are inclusive and tested in
    /// order.
    /// </summary>
    public Vector3 Evaluate(float t)
    {
        // Get segment
        var distance = (Length * t);
        int currentSegment = 0;
        // The last segment takes any distance that no earlier range contains.
        for (var numSegments = NumberOfSegments; currentSegment < numSegments - 1; currentSegment++)
        {
            if (SegmentRanges[currentSegment].IsInRange(distance))
            {
                break;
            }
        }

        // A t outside 0..1 matches no range, lands in the last segment and gives a relative
        // parameter outside 0..1, which extrapolates that segment's curve.
        var relativeT = SegmentRanges[currentSegment].RelativeT(distance);
        return Evaluate(currentSegment, relativeT);
    }

    /// <summary>
    /// t is the 0..1 parameter within one segment. Points come from GetPoint, already in world
    /// space for Self and World.
    /// </summary>
    public Vector3 Evaluate(int segment, float t)
    {
        Vector3 ret = Vector3.zero;
        Vector3[] points = GetPoints(segment);
        switch (Type)
        {
            case SplineType.Linear:
                // Straight interpolation between the two points.
                ret = points[0] + ((points[1] - points[0]) * t);
                break;
            case SplineType.Quadratic:
                float tComplement = 1 - t;
                // Quadratic Bernstein form: the weights (1-t)^2, 2t(1-t) and t^2 sum to 1, so t =
                // 0 and t = 1 return the end points.
                ret = tComplement * tComplement * points[0] + 2 * t * tComplement * points[1] + t * t * points[2];
                break;
            case SplineType.Cubic:
                float oneMinusT = 1 - t;
                // Cubic Bernstein form. With the default points and an identity transform, t = 0.5
                // gives weights 0.125, 0.375, 0.375, 0.125 and the point (0, 0, 0.5).
                ret = oneMinusT * oneMinusT * oneMinusT * points[0] +
                      3 * t * (oneMinusT * oneMinusT) * points[1] +
                      3 * t * t * oneMinusT * points[2] +
                      t * t * t * points[3];
                break;
            default: Debug.LogError("Invalid Spline Type"); break; 
        }

        if (SplineSpace == Space.Self)
        {
            return ret;
        }
        else // World points are stored in world space already
        {
            return ret;
        }
    }

    /// <summary>
    /// Only cubic segments are handled; other types return the zero vector.
    /// </summary>
    public Vector3 EvaluateTangent(int segment, float t)
    {
        Vector3 ret = Vector3.zero;
        Vector3[] points = GetPoints(segment);
        for (var i = 0; i < points.Length; i++)
        {
            // Points are converted to local space before differentiating.
            points[i] = transform.InverseTransformPoint(points[i]);
        }
        switch (Type)
        {
            case SplineType.Cubic:
                // Derivative of the cubic Bernstein form, 3(1-t)^2(P1-P0) + 6t(1-t)(P2-P1) +
                // 3t^2(P3-P2), regrouped by control point, then normalised to a unit direction.
                ret = (-3 * (1 - t) * (1 - t) * points[0]) +
                      ((3 - (12 * t) + (9 * t * t)) * points[1]) +
                      ((6 * t - 9 * t * t) * points[2]) +
                      (3 * t * t * points[3]);
                ret.Normalize();
                break;
        }
        // Self returns the local-space direction as computed.
        if (SplineSpace == Space.Self)
        {
            return ret;
        }
        else // transform local space to world space
        {
            // The Vector3 becomes a Vector4 with w = 0 for this product, so translation is dropped
            // and only rotation and scale apply; the result is not normalised again.
            return transform.localToWorldMatrix * ret;
        }
    }

    /// <summary>
    /// Brute-force search over iter + 1 evenly spaced parameters including 0 and 1, returning the
    /// one closest to point; with the default 10 that is t = 0, 0.1, ..., 1. Ties go to the later
    /// sample because the comparison is &lt;=.
    /// </summary>
    public float FindNearestInSegment(int segment, Vector3 point, int iter = -1)
    {
        if (iter <= 0)
        {
            iter = defaultNearestMaxIter;
        }

        var step = 1f / iter;
        var nearest = float.MaxValue;
        var param = -1f;
        for (var i = 0; i <= iter; i++)
        {
            var unclampedT = i * step;
            var t = Mathf.Clamp01(unclampedT);
            var result = Evaluate(segment, t);
            var dist = (result - point).sqrMagnitude;

            if (dist <= nearest)
            {
                nearest = dist;
                param = t;
            }
        }

        return param;
    }

    /// <summary>
    /// Samples iter parameters per segment, from 0 up to but not including 1: with 10, t = 0 to
    /// 0.9. Ties go to the later sample and segment, and with no segments the result is segment -1,
    /// parameter -1.
    /// </summary>
    public SegmentParamPair FindNearestInAllSegments(Vector3 point, int iter = -1)
    {
        if (iter <= 0)
        {
            iter = defaultNearestMaxIter;
        }

        var step = 1f / iter;
        var nearest = float.MaxValue;
        var param = -1f;
        var seg = -1;
        for (var j = 0; j < NumberOfSegments; j++)
        { 
            for (var i = 0; i < iter; i++)
            {
                var unclampedT = i * step;
                var t = Mathf.Clamp01(unclampedT);
                var result = Evaluate(j, t);
                var dist = (result - point).sqrMagnitude;

                if (dist <= nearest)
                {
                    nearest = dist;
                    param = t;
                    seg = j;
                }
            }
        }

        return new SegmentParamPair(seg, param);
    }

    /// <summary>
    /// Sums 100 chords of step 0.01 over t = 0..1.
    /// </summary>
    float calculate_length(int segment)
    {
        // Each chord is no longer than the curve between its ends, so the sum is a lower estimate
        // of the arc length.
        var length = 0f;
        var step = 0.01f;
        var previous = Evaluate(segment, 0);

        for (int i = 0; i < defaultLengthMaxIter; i++)
        {
            var t = (i + 1) * step;
            var current = Evaluate(segment, t);
            var dx = Vector3.Distance(previous, current);
            length += dx;
            previous = current;
        }

        return length;
    }
}
