/*
 * Callbacks for a ray starting, continuing and ending a hit on an object.
 */
using UnityEngine;

public interface IRaycastable
{
    void OnBeginRayHit(Ray ray, RaycastHit hit);
    void OnEndRayHit(Ray ray, RaycastHit hit);
    void OnUpdateRayHit(Ray ray, RaycastHit hit);
}
