/*
 * Base component for objects that the ray and click systems interact with. RaycastManager finds it
 * on a hit collider's object and calls these ray callbacks, which do nothing here unless a
 * subclass overrides them.
 */
using UnityEngine;
using UnityEngine.Events;

public class IInteractive : MonoBehaviour, IClickable, IRaycastable
{
    public Color kInteractionEffectGlowColour = new Color32(210, 189, 19, 255);
    public Color kInteractionEffectCoreColour = new Color32(240, 228, 191, 255);

    public bool kSpawnParticlesOnInteract = true;
    public bool kSpawnParticlesOnHover = true;
    public float kSpawnParticlesSize = 1.0f;

    #region IRaycastable
    public virtual void OnBeginRayHit(Ray ray, RaycastHit hit)
    {

    }

    public virtual void OnEndRayHit(Ray ray, RaycastHit hit)
    {

    }

    public virtual void OnUpdateRayHit(Ray ray, RaycastHit hit)
    {

    }
    #endregion

    #region IClickable
    public virtual bool OnClick()
    {
        return true;
    }
    #endregion
}
