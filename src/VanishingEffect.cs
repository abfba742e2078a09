/*
 * While kVanish is set, it keeps both particle systems playing and ticks a Timer built from
 * kDuration. When the timer reports elapsed, it clears kVanish and stops both. Setting kVanish
 * from outside, as MedicineBottle.BeginVanish does, starts the effect.
 */
using UnityEngine;

public class VanishingEffect : MonoBehaviour {

    public ParticleSystem kVanishingParticle;
    public ParticleSystem kVanishingSmoke;
    public float kDuration = 0.5f;
    public bool kVanish;    
    private Timer durationTimer;

	void Start () {
        // kDuration is read only here, so changing it after Start does not change the timer.
        durationTimer = new Timer(kDuration);
	}
	
	void Update () {
        if (kVanish) {          
            if (!kVanishingParticle.isPlaying) {
                kVanishingParticle.Play();
            }
            if (!kVanishingSmoke.isPlaying) {
                kVanishingSmoke.Play();
            }
            durationTimer.Update();

            if (durationTimer.HasElapsed) {
                kVanish = false;
                kVanishingParticle.Stop();
                kVanishingSmoke.Stop();
            }
        }
	}

    private void Vanish() {
        kVanish = true;
    }

}
