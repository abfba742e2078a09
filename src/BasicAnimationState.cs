/// <summary>
/// Animation direction; Stopped, being zero, is the default value.
/// </summary>
public enum BasicAnimationState
{
    Stopped,
    Forward,
    Backwards
}
