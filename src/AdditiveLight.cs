/*
 * Feeds the sibling Light's position, colour, range and intensity into a mesh's material every
 * frame. It also keeps an optional quad placed far out along the direction from the world origin
 * to the light, turned to face the origin. The Light is fetched lazily through GetLight and
 * cached, so the properties and CheckBounds all read that one component.
 */
using UnityEngine;

[RequireComponent( typeof(Light) )]
public class AdditiveLight : MonoBehaviour
{
    public Transform kRenderQuad;
    public MeshRenderer kRenderMesh;
    public float kFarOffset = 10000f;

    private Light m_pLight;

    void Awake()
    {

    }

    void Update()
    {
        if( kRenderQuad != null )
        {
            // The quad sits kFarOffset units out along the light's direction from the origin: a
            // light at (0,3,4) with the default 10000 puts the quad at (0,6000,8000).
            kRenderQuad.transform.position = kFarOffset * Position.normalized;
            kRenderQuad.transform.LookAt( Vector3.zero );
            kRenderQuad.transform.localScale = new Vector3( 160,160,160 );
        }

        if( kRenderMesh != null )
        {
            kRenderMesh.material.SetVector( "_Position", Position );
            kRenderMesh.material.SetColor( "_Color", Colour );
            kRenderMesh.material.SetFloat( "_Range", Radius );
            kRenderMesh.material.SetFloat( "_Brightness", Brightness );
        }
    }

    public Light Light
    {
        get { return this.GetLight(); }
    }
    public Vector3 Position
    {
        get { return this.Light.transform.position; }
    }
    public Color Colour
    {
        get { return this.Light.color;  }

        set { this.Light.color = value;  }
    }
    public float Radius
    {
        get { return this.Light.range;  }

        set { this.Light.range = value; }
    }
    public float Brightness
    {
        get { return this.Light.intensity;  }

        set { this.Light.intensity = value; }
    }

    public bool CheckBounds( Bounds bound )
    {
        var pLight = this.Light;
        if( pLight != null )
        {
            float fDistSq = bound.SqrDistance( pLight.transform.position );
            float fRange = pLight.range;
            // Squared values skip a square root; range 5 reaches a box whose nearest point is 4
            // away (25 >= 16), and SqrDistance is zero for a light inside the box.
            if( (fRange * fRange) >= fDistSq || bound.Contains( pLight.transform.position ) )
            {
                return true;
            }
        }

        return false;
    }

    public Light GetLight()
    {
        // GetComponent runs only while the cache is empty; RequireComponent keeps a Light on this
        // object.
        if( m_pLight == null )
        {
            m_pLight = this.gameObject.GetComponent<Light>();
        }

        return m_pLight;
    }
}
