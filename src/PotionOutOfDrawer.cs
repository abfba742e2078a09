/*
 * Once trigger() is called, moves the object in two timed halves after an optional delay. First it
 * rises to 0.3 above moveTarget's height while keeping its x and z. Then it moves onto moveTarget,
 * and each half lasts transitionTime / 2. Reaching the end sets COMPLETE, and Update stops moving
 * it.
 */
using UnityEngine;

public class PotionOutOfDrawer : MonoBehaviour
{
    public enum PotionState { START, MOVING, COMPLETE };
    public PotionState state;

    public GameObject moveTarget;
    private bool triggered = false;
    private float currentTime;
    public float transitionTime;
    public float delay;
    private bool partOne = true;
    private float yTarget = 5.605527f;

    // Use this for initialization
    private void Start()
    {
        state = PotionState.START;
    }

    public void trigger()
    {
        currentTime = 0.0f;
        state = PotionState.MOVING;
    }

    // Update is called once per frame
    private void Update()
    {
        if (state == PotionState.MOVING)
        {
            currentTime += Time.deltaTime;
            // Clamped to 0..transitionTime, so before the delay has passed elapsed stays 0 and
            // nothing moves.
            float elapsed = Mathf.Clamp(currentTime - delay, 0.0f, transitionTime);

            if (partOne)
            {
                Vector3 target = transform.position;
                target.y = moveTarget.transform.position.y + .3f;

                // With transitionTime 2 and 0.5 s past the delay this is 0.5. Each frame slerps
                // from the current position, so the approach is eased rather than linear.
                float lerpPct1 = elapsed / (transitionTime / 2.0f);

                // Slerp treats both positions as vectors from the world origin, so the path curves
                // instead of running straight.
                transform.position = Vector3.Slerp(transform.position, target, lerpPct1);

                if (lerpPct1 >= 1.0f)
                    partOne = false;
            }
            else
            {


                // The second half counts from the midpoint: with transitionTime 2 and 1.5 s
                // past the delay, elapsed becomes 0.5 and lerpPct 0.5.
                elapsed -= transitionTime / 2.0f;
                float lerpPct = elapsed / (transitionTime / 2.0f);

                transform.position = Vector3.Slerp(transform.position, moveTarget.transform.position, lerpPct);
                


                // Reaches 1 when elapsed hits transitionTime; COMPLETE ends all movement in
                // Update.
                if (lerpPct >= 1.0f)
                    state = PotionState.COMPLETE;

            }


        }
    }
}
