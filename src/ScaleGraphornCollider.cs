/*
 * Sets the box collider's X size from the distance to EndJoint. The distance is mapped to 0 to 1
 * between MinDistance and MaxDistance, then to MinX to MaxX. The other axes keep their sizes from
 * Start.
 */
using UnityEngine;

public class ScaleGraphornCollider : MonoBehaviour
{
    public GameObject EndJoint;
    private BoxCollider boxCollider;
    private Vector3 size;
    public float distance;
    public float MinDistance = 0.05542954f;
    public float MaxDistance = 0.3f;
    public float alpha;
    public float AlphaPlus = 1;
    public float MinX = 0.25f;
    public float MaxX = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        boxCollider = GetComponent<BoxCollider>();
        size = boxCollider.size;
    }

    // Update is called once per frame
    void Update()
    {
        distance = Vector3.Distance(EndJoint.transform.position, transform.position);
        // Example with the defaults: a distance of 0.1775 gives alpha about 0.5 and x about 0.375.
        // Distances outside the range clamp to MinX or MaxX.
        alpha = Mathf.Clamp01((distance - MinDistance) / (MaxDistance - MinDistance));
        float x = Mathf.Lerp(MinX, MaxX, alpha);
        size.x = x;

        boxCollider.size = size;
    }
}
