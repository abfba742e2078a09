/*
 * Follows a ray along a spline-shaped gesture and turns it into a progress value that drives the
 * material's _Anim and _Fade, ambient emission and waypoint audio. OnUpdateRayHit advances
 * currentValue through Keypoints segment by segment, and Update eases _Anim toward it. Reaching
 * the last keypoint calls OnGestureComplete, which fades the glow effects and schedules FadeOut a
 * second later. Update then fades _Fade to zero and raises OnComplete once the finish particles
 * have stopped, and all three ray callbacks return early from then on.
 */
using UnityEngine;
using System.Collections.Generic;

public class GestureHandler : IInteractive
{
	private const float SPELLTRACE_AUDIO_FADEIN_TIME_SECS = 0.5f;
	private const float SPELLTRACE_AUDIO_FADEOUT_TIME_SECS = 1.5f; // should be the same as fadeOutGlowEffects delay

	public Spline spline;
    public GameObject hitPointObject;
    /// <summary>
    /// Progress values at the end of each spline segment, indexed like currentIndex. Segment i
    /// interpolates from Keypoints[i-1] to Keypoints[i], so with {0.3, 0.7, 1.0} a point halfway
    /// along segment 1 gives 0.5.
    /// </summary>
    public List<float> Keypoints;
    public List<EmitParticleOnCurve> particleOnCurve;
    public List<GlowEffect> glowEffect;
    public int currentIndex;
    /// <summary>
    /// Indexes AudioKeypoints and WaypointAudioSources in parallel, so both lists need an entry for
    /// every waypoint reached.
    /// </summary>
    public int currentAudioIndex;
    public float FollowTollerance = 0.2f;
    /// <summary>
    /// Stays false until the ray touches the very start of the first segment, and until then no
    /// progress is accepted.
    /// </summary>
    public bool begin;

    float currentValue;
    Renderer gestureRenderer;

    //Ambient particles
    public ParticleSystem AmbientParticles;
    public float MaxAmbientEmission = 10.0f;

    //Extra effects on completion
    public ParticleSystem FinishParticles;
    public ParticleSystem FinishParticles2;

    public UnityEngine.Events.UnityEvent OnBegin;
    public UnityEngine.Events.UnityEvent OnComplete;

    //Audio
    public List<float> AudioKeypoints;
    public List<GvrAudioSource> WaypointAudioSources;
    public GvrAudioSource SpellTraceAudioSource;
    public GvrAudioSource SpellCompleteAudioSource;
    public GvrAudioSource ParticlesToDoorAudioSource;
    public ObjectMover ParticlesToDoorAudioMover;
    AudioFader spellTraceAudioFader;

    bool gestureBegun = false;

    bool gestureCompleted = false;
    bool fadingOut = false;
    bool completeRaised = false;
    public float preInterpOut = 3.0f;
    /// <summary>
    /// newValue is the progress under the ray on this call, and diff is its measure against
    /// previousValue, which holds the last accepted diff.
    /// </summary>
    public float newValue, diff;
    float previousValue = 0;
    float interpSpeed = 0.1f;
    bool emitParticle = true;

    /// <summary>
    /// Holds the finish particle count from the last frame, used to detect newborn particles. The
    /// two arrays are reused buffers sized to maxParticles.
    /// </summary>
    int m_nPrevFinishParticles;
    ParticleSystem.Particle[] m_arParticles;
    Vector3[] m_arEmit;

    void Awake()
    {
        // Fetched in Awake because OnEnable runs before Start and already writes to this material.
        gestureRenderer = this.GetComponent<Renderer>();

		spellTraceAudioFader = gameObject.AddComponent<AudioFader>();
		spellTraceAudioFader.RegisterGvrAudioSource(SpellTraceAudioSource);
    }

    void Start()
    {
        if (OnComplete == null)
        {
            OnComplete = new UnityEngine.Events.UnityEvent();
        }
        gestureRenderer.material.SetFloat("_Anim", 0);
        if (hitPointObject == null)
        {
            hitPointObject = GameObject.Find("HitPointSphere");
        }
        hitPointObject.GetComponent<Renderer>().enabled = true;
        if (AmbientParticles != null)
        {
            AmbientParticles.Play(true);
        }
    }

    void OnEnable()
    {
        // Each enable starts hidden. Update then raises _Fade by 4 per second, reaching 1 in about
        // a quarter second.
        gestureRenderer.material.SetFloat("_Fade", 0f);
    }

    int currentPoint = -1;

