/*
 * Turns a music box side a quarter turn around Y on each click, easing over kMoveTime. kFace
 * indexes faceRotations, and clicks are refused while the side moves. kFace must be 0 to 3 when a
 * click arrives.
 */
using UnityEngine;
using UnityEngine.Events;

public class MusicBoxRotate : MonoBehaviour, IClickable
{
    public bool kMoving;
    public int kFace;

	public float kMoveTime = 1.0f;

    int[] faceRotations = { 0, 90, 180, 270, 360 };

    float timer = 0;
    int startRotation = 0;

    public bool OnClick()
    {
        if (kMoving) { return false; }

		kMoving = true;
		timer = 0;
		startRotation = faceRotations[kFace];

        //Increment the face
        kFace++;

        return true;
    }

    void Start()
    {
        transform.rotation = Quaternion.Euler(0, faceRotations[kFace], 0);
    }

    void Update()
    {
        if (kMoving)
        {
            timer += Time.deltaTime;

            transform.rotation = Quaternion.Euler(0, Mathf.Lerp(startRotation, faceRotations[kFace], timer / kMoveTime), 0);

            if (timer >= kMoveTime)
            {
                transform.rotation = Quaternion.Euler(0, faceRotations[kFace], 0);

                kMoving = false;

                // Index 4 is 360 degrees, the same as 0, so it wraps. Example: kFace 3, a click
                // lerps from 270 to 360, then kFace becomes 0.
                if (kFace == faceRotations.Length - 1)
                {
                    kFace = 0;
                }
            }
        }
    }
}
