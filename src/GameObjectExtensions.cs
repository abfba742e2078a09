using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameObjectExtensions {
  /// Find a component of the specified type with the given tag.
  public static T GetComponentWithTag<T>(string tag) where T : MonoBehaviour {
    GameObject go = GameObject.FindGameObjectWithTag(tag);
    // Null if no object has the tag or if that object lacks a T.
    return go != null ? go.GetComponent<T>() : null;
  }
}
