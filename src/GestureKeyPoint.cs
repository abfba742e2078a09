using UnityEngine;

/// <summary>
/// A ray target that reacts to nothing and returns false on click. index is only stored here.
/// </summary>
public class GestureKeyPoint : IInteractive {
    public int index;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void OnBeginRayHit(Ray ray, RaycastHit hit)
    {

    }

    public override void OnEndRayHit(Ray ray, RaycastHit hit)
    {
    }

    public override bool OnClick()
    {
        return false;
    }

    public override void OnUpdateRayHit(Ray ray, RaycastHit hit)
    {
    }
}
