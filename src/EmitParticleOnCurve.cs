/*
 * Moves a particle emitter along a spline from startSegment through endSegment, spending
 * emitDuration seconds on each segment, once emit() sets the flag. When the last segment is done
 * it clears the flag and enables the optional GlowEffect. On the next frame the idle branch
 * rewinds to the segment captured in Start and stops the particles.
 */
using UnityEngine;

public class EmitParticleOnCurve : MonoBehaviour {
    public bool emitParticle = false;
    public Spline spline;
    /// <summary>
    /// startSegment also serves as the cursor for the segment being travelled, so Start keeps its
    /// inspector value in defaultSegment for rewinding.
    /// </summary>
    public int startSegment;
    public int endSegment;
    public GlowEffect glowEffect;
    //seconds spent travelling along each segment.
    public float emitDuration = 0.25f;

    ParticleSystem particle;
    Transform trans;
    float counter;
    int defaultSegment;

	// Use this for initialization
	void Start () {
        particle = gameObject.GetComponent<ParticleSystem>();
        trans = gameObject.GetComponent<Transform>();
        defaultSegment = startSegment;
	}
	
	// Update is called once per frame
	void Update () {
        if (emitParticle)
        {
            // With emitDuration 0.25 and segments 2 to 4, the emitter covers three segments in
            // about 0.75 seconds. If startSegment already exceeds endSegment, it finishes at once.
            if (counter < emitDuration && startSegment <= endSegment)
            {
                trans.position = spline.Evaluate(startSegment, counter / emitDuration);
                if (!particle.isPlaying)
                {
                    particle.Play();
                }
                counter += Time.deltaTime;
                if (counter > emitDuration)
                {
                    startSegment++;
                    counter = 0.0f;
                }
            }
            else
            {
                stopParticle();
                if (glowEffect)
                {
                    glowEffect.enable();
                }
            }
        }
        else
        {
            startSegment = defaultSegment;
            counter = 0.0f;
            particle.Stop();
        }
	}

    public void emit()
    {
        emitParticle = true;
    }

    void stopParticle()
    {
        emitParticle = false;
    }
}
