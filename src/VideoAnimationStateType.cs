/// <summary>
/// Kind of video animation state; LoopedSequence, being zero, is the default.
/// </summary>
public enum VideoAnimationStateType
{
    LoopedSequence,
    RandomSequence
}
