/*
 * Runs the Graphorn potion puzzle as a state machine that Update advances one case per frame.
 * Begin hides the puzzle props and starts a short delay. Each action state does its work once and
 * moves on. Each wait state idles until a callback from the gesture, the potions, the medicine
 * bottle or the cauldron sets the next state, and that callback removes its own listener. The
 * player must pour green, purple, then red into the cauldron, and any wrong pour resets progress.
 * After the outro, the level manager is told the puzzle ended and the machine parks in Exit, which
 * no case handles.
 */
using UnityEngine;
using UnityEngine.Events;

public class GraphornPuzzle : MonoBehaviour 
{
	public enum GraphornPuzzleState
	{
		NotStarted,
		DelayStart,
		ShowGesture,
		PerformGesture,
		HideGesture,
		ShowInstructionScroll,
		OpenDrawer,
		WaitForDrawerToOpen,
		AnimatingPotionsToDesk,
		WaitForPotions,
		CloseDrawer,
		BeginPuzzle,
		InPuzzle,
		PuzzleComplete,
		WaitForMedicineAnim,
		HideCauldron,
		WaitForCauldronEnd,
		DelayEndPuzzle,
		EndPuzzle,
		Exit
	}

	[Tooltip("Current state of the puzzle")]
	public GraphornPuzzleState kState;
	[Tooltip("Reference to the gesture for this puzzle")]
	public GestureHandler kGesture;
	[Tooltip("Reference to the drawer that contains the puzzle items")]
	public Drawer kDrawer;
	[Tooltip("Reference to the potions for this puzzle")]
	public PuzzlePotion[] kPotions;
	[Tooltip("Reference to the cauldron for this puzzle")]
	public Cauldron kCauldron;
	[Tooltip("Reference to the medicine bottle for finale of puzzle")]
	public MedicineBottle kMedicineBottle;
	[Tooltip("Reference to the instructions scroll")]
	public GenericScroll kInstructionsScroll;
	[Tooltip("Overlay texture and animation to use")]
	public GenericScroll.ScrollData kInstructionsScrollData;
	[Tooltip("Play when purple potion was give in correct order")]
	public ParticleSystem kPurpleSuccessParticles;
	[Tooltip("Play when red potion was give in correct order")]
	public ParticleSystem kRedSuccessParticles;
	[Tooltip("Play when green potion was give in correct order")]
	public ParticleSystem kGreenSuccessParticles;
	[Tooltip("Play when potion was incorrect given order")]
	public ParticleSystem kFailureParticles;
	[Tooltip("Play when potion puzzle has been completed")]
	public ParticleSystem kCompleteParticles;
	[Tooltip("Stop these towards the end of the puzzle")]
	public ParticleSystem[] kCauldronParticlesToStop;
	public float kEndPuzzleDelay = 0.5f;
	public ShedLevelManager kLevelManager;
	/// <summary>
	/// Counts desk-arrival callbacks and returns to 0 once every potion has reported.
	/// </summary>
	private int potionsFinishedAnimatingToDesk = 0;
	private int numberOfBottlesAnimated = 0;
	/// <summary>
	/// Position in sCorrectOrder of the colour expected next; 0 means no correct pours yet.
	/// </summary>
	private int potionOrderIndex = 0;

	/// <summary>
	/// Starts at 2 seconds for DelayStart, is replaced for gesture reminders, and is reset to
	/// kEndPuzzleDelay by OnCauldronEnd.
	/// </summary>
	private Timer delayTimer = new Timer(2f);
	private WaitForSeconds potionStaggerDelay = new WaitForSeconds(1f);
	/// <summary>
	/// Counted only while in PuzzleComplete, so the bottle appears 1.5 seconds after the last
	/// correct pour.
	/// </summary>
	private Timer medicineBottleDelay = new Timer(1.5f);

	private static PuzzlePotion.PotionColor[] sCorrectOrder = { PuzzlePotion.PotionColor.Green,
		PuzzlePotion.PotionColor.Purple,
		PuzzlePotion.PotionColor.Red
	};
	public int numberOfPotionsAnimatedToDrawer = 0;

