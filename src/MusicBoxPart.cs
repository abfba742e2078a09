/*
 * Makes one music box segment that turns a quarter step per click. A click starts a timed
 * interpolation toward the next angle. When the step finishes, the part snaps to its final angle
 * and notifies its MusicBox, which checks for a solution. Fade edits the alpha of this renderer's
 * material.
 */
using UnityEngine;
using UnityEngine.Events;

public class MusicBoxPart : IInteractive
{
    /// <summary>
    /// 360 serves only as the target of the last step, so 270 animates forward to 360 instead of
    /// back to 0.
    /// </summary>
    public static int[] sRotations = { 0, 90, 180, 270, 360 };

    public MusicBox kMusicBox;
    public float kRotationDuration = 1f;
    [Range(0,3)]
    public int kRotationIndex = 0;
    public bool kIsRotating = false;

    public GvrAudioSource segmentRotateAudio;

    private int nextRotationIndex = -1;
    private Timer timer = null;
    private Material mat;
    private static readonly string sColorProperty = "_Color";

    private void Awake()
    {
        // Renderer.material gives this object its own material instance, so fading one part leaves
        // the others unchanged.
        mat = GetComponent<MeshRenderer>().material;
    }

    private void Start ()
    {
        if(kMusicBox == null)
            kMusicBox = GetComponentInParent<MusicBox>();
        timer = new Timer(kRotationDuration);
        SetRotation(kRotationIndex);
	}
	
	public void SetRotation(int index)
    {
        kRotationIndex = index;
        // For example, index 2 sets a yaw of 180 degrees.
        transform.rotation = Quaternion.Euler(0f, sRotations[kRotationIndex], 0f);
    }

    public override bool OnClick()
    {
        // A click during a rotation is refused and returns false, so steps cannot overlap.
        if(!kIsRotating)
        {
            kIsRotating = true;
            timer.Reset();
            nextRotationIndex = (kRotationIndex + 1) % sRotations.Length;

            if(segmentRotateAudio)
            {
                // Small random changes to pitch and gain (−3 to −2 dB) vary each click sound.
                segmentRotateAudio.pitch = Random.Range(0.95f,1.05f);
                segmentRotateAudio.gainDb = Random.Range(-3.0f,-2.0f);

                segmentRotateAudio.Play();
            }

            return true;
        }
        return false;
    }

    private void Update()
    {
        if(kIsRotating)
        {
            float normAlpha = timer.UpdateAndGetAlpha();
            transform.rotation = Quaternion.Euler(0f, Mathf.Lerp(sRotations[kRotationIndex], sRotations[nextRotationIndex], normAlpha), 0f);
            if(timer.HasElapsed)
            {
                kRotationIndex = nextRotationIndex;
				// Trace from index 3: the next index is 4 % 5 = 4, the part lerps from 270 to 360,
				// and on arrival index 4 is folded back to 0, the same visual angle.
				if(kRotationIndex == sRotations.Length - 1)
				{
					kRotationIndex = 0;
				}
                transform.rotation = Quaternion.Euler(0f, sRotations[kRotationIndex], 0f);
                kIsRotating = false;
                // The index has already settled when the box is notified, so its check for index 3
                // sees the final value.
                kMusicBox.OnPartRotated(this);
            }
        }
    }

    public float Fade
    {
        get { return mat.color.a; }
        // Only the alpha changes; the material's RGB stays the same.
        set
        {
            Color color = mat.color;
            color.a = value;
            mat.color = color;
        }
    }
}
