/// <summary>
/// Receives a pair of callbacks, OnHold and then OnRelease.
/// </summary>
public interface IHoldable
{
    void OnHold();
    void OnRelease();
}
