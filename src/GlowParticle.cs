/*
 * Keeps a particle system replaying while the linked suitcase is opening or opened. It is stopped
 * at Start, and each time it has no live particles, Update reads the suitcase state and may play
 * it again.
 */
using UnityEngine;

public class GlowParticle : MonoBehaviour {

    public GameObject suitCase;

    Suitcase.SuitcaseState SuitcaseState = Suitcase.SuitcaseState.Closed;
	// Use this for initialization
	void Start () {
        gameObject.GetComponent<ParticleSystem>().Stop();
    }
	
	// Update is called once per frame
	void Update () {
        if (!gameObject.GetComponent<ParticleSystem>().IsAlive())
        {
            SuitcaseState = suitCase.GetComponent<Suitcase>().State;
            if (SuitcaseState == Suitcase.SuitcaseState.Opening || SuitcaseState == Suitcase.SuitcaseState.Opened)
            {
                gameObject.GetComponent<ParticleSystem>().Play();
            }
        }
    }
}
