/// <summary>
/// Hand setting; RightHanded, being zero, is the default value.
/// </summary>
public enum Handedness
{
    RightHanded,
    LeftHanded
}
