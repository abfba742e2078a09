using UnityEngine;

/// <summary>
/// Utility class to protect objects during level loads.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        // Only this component is passed, which in Unity keeps its whole GameObject across scene
        // loads.
        DontDestroyOnLoad(this);
    }
}
