/*
 * Drives pointer visuals (ray, hit marker, tip and light) from raycast results handed to
 * UpdatePointer with a RaycastManager. On a hit it stretches the ray to the hit point, moves the
 * light and hit marker, and marks every effect as hitting. On a miss it shrinks the ray each call
 * down to a minimum length and clears the hitting flags. SetInteractiveHighlight separately
 * toggles hover on the three effects.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PointerController : MonoBehaviour {

    // Public Consts
    public PointerTarget kHitEffect;
    public PointerRay kRayEffect;
    public PointerTip kTipEffect;
    public AdditiveLight kLight;

    public float kRayWidth = 1.0f;
    public float kRayLengthMin = 0.25f;
    public float kRetractRate = 0.5f;
    public float kLightScaleByRange = 0.0f;
    public float kSurfaceLift = 0.1f;
    public float kLightDefaultRange = 0.3f;

    public float kLightAdaptionSpeed = 1.0f;
    public float kHitEffectAdaptionSpeed = 1.0f;

    // Privates
    private Vector3 m_vPrevLightPos = Vector3.zero;

  	// Update is called once per frame
	void Update () {

	}

    public void UpdatePointer(bool bIsHitting, float fDistance, Vector3 vPoint, Vector3 vNormal, RaycastManager pRayManager)
    {
        if (bIsHitting)
        {
            // The ray length is measured from this object to the hit point, not taken from
            // fDistance.
            Vector3 transPoint = (vPoint - transform.position);
            float raylength = transPoint.magnitude;

            #region Update Ray Effect
            if (kRayEffect != null)
            {
                kRayEffect.IsHitting = true;

                kRayEffect.SetRayDistance(raylength);

                Vector3 cameraPos = Camera.main != null ?
                                    Camera.main.transform.position : Vector3.zero;

                Vector3 axis = (cameraPos - transform.position).normalized;

                // Using the camera direction as the up vector turns the beam's face toward the
                // viewer as it points along this object's forward.
                kRayEffect.transform.rotation = Quaternion.LookRotation(transform.forward, axis);

                kRayEffect.transform.localScale = new Vector3(
                    kRayWidth,
                    kRayWidth,
                    raylength
                    );

                // Offsetting by half the scaled length centres the beam midway between this object
                // and the hit point.
                kRayEffect.transform.localPosition = new Vector3(0,0,raylength / 2.0f);
            }
            #endregion

            #region Update Light
            if (kLight != null)
            {
                // Points from the hit point back toward the world origin, not toward this object.
                Vector3 lightNormal = -vPoint.normalized;

                Vector3 newLightPos = vPoint;

                float lumosOffsetDistance = fDistance / pRayManager.DepthMapScale;
                float lumosOffsetMul = Mathf.Pow(lumosOffsetDistance, pRayManager.LumosOffsetGradient);
                // Example: fDistance 5 with DepthMapScale 10 gives 0.5; a gradient of 2 gives
                // 0.25, so the offset is a quarter of the way from LumosStartOffset to
                // LumosEndOffset (Mathf.Lerp clamps to that range).
                float lumosOffset = Mathf.Lerp(pRayManager.LumosStartOffset, pRayManager.LumosEndOffset, lumosOffsetMul);

                newLightPos += lightNormal * lumosOffset;

                // With the default speed of 1 the light jumps straight to the target; smaller
                // values follow it over several calls.
                kLight.transform.position = Vector3.Lerp(m_vPrevLightPos, newLightPos, kLightAdaptionSpeed);
                m_vPrevLightPos = kLight.transform.position;

                if (!pRayManager.AtMaximum)
                {
                    // With the default kLightScaleByRange of 0 the range stays at
                    // kLightDefaultRange.
                    kLight.Light.range = kLightDefaultRange * (1.0f + (fDistance * kLightScaleByRange));
                }
                else
                {
                    kLight.Light.range = 0;
                }

            }
            #endregion

            #region Update Hit Marker

            if (kHitEffect != null)
            {
                kHitEffect.IsHitting = true;
                // Passing float max at AtMaximum puts the distance above any finite fade
                // threshold.
                kHitEffect.SetRayDistance(pRayManager != null && pRayManager.AtMaximum ? System.Single.MaxValue : raylength);

                Vector3 axis = (vPoint - Camera.main.transform.position).normalized;

                // Lifts the marker off the surface toward the camera by kSurfaceLift.
                kHitEffect.transform.position = Vector3.Lerp(kHitEffect.transform.position, vPoint - axis * kSurfaceLift, kHitEffectAdaptionSpeed);
            }
            #endregion

            #region Update Tip Marker

            if (kTipEffect != null)
            {
                kTipEffect.IsHitting = true;
            }
            #endregion
        }
        else
        {
            if (kRayEffect != null)
            {
                kRayEffect.IsHitting = false;
                

                Vector3 axis = (Camera.main.transform.position - transform.position).normalized;

                kRayEffect.transform.rotation = Quaternion.LookRotation(transform.forward, axis);

                // Example: with rate 0.5 a 4 m ray becomes 2, 1, 0.5, then stops at the 0.25
                // floor.
                float zscale = Mathf.Max(
                        kRayEffect.transform.localScale.z * kRetractRate,
                        kRayLengthMin);

                kRayEffect.transform.localScale = new Vector3(
                        kRayWidth,
                        kRayWidth,
                        zscale
                );

                kRayEffect.transform.localPosition = new Vector3(0, 0, zscale / 2.0f);
            }

            if (kLight!=null)
            {
                // Tracking the light's current position means the next hit lerps from where the
                // light is.
                m_vPrevLightPos = kLight.transform.position;
            }

            if (kHitEffect != null)
                kHitEffect.IsHitting = false;

            if (kTipEffect != null)
                kTipEffect.IsHitting = false;
        }
    }

    public void SetInteractiveHighlight(bool bEnable)
    {
        if (kRayEffect != null)
            kRayEffect.IsHovering = bEnable;

        if (kHitEffect != null)
            kHitEffect.IsHovering = bEnable;

        if (kTipEffect != null)
            kTipEffect.IsHovering = bEnable;        
    }
}
