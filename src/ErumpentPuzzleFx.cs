/*
 * Animates a pour along the Spline on this object. While kPour is true, Update advances counter
 * and places the trail object and flowing particle at the spline point for counter/kDuration. Once
 * counter passes kDuration, it stops the flow and plays the end splash once. The trail texture
 * scrolls every frame whatever kPour is. Start must run first, because it caches the transforms,
 * sets the TrailRenderer widths and lifetime, and takes the material instance. Clearing kPour
 * resets counter and status, so the next pour starts again from the spline start.
 */
using UnityEngine;

public class ErumpentPuzzleFx : MonoBehaviour {

	[Tooltip("Trail Renderer Object")]
    public GameObject kTrailObject;
	[Tooltip("Texture for Trail Renderer Object")]
	public Texture kTexture;
	[Tooltip("Tint Color for Trail Renderer Object")]
	public Color kTintColor; 
	[Tooltip("Flowing Particle")]
	public ParticleSystem kParticle;
	[Tooltip("Splashing Particle at the end")]
	public ParticleSystem kParticleEnd;
	[Tooltip("Target Object")]
    public GameObject kPotionBottle;
	public bool kPour;
	
	private int startSegment;
	[Tooltip("Duration for Trail Renderer")]
	public float kDuration = 0.25f;
    private Transform trailTrans;
	private Spline spline;
	private TrailRenderer trailRenderer;
    private Material mat;
    private float counter;
	[Tooltip("Animation speed of Trail object")]
	public float kAnimSpeed = 1f;
	private int defaultSegment;
	private int endSegment = 1;
	[Tooltip("Fade out duration for Trail Renderer")]
	public float kFadeOutTime = 2.5f;
	[Tooltip("Start Width of Trail Renderer")]
	public float kStartWidth = 0.01f;
	[Tooltip("End Width of Trail Renderer")]
	public float kEndWidth = 0.01f;
	[Tooltip("UV animation rate for Trail Renderer")]
    public Vector2 kUvAnimationRate = new Vector2(2f, 0f);
	private Vector2 uvOffset = Vector2.zero;
	private Vector4 uv;
	private Transform particleTrans;
	private Transform particleEndTrans;
	private Transform targetTrans;
	private Vector3 pos;
	private bool status;
	// Use this for initialization
	void Start () {
		spline = gameObject.GetComponent<Spline>();
		trailTrans = kTrailObject.GetComponent<Transform>();
		particleTrans = kParticle.GetComponent<Transform>();
		trailRenderer = kTrailObject.GetComponent<TrailRenderer>();

		trailRenderer.endWidth = kEndWidth;
		trailRenderer.startWidth = kStartWidth;
		trailRenderer.time = kFadeOutTime;
		
		if(kPotionBottle != null){
			targetTrans = kPotionBottle.GetComponent<Transform>();
		}

		// Renderer.material gives this renderer its own material instance, so the texture and tint
		// set here change only this trail.
		mat = trailRenderer.material;
		mat.SetTexture("_MainTex",kTexture);
		mat.SetVector("_TintColor",kTintColor);
	}

 	// Update is called once per frame
    void Update () {

        uvOffset += kUvAnimationRate*Time.deltaTime;
        mat.SetTextureOffset("_MainTex", uvOffset);

		if(targetTrans != null){
			// Spline point 3 follows the target every frame, so the path bends toward where the
			// target is now.
			spline.SetPoint(3,targetTrans.position);
		}

		if(kPour){
			// Example: with kDuration 0.25 and counter 0.125, the segment is evaluated at t = 0.5.
			pos = spline.Evaluate(startSegment,counter/kDuration);
			// The 0.01 margin lets the last flow frames reach t at or just past 1 before the
			// splash phase.
			if(counter <= kDuration + 0.01f){
				trailTrans.position = pos;
				particleTrans.position = pos;
				kParticle.Play();
				counter += Time.deltaTime * kAnimSpeed;
			} else {
				// status makes the stop and the splash happen once per pour, not on every later
				// frame.
				if(!status){
					kParticle.Stop();
					kParticleEnd.Play();
					status = true;
				}
				counter += Time.deltaTime * kAnimSpeed;
			}

			// counter keeps growing after the pour ends, so the splash stops once it passes
			// kFadeOutTime.
			if(counter > kFadeOutTime){
					kParticleEnd.Stop();
			}
			
		} else {
			counter = 0;
			kParticle.Stop();
			status = false;
		}
	}

	public void pour () {
		kPour = true;
	}

}
