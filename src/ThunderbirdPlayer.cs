using UnityEngine;
using UnityEngine.Video;
using UnityEngine.Events;

/// <summary>
/// Same section detection as GraphornPlayer, but with no card keyframes.
/// </summary>
public class ThunderbirdPlayer : MonoBehaviour
{
    public FxPlayer video;

    public int currentSequenceNumber;

    /// <summary>
    /// Not marked Serializable, so this event does not appear in the Inspector and listeners must
    /// be added in code.
    /// </summary>
    public class SequenceChangeEvent : UnityEvent<int>
    {

    }

    public SequenceChangeEvent OnSequenceChange = new SequenceChangeEvent();

    int lastFrame = -1;

    void Start()
    {

    }


    /// <summary>
    /// There is no creatureData null check here, so a player without clip data throws every frame.
    /// </summary>
    void updateSequenceNumber(int frame)
    {
        foreach (var key in video.creatureData.Data.Keys)
        {
            if (video.creatureData.Data[key].start == frame)
            {
                // As in GraphornPlayer, the frame is compared to the previous frame; a frame going
                // backwards onto a start frame always fires.
                if ((lastFrame != frame) || (frame < lastFrame)) //must always fire backwards
                {
                    currentSequenceNumber = video.creatureData.Data[key].id;
                    OnSequenceChange.Invoke(currentSequenceNumber);
                    break;
                }
            }
        }
        lastFrame = frame;
    }

    void Update()
    {
        int frame = video.GetFrameNumber();
        updateSequenceNumber(frame);
    }
}
