/*
 * Component whose Start and Update are empty, so it does nothing.
 */
using UnityEngine;

public class LocalizedTexture2DTest : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
