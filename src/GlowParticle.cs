using UnityEngine;

/// <summary>
/// Plays the particles again each time they die out, while the suitcase is opening or opened.
/// </summary>
public class GlowParticle : MonoBehaviour {

    public GameObject suitCase;

    int SuitcaseState = 0;
	// Use this for initialization
	void Start () {
        gameObject.GetComponent<ParticleSystem>().Stop();
    }
	
	// Update is called once per frame
	void Update () {
        if (!gameObject.GetComponent<ParticleSystem>().IsAlive())
        {
            SuitcaseState = (int)suitCase.GetComponent<Suitcase>().State;
            // 1 and 2 are the values of Opening and Opened, so this depends on the order of the
            // enum.
            if (SuitcaseState == 1 || SuitcaseState == 2)
            {
                gameObject.GetComponent<ParticleSystem>().Play();
            }
        }
    }
}
