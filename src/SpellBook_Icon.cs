/*
 * Animates a spell book icon's tint and scale. After updateSpellbookState(true), it waits 'wait'
 * seconds, then fades in along an ease-in-out curve over fadeIn seconds. Meanwhile the sine and
 * cosine of rate times time, remapped from sourceMinMax to targetMinMax, pulse the tint and the
 * X/Z scale. Hover swaps the tint and texture. onClick plays the selection particle and restarts
 * the wait and fade. updateEventState stops the animation for the rest of the object's life.
 */
using UnityEngine;

public class SpellBook_Icon : MonoBehaviour {

	public float rate;
	public bool useScale = true;
	public Color tint = Color.grey;
	public Color tintOnHover = new Color(0.898f,0.698f,0.443f);
	public Texture texture;
	public Texture textureOnHover;
	public ParticleSystem particleOnSelected;

	// animation
	public Vector2 sourceMinMax = Vector2.zero;
	public Vector2 targetMinMax = Vector2.zero;

	public float wait = 3.5f;
	public float fadeIn = 1f;

	//local
	private Material mat;
    private Transform trans;
	private Color lightColorOnHover = new Color(0.454f, 0.454f, 0.427f);
	private bool spellBookState;
	private Color tintDefault;
	private bool eventState = true;
	public bool opened = false;

	private float count = 0;
	private float intensity = 0;
	private float time = 0;
	private AnimationCurve lightIntensity;

	private Light pointerLight;
	private Light flowLight;

	private Color pointerDefaultColor;
	private Color flowDefaultColor;

	private Texture defaultTexture;

	void Awake () {
		mat = gameObject.GetComponent<MeshRenderer>().material;
		trans = gameObject.GetComponent<Transform>();
		tintDefault = tint;
		// An assigned texture wins; otherwise the material's current main texture becomes the one
		// offHover restores.
		if (texture != null){
			defaultTexture = texture;
		} else {
			defaultTexture = mat.GetTexture("_MainTex");
		}
		mat.SetTexture("_MainTex", defaultTexture);
	}
	void Start () {
		// The curve is built here from fadeIn, so it goes from 0 to 1 over exactly fadeIn seconds.
		lightIntensity = AnimationCurve.EaseInOut(0, 0, fadeIn, 1);
	}
	
	void Update () {
		if (spellBookState && eventState) {
			if (!opened) {
				count += Time.deltaTime;
			    if (count > wait) {
			    	opened = true;
			    }
			}			
			if (opened) {	
				// Once time reaches fadeIn, intensity stays at its last value.
				if (time < fadeIn) {
					intensity = lightIntensity.Evaluate(time);
					time += Time.deltaTime;
				}
				// Example: sourceMinMax (-1, 1) and targetMinMax (0, 1) turn a sine of 0 into hVal
				// 0.5.
				float hVal = remap(Mathf.Sin(rate * Time.time), sourceMinMax.x, sourceMinMax.y, targetMinMax.x, targetMinMax.y);
				float vVal = remap(Mathf.Cos(rate * Time.time), sourceMinMax.x, sourceMinMax.y, targetMinMax.x, targetMinMax.y);
		
				mat.SetColor("_TintColor",  tint * hVal * intensity );

				if (useScale) {
					// A vVal of 1 gives a scale of 1.05 on X and Z; Y stays 1.
					trans.localScale =  new Vector3(1+(vVal * 0.05f),1, 1+(vVal * 0.05f));
				}
			}
		}
	}

	public void updateSpellbookState (bool state) {
		spellBookState = state;
		// Closing resets the wait, so reopening waits the full 'wait' again. The fade time is not
		// reset here.
		if(state == false){
			count = 0;
			opened = false;
		}
	}

	public void onHover () {
		tint = tintOnHover;
		mat.SetTexture("_MainTex",textureOnHover);
	}
	public void offHover () {
		tint = tintDefault;
		mat.SetTexture("_MainTex",defaultTexture);
	}
	public void onClick () {
		particleOnSelected.Play();
		opened = false;
		count = 0;
		time = 0;
	}

	public void updateEventState () {
		eventState = false;
	}

	private float remap(float value, float from1, float to1, float from2, float to2)
	{
	    // Linear map: a value of 0 from the range -1 to 1 onto the range 0 to 1 gives (0+1)/2·1+0
	    // = 0.5.
	    return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}
}
