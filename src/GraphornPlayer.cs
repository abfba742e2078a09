using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Video;
using UnityEngine.Events;

/// <summary>
/// Drives one creature clip: raises OnSequenceChange when playback lands on a section's start
/// frame, and on listed frames turns CardDriver and resizes the video card.
/// </summary>
public class GraphornPlayer : MonoBehaviour
{
    public FxPlayer video;
    GameObject CardDriver;
    VideoCard vcard;

    public int currentSequenceNumber;
    /// <summary>
    /// One keyframe: card rotation and camera field of view to apply when playback is exactly on
    /// frame.
    /// </summary>
    struct FrameSync
    {
        public Vector3 rot;
        public float fov;
        public int frame;
        public FrameSync(float x, float y, float z, float camfov, int f)
        {
            // Remaps the source angles into Unity's local Euler order: (x, y, z) becomes (-z, 180
            // - y, x). Example: (25, 175, 0) gives (0, 5, 25).
            rot = new Vector3(-z, -y+180, x);
            fov = camfov;
            frame = f;
        }
    }
    /// <summary>
    /// Keyframes in ascending frame order. Update applies only an exact frame match, so a skipped
    /// frame leaves the previous pose in place until the next listed frame.
    /// </summary>
    private List<FrameSync> r = new List<FrameSync>();

    [System.Serializable]
    public class SequenceChangeEvent : UnityEvent<int>
    {

    }

    public SequenceChangeEvent OnSequenceChange = new SequenceChangeEvent();

    /// <summary>
    /// Starts at -1 so the first frame seen is never treated as a backwards jump.
    /// </summary>
    int lastFrame = -1;

