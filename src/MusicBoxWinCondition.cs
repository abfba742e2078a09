/*
 * Each frame it checks whether every MusicBoxRotate child is still and shows the same face index.
 * When that holds, it sets kWon, raises OnCompletePuzzle once, and from then on spins the box ever
 * faster.
 */
using UnityEngine;
using UnityEngine.Events;

public class MusicBoxWinCondition : MonoBehaviour
{
    public bool kWon;

    MusicBoxRotate[] sides;

    // -----------------------------
    // Events for parent to listen
    // -----------------------------
    public UnityEvent OnCompletePuzzle = new UnityEvent();

    // -----------------------------

    void Start()
    {
        sides = GetComponentsInChildren<MusicBoxRotate>();
    }

    float fasterSpin;
    void Update()
    {
        if (!kWon)
        {
            // f holds the first side's face, and -1 means no side has been seen yet. With no sides
            // the loop does nothing and the puzzle counts as won at once.
            int f = -1;

            foreach (MusicBoxRotate side in sides)
            {
                //If its moving, they're not in a correct position
                if (side.kMoving) { return; }

                if (f == -1)
                {
                    f = side.kFace;
                }
                else
                {
                    //If they don't match its incorrect
                    if (f != side.kFace) { return; }
                }
            }

            kWon = true;
            OnCompletePuzzle.Invoke();
        }

        else
        {
            // fasterSpin grows by 5 each second and is applied as degrees per frame, so the spin
            // keeps speeding up.
            fasterSpin += Time.deltaTime * 5.0f;
            transform.Rotate(Vector3.up, fasterSpin);
        }
    }
}
