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
        get
        {
            return Card.GetColor("_Color").a;
        }
        set
        {
            Color color = Card.GetColor("_Color");
            color.a = value;
            Card.SetColor("_Color", color);
        }
    }

    private Material Card
    {
        get
        {
            if (material == null)
            {
                material = GetComponent<Renderer>().material;
            }
            return material;
        }
    }
}
