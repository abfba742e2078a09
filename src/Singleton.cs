using UnityEngine;

// For singletons which inherit from a monobehaviour
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
  // Returns the instance of the singleton.
  public static T Instance
  {
    get
    {
      if (instance == null)
      {
        // Lazy lookup of the first active T in the scene; stays null if none exists, and the
        // search repeats on every access until found.
        instance = FindObjectOfType<T> ();
      }

      return instance;
    }
  }

  public bool IsInstanceValid
  {
    get
    {
      return ( instance != null );
    }
  }

  static T instance;
}
