/*
 * Widens a box collider as an end bone moves away along X. min is the bone's X offset at Start and
 * max is a fixed offset. The offset is normalized between them and lerps the size from closed to
 * open.
 */
using UnityEngine;
public class ScaleCollidersWithOpen : MonoBehaviour {
   
   private BoxCollider boxCollider;
   private Vector3 closedSize;
   private Vector3 openSize;
   public GameObject endBone;
   public float lerpval;
   
   public float min;
   private float max = 0.3846272f;

    // Start is called before the first frame update
    void Start()
    {
        openSize = new Vector3(0.8f, 0, 0.32f);
        closedSize = new Vector3(0.19f, 0, 0.32f);
        boxCollider = GetComponent<BoxCollider>();
        min = endBone.transform.position.x -  transform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        lerpval = (endBone.transform.position.x - transform.position.x - min)/(max-min);
        // Vector3.Lerp clamps lerpval to 0 to 1, so offsets outside min and max keep the closed or
        // open size.
        boxCollider.size = Vector3.Lerp(closedSize, openSize, lerpval);
    }
}
