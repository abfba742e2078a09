/*
 * Each frame casts a ray from the main camera along the controller's orientation and passes the
 * hit point to the wand. It then shows the controller's rotation relative to the camera as Euler
 * angles.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestController : MonoBehaviour
{
    RaycastManager Rayman = new RaycastManager();
    public Wand Ollivander;

    public Text msg;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        var ray = new Ray(
            Camera.main.transform.position, GvrController.Orientation * Vector3.forward);

        bool hit = false;
        Rayman.Raycast(ray, 1000.0f, out hit);
        Ollivander.UpdateOrientation(Rayman.HitPoint);

        var relative = Quaternion.Inverse(Camera.main.transform.rotation)* GvrController.Orientation;
        var h = relative.eulerAngles;
        msg.text =  (h).ToString();
    }
}
