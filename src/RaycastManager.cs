/*
 * Casts one ray per call against physics colliders and, when no collider is hit, falls back to a
 * cubemap depth map to estimate where the ray meets the scene. It keeps the last ray and hit
 * between calls so it can tell a new target from the same one. For collider hits it sends begin,
 * update and end callbacks, in that order, to any IInteractive on the hit object. HitPoint and
 * HitNormal give a usable point and normal whether or not anything was hit. A depth-map hit sets
 * IsHitting without a collider, so it produces no callbacks.
 */
using UnityEngine;

/// <summary>
/// Methods to cast rays from some given origin along some direction.
/// </summary>
public class RaycastManager
{
    #region Events

    #endregion

    #region MEMBERS

    #region PRIVATE

    /// <summary>
    /// True while the last cast hit either a collider or the depth map. endHit clears it, and
    /// beginHit or a depth-map hit sets it.
    /// </summary>
    private bool isHitting = false;
    /// <summary>
    /// The maximum distance of the last cast. HitPoint uses it when nothing was hit.
    /// </summary>
    private float currentRayDistance = 0.0f;
    #endregion

    #region PUBLIC
    [Tooltip ( "If we have ray cast to infinity via the depth map." )]
    public bool AtMaximum = false;

    public float LumosStartOffset = 0.0f;
    public float LumosEndOffset;

    private RaycastHit currentHitInfo = new RaycastHit();
    private Ray currentRay = new Ray();

    /// <summary>
    /// This is the (potential normalized) step distance we use to 
    /// march along the ray and sample the depth map.
    /// </summary>
    public float LumosOffsetGradient = 1.0f;
    #endregion

    #region PROPERTIES

    public RaycastHit CurrentHitInfo => currentHitInfo;

    public bool IsHitting => isHitting;

    public Ray CurrentRay => currentRay;

    public float CurrentRayDistance => currentRayDistance;

    public float CurrentHitDistance => CurrentHitInfo.distance;

    public Texture DepthMap { get; set; }

    public float DepthMapScale { get; set; }

    /// <summary>
    /// When nothing is hit, the result is the ray's end point, distance along it from its origin.
    /// </summary>
    public Vector3 HitPoint => IsHitting ? CurrentHitInfo.point : CurrentRay.origin + CurrentRay.direction * CurrentRayDistance;

    /// <summary>
    /// Get the current surface normal. If we're not hitting anything, point up.
    /// </summary>
    public Vector3 HitNormal => IsHitting ? CurrentHitInfo.normal : Vector3.up;
    #endregion

    #endregion

    #region METHODS
    /// <summary>
    /// Cast a ray from a world space origin.
    /// </summary>
    public bool Raycast ( Vector3 origin, Vector3 direction, float distance, out bool SampledTexture )
    {
        return Raycast ( new Ray ( origin, direction ), distance, out SampledTexture );
    }

