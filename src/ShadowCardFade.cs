using UnityEngine;

/// <summary>
/// A shadow card whose material alpha is set through Fade.
/// </summary>
public class ShadowCardFade : MonoBehaviour
{
    public bool kEnabled = true;

    private Material material;

    public float Fade
    {
        set
        {
            if (material == null)
            {
                material = GetComponent<Renderer>().material;
            }
            Color color = material.GetColor("_Color");
            color.a = value;
            material.SetColor("_Color", color);
        }
    }
}
