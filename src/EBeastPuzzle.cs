/// <summary>
/// The three creature puzzles. NumPuzzles comes last and also stands for "none".
/// </summary>
public enum EBeastPuzzle
{
    Graphorn,
    Erumpent,
    Thunderbird,
    NumPuzzles
}
