/// <summary>
/// The six faces of a cube, one positive and one negative per axis.
/// </summary>
public enum CubeFace
{
    PositiveX,
    NegativeX,
    PositiveY,
    NegativeY,
    PositiveZ,
    NegativeZ
}