    /// <summary>
    /// The out flag is true only when the cubemap was sampled. The return value is isHitting after
    /// this cast.
    /// </summary>
    public bool Raycast ( Ray ray, float distance, out bool SampledTexture )
    {
        /// Reset
        currentRay = ray;
        currentRayDistance = distance;

        RaycastHit hit;
        hit = new RaycastHit ();
        AtMaximum = false;

        SampledTexture = false;
        // Raycast using GvrController.Orientation and the ArmModelOutput Position.
        if (Physics.Raycast ( ray, out hit, distance ))
        {
            // A new collider ends the old hit before beginning the new one, so each object gets
            // its end callback before the next object begins.
            // After a depth-map hit there is no collider, so the new collider begins its hit.
            if( IsHitting == true && currentHitInfo.collider != null)
            {
                // We are still hitting!
                // We have a new object we're hitting!!!
                if( currentHitInfo.collider != null &&
                    currentHitInfo.collider.gameObject != hit.collider.gameObject)
                {
                    // The previous object receives OnEndRayHit carrying the new hit's info, and
                    // then the new object receives OnBeginRayHit. endHit clears isHitting before
                    // beginHit sets it again.
                    endHit(hit, ray);
                    
                    beginHit ( hit, ray );
                    
                }
                else
                {
                    // When the ray stays on the same object as the last cast, only OnUpdateRayHit
                    // is sent.
                    updateHit(hit, ray);
                }
            }
            else
            {
                beginHit ( hit, ray );
            }
        }
        else
        {
            // endHit sends OnEndRayHit only if the last cast hit a collider, and then clears
            // isHitting. With no depth map, the call returns false from here.
            endHit ( hit, ray );
            currentHitInfo = new RaycastHit ();

            // No collider hit, do a depthmap raycast.
            if ( DepthMap != null )
            {
                // The distance starts one unit past the cast distance, so the check below fails
                // unless a cubemap sample lowers it. A depth map that is not a Cubemap therefore
                // never produces a hit.
                float depthMapDistance = distance + 1.0f;
                if (DepthMap is Cubemap)
                {
                    Cubemap depth = DepthMap as Cubemap;
                    CubemapFace cubemapFace = CubemapFace.Unknown;
                    int texX = 0;
                    int texY = 0;
                    ray.direction = ray.direction.normalized;
                    float x = ray.direction.x;
                    float y = ray.direction.y;
                    float z = ray.direction.z;

                    // The face is chosen by the direction's largest component. The other two
                    // components divided by it fall between -1 and 1; multiplying by 0.5 and
                    // adding 0.5 maps them to 0 to 1, and the scale turns that into a pixel index.
                    // For a 256-wide map and direction (1, 0, 0), the face is PositiveX and texX =
                    // floor(0.5 × 255.999) = 127. The 0.001 makes a ratio of exactly 1 land on
                    // index 255, not 256.
                    float maxSampleDimension = depth.width - 0.001f;
                    // Because these checks use >=, ties between components go to x first, then to
                    // y.
                    if (Mathf.Abs(x) >= Mathf.Abs(y) && Mathf.Abs(x) >= Mathf.Abs(z))
                    {
                        if (x > 0)
                        {
                            cubemapFace = CubemapFace.PositiveX;
                            texX = Mathf.FloorToInt((-(z / x) * 0.5f + 0.5f) * (maxSampleDimension));
                            texY = Mathf.FloorToInt((-(y / x) * 0.5f + 0.5f) * (maxSampleDimension));
                        }
                        else
                        {
                            cubemapFace = CubemapFace.NegativeX;
                            texX = Mathf.FloorToInt((-(z / x) * 0.5f + 0.5f) * (maxSampleDimension));
                            texY = Mathf.FloorToInt((y / x * 0.5f + 0.5f) * (maxSampleDimension));
                        }
                    }
                    else if (Mathf.Abs(y) >= Mathf.Abs(x) && Mathf.Abs(y) >= Mathf.Abs(z))
                    {
                        if (y > 0)
                        {
                            cubemapFace = CubemapFace.PositiveY;
                            texX = Mathf.FloorToInt((x / y * 0.5f + 0.5f) * (maxSampleDimension));
                            texY = Mathf.FloorToInt((z / y * 0.5f + 0.5f) * (maxSampleDimension));
                        }
                        else
                        {
                            cubemapFace = CubemapFace.NegativeY;
                            texX = Mathf.FloorToInt((-(x / y) * 0.5f + 0.5f) * (maxSampleDimension));
                            texY = Mathf.FloorToInt((z / y * 0.5f + 0.5f) * (maxSampleDimension));
                        }
                    }
                    else if (Mathf.Abs(z) >= Mathf.Abs(x) && Mathf.Abs(z) >= Mathf.Abs(y))
                    {
                        if (z > 0)
                        {
                            cubemapFace = CubemapFace.PositiveZ;
                            texX = Mathf.FloorToInt((x / z * 0.5f + 0.5f) * (maxSampleDimension));
                            texY = Mathf.FloorToInt((-(y / z) * 0.5f + 0.5f) * (maxSampleDimension));
                        }
                        else
                        {
                            cubemapFace = CubemapFace.NegativeZ;
                            texX = Mathf.FloorToInt((x / z * 0.5f + 0.5f) * (maxSampleDimension));
                            texY = Mathf.FloorToInt((y / z * 0.5f + 0.5f) * (maxSampleDimension));
                        }
                    }

                    Color c = depth.GetPixel(cubemapFace, texX, texY);
                    // Depth is read from the blue channel and scaled by DepthMapScale. With a
                    // scale of 8, a blue value of 0.5 gives 4 units.
                    depthMapDistance = c.b * DepthMapScale;
                    SampledTexture = true;
                    // A blue value of exactly 1 sets AtMaximum. The distance is still
                    // DepthMapScale, and it counts as a hit if it is shorter than the cast
                    // distance.
                    if(c.b == 1.0f)
                    {
                        AtMaximum = true;
                    }
                }
                // A depth hit counts only if it is nearer than the cast distance. It has no
                // collider, so no IInteractive callbacks are sent, and its normal points back
                // along the ray.
                if ( depthMapDistance < distance )
                {
                    hit.distance = depthMapDistance;
                    hit.point = ray.origin + ray.direction * depthMapDistance;
                    hit.normal = -ray.direction;

                    currentHitInfo = hit;
                    isHitting = true;
                }
                else
                {
                    // isHitting is already false from the earlier endHit, so no callback is sent
                    // here; the call only stores the empty hit.
                    endHit ( hit, ray );
                }
            }
        }

        return isHitting;
    }

    /// <summary>
    /// Send the OnEndRayHit message to the IRaycastable object.
    /// </summary>
    private void endHit ( RaycastHit hitInfo, Ray ray )
    {
        // Only a collider hit from the last cast gets the end callback; a depth-map hit has no
        // collider.
        if ( IsHitting && currentHitInfo.collider != null )
        {
            GameObject go = currentHitInfo.collider.gameObject;
            IInteractive raycastable = go.GetComponent<IInteractive> ();

            if ( raycastable != null )
            {
                raycastable.OnEndRayHit ( ray, hitInfo );
            }
        }

        isHitting = false;
        // The passed hit is stored even though isHitting is now false, so during a target change
        // CurrentHitInfo holds the new hit until beginHit replaces it.
        currentHitInfo = hitInfo;
    }

    private void updateHit ( RaycastHit hitInfo, Ray ray )
    {
        if ( IsHitting && currentHitInfo.collider != null )
        {
            GameObject go = currentHitInfo.collider.gameObject;
            IInteractive raycastable = go.GetComponent<IInteractive> ();

            if ( raycastable != null )
            {
                raycastable.OnUpdateRayHit ( ray, hitInfo );
            }
        }

        // Hit data is refreshed on every cast, so HitPoint follows the surface while the ray stays
        // on the same object.
        currentHitInfo = hitInfo;
    }

    private void beginHit ( RaycastHit hitInfo, Ray ray )

    {
        isHitting = true;
        currentHitInfo = hitInfo;

        // Objects without an IInteractive component are still tracked as hits; they just get no
        // callback.
        if ( currentHitInfo.collider != null )
        {
            GameObject go = currentHitInfo.collider.gameObject;

            IInteractive raycastable = go.GetComponent<IInteractive> ();

            if ( raycastable != null )
            {
                raycastable.OnBeginRayHit ( ray, hitInfo );
            }
        }
    }

    #endregion
}
