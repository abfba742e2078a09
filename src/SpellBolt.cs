/*
 * Moves a rigidbody by forces. SeekTarget fixes a world target and gives a forward push of ten
 * times ForceScale. Update then adds each frame a unit pull toward the target, scaled by
 * ForceScale, plus noise. Start records the starting pose and, with a TargetObject, schedules the
 * first seek after SeekDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
public class SpellBolt : MonoBehaviour {
    /// <summary>
    /// Pushes a rigidbody toward a target with noise and stops within StopSeekingDistance. Two
    /// seconds later it returns to its start, and with a TargetObject it seeks again two seconds
    /// after that.
    /// </summary>
    public Vector3 WorldSpaceTarget = Vector3.zero;
    public float StopSeekingDistance = 0.2f;
    public float ForceScale = 0.1f;
    public float NoiseScale = 0.01f;
    public bool IsSeeking = false;
    Rigidbody rigidBody;

    Vector3 initialPosition;
    Quaternion initialRotation;
    public bool DelayedSeek = true;
    public float SeekDelay = 4;
    public GameObject TargetObject;
    // Use this for initialization
    void Start () {
        rigidBody = GetComponent<Rigidbody>();
        initialPosition = transform.position;
        initialRotation = transform.rotation;
        if (TargetObject != null)
        {
            StartCoroutine(seekAfterSeconds(SeekDelay, TargetObject));
        }
	}
	
	// Update is called once per frame
	void Update () {

        if (IsSeeking)
        {
            float distance = (transform.position - WorldSpaceTarget).magnitude;
            if (distance <= StopSeekingDistance)
            {
                StopSeeking();
            }

            Vector3 force = (WorldSpaceTarget - transform.position).normalized * ForceScale;
            force += noise(Time.time);

            rigidBody.AddForce(force);
        }
	}

    public void SeekTarget(Vector3 target)
    {
        WorldSpaceTarget = target;
        IsSeeking = true;
        rigidBody.AddForce(transform.forward * 10 * ForceScale);
    }

    public void SeekTarget(GameObject target)
    {
        // The object's position is read once here, so later movement of that object is not
        // followed.
        SeekTarget(target.transform.position);
    }

    public void StopSeeking()
    {
        IsSeeking = false;

        StartCoroutine(reset());
    }

    /// <summary>
    /// All three axes scale the same Perlin sample, so the noise pushes along the diagonal: a
    /// sample of 0.75 gives 0.5 per axis, which times NoiseScale 0.01 is 0.005.
    /// </summary>
    Vector3 noise(float t)
    {
        Vector3 dist = Vector3.one;
        for(int i = 0; i < 3; i++)
        {
            dist[i] *= 2.0f * (Mathf.PerlinNoise(t, 0) - 0.5f);
        }
        return dist * NoiseScale;
    }

    IEnumerator seekAfterSeconds(float seconds, GameObject target)
    {
        yield return new WaitForSeconds(seconds);
        SeekTarget(target);
    }

    IEnumerator reset()
    {
        yield return new WaitForSeconds(2.0f);
        // Restores the pose recorded in Start. With a TargetObject, the cycle of seek, stop and
        // reset then repeats.
        transform.position = initialPosition;
        transform.rotation = initialRotation;
        if (TargetObject != null)
        {
            StartCoroutine(seekAfterSeconds(2.0f, TargetObject));
        }
    }
}
