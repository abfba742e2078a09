using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Owns two AudioFaders it adds to itself in Awake, so both exist even when their audio source is
/// unassigned.
/// </summary>
public class Cauldron : MonoBehaviour
{
    // The point where the potion should be pulled when dropped on the cauldron
    public GameObject kPotionPullPoint;

    // The collider that should be active when the scene starts
    public Collider kCollider;

    // The audio sources
    // Source created by physical movement and the boiling of the cauldron
    public GvrAudioSource baseSimmerAudio;

    // Source created by the magic boiling of the cauldron
    public GvrAudioSource magicSimmerAudioLayer;

    // Source of when the (potion success) smoke VFX plays
    public GvrAudioSource smokeAudio;

    // Audio clip that plays when the potion succeeds and smoke comes from the cauldren
    public AudioClip successSmokeAudio;

    // Audio clip that plays when the potion fails and smoke comes from the cauldren
    public AudioClip failureSmokeAudio;

    private Animator anim;

    private AudioFader baseSimmerAudioFader;
    private AudioFader magicSimmerAudioFader;

    // Event that fires when the Cauldron finishes the disappear anim
    public UnityEvent OnFinishDisappearAnimation = new UnityEvent();

    private void Awake()
    {
        // Expects an Animator on the same object; Disappear and the exit wait use it without a
        // null check.
        this.anim = GetComponent<Animator>();

        // A fader is added for each layer even when the source field is empty, so later FadeIn and
        // FadeOut calls always have a target.
        this.baseSimmerAudioFader = gameObject.AddComponent<AudioFader>();
        if(baseSimmerAudio)
        {
            this.baseSimmerAudioFader.RegisterGvrAudioSource(this.baseSimmerAudio);
        }

        this.magicSimmerAudioFader = gameObject.AddComponent<AudioFader>();
        if(magicSimmerAudioLayer)
        {
            this.magicSimmerAudioFader.RegisterGvrAudioSource(this.magicSimmerAudioLayer);
        }
    }

    // Activates the base simmer audio
    public void ActivateBaseSimmerAudio()
    {
        // The fade is started before Play so the source comes in over 0.1 seconds rather than at
        // full level.
        this.baseSimmerAudioFader.FadeIn(0.1f);
        if(baseSimmerAudio)
        {
            this.baseSimmerAudio.Play();
        }
    }

    // Activates the magic simmer audio
    public void ActivateMagicSimmerAudio()
    {
        this.magicSimmerAudioFader.FadeIn(0.1f);
        if(magicSimmerAudioLayer)
        {
            this.magicSimmerAudioLayer.Play();
        }
    }

    // Disappear the Cauldron (commonly at the end of the puzzle or scene)
    public void Disappear()
    {
        this.anim.SetTrigger("Disappear");

        // Both layers fade over 0.1 seconds while the disappear animation runs; the true argument
        // is passed on to AudioFader unchanged.
        this.baseSimmerAudioFader.FadeOut(0.1f, true);
        this.magicSimmerAudioFader.FadeOut(0.1f, true);

        // The event is raised only once the animator reports the "Exit" state, not when the
        // trigger is set.
        StartCoroutine(this.waitForDisappearThenDeactivate());
    }
    System.Collections.IEnumerator waitForDisappearThenDeactivate()
    {
        // If the controller never reaches a state named "Exit", this coroutine waits forever and
        // the event never fires.
        WaitUntil waitForExit = new WaitUntil(() => this.anim.GetCurrentAnimatorStateInfo(0).IsName("Exit"));
        yield return waitForExit;
        
        this.OnFinishDisappearAnimation.Invoke();
    }

    // Plays the smoke audio with the success audio
    public void PlaySuccessSmokeAudio()
    {
        if(smokeAudio)
        {
            // Stopping first lets a second smoke cue restart from the beginning of its new clip
            // instead of being ignored.
            smokeAudio.Stop(); // stop the old audio if playing
            smokeAudio.clip = this.successSmokeAudio;
            smokeAudio.Play();
        }
    }

    // Plays the smoke audio with the failure audio
    public void PlayFailureSmokeAudio()
    {
        if(smokeAudio)
        {
            smokeAudio.Stop(); // stop the old audio if playing
            smokeAudio.clip = this.failureSmokeAudio;
            smokeAudio.Play();
        }
    }
}
