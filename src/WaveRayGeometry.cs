using UnityEngine;

[RequireComponent( typeof( MeshRenderer ) )]
[RequireComponent( typeof( MeshFilter ) )]
public class WaveRayGeometry : MonoBehaviour
{
    // Cached objects
    private MeshRenderer pRenderer;
    private MeshFilter pFilter;
    private Mesh pRenderedMesh;

    // Mesh data
    private Vector3[] arVert;
    private Vector2[] arUV1;
    private Vector2[] arUV2;
    private Vector2[] arUV3;
    private int[] arTris;

    // Internal data
    private float fTime;

    // Editable data
    public int Sections = 128;
    public float Period = 32f;
    public float Rate = 1f;

    /// <summary>
    /// Builds a strip of Sections quads stacked along local Y from -0.5 to 0.5. The shader animates
    /// it using the per-vertex UV channels.
    /// </summary>
    void Awake()
	{
        // Get our renderer and mesh so we can modify
        var pFilter = GetComponent<MeshFilter>();
        var pRenderer = GetComponent<MeshRenderer>();
        if( pFilter != null && pRenderer != null )
        {
            // generate a mesh
            Mesh pMesh = new Mesh();
            if( pMesh != null )
            {
                // Store the mesh and renderer for easy access
                this.pRenderedMesh = pMesh;
                this.pRenderer = pRenderer;
                this.pFilter = pFilter;

                this.pFilter.mesh = this.pRenderedMesh;

                // Verts
                this.arVert = new Vector3[Sections * 4];

                // UV1 - section data
                this.arUV1 = new Vector2[Sections * 4];

                // UV2 - section x phase
                this.arUV2 = new Vector2[Sections * 4];

                // UV3 - funnel data
                this.arUV3 = new Vector2[Sections * 4];

                for( int q = 0; q < this.Sections; ++q )
                {
                    // Our section... Section / Sections will give us where we currently are in that range, perfect for a shader and what we need for the shader
                    float fPercent = q / (float)this.Sections;
                    // The quad spans from fPercent up to fPercentNext. With 128 sections, q = 0
                    // covers 0 to 1/128.
                    float fPercentNext = ( q + 1 ) / ( (float)this.Sections );

                    // The phase of the sine wave
                    float fPhase = fPercent * ( 2 * Mathf.PI );

                    // And the full phase for when the sin would be 1 (used by shader to offset the wave)
                    float fFullPhase = this.Period * fPhase;

                    // And the funnel, look forward to this I think it makes this whole mess possible! (0 at ends, 1 in middle)
                    float fFunnel = Mathf.Sqrt( 1f - Mathf.Abs( fPercent * 2f - 1f ) );

                    // Verts, just a simple quad per section
                    this.arVert[q * 4 + 0] = new Vector3( -0.5f, fPercentNext - 0.5f, 0f );
                    this.arVert[q * 4 + 1] = new Vector3( 0.5f, fPercentNext - 0.5f, 0f );
                    this.arVert[q * 4 + 2] = new Vector3( -0.5f, fPercent - 0.5f, 0f );
                    this.arVert[q * 4 + 3] = new Vector3( 0.5f, fPercent - 0.5f, 0f );

                    // UV1 - section x data
                    this.arUV1[q * 4 + 0] = new Vector2( 0f, fPercentNext );
                    this.arUV1[q * 4 + 1] = new Vector2( 1f, fPercentNext );
                    this.arUV1[q * 4 + 2] = new Vector2( 0f, fPercent );
                    this.arUV1[q * 4 + 3] = new Vector2( 1f, fPercent );

                    // UV2 - phase shifts per vertice
                    this.arUV2[q * 4 + 0] = new Vector2( fFullPhase, 0f );
                    this.arUV2[q * 4 + 1] = new Vector2( fFullPhase, 0f );
                    this.arUV2[q * 4 + 2] = new Vector2( fFullPhase, 0f );
                    this.arUV2[q * 4 + 3] = new Vector2( fFullPhase, 0f );

                    // UV3 - funnel data 
                    this.arUV3[q * 4 + 0] = new Vector2( fFunnel, 0f );
                    this.arUV3[q * 4 + 1] = new Vector2( fFunnel, 0f );
                    this.arUV3[q * 4 + 2] = new Vector2( fFunnel, 0f );
                    this.arUV3[q * 4 + 3] = new Vector2( fFunnel, 0f );
                }

                this.pRenderedMesh.vertices = this.arVert;
                this.pRenderedMesh.uv = this.arUV1;
                this.pRenderedMesh.uv2 = this.arUV2;
                this.pRenderedMesh.uv3 = this.arUV3;
                
                // Two triangles per section quad
                this.arTris = new int[Sections * 6];
                for( int q = 0; q < this.Sections; ++q )
                {
                    // The vertex order is top-left, top-right, bottom-left, bottom-right. The
                    // triangles (0,1,2) and (1,3,2) share the same winding.
                    this.arTris[q * 6 + 0] = q * 4 + 0;
                    this.arTris[q * 6 + 1] = q * 4 + 1;
                    this.arTris[q * 6 + 2] = q * 4 + 2;
                    
                    this.arTris[q * 6 + 3] = q * 4 + 1;
                    this.arTris[q * 6 + 4] = q * 4 + 3 ;
                    this.arTris[q * 6 + 5] = q * 4 + 2;    
                }

                this.pRenderedMesh.triangles = this.arTris;

                // And update it
                this.pRenderedMesh.RecalculateBounds();
            }
        }
	}
	
	void Update()
	{
        // Increase our timer, loosely
        this.fTime += Time.deltaTime * Rate;
        // Wrapping keeps the timer within [0, 2π], which preserves float precision over long
        // sessions. The shader then sees a periodic jump back to near 0.
        while( this.fTime > Mathf.PI * 2f )
        {
            this.fTime -= Mathf.PI * 2f;
        }

        // And set it (because that's hopefully the cheapest way to set it, allagedly needs to be the same on all vertices)
        this.pRenderer.material.SetFloat( "Timer", this.fTime );
    }	
}
