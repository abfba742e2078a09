/*
 * Runs a puzzle as a state machine that Update advances once per frame. After Begin and a short
 * delay, the player performs a gesture, ingredients are taken from a drawer to the desk, each
 * ingredient dropped into the mortar is ground with the pestle, and once every ingredient is
 * ground the pouch step ends the puzzle. States handled in Update mostly act once and move on,
 * while callbacks from the gesture, ingredients, pestle and pouch set the next state. Each
 * callback removes its own listener, so one registration triggers it once.
 */
using UnityEngine;

public class ErumpentPuzzle : MonoBehaviour
{
    public enum ErumpentPuzzleState
    {
        NotStarted,
        DelayStart,
        ShowGesture,
        PerformGesture,
        HideGesture,
        ShowInstructionScroll,
        OpenDrawer,
        WaitForDrawerToOpen,
        AnimatingIngredientsToDesk,
        WaitForIngredients,
        CloseDrawer,
        BeginPuzzle,
        InPuzzle,
        IngredientFallIntoMortar,
        WaitForFall,
        BeginGrinding,
        Grinding,
        EndGrinding,
        StartPouch,
        WaitForPouch,
        WaitForPouchAnim,
        PuzzleComplete,
        DelayExit,
        Exit
    }

    /// <summary>
    /// Current step. Update reads it each frame and event callbacks overwrite it; NotStarted does
    /// nothing until Begin is called.
    /// </summary>
    public ErumpentPuzzleState kState;

    public Mortar kMortar;
    public Pestle kPestle;
    public GestureHandler kGesture;
    public Drawer kDrawer;
    public MuskIngredient[] kIngredients;
    public MuskPouch kPouch;

    public ParticleSystem kSuccessParticles;
    public ParticleSystem kFailureParticles;

    public GvrAudioSource kSuccessfulPlacementAudio;

    public GenericScroll kInstructionsScroll;
    public GenericScroll.ScrollData kInstructionsScrollData_IngredientOrder;
    public GenericScroll.ScrollData kInstructionsScrollData_Grind;
    public GenericScroll.ScrollData kInstructionsScrollData_Pouch;

    public ShedLevelManager kLevelManager;

    /// <summary>
    /// Compared with kIngredients.Length to know when every ingredient has reached the desk; reset
    /// to zero once they all have.
    /// </summary>
    int numberOfIngredientsAnimatedToDesk = 0;
    /// <summary>
    /// Counts ground ingredients. It picks the VO lines at 1 and 3 and ends grinding when it equals
    /// kIngredients.Length; it is never reset.
    /// </summary>
    int numberOfIngredientsGround = 0;

    AudioManager audioManager;

    // Manual parameters
    const float gestureReminderDelay = 5f;

    // How long to wait after the pouch animation before ending the puzzle
    public float kEndPuzzleDelay = 0.5f;

    // Private data
    Timer delayTimer = new Timer(2);
    Timer tempWaitForPouchAnim = new Timer(2);

    /// <summary>
    /// Entry point. Mortar, pestle and pouch stay hidden until ShowInstructionScroll turns them on,
    /// and DelayStart first runs out the delayTimer created with the field.
    /// </summary>
    public void Begin()
    {
        audioManager = Singleton<AudioManager>.Instance;

        kState = ErumpentPuzzleState.DelayStart;

        kMortar.gameObject.SetActive(false);
        kPestle.gameObject.SetActive(false);
        kPouch.gameObject.SetActive(false);
    }