    void Awake()
    {
        // Found by name, so the scene must contain an object called CardDriver before Awake runs,
        // or the first use of it below throws.
        CardDriver = GameObject.Find("CardDriver");
        // VideoCard must sit on the same GameObject; without it the vcard calls below throw.
        vcard = GetComponent<VideoCard>();
        // Frames 0, 89, 178 and 267 hold the same pose, so jumping into any of those points
        // re-applies the starting pose.
        r.Add(new FrameSync(25, 175, 0, 39.29f, 0));
        r.Add(new FrameSync(25, 175, 0, 39.29f, 89));
        r.Add(new FrameSync(25, 175, 0, 39.29f, 178));
        r.Add(new FrameSync(25, 175, 0, 39.29f, 267));
        // From 510 to 608 the field of view climbs about 0.17 degrees per frame, from 39.29 to
        // 56.31, widening the card step by step.
        r.Add(new FrameSync(26, 175, 0, 39.29f, 508));
        r.Add(new FrameSync(26, 175, 0, 39.46f, 510));
        r.Add(new FrameSync(26, 175, 0, 39.63f, 511));
        r.Add(new FrameSync(26, 175, 0, 39.81f, 512));
        r.Add(new FrameSync(26, 175, 0, 39.98f, 513));
        r.Add(new FrameSync(26, 175, 0, 40.15f, 514));
        r.Add(new FrameSync(26, 175, 0, 40.32f, 515));
        r.Add(new FrameSync(26, 175, 0, 40.49f, 516));
        r.Add(new FrameSync(26, 175, 0, 40.67f, 517));
        r.Add(new FrameSync(26, 175, 0, 40.84f, 518));
        r.Add(new FrameSync(26, 175, 0, 41.01f, 519));
        r.Add(new FrameSync(26, 175, 0, 41.18f, 520));
        r.Add(new FrameSync(26, 175, 0, 41.35f, 521));
        r.Add(new FrameSync(26, 175, 0, 41.52f, 522));
        r.Add(new FrameSync(26, 175, 0, 41.7f, 523));
        r.Add(new FrameSync(26, 175, 0, 41.87f, 524));
        r.Add(new FrameSync(26, 175, 0, 42.04f, 525));
        r.Add(new FrameSync(26, 175, 0, 42.21f, 526));
        r.Add(new FrameSync(26, 175, 0, 42.38f, 527));
        r.Add(new FrameSync(26, 175, 0, 42.56f, 528));
        r.Add(new FrameSync(26, 175, 0, 42.73f, 529));
        r.Add(new FrameSync(26, 175, 0, 42.9f, 530));
        r.Add(new FrameSync(26, 175, 0, 43.07f, 531));
        r.Add(new FrameSync(26, 175, 0, 43.24f, 532));
        r.Add(new FrameSync(26, 175, 0, 43.42f, 533));
        r.Add(new FrameSync(26, 175, 0, 43.59f, 534));
        r.Add(new FrameSync(26, 175, 0, 43.76f, 535));
        r.Add(new FrameSync(26, 175, 0, 43.93f, 536));
        r.Add(new FrameSync(26, 175, 0, 44.1f, 537));
        r.Add(new FrameSync(26, 175, 0, 44.28f, 538));
        r.Add(new FrameSync(26, 175, 0, 44.45f, 539));
        r.Add(new FrameSync(26, 175, 0, 44.62f, 540));
        r.Add(new FrameSync(26, 175, 0, 44.79f, 541));
        r.Add(new FrameSync(26, 175, 0, 44.96f, 542));
        r.Add(new FrameSync(26, 175, 0, 45.14f, 543));
        r.Add(new FrameSync(26, 175, 0, 45.31f, 544));
        r.Add(new FrameSync(26, 175, 0, 45.48f, 545));
        r.Add(new FrameSync(26, 175, 0, 45.65f, 546));
        r.Add(new FrameSync(26, 175, 0, 45.82f, 547));
        r.Add(new FrameSync(26, 175, 0, 45.99f, 548));
        r.Add(new FrameSync(26, 175, 0, 46.17f, 549));
        r.Add(new FrameSync(26, 175, 0, 46.34f, 550));
        r.Add(new FrameSync(26, 175, 0, 46.51f, 551));
        r.Add(new FrameSync(26, 175, 0, 46.68f, 552));
        r.Add(new FrameSync(26, 175, 0, 46.85f, 553));
        r.Add(new FrameSync(26, 175, 0, 47.03f, 554));
        r.Add(new FrameSync(26, 175, 0, 47.2f, 555));
        r.Add(new FrameSync(26, 175, 0, 47.37f, 556));
        r.Add(new FrameSync(26, 175, 0, 47.54f, 557));
        r.Add(new FrameSync(26, 175, 0, 47.71f, 558));
        r.Add(new FrameSync(26, 175, 0, 47.89f, 559));
        r.Add(new FrameSync(26, 175, 0, 48.06f, 560));
        r.Add(new FrameSync(26, 175, 0, 48.23f, 561));
        r.Add(new FrameSync(26, 175, 0, 48.4f, 562));
        r.Add(new FrameSync(26, 175, 0, 48.57f, 563));
        r.Add(new FrameSync(26, 175, 0, 48.75f, 564));
        r.Add(new FrameSync(26, 175, 0, 48.92f, 565));
        r.Add(new FrameSync(26, 175, 0, 49.09f, 566));
        r.Add(new FrameSync(26, 175, 0, 49.26f, 567));
        r.Add(new FrameSync(26, 175, 0, 49.43f, 568));
        r.Add(new FrameSync(26, 175, 0, 49.61f, 569));
        r.Add(new FrameSync(26, 175, 0, 49.78f, 570));
        r.Add(new FrameSync(26, 175, 0, 49.95f, 571));
        r.Add(new FrameSync(26, 175, 0, 50.12f, 572));
        r.Add(new FrameSync(26, 175, 0, 50.29f, 573));
        r.Add(new FrameSync(26, 175, 0, 50.46f, 574));
        r.Add(new FrameSync(26, 175, 0, 50.64f, 575));
        r.Add(new FrameSync(26, 175, 0, 50.81f, 576));
        r.Add(new FrameSync(26, 175, 0, 50.98f, 577));
        r.Add(new FrameSync(26, 175, 0, 51.15f, 578));
        r.Add(new FrameSync(26, 175, 0, 51.32f, 579));
        r.Add(new FrameSync(26, 175, 0, 51.5f, 580));
        r.Add(new FrameSync(26, 175, 0, 51.67f, 581));
        r.Add(new FrameSync(26, 175, 0, 51.84f, 582));
        r.Add(new FrameSync(26, 175, 0, 52.01f, 583));
        r.Add(new FrameSync(26, 175, 0, 52.18f, 584));
        r.Add(new FrameSync(26, 175, 0, 52.36f, 585));
        r.Add(new FrameSync(26, 175, 0, 52.53f, 586));
        r.Add(new FrameSync(26, 175, 0, 52.7f, 587));
        r.Add(new FrameSync(26, 175, 0, 52.87f, 588));
        r.Add(new FrameSync(26, 175, 0, 53.04f, 589));
        r.Add(new FrameSync(26, 175, 0, 53.22f, 590));
        r.Add(new FrameSync(26, 175, 0, 53.39f, 591));
        r.Add(new FrameSync(26, 175, 0, 53.56f, 592));
        r.Add(new FrameSync(26, 175, 0, 53.73f, 593));
        r.Add(new FrameSync(26, 175, 0, 53.9f, 594));
        r.Add(new FrameSync(26, 175, 0, 54.08f, 595));
        r.Add(new FrameSync(26, 175, 0, 54.25f, 596));
        r.Add(new FrameSync(26, 175, 0, 54.42f, 597));
        r.Add(new FrameSync(26, 175, 0, 54.59f, 598));
        r.Add(new FrameSync(26, 175, 0, 54.76f, 599));
        r.Add(new FrameSync(26, 175, 0, 54.93f, 600));
        r.Add(new FrameSync(26, 175, 0, 55.11f, 601));
        r.Add(new FrameSync(26, 175, 0, 55.28f, 602));
        r.Add(new FrameSync(26, 175, 0, 55.45f, 603));
        r.Add(new FrameSync(26, 175, 0, 55.62f, 604));
        r.Add(new FrameSync(26, 175, 0, 55.79f, 605));
        r.Add(new FrameSync(26, 175, 0, 55.97f, 606));
        r.Add(new FrameSync(26, 175, 0, 56.14f, 607));
        r.Add(new FrameSync(26, 175, 0, 56.31f, 608));
        // From 754 to 787 it falls about 0.23 per frame, then from 788 to 888 by 0.09 per frame,
        // back to 39.29.
        r.Add(new FrameSync(26, 175, 0, 56.08f, 754));
        r.Add(new FrameSync(26, 175, 0, 55.84f, 755));
        r.Add(new FrameSync(26, 175, 0, 55.61f, 756));
        r.Add(new FrameSync(26, 175, 0, 55.38f, 757));
        r.Add(new FrameSync(26, 175, 0, 55.14f, 758));
        r.Add(new FrameSync(26, 175, 0, 54.91f, 759));
        r.Add(new FrameSync(26, 175, 0, 54.67f, 760));
        r.Add(new FrameSync(26, 175, 0, 54.44f, 761));
        r.Add(new FrameSync(26, 175, 0, 54.21f, 762));
        r.Add(new FrameSync(26, 175, 0, 53.97f, 763));
        r.Add(new FrameSync(26, 175, 0, 53.74f, 764));
        r.Add(new FrameSync(26, 175, 0, 53.51f, 765));
        r.Add(new FrameSync(26, 175, 0, 53.27f, 766));
        r.Add(new FrameSync(26, 175, 0, 53.04f, 767));
        r.Add(new FrameSync(26, 175, 0, 52.8f, 768));
        r.Add(new FrameSync(26, 175, 0, 52.57f, 769));
        r.Add(new FrameSync(26, 175, 0, 52.34f, 770));
        r.Add(new FrameSync(26, 175, 0, 52.1f, 771));
        r.Add(new FrameSync(26, 175, 0, 51.87f, 772));
        r.Add(new FrameSync(26, 175, 0, 51.64f, 773));
        r.Add(new FrameSync(26, 175, 0, 51.4f, 774));
        r.Add(new FrameSync(26, 175, 0, 51.17f, 775));
        r.Add(new FrameSync(26, 175, 0, 50.94f, 776));
        r.Add(new FrameSync(26, 175, 0, 50.7f, 777));
        r.Add(new FrameSync(26, 175, 0, 50.47f, 778));
        r.Add(new FrameSync(26, 175, 0, 50.23f, 779));
        r.Add(new FrameSync(26, 175, 0, 50, 780));
        r.Add(new FrameSync(26, 175, 0, 49.77f, 781));
        r.Add(new FrameSync(26, 175, 0, 49.53f, 782));
        r.Add(new FrameSync(26, 175, 0, 49.3f, 783));
        r.Add(new FrameSync(26, 175, 0, 49.07f, 784));
        r.Add(new FrameSync(26, 175, 0, 48.83f, 785));
        r.Add(new FrameSync(26, 175, 0, 48.6f, 786));
        r.Add(new FrameSync(26, 175, 0, 48.37f, 787));
        r.Add(new FrameSync(26, 175, 0, 48.28f, 788));
        r.Add(new FrameSync(26, 175, 0, 48.19f, 789));
        r.Add(new FrameSync(26, 175, 0, 48.1f, 790));
        r.Add(new FrameSync(26, 175, 0, 48.01f, 791));
        r.Add(new FrameSync(26, 175, 0, 47.92f, 792));
        r.Add(new FrameSync(26, 175, 0, 47.83f, 793));
        r.Add(new FrameSync(26, 175, 0, 47.74f, 794));
        r.Add(new FrameSync(26, 175, 0, 47.65f, 795));
        r.Add(new FrameSync(26, 175, 0, 47.56f, 796));
        r.Add(new FrameSync(26, 175, 0, 47.47f, 797));
        r.Add(new FrameSync(26, 175, 0, 47.38f, 798));
        r.Add(new FrameSync(26, 175, 0, 47.29f, 799));
        r.Add(new FrameSync(26, 175, 0, 47.2f, 800));
        r.Add(new FrameSync(26, 175, 0, 47.11f, 801));
        r.Add(new FrameSync(26, 175, 0, 47.02f, 802));
        r.Add(new FrameSync(26, 175, 0, 46.93f, 803));
        r.Add(new FrameSync(26, 175, 0, 46.84f, 804));
        r.Add(new FrameSync(26, 175, 0, 46.75f, 805));
        r.Add(new FrameSync(26, 175, 0, 46.66f, 806));
        r.Add(new FrameSync(26, 175, 0, 46.57f, 807));
        r.Add(new FrameSync(26, 175, 0, 46.48f, 808));
        r.Add(new FrameSync(26, 175, 0, 46.39f, 809));
        r.Add(new FrameSync(26, 175, 0, 46.3f, 810));
        r.Add(new FrameSync(26, 175, 0, 46.21f, 811));
        r.Add(new FrameSync(26, 175, 0, 46.12f, 812));
        r.Add(new FrameSync(26, 175, 0, 46.03f, 813));
        r.Add(new FrameSync(26, 175, 0, 45.94f, 814));
        r.Add(new FrameSync(26, 175, 0, 45.85f, 815));
        r.Add(new FrameSync(26, 175, 0, 45.76f, 816));
        r.Add(new FrameSync(26, 175, 0, 45.67f, 817));
        r.Add(new FrameSync(26, 175, 0, 45.58f, 818));
        r.Add(new FrameSync(26, 175, 0, 45.49f, 819));
        r.Add(new FrameSync(26, 175, 0, 45.4f, 820));
        r.Add(new FrameSync(26, 175, 0, 45.31f, 821));
        r.Add(new FrameSync(26, 175, 0, 45.22f, 822));
        r.Add(new FrameSync(26, 175, 0, 45.13f, 823));
        r.Add(new FrameSync(26, 175, 0, 45.04f, 824));
        r.Add(new FrameSync(26, 175, 0, 44.95f, 825));
        r.Add(new FrameSync(26, 175, 0, 44.86f, 826));
        r.Add(new FrameSync(26, 175, 0, 44.77f, 827));
        r.Add(new FrameSync(26, 175, 0, 44.68f, 828));
        r.Add(new FrameSync(26, 175, 0, 44.59f, 829));
        r.Add(new FrameSync(26, 175, 0, 44.5f, 830));
        r.Add(new FrameSync(26, 175, 0, 44.41f, 831));
        r.Add(new FrameSync(26, 175, 0, 44.32f, 832));
        r.Add(new FrameSync(26, 175, 0, 44.23f, 833));
        r.Add(new FrameSync(26, 175, 0, 44.14f, 834));
        r.Add(new FrameSync(26, 175, 0, 44.05f, 835));
        r.Add(new FrameSync(26, 175, 0, 43.96f, 836));
        r.Add(new FrameSync(26, 175, 0, 43.87f, 837));
        r.Add(new FrameSync(26, 175, 0, 43.78f, 838));
        r.Add(new FrameSync(26, 175, 0, 43.69f, 839));
        r.Add(new FrameSync(26, 175, 0, 43.6f, 840));
        r.Add(new FrameSync(26, 175, 0, 43.51f, 841));
        r.Add(new FrameSync(26, 175, 0, 43.42f, 842));
        r.Add(new FrameSync(26, 175, 0, 43.33f, 843));
        r.Add(new FrameSync(26, 175, 0, 43.24f, 844));
        r.Add(new FrameSync(26, 175, 0, 43.15f, 845));
        r.Add(new FrameSync(26, 175, 0, 43.06f, 846));
        r.Add(new FrameSync(26, 175, 0, 42.97f, 847));
        r.Add(new FrameSync(26, 175, 0, 42.88f, 848));
        r.Add(new FrameSync(26, 175, 0, 42.79f, 849));
        r.Add(new FrameSync(26, 175, 0, 42.7f, 850));
        r.Add(new FrameSync(26, 175, 0, 42.61f, 851));
        r.Add(new FrameSync(26, 175, 0, 42.52f, 852));
        r.Add(new FrameSync(26, 175, 0, 42.43f, 853));
        r.Add(new FrameSync(26, 175, 0, 42.34f, 854));
        r.Add(new FrameSync(26, 175, 0, 42.26f, 855));
        r.Add(new FrameSync(26, 175, 0, 42.17f, 856));
        r.Add(new FrameSync(26, 175, 0, 42.08f, 857));
        r.Add(new FrameSync(26, 175, 0, 41.99f, 858));
        r.Add(new FrameSync(26, 175, 0, 41.9f, 859));
        r.Add(new FrameSync(26, 175, 0, 41.81f, 860));
        r.Add(new FrameSync(26, 175, 0, 41.72f, 861));
        r.Add(new FrameSync(26, 175, 0, 41.63f, 862));
        r.Add(new FrameSync(26, 175, 0, 41.54f, 863));
        r.Add(new FrameSync(26, 175, 0, 41.45f, 864));
        r.Add(new FrameSync(26, 175, 0, 41.36f, 865));
        r.Add(new FrameSync(26, 175, 0, 41.27f, 866));
        r.Add(new FrameSync(26, 175, 0, 41.18f, 867));
        r.Add(new FrameSync(26, 175, 0, 41.09f, 868));
        r.Add(new FrameSync(26, 175, 0, 41, 869));
        r.Add(new FrameSync(26, 175, 0, 40.91f, 870));
        r.Add(new FrameSync(26, 175, 0, 40.82f, 871));
        r.Add(new FrameSync(26, 175, 0, 40.73f, 872));
        r.Add(new FrameSync(26, 175, 0, 40.64f, 873));
        r.Add(new FrameSync(26, 175, 0, 40.55f, 874));
        r.Add(new FrameSync(26, 175, 0, 40.46f, 875));
        r.Add(new FrameSync(26, 175, 0, 40.37f, 876));
        r.Add(new FrameSync(26, 175, 0, 40.28f, 877));
        r.Add(new FrameSync(26, 175, 0, 40.19f, 878));
        r.Add(new FrameSync(26, 175, 0, 40.1f, 879));
        r.Add(new FrameSync(26, 175, 0, 40.01f, 880));
        r.Add(new FrameSync(26, 175, 0, 39.92f, 881));
        r.Add(new FrameSync(26, 175, 0, 39.83f, 882));
        r.Add(new FrameSync(26, 175, 0, 39.74f, 883));
        r.Add(new FrameSync(26, 175, 0, 39.65f, 884));
        r.Add(new FrameSync(26, 175, 0, 39.56f, 885));
        r.Add(new FrameSync(26, 175, 0, 39.47f, 886));
        r.Add(new FrameSync(26, 175, 0, 39.38f, 887));
        r.Add(new FrameSync(26, 175, 0, 39.29f, 888));
        r.Add(new FrameSync(25, 180, 0, 39.29f, 948));
        r.Add(new FrameSync(20, 190, 0, 48.37f, 1463));
        // Applies the first keyframe at once so the card is posed before any frame has been read.
        CardDriver.transform.localEulerAngles = r[0].rot;
        // The stored value is doubled before it reaches the card, so 39.29 gives a card fov of
        // 78.58 degrees.
        vcard.fov = r[0].fov * 2;
        vcard.UpdateCard();
    }


