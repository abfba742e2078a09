/// <summary>
/// When kCanClick is set, a click passes kInteraction to kLevelManager.BeastInteraction and returns
/// true; otherwise it returns false.
/// </summary>
public class GraphornScrollIcon : EnclosureScrollIcon
{
    public GraphornLevelManager kLevelManager;
    public GraphornLevelManager.GraphornInteraction kInteraction;

    public override bool OnClick()
    {
        if (kCanClick)
        {
            kLevelManager.BeastInteraction(kInteraction);
            return true;
        }
        return false;
    }
}