    private void Update()
    {
        switch (kState)
        {
            case ErumpentPuzzleState.NotStarted:
                break;

            case ErumpentPuzzleState.DelayStart:
                if (delayTimer.UpdateAndCheckIfElapsed())
                {
                    delayTimer.Reset();
                    kState = ErumpentPuzzleState.ShowGesture;
                }
                break;

            // Runs once. The instruction VO plays only if the gesture has not been explained yet.
            // The reminder timer is the spacing plus the length of the last VO, so a reminder
            // never starts over that line.
            case ErumpentPuzzleState.ShowGesture:
                kGesture.gameObject.SetActive(true);
                kGesture.OnComplete.AddListener(OnGestureComplete);

                // Start with short VO
                if(!Singleton<VOManager>.Instance.GestureHasBeenExplained())
                {
                    Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_09_GESTURE_INSTRUCTIONS, VOManager.SLIGHT_PAUSE);
                }

                delayTimer = new Timer(VOManager.REMINDER_SPACING + Singleton<VOManager>.Instance.GetLastVOLength());
                kState = ErumpentPuzzleState.PerformGesture;
                break;

            // Repeats reminders until OnGestureComplete moves to HideGesture. Each reminder
            // rebuilds the timer from its own length, so reminders stay evenly spaced after each
            // line ends.
            case ErumpentPuzzleState.PerformGesture:
                if (delayTimer.UpdateAndCheckIfElapsed())
                {
                    Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_10_GESTURE_REMINDER, VOManager.SLIGHT_PAUSE);

                    delayTimer = new Timer(VOManager.REMINDER_SPACING + Singleton<VOManager>.Instance.GetLastVOLength());
                }
                break;

            case ErumpentPuzzleState.HideGesture:
                Singleton<VOManager>.Instance.SoftKillVO();
                kGesture.gameObject.SetActive(false);
                kState = ErumpentPuzzleState.ShowInstructionScroll;
                break;

            // Appear and Open are both queued on the scroll, which plays them in order, so the
            // scroll opens only after it has finished appearing.
            case ErumpentPuzzleState.ShowInstructionScroll:
                kMortar.gameObject.SetActive(true);
                kPestle.gameObject.SetActive(true);
                kPouch.gameObject.SetActive(true);
                kInstructionsScroll.SetData(kInstructionsScrollData_IngredientOrder);
                kInstructionsScroll.gameObject.SetActive(true);
                kInstructionsScroll.Appear();
                kInstructionsScroll.Open();
                kInstructionsScroll.Speed = 1.5f; // move the scroll animation a little faster than VO
                kState = ErumpentPuzzleState.OpenDrawer;
                break;

            // Activates every ingredient and starts the drawer, then moves on the next frame
            // without waiting for the drawer's finish event.
            case ErumpentPuzzleState.OpenDrawer:
                foreach (MuskIngredient i in this.kIngredients)
                {
                    i.gameObject.SetActive(true);
                }
                kMortar.gameObject.SetActive(true);
                kState = ErumpentPuzzleState.AnimatingIngredientsToDesk;
                kDrawer.Open();
                break;

            case ErumpentPuzzleState.WaitForDrawerToOpen:
                break;

