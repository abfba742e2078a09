using UnityEngine;

/// <summary>
/// Empty behaviour; it has no effect at runtime.
/// </summary>
public class CreatureSelectScroll : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
