/*
 * Moves the wand between the arm-model pointer pose and a floating pose at the scroll pivot.
 * StartFloating lerps toward the pivot with a growing sine wobble and then switches to Follow.
 * Follow trails the pivot with the wobble and a fixed tilt. StopFloating lerps back to the pointer
 * pose and switches to Inactive. CurrentTime is shared by both transitions and reset only when one
 * finishes, so a transition interrupted by the other carries its elapsed time over.
 */
using UnityEngine;

public class WandFloater : MonoBehaviour {
    public enum WandFloaterState 
    {
        Inactive,
        StartFloating,
        Follow,
        StopFloating
    };
    public WandFloaterState State;
    public Vector3 FloatVariationScale = new Vector3(0.005f, 0.01f, 0.005f);
    public float StartFloatingDuration = 1.0f;
    public float StopFloatingDuration = 0.2f;
    public Vector3 FloatTargetPosition;
    public Quaternion FloatTargetRotation = 
        Quaternion.AngleAxis(-90, new Vector3(1, 0, 0));
    public float FloatLerpRate = 0.31f;
    public Vector3 Offset = Vector3.zero;
    public float PivotLerpRate = 0.1f;
    public float CurrentTime;
    public Vector3 perlinVector = Vector3.one;
    public Vector3 sinVector = Vector3.one;
	// Update is called once per frame
    void Update() 
    {
        switch (State) 
        {
            case WandFloaterState.Inactive:	
                break;
			
            case WandFloaterState.StopFloating:
                FloatTargetPosition = GvrArmModel.Instance.pointerPosition;
                FloatTargetRotation = GvrArmModel.Instance.pointerRotation;
			
                // The lerp factor rises from 0 to 1 and is applied to the current position each
                // frame, so the wand closes in faster than a linear blend and lands exactly on the
                // target at 1.
                CurrentTime = Mathf.Clamp(CurrentTime + Time.deltaTime, 
                    0, StopFloatingDuration);
                float StopLerp = Mathf.Clamp01(CurrentTime / StopFloatingDuration);
			
                transform.position = 
                    Vector3.Lerp(transform.position, FloatTargetPosition, StopLerp);
                transform.rotation = 
                    Quaternion.Slerp(transform.rotation, FloatTargetRotation, StopLerp);

			
                // With a tolerance of 0.01 the state ends once 99% of the duration has passed; for
                // 0.2 s at 60 fps that is about 12 frames.
                if (VectorExtensions.NearlyEqual(StopLerp, 1f, 0.01f)) 
                {
                    CurrentTime = 0;
                    State = WandFloaterState.Inactive;
                }	
                break;
            case WandFloaterState.StartFloating: 
                const float kSnapAngle = -90;
                Vector3 up = new Vector3(1, 0, 0);
                FloatTargetPosition = 
                    PivotManager.Instance.ScrollPivot.transform.position;
                FloatTargetRotation = 
                    Quaternion.AngleAxis(kSnapAngle, up);

                CurrentTime = Mathf.Clamp(CurrentTime + Time.deltaTime, 
                    0, StartFloatingDuration);
                float lerp = Mathf.Clamp01(CurrentTime / StartFloatingDuration);
			
                transform.position = 
                    Vector3.Lerp(transform.position, FloatTargetPosition, lerp);
                transform.rotation = 
                    Quaternion.Slerp(transform.rotation, FloatTargetRotation, lerp);

			
                if (VectorExtensions.NearlyEqual(lerp, 1f, 0.01f)) 
                {
                    CurrentTime = 0;
                    State = WandFloaterState.Follow;
                }	
                // The wobble amplitude is scaled by lerp, so it grows from zero as the wand
                // arrives.
                Vector3 StartOffset = SinusoidalVector();
                StartOffset.Scale(FloatVariationScale * lerp);
			
                // Offset moves 10% of the way to the new wobble each frame, which smooths changes
                // in amplitude.
                Offset = Vector3.Lerp(Offset, StartOffset, 0.1f);
                transform.position += Offset;
                break;
            case WandFloaterState.Follow:
                // Subtracting last frame's Offset recovers the un-wobbled position, so the wobble
                // does not pile up while trailing the pivot.
                FloatTargetPosition = Vector3.Lerp(transform.position - Offset, 
                    PivotManager.Instance.ScrollPivot.transform.position, 
                    PivotLerpRate);
                FloatTargetRotation = Quaternion.Euler(Vector3.up);
			
                Vector3 offset = SinusoidalVector();
                offset.Scale(FloatVariationScale);
                Offset = Vector3.Lerp(Offset, offset, 0.1f);
			
                transform.position = FloatTargetPosition + Offset;
                transform.rotation = 
                    Quaternion.AngleAxis(-90, new Vector3(1, 0, 0));
                break;
        }
    }
	
	Vector3 PerlinVector() 
	{
		perlinVector.x = Mathf.PerlinNoise(Time.realtimeSinceStartup, 1f) - 0.5f;
		perlinVector.y = Mathf.PerlinNoise(1f, Time.realtimeSinceStartup) - 0.5f;
		perlinVector.z = Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0f) - 0.5f;

		perlinVector *= 2;

		return perlinVector;
	}
	
	Vector3 SinusoidalVector() 
	{
		// Sine and cosine of real time keep x and y in -1..1 on a circle that repeats about every
		// 6.28 s; z follows time since level load instead.
		sinVector.x = Mathf.Sin(Time.realtimeSinceStartup);
		sinVector.y = Mathf.Cos(Time.realtimeSinceStartup);
		sinVector.z = Mathf.Sin(Time.timeSinceLevelLoad);

		return sinVector;
	}

    public void OnDrawGizmos() 
    {
        GizmoExtensions.DrawLabeledWireSphere(Color.red, 
            FloatTargetPosition, 0.01f, "Float Target");
    }
}
