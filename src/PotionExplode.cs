/*
 * On the first Explode, swaps the intact flask and fluid for the shattered version. Reset puts
 * them back and returns each shard to the world position and rotation that Awake recorded.
 */
using UnityEngine;

public class PotionExplode : MonoBehaviour {

    public GameObject Flask;
    public GameObject FlaskShattered;
    public GameObject Fluid;
    public GameObject[] Shards;
    public bool HasExploded { get; private set; }

    Vector3[] initialPositions;
    Quaternion[] initialRotations;

    public PotionExplode()
    {
        HasExploded = false;
    }

    /// <summary>
    /// Poses are captured in Awake, before anything can move the shards, so Reset returns them to
    /// the scene's starting layout.
    /// </summary>
    void Awake()
    {
        if (Shards == null) return;
        initialPositions = new Vector3[Shards.Length];
        initialRotations = new Quaternion[Shards.Length];
        for (int i = 0; i < Shards.Length; i++)
        {
            initialPositions[i] = Shards[i].transform.position;
            initialRotations[i] = Shards[i].transform.rotation;
        }
    }

    public void Explode()
    {
        Debug.Log("Explode");

        // Guarded so that repeated calls after the first only log.
        if (!HasExploded)
        {
            Flask.SetActive(false);
            Fluid.SetActive(false);

            FlaskShattered.SetActive(true);

            HasExploded = true;
        }
    }

    public void Reset()
    {
        Debug.Log("Reset");

        HasExploded = false;

        for (int i = 0; i < Shards.Length; i++)
        {
            GameObject shard = Shards[i];
            shard.transform.position = initialPositions[i];
            shard.transform.rotation = initialRotations[i];
        }

        Flask.SetActive(true);
        Fluid.SetActive(true);

        FlaskShattered.SetActive(false);
    }
}
