/*
 * Drives a video card from the current video frame. Each Update reads the frame number from the
 * FxPlayer. It raises OnSequenceChange when that frame equals the start of a clip in the player's
 * segment table. If the frame also matches a keyframe, it turns the CardDriver object and resizes
 * the VideoCard. Awake must run first: it finds CardDriver, gets the VideoCard on this object,
 * builds the keyframe list and applies its first entry. Between frames only lastFrame,
 * currentSequenceNumber and the last applied pose carry over. A frame with no keyframe leaves the
 * card as the last matching keyframe set it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Video;
using UnityEngine.Events;

public class GraphornPlayer : MonoBehaviour
{
    /// <summary>
    /// Source of the frame number and of the segment table. Update reads it every frame, so it must
    /// be assigned in the Inspector before play.
    /// </summary>
    public FxPlayer video;
    /// <summary>
    /// Set once in Awake by a name lookup. Its local rotation is overwritten each time a keyframe
    /// frame is reached.
    /// </summary>
    GameObject CardDriver;
    /// <summary>
    /// VideoCard on this same object. It receives the doubled field of view and is told to rebuild
    /// its plane.
    /// </summary>
    VideoCard vcard;

    /// <summary>
    /// Id of the clip whose start frame was reached most recently. It is written just before
    /// OnSequenceChange fires with the same value.
    /// </summary>
    public int currentSequenceNumber;
    /// <summary>
    /// One card pose tied to one exact video frame. Matching is by equality, so if the player skips
    /// a frame, the pose for that frame is never applied.
    /// </summary>
    struct FrameSync
    {
        public Vector3 rot;
        public float fov;
        public int frame;
        public FrameSync(float x, float y, float z, float camfov, int f)
        {
            // Remaps the inputs into the Euler order the card uses: z is negated into x, y is
            // negated and shifted by 180, and x becomes z. For (25, 175, 0) this gives (0, 5, 25);
            // for (20, 190, 0) it gives (0, -10, 20).
            rot = new Vector3(-z, -y+180, x);
            fov = camfov;
            frame = f;
        }
    }
    /// <summary>
    /// Update searches this list in insertion order. The frames added in Awake rise from entry to
    /// entry, so at most one entry matches any frame.
    /// </summary>
    private List<FrameSync> keyframes = new List<FrameSync>();

    /// <summary>
    /// Serializable so the event can be wired up in the Inspector. Listeners receive the id of the
    /// clip that just started.
    /// </summary>
    [System.Serializable]
    public class SequenceChangeEvent : UnityEvent<int>
    {

    }

    /// <summary>
    /// Created here so Invoke has an event object to call even when nothing is wired to it.
    /// </summary>
    public SequenceChangeEvent OnSequenceChange = new SequenceChangeEvent();

    /// <summary>
    /// Frame seen on the previous call. It starts at -1, so frame 0 on the first Update counts as a
    /// new arrival and can fire.
    /// </summary>
    int lastFrame = -1;

    /// <summary>
    /// Runs before any Update, so the card is already posed and sized from keyframes[0] when
    /// playback begins.
    /// </summary>
    void Awake()
    {
        // GameObject.Find only searches active objects by name, so an inactive CardDriver is not
        // found here.
        CardDriver = GameObject.Find("CardDriver");
        vcard = GetComponent<VideoCard>();
        // Frames 0, 89, 178 and 267 share one pose, so reaching any of them reapplies the same
        // angles and field of view.
        keyframes.Add(new FrameSync(25, 175, 0, 39.29f, 0));
        keyframes.Add(new FrameSync(25, 175, 0, 39.29f, 89));
        keyframes.Add(new FrameSync(25, 175, 0, 39.29f, 178));
        keyframes.Add(new FrameSync(25, 175, 0, 39.29f, 267));
        // From 508 the first angle becomes 26. From 510 to 608 there is one entry per frame, and
        // the field of view rises by about 0.17 per frame, from 39.46 to 56.31.
        keyframes.Add(new FrameSync(26, 175, 0, 39.29f, 508));
        keyframes.Add(new FrameSync(26, 175, 0, 39.46f, 510));
        keyframes.Add(new FrameSync(26, 175, 0, 39.63f, 511));
        keyframes.Add(new FrameSync(26, 175, 0, 39.81f, 512));
        keyframes.Add(new FrameSync(26, 175, 0, 39.98f, 513));
        keyframes.Add(new FrameSync(26, 175, 0, 40.15f, 514));
        keyframes.Add(new FrameSync(26, 175, 0, 40.32f, 515));
        keyframes.Add(new FrameSync(26, 175, 0, 40.49f, 516));
        keyframes.Add(new FrameSync(26, 175, 0, 40.67f, 517));
        keyframes.Add(new FrameSync(26, 175, 0, 40.84f, 518));
        keyframes.Add(new FrameSync(26, 175, 0, 41.01f, 519));
        keyframes.Add(new FrameSync(26, 175, 0, 41.18f, 520));
        keyframes.Add(new FrameSync(26, 175, 0, 41.35f, 521));
        keyframes.Add(new FrameSync(26, 175, 0, 41.52f, 522));
        keyframes.Add(new FrameSync(26, 175, 0, 41.7f, 523));
        keyframes.Add(new FrameSync(26, 175, 0, 41.87f, 524));
        keyframes.Add(new FrameSync(26, 175, 0, 42.04f, 525));
        keyframes.Add(new FrameSync(26, 175, 0, 42.21f, 526));
        keyframes.Add(new FrameSync(26, 175, 0, 42.38f, 527));
        keyframes.Add(new FrameSync(26, 175, 0, 42.56f, 528));
        keyframes.Add(new FrameSync(26, 175, 0, 42.73f, 529));
        keyframes.Add(new FrameSync(26, 175, 0, 42.9f, 530));
        keyframes.Add(new FrameSync(26, 175, 0, 43.07f, 531));
        keyframes.Add(new FrameSync(26, 175, 0, 43.24f, 532));
        keyframes.Add(new FrameSync(26, 175, 0, 43.42f, 533));
        keyframes.Add(new FrameSync(26, 175, 0, 43.59f, 534));
        keyframes.Add(new FrameSync(26, 175, 0, 43.76f, 535));
        keyframes.Add(new FrameSync(26, 175, 0, 43.93f, 536));
        keyframes.Add(new FrameSync(26, 175, 0, 44.1f, 537));
        keyframes.Add(new FrameSync(26, 175, 0, 44.28f, 538));
        keyframes.Add(new FrameSync(26, 175, 0, 44.45f, 539));
        keyframes.Add(new FrameSync(26, 175, 0, 44.62f, 540));
        keyframes.Add(new FrameSync(26, 175, 0, 44.79f, 541));
        keyframes.Add(new FrameSync(26, 175, 0, 44.96f, 542));
        keyframes.Add(new FrameSync(26, 175, 0, 45.14f, 543));
        keyframes.Add(new FrameSync(26, 175, 0, 45.31f, 544));
        keyframes.Add(new FrameSync(26, 175, 0, 45.48f, 545));
        keyframes.Add(new FrameSync(26, 175, 0, 45.65f, 546));
        keyframes.Add(new FrameSync(26, 175, 0, 45.82f, 547));
        keyframes.Add(new FrameSync(26, 175, 0, 45.99f, 548));
        keyframes.Add(new FrameSync(26, 175, 0, 46.17f, 549));
        keyframes.Add(new FrameSync(26, 175, 0, 46.34f, 550));
        keyframes.Add(new FrameSync(26, 175, 0, 46.51f, 551));
        keyframes.Add(new FrameSync(26, 175, 0, 46.68f, 552));
        keyframes.Add(new FrameSync(26, 175, 0, 46.85f, 553));
        keyframes.Add(new FrameSync(26, 175, 0, 47.03f, 554));
        keyframes.Add(new FrameSync(26, 175, 0, 47.2f, 555));
        keyframes.Add(new FrameSync(26, 175, 0, 47.37f, 556));
        keyframes.Add(new FrameSync(26, 175, 0, 47.54f, 557));
        keyframes.Add(new FrameSync(26, 175, 0, 47.71f, 558));
        keyframes.Add(new FrameSync(26, 175, 0, 47.89f, 559));
        keyframes.Add(new FrameSync(26, 175, 0, 48.06f, 560));
        keyframes.Add(new FrameSync(26, 175, 0, 48.23f, 561));
        keyframes.Add(new FrameSync(26, 175, 0, 48.4f, 562));
        keyframes.Add(new FrameSync(26, 175, 0, 48.57f, 563));
        keyframes.Add(new FrameSync(26, 175, 0, 48.75f, 564));
        keyframes.Add(new FrameSync(26, 175, 0, 48.92f, 565));
        keyframes.Add(new FrameSync(26, 175, 0, 49.09f, 566));
        keyframes.Add(new FrameSync(26, 175, 0, 49.26f, 567));
        keyframes.Add(new FrameSync(26, 175, 0, 49.43f, 568));
        keyframes.Add(new FrameSync(26, 175, 0, 49.61f, 569));
        keyframes.Add(new FrameSync(26, 175, 0, 49.78f, 570));
        keyframes.Add(new FrameSync(26, 175, 0, 49.95f, 571));
        keyframes.Add(new FrameSync(26, 175, 0, 50.12f, 572));
        keyframes.Add(new FrameSync(26, 175, 0, 50.29f, 573));
        keyframes.Add(new FrameSync(26, 175, 0, 50.46f, 574));
        keyframes.Add(new FrameSync(26, 175, 0, 50.64f, 575));
        keyframes.Add(new FrameSync(26, 175, 0, 50.81f, 576));
        keyframes.Add(new FrameSync(26, 175, 0, 50.98f, 577));
        keyframes.Add(new FrameSync(26, 175, 0, 51.15f, 578));
        keyframes.Add(new FrameSync(26, 175, 0, 51.32f, 579));
        keyframes.Add(new FrameSync(26, 175, 0, 51.5f, 580));
        keyframes.Add(new FrameSync(26, 175, 0, 51.67f, 581));
        keyframes.Add(new FrameSync(26, 175, 0, 51.84f, 582));
        keyframes.Add(new FrameSync(26, 175, 0, 52.01f, 583));
        keyframes.Add(new FrameSync(26, 175, 0, 52.18f, 584));
        keyframes.Add(new FrameSync(26, 175, 0, 52.36f, 585));
        keyframes.Add(new FrameSync(26, 175, 0, 52.53f, 586));
        keyframes.Add(new FrameSync(26, 175, 0, 52.7f, 587));
        keyframes.Add(new FrameSync(26, 175, 0, 52.87f, 588));
        keyframes.Add(new FrameSync(26, 175, 0, 53.04f, 589));
        keyframes.Add(new FrameSync(26, 175, 0, 53.22f, 590));
        keyframes.Add(new FrameSync(26, 175, 0, 53.39f, 591));
        keyframes.Add(new FrameSync(26, 175, 0, 53.56f, 592));
        keyframes.Add(new FrameSync(26, 175, 0, 53.73f, 593));
        keyframes.Add(new FrameSync(26, 175, 0, 53.9f, 594));
        keyframes.Add(new FrameSync(26, 175, 0, 54.08f, 595));
        keyframes.Add(new FrameSync(26, 175, 0, 54.25f, 596));
        keyframes.Add(new FrameSync(26, 175, 0, 54.42f, 597));
        keyframes.Add(new FrameSync(26, 175, 0, 54.59f, 598));
        keyframes.Add(new FrameSync(26, 175, 0, 54.76f, 599));
        keyframes.Add(new FrameSync(26, 175, 0, 54.93f, 600));
        keyframes.Add(new FrameSync(26, 175, 0, 55.11f, 601));
        keyframes.Add(new FrameSync(26, 175, 0, 55.28f, 602));
        keyframes.Add(new FrameSync(26, 175, 0, 55.45f, 603));
        keyframes.Add(new FrameSync(26, 175, 0, 55.62f, 604));
        keyframes.Add(new FrameSync(26, 175, 0, 55.79f, 605));
        keyframes.Add(new FrameSync(26, 175, 0, 55.97f, 606));
        keyframes.Add(new FrameSync(26, 175, 0, 56.14f, 607));
        keyframes.Add(new FrameSync(26, 175, 0, 56.31f, 608));
        // Frames 609 to 753 have no entry, so the card keeps 56.31 until frame 754. From 754 the
        // value falls by about 0.23 per frame, down to 48.37 at 787.
        keyframes.Add(new FrameSync(26, 175, 0, 56.08f, 754));
        keyframes.Add(new FrameSync(26, 175, 0, 55.84f, 755));
        keyframes.Add(new FrameSync(26, 175, 0, 55.61f, 756));
        keyframes.Add(new FrameSync(26, 175, 0, 55.38f, 757));
        keyframes.Add(new FrameSync(26, 175, 0, 55.14f, 758));
        keyframes.Add(new FrameSync(26, 175, 0, 54.91f, 759));
        keyframes.Add(new FrameSync(26, 175, 0, 54.67f, 760));
        keyframes.Add(new FrameSync(26, 175, 0, 54.44f, 761));
        keyframes.Add(new FrameSync(26, 175, 0, 54.21f, 762));
        keyframes.Add(new FrameSync(26, 175, 0, 53.97f, 763));
        keyframes.Add(new FrameSync(26, 175, 0, 53.74f, 764));
        keyframes.Add(new FrameSync(26, 175, 0, 53.51f, 765));
        keyframes.Add(new FrameSync(26, 175, 0, 53.27f, 766));
        keyframes.Add(new FrameSync(26, 175, 0, 53.04f, 767));
        keyframes.Add(new FrameSync(26, 175, 0, 52.8f, 768));
        keyframes.Add(new FrameSync(26, 175, 0, 52.57f, 769));
        keyframes.Add(new FrameSync(26, 175, 0, 52.34f, 770));
        keyframes.Add(new FrameSync(26, 175, 0, 52.1f, 771));
        keyframes.Add(new FrameSync(26, 175, 0, 51.87f, 772));
        keyframes.Add(new FrameSync(26, 175, 0, 51.64f, 773));
        keyframes.Add(new FrameSync(26, 175, 0, 51.4f, 774));
        keyframes.Add(new FrameSync(26, 175, 0, 51.17f, 775));
        keyframes.Add(new FrameSync(26, 175, 0, 50.94f, 776));
        keyframes.Add(new FrameSync(26, 175, 0, 50.7f, 777));
        keyframes.Add(new FrameSync(26, 175, 0, 50.47f, 778));
        keyframes.Add(new FrameSync(26, 175, 0, 50.23f, 779));
        keyframes.Add(new FrameSync(26, 175, 0, 50, 780));
        keyframes.Add(new FrameSync(26, 175, 0, 49.77f, 781));
        keyframes.Add(new FrameSync(26, 175, 0, 49.53f, 782));
        keyframes.Add(new FrameSync(26, 175, 0, 49.3f, 783));
        keyframes.Add(new FrameSync(26, 175, 0, 49.07f, 784));
        keyframes.Add(new FrameSync(26, 175, 0, 48.83f, 785));
        keyframes.Add(new FrameSync(26, 175, 0, 48.6f, 786));
        keyframes.Add(new FrameSync(26, 175, 0, 48.37f, 787));
        // From 788 the step shrinks to about 0.09 per frame, reaching 39.29 at 888. That is the
        // same value set at frame 0.
        keyframes.Add(new FrameSync(26, 175, 0, 48.28f, 788));
        keyframes.Add(new FrameSync(26, 175, 0, 48.19f, 789));
        keyframes.Add(new FrameSync(26, 175, 0, 48.1f, 790));
        keyframes.Add(new FrameSync(26, 175, 0, 48.01f, 791));
        keyframes.Add(new FrameSync(26, 175, 0, 47.92f, 792));
        keyframes.Add(new FrameSync(26, 175, 0, 47.83f, 793));
        keyframes.Add(new FrameSync(26, 175, 0, 47.74f, 794));
        keyframes.Add(new FrameSync(26, 175, 0, 47.65f, 795));
        keyframes.Add(new FrameSync(26, 175, 0, 47.56f, 796));
        keyframes.Add(new FrameSync(26, 175, 0, 47.47f, 797));
        keyframes.Add(new FrameSync(26, 175, 0, 47.38f, 798));
        keyframes.Add(new FrameSync(26, 175, 0, 47.29f, 799));
        keyframes.Add(new FrameSync(26, 175, 0, 47.2f, 800));
        keyframes.Add(new FrameSync(26, 175, 0, 47.11f, 801));
        keyframes.Add(new FrameSync(26, 175, 0, 47.02f, 802));
        keyframes.Add(new FrameSync(26, 175, 0, 46.93f, 803));
        keyframes.Add(new FrameSync(26, 175, 0, 46.84f, 804));
        keyframes.Add(new FrameSync(26, 175, 0, 46.75f, 805));
        keyframes.Add(new FrameSync(26, 175, 0, 46.66f, 806));
        keyframes.Add(new FrameSync(26, 175, 0, 46.57f, 807));
        keyframes.Add(new FrameSync(26, 175, 0, 46.48f, 808));
        keyframes.Add(new FrameSync(26, 175, 0, 46.39f, 809));
        keyframes.Add(new FrameSync(26, 175, 0, 46.3f, 810));
        keyframes.Add(new FrameSync(26, 175, 0, 46.21f, 811));
        keyframes.Add(new FrameSync(26, 175, 0, 46.12f, 812));
        keyframes.Add(new FrameSync(26, 175, 0, 46.03f, 813));
        keyframes.Add(new FrameSync(26, 175, 0, 45.94f, 814));
        keyframes.Add(new FrameSync(26, 175, 0, 45.85f, 815));
        keyframes.Add(new FrameSync(26, 175, 0, 45.76f, 816));
        keyframes.Add(new FrameSync(26, 175, 0, 45.67f, 817));
        keyframes.Add(new FrameSync(26, 175, 0, 45.58f, 818));
        keyframes.Add(new FrameSync(26, 175, 0, 45.49f, 819));
        keyframes.Add(new FrameSync(26, 175, 0, 45.4f, 820));
        keyframes.Add(new FrameSync(26, 175, 0, 45.31f, 821));
        keyframes.Add(new FrameSync(26, 175, 0, 45.22f, 822));
        keyframes.Add(new FrameSync(26, 175, 0, 45.13f, 823));
        keyframes.Add(new FrameSync(26, 175, 0, 45.04f, 824));
        keyframes.Add(new FrameSync(26, 175, 0, 44.95f, 825));
        keyframes.Add(new FrameSync(26, 175, 0, 44.86f, 826));
        keyframes.Add(new FrameSync(26, 175, 0, 44.77f, 827));
        keyframes.Add(new FrameSync(26, 175, 0, 44.68f, 828));
        keyframes.Add(new FrameSync(26, 175, 0, 44.59f, 829));
        keyframes.Add(new FrameSync(26, 175, 0, 44.5f, 830));
        keyframes.Add(new FrameSync(26, 175, 0, 44.41f, 831));
        keyframes.Add(new FrameSync(26, 175, 0, 44.32f, 832));
        keyframes.Add(new FrameSync(26, 175, 0, 44.23f, 833));
        keyframes.Add(new FrameSync(26, 175, 0, 44.14f, 834));
        keyframes.Add(new FrameSync(26, 175, 0, 44.05f, 835));
        keyframes.Add(new FrameSync(26, 175, 0, 43.96f, 836));
        keyframes.Add(new FrameSync(26, 175, 0, 43.87f, 837));
        keyframes.Add(new FrameSync(26, 175, 0, 43.78f, 838));
        keyframes.Add(new FrameSync(26, 175, 0, 43.69f, 839));
        keyframes.Add(new FrameSync(26, 175, 0, 43.6f, 840));
        keyframes.Add(new FrameSync(26, 175, 0, 43.51f, 841));
        keyframes.Add(new FrameSync(26, 175, 0, 43.42f, 842));
        keyframes.Add(new FrameSync(26, 175, 0, 43.33f, 843));
        keyframes.Add(new FrameSync(26, 175, 0, 43.24f, 844));
        keyframes.Add(new FrameSync(26, 175, 0, 43.15f, 845));
        keyframes.Add(new FrameSync(26, 175, 0, 43.06f, 846));
        keyframes.Add(new FrameSync(26, 175, 0, 42.97f, 847));
        keyframes.Add(new FrameSync(26, 175, 0, 42.88f, 848));
        keyframes.Add(new FrameSync(26, 175, 0, 42.79f, 849));
        keyframes.Add(new FrameSync(26, 175, 0, 42.7f, 850));
        keyframes.Add(new FrameSync(26, 175, 0, 42.61f, 851));
        keyframes.Add(new FrameSync(26, 175, 0, 42.52f, 852));
        keyframes.Add(new FrameSync(26, 175, 0, 42.43f, 853));
        keyframes.Add(new FrameSync(26, 175, 0, 42.34f, 854));
        keyframes.Add(new FrameSync(26, 175, 0, 42.26f, 855));
        keyframes.Add(new FrameSync(26, 175, 0, 42.17f, 856));
        keyframes.Add(new FrameSync(26, 175, 0, 42.08f, 857));
        keyframes.Add(new FrameSync(26, 175, 0, 41.99f, 858));
        keyframes.Add(new FrameSync(26, 175, 0, 41.9f, 859));
        keyframes.Add(new FrameSync(26, 175, 0, 41.81f, 860));
        keyframes.Add(new FrameSync(26, 175, 0, 41.72f, 861));
        keyframes.Add(new FrameSync(26, 175, 0, 41.63f, 862));
        keyframes.Add(new FrameSync(26, 175, 0, 41.54f, 863));
        keyframes.Add(new FrameSync(26, 175, 0, 41.45f, 864));
        keyframes.Add(new FrameSync(26, 175, 0, 41.36f, 865));
        keyframes.Add(new FrameSync(26, 175, 0, 41.27f, 866));
        keyframes.Add(new FrameSync(26, 175, 0, 41.18f, 867));
        keyframes.Add(new FrameSync(26, 175, 0, 41.09f, 868));
        keyframes.Add(new FrameSync(26, 175, 0, 41, 869));
        keyframes.Add(new FrameSync(26, 175, 0, 40.91f, 870));
        keyframes.Add(new FrameSync(26, 175, 0, 40.82f, 871));
        keyframes.Add(new FrameSync(26, 175, 0, 40.73f, 872));
        keyframes.Add(new FrameSync(26, 175, 0, 40.64f, 873));
        keyframes.Add(new FrameSync(26, 175, 0, 40.55f, 874));
        keyframes.Add(new FrameSync(26, 175, 0, 40.46f, 875));
        keyframes.Add(new FrameSync(26, 175, 0, 40.37f, 876));
        keyframes.Add(new FrameSync(26, 175, 0, 40.28f, 877));
        keyframes.Add(new FrameSync(26, 175, 0, 40.19f, 878));
        keyframes.Add(new FrameSync(26, 175, 0, 40.1f, 879));
        keyframes.Add(new FrameSync(26, 175, 0, 40.01f, 880));
        keyframes.Add(new FrameSync(26, 175, 0, 39.92f, 881));
        keyframes.Add(new FrameSync(26, 175, 0, 39.83f, 882));
        keyframes.Add(new FrameSync(26, 175, 0, 39.74f, 883));
        keyframes.Add(new FrameSync(26, 175, 0, 39.65f, 884));
        keyframes.Add(new FrameSync(26, 175, 0, 39.56f, 885));
        keyframes.Add(new FrameSync(26, 175, 0, 39.47f, 886));
        keyframes.Add(new FrameSync(26, 175, 0, 39.38f, 887));
        keyframes.Add(new FrameSync(26, 175, 0, 39.29f, 888));
        // Two single poses follow. At 948 the second input of 180 maps to 0 and the first returns
        // to 25. At 1463 the field of view goes back up to 48.37 and the rotation becomes (0, -10,
        // 20).
        keyframes.Add(new FrameSync(25, 180, 0, 39.29f, 948));
        keyframes.Add(new FrameSync(20, 190, 0, 48.37f, 1463));
        // Applies the frame-0 pose right away, so the card is positioned before the video reports
        // any frame.
        CardDriver.transform.localEulerAngles = keyframes[0].rot;
        // The stored value is doubled before the card uses it, so 39.29 becomes 78.58. VideoCard
        // then halves it again to get the angle whose tangent sets the plane size.
        vcard.fov = keyframes[0].fov * 2;
        // Rebuilds the plane's scale and position now, instead of waiting for VideoCard's own
        // Update.
        vcard.UpdateCard();
    }


    /// <summary>
    /// Fires OnSequenceChange when the frame equals a clip's start. If several clips share that
    /// start, the break means the first one the dictionary enumerates wins. Whenever a segment
    /// table is present, lastFrame is updated, so holding on a start frame fires only once, not on
    /// every Update.
    /// </summary>
    void updateSequenceNumber(int frame)
    {
        // When creatureData tests false, nothing fires and lastFrame keeps its old value. The next
        // frame with a table is then compared against that older frame.
        if (!video.creatureData)
            return;
        // Scans every entry on each call, so the cost grows with the number of clips in the table.
        foreach (var key in video.creatureData.Data.Keys)
        {
            // Only exact equality counts, so a start frame the player skips over never triggers
            // its clip.
            if (video.creatureData.Data[key].start == frame)
            {
                // This compares the frame to the previous frame, so a section fires once on
                // arrival; the second test lets a backwards jump onto a start frame fire again.
                if ((lastFrame != frame) || (frame < lastFrame)) //must always fire backwards
                {
                    // Set before Invoke, so a listener that reads currentSequenceNumber sees the
                    // new id.
                    currentSequenceNumber = video.creatureData.Data[key].id;
                    OnSequenceChange.Invoke(currentSequenceNumber);
                    // Stops at the first match, so one frame raises at most one event.
                    break;
                }
            }
        }
        lastFrame = frame;
    }

    /// <summary>
    /// The sequence check runs before the keyframe lookup, so on a frame that does both, listeners
    /// run before the card is changed.
    /// </summary>
    void Update()
    {
        // Read once, so the event check and the keyframe lookup use the same frame even if the
        // player moves on during this call.
        int frame = video.GetFrameNumber();
        updateSequenceNumber(frame);

        // Linear search for an exact frame match. With no match the last pose stays in place; for
        // example, frames 609 to 753 keep the field of view set at 608.
        foreach (FrameSync f in keyframes)
        {
            if (frame == f.frame)
            {
                CardDriver.transform.localEulerAngles = f.rot;
                // Doubled as in Awake: 56.31 at frame 608 gives the card 112.62.
                vcard.fov = f.fov * 2.0f;
                vcard.UpdateCard();
                // Returns at the first match, so at most one pose is applied per Update.
                return;
            }
        }
    }
}
