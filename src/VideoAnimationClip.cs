/*
 * Asset holding a clip's start and end times as integers.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Video/Animation/Clip")]
public class VideoAnimationClip : ScriptableObject
{
    public int StartTime, EndTime;
}
