/*
 * Plays a puzzle's opening sequence. Start activates the configured objects, parents the drawer
 * set under the drawer, opens the drawer and records where the scroll starts. Update then runs a
 * state machine. It waits for the drawer to report Open, slides the scroll into the drawer over
 * scrollTimerTotal seconds and hides it. Next it detaches and triggers every PotionOutOfDrawer,
 * then waits for all of them to report COMPLETE before closing the drawer and entering ACTIONS.
 * OUTRO and COMPLETE get no handling here, and Start and Update are virtual so subclasses can
 * replace them.
 */
using UnityEngine;

public class BasePuzzle : MonoBehaviour {

    public enum BasePuzzleState
    {
        WAITING_FOR_DRAWER,
        WAITING_FOR_SCROLL,
        INTRO,
        ACTIONS,
        OUTRO,
        COMPLETE
    }
    public GameObject[] activateTheseOnStartInDrawer;
    public GameObject[] activateTheseOnStart;
    public BasePuzzleState state;
    private Vector3 objStartPos;
    private float timerCurrent = 0;
    /// <summary>
    /// Length in seconds of the scroll's slide into the drawer, and also the divisor of the Lerp
    /// fraction, so it must not be zero.
    /// </summary>
    private float scrollTimerTotal = 5;
    public GameObject scroll;
    public Drawer drawer;
    private LevelManager levelManager;
    /// <summary>
    /// Makes INTRO trigger the potions only on its first frame; every later INTRO frame just polls
    /// them for completion.
    /// </summary>
    private bool firstRun = true;
    public PotionOutOfDrawer[] ObjectsToGoToDesk;

    virtual protected void Start () {
        foreach(GameObject obj in activateTheseOnStartInDrawer)
        {
            obj.SetActive(true);
            // Parenting to the drawer makes these objects move with it as it opens and closes.
            obj.transform.parent = drawer.transform;
        }

        foreach (GameObject obj in activateTheseOnStart)
        {
            obj.SetActive(true);
        }
        drawer.Open();
        state = BasePuzzleState.WAITING_FOR_DRAWER;
        // Captured once, so the Lerp in WAITING_FOR_SCROLL always starts from this point and not
        // from wherever the scroll is on that frame.
        objStartPos = scroll.transform.position;
        timerCurrent = 0;
    }
    virtual protected void Update () {
        switch (state)
        {
            case BasePuzzleState.WAITING_FOR_DRAWER:
                if (drawer.kState == Drawer.DrawerState.Open)
                {
                    state = BasePuzzleState.WAITING_FOR_SCROLL;
                }
                break;
            case BasePuzzleState.INTRO:
                if (firstRun)
                {
                    foreach (var item in ObjectsToGoToDesk)
                    {
                        // Clearing the parent stops the potion following the drawer transform,
                        // which is closed once every potion has finished.
                        item.gameObject.transform.parent = null;
                        item.trigger();
                    }
                    firstRun = false;
                }
                else
                {
                    bool done = true;
                    foreach (var item in ObjectsToGoToDesk)
                    {
                        // done stays true only while every potion is COMPLETE; with an empty array
                        // it is true at once, and the state moves straight to ACTIONS.
                        done &= item.state == PotionOutOfDrawer.PotionState.COMPLETE;
                    }
                    if (done)
                    {
                        state = BasePuzzleState.ACTIONS;
                        if (drawer.kState == Drawer.DrawerState.Open)
                        {
                            drawer.Close();
                        }
                    }
                }
                break;
            case BasePuzzleState.WAITING_FOR_SCROLL:
                // These two calls run on every frame of this state, not once, so the trigger is
                // set again each frame until the slide ends.
                scroll.GetComponentInChildren<ScrollGraphorn>().anim.SetTrigger("Click2");
                scroll.GetComponentInChildren<ScrollGraphorn>().State = ScrollGraphorn.ScrollState.Closing;
                timerCurrent += Time.deltaTime;
                // Vector3.Lerp clamps the fraction to 1, so the scroll stops at the drawer. For
                // example, after 2.5 of 5 seconds it sits halfway there.
                scroll.transform.position = Vector3.Lerp(objStartPos, drawer.gameObject.transform.position, timerCurrent / scrollTimerTotal);
                if (timerCurrent >= scrollTimerTotal)
                {
                    // Once the timer reaches the total, the scroll is parented to the drawer and
                    // hidden before the potions are triggered.
                    scroll.transform.parent = drawer.gameObject.transform;
                    scroll.SetActive(false);
                    state = BasePuzzleState.INTRO;
                }
                break;
            case BasePuzzleState.ACTIONS:
                break;
            default:
                break;
        }
	}
}
