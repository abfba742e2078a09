/// <summary>
/// Receives a click through OnClick, which reports its outcome as a bool.
/// </summary>
public interface IClickable
{
    bool OnClick();
}
