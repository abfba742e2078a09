/*
 * A click on the shed door fades out the scene audio, plays the departure sound and, 1.5 seconds
 * later, loads the Courtyard level through GameManager. Each click reports that it was handled.
 * DoBurst, which can also be fired by holding D and releasing B, turns on the kSprites particle
 * emitter, shapes it to this object's collider, tints it and plays it, and sets the pulse on the
 * shed door sign.
 */
using UnityEngine;

public class ShedDoor : IInteractive
{
    public ParticleSystem kSprites;
	public PulseSign shedDoorPulse;
    public Color CoreColor = Color.white;
    public Color GlowColor = Color.cyan;

    Vector3 m_vBurstPosition = Vector3.zero;
    Quaternion m_qBurstRotation = Quaternion.identity;

    void Start () 
	{
	
	}
	
	void Update () 
	{
        // GetKeyUp is true only on the frame B is released, so one burst fires per release while D
        // is held.
        if (Input.GetKey(KeyCode.D) && Input.GetKeyUp(KeyCode.B))
        {
            Debug.Log("Particle Burst");
            DoBurst();
        }
    }

    public override bool OnClick()
    {
        Singleton<AudioManager>.Instance.SoftKillSceneAudio();
        Singleton<AudioManager>.Instance.PlayApparateDepartAudio(AudioManager.APPARATE_DEPART_PAUSE);
        //Wait for sound to end
        Invoke("EnterCourtyard", 1.5f);

        return true;
    }

    void EnterCourtyard()
    {
        //Load the Courtyard scene
        Singleton<GameManager>.Instance.LoadLevel("Courtyard");
    }

    public void DoBurst()
    {
        //Change Tag before so we can spawn it close without interfering
        gameObject.tag = "INTERACTIVE_GEO";

        if (kSprites != null)
        {
            kSprites.gameObject.SetActive(true);
            // The emitter and its children are stopped so the later Play(true) restarts the burst
            // from scratch.
            kSprites.Stop(true);

			shedDoorPulse.pulse = true;


            m_vBurstPosition = transform.position;
            m_qBurstRotation = transform.rotation;

            // ShapeModule is a handle onto the particle system, so setting its fields changes the
            // emitter directly.
            ParticleSystem.ShapeModule kShape = kSprites.shape;

            Collider col = GetComponent<Collider>();

            if (col != null)
            {
                if (col is BoxCollider)
                {
                    BoxCollider boxCol = col as BoxCollider;
                    kShape.shapeType = ParticleSystemShapeType.Box;
                    kShape.box = boxCol.size;
                    m_vBurstPosition += m_qBurstRotation * boxCol.center;
                }
                else if (col is SphereCollider)
                {
                    SphereCollider sphereCol = col as SphereCollider;
                    kShape.shapeType = ParticleSystemShapeType.SphereShell;
                    kShape.radius = sphereCol.radius / 2;
                    m_vBurstPosition += m_qBurstRotation * sphereCol.center;
                }
                else if (col is MeshCollider)
                {
                    MeshCollider meshCol = col as MeshCollider;
                    kShape.shapeType = ParticleSystemShapeType.Mesh;
                    // For a mesh collider, particles are emitted from the collider's shared mesh.
                    kShape.mesh = meshCol.sharedMesh;
                }
            }
            else
            {
                // With no collider, a zero-radius sphere emits every particle from one point.
                kShape.shapeType = ParticleSystemShapeType.Sphere;
                kShape.radius = 0;
            }

            ParticleSystemRenderer kParticleRenderer = kSprites.GetComponent<ParticleSystemRenderer>();
            if (kParticleRenderer != null)
            {
                // Renderer.material gives this renderer its own material instance, so the colors
                // affect only this emitter.
                kParticleRenderer.material.SetColor("_CoreColor", CoreColor);
                kParticleRenderer.material.SetColor("_TintColor", GlowColor);
            }

            kSprites.Play(true);
        }
    }
}
