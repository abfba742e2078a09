/*
 * Scales and places a plane so it exactly fills the field of view at distance dist. The width is
 * 2·dist·tan(fov/2), the height is that times aspectRatio, and the flips mirror an axis. This runs
 * every frame and also on request.
 */
using UnityEngine;

public class VideoCard : MonoBehaviour
{
    public GameObject UnitPlane;
    public bool flipX = false;
    public bool flipY = false;
    public float fov = 30;
    public float dist = 5;
    public float aspectRatio = 1;
    // Use this for initialization
    void Start()
    {
    }

    public void UpdateCard()
    {
        if(UnitPlane)
        {
            // With fov 30 and dist 5, tan 15° ≈ 0.268, which gives a width of about 2.68.
            var dim = Mathf.Tan(Mathf.Deg2Rad*fov*0.5f);
            var x = flipX? -1: 1;
            var y = flipY? -1: 1;
            UnitPlane.transform.localScale = new Vector3(dim*2*dist*x, dim*2*dist*aspectRatio * y, 1);
            UnitPlane.transform.localPosition = new Vector3(0, 0, dist);
        }
    }

    void Update()
    {
        UpdateCard();
    }
}
