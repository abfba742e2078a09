/*
 * Handles the player's wand, cursor and held item each frame. Update aims the wand at the input
 * manager's target, releases any held item on a controller click, then drives the cursor,
 * highlight, hover audio and wand flow target from the raycaster's hit. Hits tagged
 * INTERACTIVE_GEO are highlighted and pull the flow target to the hit point. A click on any hit
 * collider goes to Interact, which plays a burst and spell sound only when the object's OnClick
 * succeeds. Hold and Release keep at most one IHoldable in HeldItem, and OverrideTarget pins the
 * flow target to an object, applied last each frame.
 */
using UnityEngine;

public class PlayerManager : Singleton<PlayerManager>
{

    public Wand PlayerWand;
    public PointerController PlayerCursor;

    public IHoldable HeldItem;
    private InputManager inputManager;

    public WandFlow flow;
    private bool overrideFlowTarget;
    private GameObject flowOverrideTarget;

    public GameObject wandTip;
    public PlayerProgression Progression = new PlayerProgression();

    /// <summary>
    /// inputManager is taken from a component on the same GameObject, and Update depends on it
    /// being present.
    /// </summary>
    void Awake()
    {
        if (inputManager == null)
        {
            inputManager = GetComponent<InputManager>();
        }
    }

    public bool IsHoldingItem
    {
        get { return HeldItem != null; }
    }

    public void OnControllerConnected(InputManager manager, GvrController controller)
    {
        Debug.Log("Controller has been connected, enabling the wand.");
        PlayerWand.OnControllerConnected();
    }

    public void OnControllerDisconnected(InputManager manager, GvrController controller)
    {
        Debug.LogWarning("Controller has been disconnected, disabling the wand.");
        PlayerWand.OnControllerDisconnected();
    }

    /// <summary>
    /// The one-argument form always passes dropCurrent as true, so it swaps out any item already
    /// held.
    /// </summary>
    public void Hold(GameObject itemObject)
    {
        Hold(itemObject, true);
    }
    
    public void OverrideTarget(GameObject target)
    {
        overrideFlowTarget = true;
        flowOverrideTarget = target;
    }

    public void StopOverrideTarget()
    {
        overrideFlowTarget = false;
        flowOverrideTarget = null;
    }

    public void Hold(GameObject itemObject, bool dropCurrent)
    {
        // An is-test on null is false, so an object without an IInteractive also ends in the error
        // branch.
        IInteractive interactive = itemObject.GetComponent<IInteractive>();
        if (interactive is IHoldable)
        {
            IHoldable holdable = interactive as IHoldable;
            if (holdable != null)
            {
                if (IsHoldingItem)
                {
                    if (dropCurrent)
                    {
                        // The old item gets OnRelease before the new one gets OnHold.
                        Release();
                        HeldItem = holdable;
                        holdable.OnHold();
                    }
                    else
                    {
                        // With dropCurrent false the current item stays held and the new one is
                        // ignored.
                        Debug.LogWarning("Already holding an object, release the current object or use dropCurrent = true");
                    }
                }
                else
                {
                    HeldItem = holdable;
                    holdable.OnHold();
                }
            }
        }
        else
        {
            Debug.LogError("PlayerManager.Hold must take an object with an IHoldable component");
        }
    }

    public void Interact(GameObject pObject)
    {
        IClickable Clickable = pObject.GetComponent<IClickable>();
        // OnClick's return value decides whether the burst effect and spell sound run; false skips
        // both.
        if (Clickable != null && Clickable.OnClick())
        {
            // Do cool burst effect at the location
            if (Clickable is IInteractive
             && PlayerCursor != null
             && PlayerCursor.kHitEffect != null)
            {
                PlayerCursor.kHitEffect.DoSelectionBurst((IInteractive)Clickable);

                // Spell sound effect is meant for interactions with objects - makes sense to put it here rather than in OnWandClick and OnWandClickUp
                Singleton<AudioManager>.Instance.PlaySpellSoundEffect();
            }
        }
    }

    public void Release()
    {
        if (HeldItem != null)
        {
            HeldItem.OnRelease();
            HeldItem = null;
        }
        else
        {
            Debug.LogWarning("Tried to release an item but nothing is held.");
        }
    }

    void Update()
    {
        // Only update the wand if it is enabled.
        if (PlayerWand.Enabled)
        {
            PlayerWand.UpdateOrientation(inputManager.AimTarget);
        }

        // Release runs before the raycast handling, so one controller click can drop the held item
        // and also interact with whatever collider is under the pointer.
        if (GvrController.ClickButtonDown)
        {
            if (HeldItem != null)
            {
                Release();
            }
        }

        if (!inputManager.Raycaster.IsHitting)
        {
            // If not hitting anything in the scene
            PlayerCursor.UpdatePointer(false, inputManager.Raycaster.CurrentHitDistance, inputManager.AimTarget, inputManager.AimSurfaceNormal, inputManager.Raycaster);
            // With nothing hit, the highlight and hover audio are switched off, while the flow
            // target keeps its last value.
            PlayerCursor.SetInteractiveHighlight(false);
            Singleton<AudioManager>.Instance.UpdateWandHoverAudio(false);
        }
        else // If hitting something in the scene
        {
            // We hit something
            PlayerCursor.UpdatePointer(true, inputManager.Raycaster.CurrentHitDistance, inputManager.AimTarget, inputManager.AimSurfaceNormal, inputManager.Raycaster);
            if (inputManager.Raycaster.CurrentHitInfo.collider != null)
            {
                GameObject intersectObject = inputManager.Raycaster.CurrentHitInfo.collider.gameObject;
                if (intersectObject.tag == "INTERACTIVE_GEO")
                {
                    PlayerCursor.SetInteractiveHighlight(true);
                    Singleton<AudioManager>.Instance.UpdateWandHoverAudio(true);
                    // The target sits 0.03 units off the surface along the hit normal. Only
                    // INTERACTIVE_GEO hits move it; other hits leave it where it was.
                    flow.SetTarget(inputManager.Raycaster.CurrentHitInfo.point + inputManager.Raycaster.CurrentHitInfo.normal*0.03f);
                }
                else
                {
                    PlayerCursor.SetInteractiveHighlight(false);
                    Singleton<AudioManager>.Instance.UpdateWandHoverAudio(false);
                }
                // The mouse's left button counts for interaction here, but not for releasing the
                // held item above.
                if (GvrController.ClickButtonDown || Input.GetMouseButtonDown(0))
                {
                    Interact(intersectObject);
                }

            }
            else
            {
                // A hit without a collider turns off only the hover audio; the highlight keeps its
                // previous setting.
                Singleton<AudioManager>.Instance.UpdateWandHoverAudio(false);
            }
        }

        if (overrideFlowTarget)
        {
            // This runs after the hit handling, so while an override is set it replaces any target
            // set earlier in this frame.
            flow.SetTarget(flowOverrideTarget.transform.position);
        }
    }
}