            // The listener is added before AnimateToDesk so the finish event of each ingredient is
            // counted. The state then idles in WaitForIngredients until the last one arrives.
            case ErumpentPuzzleState.AnimatingIngredientsToDesk:
                Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_14_ERUMPENT_PUZZLE_INTRO, VOManager.SLIGHT_PAUSE);

                foreach (MuskIngredient i in kIngredients)
                {
                    i.OnFinishAnimateToDesk.AddListener(OnIngredientFinishAnimatingToDesk);

                    i.AnimateToDesk();
                }

                this.kState = ErumpentPuzzleState.WaitForIngredients;
                break;

            case ErumpentPuzzleState.WaitForIngredients:
                break;

            case ErumpentPuzzleState.CloseDrawer:
                kDrawer.Close();

                kState = ErumpentPuzzleState.BeginPuzzle;
                break;

            // Both mortar events are subscribed on every ingredient. Each handler unsubscribes
            // only from the ingredient that fired it, so the rest keep listening for later drops.
            case ErumpentPuzzleState.BeginPuzzle:
                foreach (MuskIngredient i in kIngredients)
                {
                    i.OnBeginFallIntoMortar.AddListener(OnIngredientFallIntoMortar);
                    i.OnPlacedInMortar.AddListener(OnIngredientPlacedInMortar);
                }

                kState = ErumpentPuzzleState.InPuzzle;
                break;

            // Sets the shared static sBlockClick flag, which stays set until EndGrinding clears
            // it. The scroll swaps to the grinding page, and WaitForFall lasts until
            // OnIngredientPlacedInMortar moves on.
            case ErumpentPuzzleState.IngredientFallIntoMortar:
                MuskIngredient.sBlockClick = true;
                kInstructionsScroll.CloseAndOpenWithNewData(kInstructionsScrollData_Grind);

                kPestle.Pickup();
                kState = ErumpentPuzzleState.WaitForFall;
                break;

            case ErumpentPuzzleState.BeginGrinding:
                {
                    kPestle.OnFinishGrindEvent.AddListener(OnFinishGrind);
                    kPestle.ActivateGrinding();
                }
                kState = ErumpentPuzzleState.Grinding;
                break;

            case ErumpentPuzzleState.Grinding:
                break;

            // Undoes the changes made for the fall: the scroll goes back to the ingredient order,
            // clicks are unblocked, and the pestle is set to idle. InPuzzle then waits for the
            // next ingredient.
            case ErumpentPuzzleState.EndGrinding:
                kInstructionsScroll.CloseAndOpenWithNewData(kInstructionsScrollData_IngredientOrder);
                MuskIngredient.sBlockClick = false;
                kPestle.kState = Pestle.PestleState.IdleInactive;

                kState = ErumpentPuzzleState.InPuzzle;
                break;

            // The pouch is set to Idle only now, after grinding, and its mortar event leads to
            // OnPouchToMortar.
            case ErumpentPuzzleState.StartPouch:
                kInstructionsScroll.CloseAndOpenWithNewData(kInstructionsScrollData_Pouch);
                kPouch.OnPouchToMortar.AddListener(OnPouchToMortar);
                kPouch.kState = MuskPouch.PouchState.Idle;
                kState = ErumpentPuzzleState.WaitForPouch;
                break;

            case ErumpentPuzzleState.WaitForPouch:
                break;

            case ErumpentPuzzleState.WaitForPouchAnim:
                break;

            // Waits out the kEndPuzzleDelay timer that OnPouchFinishAnimating created.
            case ErumpentPuzzleState.DelayExit:
                if (delayTimer.UpdateAndCheckIfElapsed())
                {
                    kState = ErumpentPuzzleState.PuzzleComplete;
                }
                break;

            // Moves to Exit, which the default case ignores, so the outro VO and EndPuzzle run
            // exactly once.
            case ErumpentPuzzleState.PuzzleComplete:
                Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_15_ERUMPENT_PUZZLE_OUTRO, VOManager.SLIGHT_PAUSE);

                kLevelManager.EndPuzzle(EBeastPuzzle.Erumpent);
                kState = ErumpentPuzzleState.Exit;
                break;


            default:
                break;
        }
    }

    void OnGestureComplete()
    {
        this.kGesture.OnComplete.RemoveListener(OnGestureComplete);
        kState = ErumpentPuzzleState.HideGesture;
    }

    void OpenInstructionScrollOrder(GenericScroll scroll)
    {
        kInstructionsScroll.OnFinishClose.RemoveListener(OpenInstructionScrollOrder);
        kInstructionsScroll.SetData(kInstructionsScrollData_IngredientOrder);
        kInstructionsScroll.Open();
    }

    void OpenInstructionScrollGrinding(GenericScroll scroll)
    {
        kInstructionsScroll.OnFinishClose.RemoveListener(OpenInstructionScrollGrinding);
        kInstructionsScroll.SetData(kInstructionsScrollData_Grind);
        kInstructionsScroll.Open();
    }

    void OpenInstructionScrollPouch(GenericScroll scroll)
    {
        kInstructionsScroll.OnFinishClose.RemoveListener(OpenInstructionScrollPouch);
        kInstructionsScroll.SetData(kInstructionsScrollData_Pouch);
        kInstructionsScroll.Open();
    }

    /// <summary>
    /// Example with four ingredients: the fourth call brings the count to 4, which equals Length,
    /// so the count is reset and the drawer closes.
    /// </summary>
    void OnIngredientFinishAnimatingToDesk(MuskIngredient ingredient)
    {
        numberOfIngredientsAnimatedToDesk++;
        ingredient.OnFinishAnimateToDesk.RemoveListener(OnIngredientFinishAnimatingToDesk);

        if (numberOfIngredientsAnimatedToDesk == kIngredients.Length)
        {
            numberOfIngredientsAnimatedToDesk = 0;
            kState = ErumpentPuzzleState.CloseDrawer;
        }
    }

    void OnIngredientFallIntoMortar(MuskIngredient ingredient)
    {
        ingredient.OnBeginFallIntoMortar.RemoveListener(OnIngredientFallIntoMortar);
        kState = ErumpentPuzzleState.IngredientFallIntoMortar;
    }

    /// <summary>
    /// Success particles and audio play here, at placement, and grinding starts on the next frame.
    /// </summary>
    void OnIngredientPlacedInMortar(MuskIngredient ingredient)
    {
        ingredient.OnPlacedInMortar.RemoveListener(OnIngredientPlacedInMortar);
        kSuccessParticles.Play();
        kSuccessfulPlacementAudio.Play();
        kState = ErumpentPuzzleState.BeginGrinding;
    }

    /// <summary>
    /// Deactivates the ingredient that was in the mortar and clears the reference. Example with
    /// four ingredients: the first grind plays a positive comment and the third plays the
    /// nearly-done line. The fourth goes to StartPouch, while earlier ones return through
    /// EndGrinding. With three ingredients, the third grind plays the nearly-done line and also
    /// ends grinding.
    /// </summary>
    void OnFinishGrind(MuskIngredient ingredient)
    {
        kPestle.OnFinishGrindEvent.RemoveListener(OnFinishGrind);

        kMortar.kIngredientInMortar.gameObject.SetActive(false);
        kMortar.kIngredientInMortar = null;
        numberOfIngredientsGround++;

        if(numberOfIngredientsGround == 1)
        {
            Singleton<VOManager>.Instance.PlayPositiveComment(VOManager.VO_SPACING);
        }
        else if(numberOfIngredientsGround == 3)
        {
            Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_41_ALL_NEARLY_DONE, VOManager.VO_SPACING);
        }

        if (numberOfIngredientsGround == kIngredients.Length)
        {
            kState = ErumpentPuzzleState.StartPouch;
            kSuccessParticles.Play();
            kPestle.StopGrinding();
        }
        else
        {
            kState = ErumpentPuzzleState.EndGrinding;
        }
    }
    /// <summary>
    /// Switches from the pouch's mortar event to its finish-animating event. It puts the scroll
    /// speed back from 1.5 to 1 and queues the scroll's Disappear.
    /// </summary>
    void OnPouchToMortar()
    {
        kPouch.OnPouchToMortar.RemoveListener(OnPouchToMortar);
        kPouch.OnPouchFinishAnimating.AddListener(OnPouchFinishAnimating);
        kInstructionsScroll.Speed = 1f;
        kInstructionsScroll.Disappear();
        kState = ErumpentPuzzleState.WaitForPouchAnim;
    }

    void OnPouchFinishAnimating()
    {
        kPouch.OnPouchFinishAnimating.RemoveListener(OnPouchFinishAnimating);
        delayTimer = new Timer(kEndPuzzleDelay);
        kState = ErumpentPuzzleState.DelayExit;
    }
}
