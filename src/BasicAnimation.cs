/// <summary>
/// Plays, reverses or stops an animation as a BasicAnimationState directs.
/// </summary>
public interface BasicAnimation
{
    void Animate(BasicAnimationState state);
}
