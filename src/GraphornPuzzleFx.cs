/*
 * Animates a pour along the Spline on this object. While kPour is true, Update advances counter
 * and places the trail object and flowing particle at the spline point for counter/kDuration. Past
 * kDuration it stops the flow, moves the end splash to the last evaluated point and plays it once.
 * The trail texture scrolls every frame. Start must run first, because it caches the transforms,
 * including the splash transform, and sets the TrailRenderer and its material instance. Clearing
 * kPour, as MedicineBottle.EndFill does, resets counter and status for the next pour.
 */
using UnityEngine;

public class GraphornPuzzleFx : MonoBehaviour {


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
		particleEndTrans = kParticleEnd.GetComponent<Transform>();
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
			// Spline point 3 follows the target every frame, so the pour path bends toward the
			// target's current position.
			spline.SetPoint(3,targetTrans.position);
		}

		if(kPour){
			// Example: with kDuration 0.25 and counter 0.125, the segment is evaluated at t = 0.5.
			pos = spline.Evaluate(startSegment,counter/kDuration);
			// The 0.01 margin lets the final flow frames reach t at or just past 1.
			if(counter <= kDuration + 0.01f){
				trailTrans.position = pos;
				particleTrans.position = pos;
				kParticle.Play();
				counter += Time.deltaTime * kAnimSpeed;
			} else {
				if(!status){
					kParticle.Stop();
					// The splash appears where the flow ended, at the last evaluated spline
					// position.
					particleEndTrans.position = pos;
					kParticleEnd.Play();
					status = true;
				}
				counter += Time.deltaTime * kAnimSpeed;
			}

			// counter keeps increasing after the pour ends, so the splash stops once it passes
			// kFadeOutTime.
			if(counter > kFadeOutTime){
					kParticleEnd.Stop();
			}
			
		} else {
			// Resetting here is what lets a later pour() start again from the spline start.
			counter = 0;
			kParticle.Stop();
			status = false;
		}
	}

	public void pour () {
		kPour = true;
	}

}
