/*
 * Moves objectToMove in a straight line from startPoint to endPoint at constant speed over
 * totalMoveSeconds, starting over each time MoveObject is called.
 */
using UnityEngine;

public class ObjectMover : MonoBehaviour
{
    public GameObject objectToMove;
    public GameObject startPoint;
    public GameObject endPoint;
    public float totalMoveSeconds;

    private bool isInitialized;

    private bool isMoving;
    private float secondsMoving;

    public void Start()
    {
        // If any reference is missing or the duration is negative, Update does nothing for the
        // life of the component.
        isInitialized = objectToMove != null && startPoint != null && endPoint != null && totalMoveSeconds >= 0;
    }

    public void Update()
    {
        if (!isInitialized || !isMoving)
        {
            return;
        }

        secondsMoving += Time.deltaTime;
        if (secondsMoving >= totalMoveSeconds)
        {
            secondsMoving = totalMoveSeconds;
            isMoving = false;
        }

        // A zero duration gives a ratio of 1, jumping straight to the end; with 2 seconds, 0.5
        // seconds in gives 0.25.
        float oldToNewRatio = totalMoveSeconds > 0 ? secondsMoving / totalMoveSeconds : 1.0f;
        Vector3 startPointPosition = startPoint.transform.position;
        Vector3 endPointPosition = endPoint.transform.position;
        objectToMove.transform.position = startPointPosition + oldToNewRatio * (endPointPosition - startPointPosition);
    }

    public void MoveObject()
    {
        secondsMoving = 0.0f;
        isMoving = true;
    }
}
