/*
 * On click, moves this object over TransitionTime seconds from where it stood to a pivot object
 * that is turned toward the main camera every frame, then sets InPosition. With no target
 * assigned, the first click only creates a pivot at the shared scroll pivot's position and returns
 * false, and the next click starts the move.
 */
using UnityEngine;

public class Scroll : IInteractive
{
    [Tooltip("Texture for this scroll.")]
    public Texture2D ScrollTexture;
    [Tooltip("Reference to the scroll object that must contain a MeshRenderer component.")]
    public GameObject ScrollObject;
    [Tooltip("Leave null to use a default pivot.")]
    public GameObject target;
    [Tooltip("Transition time in seconds.")]
    public float TransitionTime = 1.0f;
    public bool IsTransitioning = false;
    public bool InPosition = false;

    float currentTime = 0.0f;
    Vector3 initialWorldPosition = Vector3.zero;
    Quaternion initialRotation = Quaternion.identity;

    //gotta destroy the pivot on destroy if we create it on the fly.
    bool destroyPivot = false;

    public override void OnBeginRayHit(Ray ray, RaycastHit hit)
    {

    }

    public override void OnEndRayHit(Ray ray, RaycastHit hit)
    {

    }

    public override void OnUpdateRayHit(Ray ray, RaycastHit hit)
    {

    }

    public override bool OnClick()
    {
        if (target == null)
        {
            // Marks the created pivot as owned so that OnDestroy removes it along with this
            // object.
            destroyPivot = target == null;
            target = new GameObject("FixedScrollPivot");
            target.transform.position = PivotManager.Instance.ScrollPivot.transform.position;
            return false;
        }

        initialWorldPosition = transform.position;
        initialRotation = transform.rotation;
        currentTime = 0.0f;
        IsTransitioning = true;
        return true;
    }

    void Update()
    {
        if (IsTransitioning)
        {
            // The ratio is taken before time advances, so the first frame draws the start pose,
            // and the frame after time reaches TransitionTime ends the move. With TransitionTime
            // 1, a frame at 0.4 seconds places the object 40% of the way.
            float percent = Mathf.Clamp01(currentTime/TransitionTime);
            if (percent == 1.0f){
                IsTransitioning = false;
                InPosition = true;
            }

            target.transform.LookAt(Camera.main.transform.position);
            transform.position = Vector3.Lerp(initialWorldPosition, target.transform.position, percent);
            transform.rotation = Quaternion.Lerp(initialRotation, target.transform.rotation, percent);

            currentTime = Mathf.Clamp(currentTime + Time.deltaTime, 0f, TransitionTime);
        }
    }

    void OnDestroy()
    {
        if (destroyPivot)
        {
            Destroy(target);
        }
    }
}