    // Update is called once per frame
    void Update()
    {
        //this is where we get the changes.
        float previousValue = gestureRenderer.material.GetFloat("_Anim");
        float currentFade = gestureRenderer.material.GetFloat("_Fade");

        // The lerp is applied per frame, so _Anim closes 10% of the gap each frame: going from 0
        // toward 1 it reads 0.1, then 0.19, then 0.271.
        float newValue = Mathf.Lerp(previousValue, currentValue, interpSpeed);
        gestureRenderer.material.SetFloat("_Anim", newValue);

        if (AmbientParticles != null)
        {
            var particleSystemEmitterModule = AmbientParticles.emission;
            // Emission follows visible progress: with MaxAmbientEmission 10 and _Anim at 0.5, the
            // rate is 5.
            particleSystemEmitterModule.rate = MaxAmbientEmission * newValue;
        }
        //if we're fading out, override fade and set it to 0.
        if (fadingOut)
        {
            float newFade = Mathf.Lerp(currentFade, 0, interpSpeed);
            gestureRenderer.material.SetFloat("_Fade", newFade);
            // Once faded, OnComplete is invoked once, when the finish particles have stopped.
            if (newFade < 0.01f && !completeRaised)
            {
                if (FinishParticles != null)
                {
                    if (FinishParticles.isStopped)
                    {
                        OnComplete.Invoke();
                        completeRaised = true;
                    }
                }
                else
                {
                    OnComplete.Invoke();
                    completeRaised = true;
                }
            }
        }
        //otherwise KEEP FADING IN.
        else
        {
            float fade = gestureRenderer.material.GetFloat("_Fade");
            if (fade < 1) gestureRenderer.material.SetFloat("_Fade", fade + Time.deltaTime * 4.0f);
        }

        //spawn secondary finish particles where new finish particles were just born.
        if (FinishParticles != null)
        {
            int particleCount = FinishParticles.particleCount;
            int prevParticleCount = m_nPrevFinishParticles;
            m_nPrevFinishParticles = particleCount;
            // Newborn particles can appear only on frames where the count rose, and the secondary
            // system must exist.
            if (prevParticleCount < particleCount && FinishParticles2 != null)
            {
                if (m_arParticles == null || m_arParticles.Length < FinishParticles.maxParticles)
                {
                    m_arParticles = new ParticleSystem.Particle[FinishParticles.maxParticles];
                    m_arEmit = new Vector3[FinishParticles.maxParticles];
                }
                FinishParticles.GetParticles(m_arParticles);

                int emitCount = 0;
                for (int i = 0; i < particleCount; i++)
                {
                    // lifetime is the time left, so a particle counts as newborn while less than
                    // 1.5 frames have passed. With startLifetime 2 and deltaTime 0.02, it needs
                    // more than 1.97 seconds left.
                    if (m_arParticles[i].lifetime > m_arParticles[i].startLifetime - Time.deltaTime * 1.5f)
                    {
                        m_arEmit[emitCount++] = m_arParticles[i].position;
                    }
                }

                for (int i = 0; i < emitCount; i++)
                {
                    ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
                    emitParams.position = m_arEmit[i];
                    emitParams.startSize = FinishParticles2.startSize;
                    emitParams.startLifetime = FinishParticles2.startLifetime;
                    FinishParticles2.Emit(emitParams, 1);
                }
            }
        }
    }


    void OnReset()
    {
        currentValue = 0.0f;
        currentPoint = -1;
        gestureCompleted = false;
        interpSpeed = 0.1f;
        fadingOut = false;
        completeRaised = false;
        if (AmbientParticles != null)
        {
            var particleSystemEmitterModule = AmbientParticles.emission;
            particleSystemEmitterModule.rate = 0.0f;
        }
    }

    //begin fading out other things after gesture is completed.
    void FadeOut()
    {
        // Pinning currentValue at 1 keeps _Anim full, while fadingOut makes Update lerp _Fade down
        // at the slower rate.
        interpSpeed = 0.07f;
        currentValue = 1.0f;
        fadingOut = true;
        hitPointObject.GetComponent<ParticleSystem>().Stop();

        if (SpellCompleteAudioSource)
        {
            SpellCompleteAudioSource.Play();
        }

		if (SpellTraceAudioSource && spellTraceAudioFader) {
			// Fade audio over 1.5 secs as we near the end of particles animation
			spellTraceAudioFader.FadeOut(SPELLTRACE_AUDIO_FADEOUT_TIME_SECS, true);
		}

        if (ParticlesToDoorAudioMover && ParticlesToDoorAudioSource)
        {
            ParticlesToDoorAudioSource.Play();
            ParticlesToDoorAudioMover.MoveObject();
        }

        if (FinishParticles != null)
        {
            // Stopping first makes the finish burst restart from its beginning, even if it was
            // already playing.
            FinishParticles.Stop(true);
            FinishParticles.Play(true);
        }

        if (AmbientParticles != null && AmbientParticles.isPlaying)
        {
            AmbientParticles.Stop(true);
        }
    }

