/*
 * Asset grouping VideoAnimationClip assets with a rule, looped or random, for choosing the next
 * one by index.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Video/Animation/State")]
public class VideoAnimationState : ScriptableObject
{
    /// <summary>
    /// Static, so every state draws from one shared random sequence.
    /// </summary>
    public static System.Random RNG = new System.Random();
    public VideoAnimationClip[] Clips;
    public VideoAnimationStateType StateType;
    private int clipIndex;

    public int ClipIndex
    {
        get { return clipIndex; }
        set { clipIndex = value; }
    }

    /// <summary>
    /// Yields null instead of throwing when the index is past the end.
    /// </summary>
    public VideoAnimationClip CurrentClip { get { return ClipIndex < Clips.Length ? Clips[ClipIndex] : null; } }

    /// <summary>
    /// Only computes the next index; ClipIndex is left unchanged. Random mode may pick the current
    /// clip again, while looped mode wraps, so with three clips index 2 is followed by 0.
    /// </summary>
    public int NextClipIndex
    {
        get
        {
            switch (StateType)
            {
                case VideoAnimationStateType.RandomSequence:
                    return RNG.Next(0, Clips.Length);    
                case VideoAnimationStateType.LoopedSequence:
                default:
                    return (ClipIndex + 1) % Clips.Length;
            }
        }
    }

    /// <summary>
    /// Produces text such as "[0: A,  1: B]" from each clip's asset name.
    /// </summary>
    public override string ToString()
    {
        string result = "[";
        var prepend = string.Empty;
        for (var i = 0; i < Clips.Length; i++)
        {
            result += string.Format("{0}{1}: {2}", prepend, i, Clips[i].name);
            prepend = ",  ";
        }
        result += "]";
        return result;
    }
}
