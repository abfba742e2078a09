// Stand-in for the bravitec video player component that bravitecPlayerCard reads: it keeps the
// frame aspect ratio it is given and counts the frames it has played, one a frame.
using UnityEngine;

public class bravitecPlayer : MonoBehaviour
{
    public float FrameAspectRatio = 1f;
    public int FrameCount { get; private set; }

    private void Update() { FrameCount++; }
}
