using UnityEngine;

/// <summary>
/// Makes a trail follow the wand tip with a small wobble. The trail and particles are hidden while
/// the wand is disabled.
/// </summary>
public class WandFlow : MonoBehaviour
{
    TrailRenderer trail;
    ParticleSystem particles;

    //range of movement.
    float range = 0.05f;
    //speed of moving back and forth
    float speed = 0.03f;
    public Color lightColorOnHover = new Color(0.454f, 0.454f, 0.427f);
    public GameObject WandTip;
    public Wand wand;
    Vector3 delta = Vector3.zero;
    //what point it should be at.
    public Vector3 target = Vector3.zero;
    //how quickly, it gets to its point. 1 = instantly, 0.001 = slowly
    public float RateOfChange = 0.07f;

    //timer for moving back and forth.
    float timer;

    //after we change targets, this timer kicks in briefly so it can sit still while it needs to.
    float resetTimer = 1.0f;
    bool particlesStopped;

    // Use this for initialization
    void Start()
    {
        timer = 0.0f;
        target = WandTip.transform.position;
        transform.position = target;
        trail = GetComponent<TrailRenderer>();
        particles = GetComponent<ParticleSystem>();
        GameObject.FindGameObjectWithTag("POINTER_LIGHT").GetComponent<Light>().color = lightColorOnHover;
        particles.Play();
        particlesStopped = false;
    }

    public void SetTarget(Vector3 _target)
    {
        target = _target;
        // Holds the point still for one second before it follows the tip again.
        resetTimer = 1.0f;
    }

    //delta per axis
    float MovePoint(int index)
    {
        // Each axis is shifted by a third of a radian, so the wobble traces a loop rather than a
        // line.
        return Mathf.Sin(timer + index / 3.0f) * speed;
    }

    // Update is called once per frame
    void Update()
    {
        // The trail and particles restart only once after being stopped, not on every frame.
        if (!wand.Enabled)
        {
            trail.enabled = false;
            particles.Stop();
            particlesStopped = true;
        }
        else if (particlesStopped && wand.Enabled)
        {
            trail.enabled = true;
            particles.Play();
            particlesStopped = false;
        }
        // if we're in the reset period after changing targets, don't update positions.
        if (resetTimer > 0)
        {
            resetTimer -= Time.deltaTime;
            // During the hold no wobble is added, so the point eases straight toward the target.
            delta = Vector3.zero;
        }
        else
        {
            //otherwise, our target can change if the wand moves.
            target = WandTip.transform.position;

            //update timer
            timer += Time.deltaTime;

            //move point by amount
            delta.x = MovePoint(0);
            delta.y = -MovePoint(1);
            // The extra 0.05 pushes the wobble forward on z. Multiplied by range, that is a 0.0025
            // offset.
            delta.z = MovePoint(2) + 0.05f;
        }

        //move towards target
        transform.position = Vector3.Lerp(transform.position, target, RateOfChange) + range * delta;

        //dynamically scale particle size relative to the camera distance so it can be very small.
        float dist = Mathf.Clamp((Camera.main.transform.position - transform.position).sqrMagnitude, 0.469f, 1.5f) ;
        // The squared distance is clamped to 0.469..1.5. Size is 0.04 at the near end and reaches
        // 0.08 at 1.469 and beyond, because Lerp clamps t to 1.
        particles.startSize = Mathf.Lerp(0.04f, 0.08f, dist - 0.469f);
    }
}
