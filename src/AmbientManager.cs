using UnityEngine;

/// <summary>
/// Holds ambient data and audio sources set in the Inspector; Start and Update perform no work.
/// </summary>
public class AmbientManager : MonoBehaviour
{
    public AmbientData ambientData;
    public RandomSpatializedAudio[] randomSpatializedAudio;


    // Use this for initialization
    public void Start()
    {
    }

    // Update is called once per frame
    public void Update()
    {

    }
}