    public override void OnBeginRayHit(Ray ray, RaycastHit hit)
    {
        if (gestureCompleted) return;
        hitPointObject.GetComponent<Renderer>().enabled = true;
        if (!gestureBegun)
        {
            OnBegin.Invoke();
            gestureBegun = true;
        }
    }

    public override void OnEndRayHit(Ray ray, RaycastHit hit)
    {
        if (gestureCompleted) return;
        hitPointObject.GetComponent<Renderer>().enabled = false;
        if (currentPoint >= 0 && Keypoints.Count > currentPoint)
        {
            currentValue = Keypoints[currentPoint];
        }
    }

    public void fadeOutGlowEffects()
    {
        for (int i = 0; i < glowEffect.Count; i++)
        {
            glowEffect[i].fadeOut();
        }
    }

    //Called when gesture is completed.
    public void OnGestureComplete()
    {
        // The flag is set first so no later ray callback changes the state. The glow effects start
        // fading now, and FadeOut follows one second later.
        gestureCompleted = true;
        currentValue = 1.0f;
        //fade out here.
        Invoke("FadeOut", 1.0f);
        fadeOutGlowEffects();
    }

    public override void OnUpdateRayHit(Ray ray, RaycastHit hit)
    {
        if (gestureCompleted) return;
        // Parameter of the point in segment currentIndex that lies nearest the hit, reused below
        // to place the hit point with Evaluate.
        float spline_time = spline.FindNearestInSegment(currentIndex, hit.point);

		//this is for amulet gesture.
        if (currentIndex > 0 && begin) {
			newValue = Keypoints [currentIndex - 1] + spline_time * (Keypoints [currentIndex] - Keypoints [currentIndex - 1]);
			diff = newValue - currentValue + previousValue;

			//this is for other gestures.
		} else {
			// In the first segment, progress is the parameter scaled by Keypoints[0]. A value of
			// exactly zero means the ray is at the start, which starts the first emitter and sets
			// begin.
			newValue = spline.FindNearestInSegment(currentIndex, hit.point) * Keypoints[currentIndex];
			diff = newValue;
            if (diff == 0 && emitParticle ) {
                particleOnCurve[currentIndex].emit();
                begin = true;
                emitParticle = false;
            }
		}

        // A hit counts only if diff grew past the previous one and the jump stays under
        // FollowTollerance: with currentValue 0.3, a newValue of 0.45 is accepted and 0.6 is not.
        if ((diff > previousValue) && (begin)&& (newValue - currentValue < FollowTollerance))
        {
            currentValue = newValue;
            hitPointObject.transform.position = spline.Evaluate(currentIndex, spline_time);
            hitPointObject.GetComponent<Renderer>().enabled = true;

            // Reaching this segment's keypoint starts the next emitter, completes the gesture on
            // the last keypoint and moves on to the next segment.
            if (currentValue >= Keypoints[currentIndex])
            {
                if (particleOnCurve.Count > currentIndex + 1) {
                    particleOnCurve [currentIndex + 1].emit ();
                }
                if (currentIndex == Keypoints.Count - 1)
                {
                    //first part of the spell is finishing
                    OnGestureComplete();
                }
                currentIndex++;
                previousValue = 0.0f;
            }
            previousValue = diff;
        }

        // At most one audio waypoint fires per call, and the first one also fades in the trace
        // audio over half a second.
        if (currentAudioIndex < AudioKeypoints.Count && currentValue >= AudioKeypoints[currentAudioIndex])
        {
            GvrAudioSource audioSource = WaypointAudioSources[currentAudioIndex];
            if (audioSource)
            {
                audioSource.Play();
            }

            if (currentAudioIndex == 0) {
            	// Fade audio over 0.5 secs at start of trace animation
            	spellTraceAudioFader.FadeIn(SPELLTRACE_AUDIO_FADEIN_TIME_SECS);
        		SpellTraceAudioSource.Play();
            }

            currentAudioIndex++;
        }
    }
}
