using UnityEngine;

/// <summary>
/// Utility used for loading the required scene when testing an individual scene in the Unity editor.
/// </summary>
public class FrameworkSpawner : MonoBehaviour
{
    public Transform BaseFrameworkPrefab;
    // Use this for initialization
    void Awake ()
    {
        // Spawns the framework only when no BaseFramework or tagged framework object exists yet,
        // so a scene run on its own in the editor still works.
        if (GameObject.FindObjectsOfType<BaseFramework>().Length == 0 && GameObject.FindGameObjectsWithTag("BASE_FRAMEWORK").Length == 0)
        {
            GameObject newBaseFramework = Instantiate(BaseFrameworkPrefab).gameObject;
            // The "(Clone)" suffix becomes "(Testing)".
            newBaseFramework.name = newBaseFramework.name.Replace("Clone", "Testing");
        }

        BaseFramework[] bf = GameObject.FindObjectsOfType<BaseFramework>();
        if (bf.Length > 0)
        {
            BaseFramework framework = bf[0];
            InputManager im = framework.gameObject.GetComponentInChildren<InputManager>();
            RaycastManager rc = im.Raycaster;
        }

        // Removed immediately so this spawner never runs twice.
        DestroyImmediate(this.gameObject);
    }
}