	private void Awake()
	{

	}

	/// <summary>
	/// Expects the cauldron, potions and medicine bottle to be assigned, because
	/// SetStartActivations deactivates them before anything else runs.
	/// </summary>
	public void Begin()
	{
		SetStartActivations();
		kState = GraphornPuzzleState.DelayStart;
	}

	private void Update()
	{
		switch(kState)
		{
			case GraphornPuzzleState.NotStarted:
				break;
			case GraphornPuzzleState.DelayStart:
				if(delayTimer.UpdateAndCheckIfElapsed())
				{
					delayTimer.Reset();
					kState = GraphornPuzzleState.ShowGesture;
				}
				break;
			// The state changes in the same frame, so the gesture listener is added once per run.
			case GraphornPuzzleState.ShowGesture:
				kGesture.gameObject.SetActive(true);
				kGesture.OnComplete.AddListener(OnGestureComplete);
				if(!Singleton<VOManager>.Instance.GestureHasBeenExplained())
				{
					Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_09_GESTURE_INSTRUCTIONS, VOManager.SLIGHT_PAUSE);
				}
				// The first reminder waits for the length of the last VO plus REMINDER_SPACING, so
				// it does not start before the instruction line has had time to finish.
				delayTimer = new Timer(VOManager.REMINDER_SPACING + Singleton<VOManager>.Instance.GetLastVOLength());
				kState = GraphornPuzzleState.PerformGesture;
				break;
			case GraphornPuzzleState.PerformGesture:
				// Repeats the reminder each time the timer runs out, rebuilding the timer from the
				// reminder's own length, until OnGestureComplete switches to HideGesture.
				if(delayTimer.UpdateAndCheckIfElapsed())
				{
					Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_10_GESTURE_REMINDER, VOManager.SLIGHT_PAUSE);
					delayTimer = new Timer(VOManager.REMINDER_SPACING + Singleton<VOManager>.Instance.GetLastVOLength());
				}
				break;
			case GraphornPuzzleState.HideGesture:
				Singleton<VOManager>.Instance.SoftKillVO();
				kGesture.gameObject.SetActive(false);
				kState = GraphornPuzzleState.ShowInstructionScroll;
				break;
			case GraphornPuzzleState.ShowInstructionScroll:
				// The scroll gets its data before it is activated and opened, so it opens with
				// this puzzle's overlay.
				kInstructionsScroll.SetData(kInstructionsScrollData);
				kInstructionsScroll.gameObject.SetActive(true);
				kInstructionsScroll.Appear();
				kInstructionsScroll.Open();

				kState = GraphornPuzzleState.OpenDrawer;
				break;
			// Shows the potions and cauldron hidden by SetStartActivations, then moves to
			// AnimatingPotionsToDesk without waiting for the drawer to finish opening.
			case GraphornPuzzleState.OpenDrawer:
				foreach(PuzzlePotion potion in kPotions)
				{
					potion.gameObject.SetActive(true);
				}
				kCauldron.gameObject.SetActive(true);
				kState = GraphornPuzzleState.AnimatingPotionsToDesk;
				kDrawer.Open();
				break;
			// Nothing moves the puzzle into this state, so it would stall here.
			case GraphornPuzzleState.WaitForDrawerToOpen:
				break;
			// Each potion gets the arrival listener just before it starts animating, so every
			// arrival callback is heard.
			case GraphornPuzzleState.AnimatingPotionsToDesk:
				foreach(PuzzlePotion potion in kPotions)
				{
					potion.OnFinishAnimateToDesk.AddListener(OnPotionFinishAnimatingToDesk);
					potion.AnimateToDesk();
				}
				kState = GraphornPuzzleState.WaitForPotions;