    /// <summary>
    /// Fires OnSequenceChange when frame equals some section's start; runs every frame and records
    /// the frame for backwards-jump detection.
    /// </summary>
    void updateSequenceNumber(int frame)
    {
        // With no clip data, lastFrame is left as it was.
        if (!video.creatureData)
            return;
        foreach (var key in video.creatureData.Data.Keys)
        {
            // Matches only the exact start frame, so a section whose start is skipped during
            // playback is not reported.
            if (video.creatureData.Data[key].start == frame)
            {
                // This compares the frame to the previous frame, so a section fires once on
                // arrival; the second test lets a backwards jump onto a start frame fire again.
                if ((lastFrame != frame) || (frame < lastFrame)) //must always fire backwards
                {
                    currentSequenceNumber = video.creatureData.Data[key].id;
                    OnSequenceChange.Invoke(currentSequenceNumber);
                    // Stops at the first match, so only one event fires per frame even if two
                    // sections share a start.
                    break;
                }
            }
        }
        // Updated even when nothing fired, so the next call compares against this frame.
        lastFrame = frame;
    }

    void Update()
    {
        // Sequence detection runs before the card pose, so listeners see the new section first.
        int frame = video.GetFrameNumber();
        updateSequenceNumber(frame);

        // Linear scan of every keyframe each frame; the return stops at the first match, so a
        // duplicated frame uses its earliest entry.
        foreach (FrameSync f in r)
        {
            if (frame == f.frame)
            {
                CardDriver.transform.localEulerAngles = f.rot;
                vcard.fov = f.fov * 2.0f;
                vcard.UpdateCard();
                return;
            }
        }
    }
}