				kCauldron.ActivateBaseSimmerAudio();
				break;
			// OnPotionFinishAnimatingToDesk leaves this state once all potions have arrived.
			case GraphornPuzzleState.WaitForPotions:
				break;
			case GraphornPuzzleState.CloseDrawer:
				kDrawer.Close();
				kState = GraphornPuzzleState.BeginPuzzle;
				break;
			// Pour listeners are attached only here, so a pour during the intro animations reaches
			// no handler.
			case GraphornPuzzleState.BeginPuzzle:
				Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_12_GRAPHORN_PUZZLE_INTRO, 0f);
				foreach(PuzzlePotion potion in kPotions)
				{
					potion.OnFinishPour.AddListener(OnPotionPoured);
				}
				kState = GraphornPuzzleState.InPuzzle;
				break;
			case GraphornPuzzleState.InPuzzle:
				break;
			// After the delay, the bottle is shown while the drawer reopens and the potions travel
			// back to it.
			case GraphornPuzzleState.PuzzleComplete:
				if(medicineBottleDelay.UpdateAndCheckIfElapsed())
				{
					kMedicineBottle.OnAnimationEnd.AddListener(OnMedicineAnimEnd);
					kMedicineBottle.gameObject.SetActive(true);

					kDrawer.Open();
					foreach(PuzzlePotion potion in kPotions)
					{
						potion.OnFinishAnimateToDrawer.AddListener(OnPotionFinishAnimatingToDrawer);
						potion.AnimateToDrawer();
					}
					kState = GraphornPuzzleState.WaitForMedicineAnim;
				}
				break;
			// OnMedicineAnimEnd leaves this state; the potions' return to the drawer runs on its
			// own callbacks.
			case GraphornPuzzleState.WaitForMedicineAnim:
				break;
			// Stops the listed cauldron particle systems before the cauldron disappears, and waits
			// for OnCauldronEnd.
			case GraphornPuzzleState.HideCauldron:
				Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_13_GRAPHORN_PUZZLE_OUTRO, 0f);
				kCauldron.OnFinishDisappearAnimation.AddListener(OnCauldronEnd);
				foreach(ParticleSystem ps in kCauldronParticlesToStop)
				{
					ps.Stop();
				}
				kCauldron.Disappear();
				kInstructionsScroll.Disappear();
				kState = GraphornPuzzleState.WaitForCauldronEnd;
				break;
			case GraphornPuzzleState.WaitForCauldronEnd:
				break;
			// Holds for kEndPuzzleDelay, 0.5 seconds by default, which OnCauldronEnd loads into
			// delayTimer.
			case GraphornPuzzleState.DelayEndPuzzle:
				if(delayTimer.UpdateAndCheckIfElapsed())
					kState = GraphornPuzzleState.EndPuzzle;
				break;
			// Reports the end only once, because the Exit state has no case.
			case GraphornPuzzleState.EndPuzzle:
				kLevelManager.EndPuzzle(EBeastPuzzle.Graphorn);
				kState = GraphornPuzzleState.Exit;
				break;
		}
	}

	private void SetStartActivations()
	{
		kCauldron.gameObject.SetActive(false);
		foreach(PuzzlePotion potion in kPotions)
		{
			potion.gameObject.SetActive(false);
		}
		kMedicineBottle.gameObject.SetActive(false);
	}

	#region CALLBACKS
	private void OnGestureComplete()
	{
		kGesture.OnComplete.RemoveListener(OnGestureComplete);
		kState = GraphornPuzzleState.HideGesture;
	}

	private void OnDrawerFinishOpen()
	{
		kDrawer.OnDrawFinishOpen.RemoveListener(OnDrawerFinishOpen);
		kState = GraphornPuzzleState.AnimatingPotionsToDesk;
	}

	/// <summary>
	/// With three potions, the count goes 1, 2, 3; at 3 it resets and the drawer is closed.
	/// Removing the listener means each potion is counted once.
	/// </summary>
	private void OnPotionFinishAnimatingToDesk(PuzzlePotion potion)
	{
		potionsFinishedAnimatingToDesk++;
		potion.OnFinishAnimateToDesk.RemoveListener(OnPotionFinishAnimatingToDesk);
		if(potionsFinishedAnimatingToDesk == kPotions.Length)
		{
			potionsFinishedAnimatingToDesk = 0;
			kState = GraphornPuzzleState.CloseDrawer;
		}
	}

	/// <summary>
	/// potionOrderIndex always stays below sCorrectOrder.Length while pours are scored, since
	/// reaching the length moves the state to PuzzleComplete and pours are scored only InPuzzle.
	/// </summary>
	private void OnPotionPoured(PuzzlePotion potion)
	{
		// Pours after completion or before BeginPuzzle are ignored, which also keeps
		// potionOrderIndex inside the array.
		if(kState != GraphornPuzzleState.InPuzzle)
			return;
		// Trace: green moves the index to 1, purple to 2, red to 3, which equals the length and
		// completes the puzzle. Green poured at index 1 does not match purple, so the index resets
		// to 0 and that green pour does not count as a new start.
		if(potion.kPotionColor == sCorrectOrder[potionOrderIndex])
		{
			potionOrderIndex++;
			// The null checks skip only the effects; the index has already advanced.
			if(kPurpleSuccessParticles != null && potion.kPotionColor == PuzzlePotion.PotionColor.Purple)
			{
				kPurpleSuccessParticles.Play();
				kCauldron.PlaySuccessSmokeAudio();
			}
			if(kRedSuccessParticles != null && potion.kPotionColor == PuzzlePotion.PotionColor.Red)
			{
				kRedSuccessParticles.Play();
				kCauldron.PlaySuccessSmokeAudio();
			}
			if(kGreenSuccessParticles != null && potion.kPotionColor == PuzzlePotion.PotionColor.Green)
			{
				Singleton<VOManager>.Instance.PlayPositiveComment(VOManager.VO_SPACING);
				kGreenSuccessParticles.Play();
				kCauldron.PlaySuccessSmokeAudio();
			}
			if(potionOrderIndex == sCorrectOrder.Length)
			{
				kCompleteParticles.Play();
				kCauldron.ActivateMagicSimmerAudio();
				kState = GraphornPuzzleState.PuzzleComplete;
			}
		}
		else
		{
			// Failure effects play only when kFailureParticles is assigned. Random.value lies
			// between 0 and 1, so the negative comment plays on about 65 percent of wrong pours.
			if(kFailureParticles != null)
			{
				kFailureParticles.Play();
				kCauldron.PlayFailureSmokeAudio();
				if(Random.value < 0.65f)
				{
					Singleton<VOManager>.Instance.PlayNegativeComment(VOManager.VO_SPACING);
				}
			}
			// The reset happens whether or not the failure effects played.
			potionOrderIndex = 0;
		}
	}

	private void OnMedicineAnimEnd()
	{
		kMedicineBottle.OnAnimationEnd.RemoveListener(OnMedicineAnimEnd);
		kState = GraphornPuzzleState.HideCauldron;
	}

	/// <summary>
	/// Once every potion is back, the drawer closes and each potion is animated into it.
	/// </summary>
	private void OnPotionFinishAnimatingToDrawer(PuzzlePotion potion)
	{
		numberOfPotionsAnimatedToDrawer++;
		potion.OnFinishAnimateToDrawer.RemoveListener(OnPotionFinishAnimatingToDrawer);
		if(numberOfPotionsAnimatedToDrawer == kPotions.Length)
		{
			numberOfPotionsAnimatedToDrawer = 0;
			kDrawer.Close();
			foreach(PuzzlePotion drawerPotion in kPotions)
			{
				drawerPotion.AnimateIntoDrawer();
			}
		}
	}

	/// <summary>
	/// Loads the end delay into delayTimer before switching state, so DelayEndPuzzle counts from
	/// this moment.
	/// </summary>
	private void OnCauldronEnd()
	{
		kCauldron.OnFinishDisappearAnimation.RemoveListener(OnCauldronEnd);
		delayTimer.Reset(kEndPuzzleDelay);
		kState = GraphornPuzzleState.DelayEndPuzzle;
	}
	#endregion
}
