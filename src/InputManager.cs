using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

#region

using UnityEngine;

#endregion


/// <summary>
/// Class that provides a pipeline for polling inputs and querying input states.
/// </summary>
public class InputManager : Singleton<InputManager>
{
    #region NESTED

    #region PUBLIC

    /// <summary>
    /// Serializable so listeners can be wired in the Inspector; listeners receive this manager and
    /// the controller component.
    /// </summary>
    [System.Serializable]
    public class GvrControllerEvent : UnityEvent<InputManager, GvrController>
    {
    }

    #endregion

    #endregion

    #region MEMBERS

    #region PRIVATE

    /// <summary>
    /// The last touch position.
    /// </summary>
    private Vector2 previousTouchPosition = Vector2.zero;

    /// <summary>
    /// The current touch position.
    /// </summary>
    private Vector2 currentTouchPosition = Vector2.zero;

    /// <summary>
    /// The current touch delta.
    /// </summary>
    private Vector2 currentTouchDelta = Vector2.zero;

    /// <summary>
    /// Together with offsetMultiply this maps a 0..1 touch position to -1..1 with Y flipped: (0.75,
    /// 0.25) gives (0.5, 0.5).
    /// </summary>
    private Vector2 offsetPlus = new Vector2(-0.5f, -0.5f);
    /// <summary>
    /// Applied after offsetPlus; the negative Y scale makes the top of the touchpad come out as
    /// positive Y.
    /// </summary>
    private Vector2 offsetMultiply = new Vector2(2, -2);    

    #endregion
    #region PUBLIC
    
    /// <summary>
    /// Maximum distance to cast rays.
    /// </summary>
    [Tooltip("Maximum distance to cast rays.")]
    public float RayDistance = 100f;

    /// <summary>
    /// Distance back up the ray from the hit point.
    /// </summary>
    [Tooltip("Distance back up the ray from the hit point.")]
    public readonly float AimToHitDistance = 0.05f;

    /// <summary>
    /// Current point in the scene we are aiming at.
    /// </summary>
    [Tooltip("Current point in scene we are aiming at.")]
    public Vector3 AimTarget = Vector3.forward;

    /// <summary>
    /// Surface normal at the point in the scene we are aiming at.
    /// </summary>
    [Tooltip("Surface normal at the point in the scene we are aiming at.")]
    public Vector3 AimSurfaceNormal = Vector3.up;

    /// <summary>
    /// If true raycast from wand else raycast from the main camera.
    /// </summary>
    [Tooltip("If true raycast from wand else raycast from the main camera.")]
    public bool RaycastFromWand = true;

    /// <summary>
    /// Owns the hit state for the scene; level managers write depth map settings into it when a
    /// level starts.
    /// </summary>
    public RaycastManager Raycaster = new RaycastManager();

    /// <summary>
    /// Latched on TouchDown and cleared on TouchUp, so it stays true across frames while the finger
    /// rests on the pad.
    /// </summary>
    public bool IsTouching;

    /// <summary>
    /// Cached state of the controller before we evaluate the new state.
    /// </summary>
    [HideInInspector]
    public GvrConnectionState PreviousControllerState = GvrConnectionState.Disconnected;

    /// <summary>
    /// Raised from checkConnection only on a state change, not every frame; IsConnected is still
    /// false while these listeners run.
    /// </summary>
    public GvrControllerEvent OnGvrControllerConnected;
    public GvrControllerEvent OnGvrControllerDisconnected;
    public GvrControllerEvent OnGvrControllerError;

    public GvrController Controller;

    public GameObject HandPivot;

    #endregion
    #region PROPERTIES

    /// <summary>
    /// Returns true if the controller is currently connected.
    /// </summary>
    public bool IsConnected { get; private set; }

    public Vector2 CurrentTouchPosition => currentTouchPosition;

    public Vector2 PreviousTouchPosition => previousTouchPosition;

    public Vector2 TouchDelta => currentTouchDelta;

    /// <summary>
    /// Flips the delta's Y as 1 - y, unlike the NDC properties which negate it, so a zero delta
    /// comes out as (0, 1).
    /// </summary>
    public Vector2 NormalizedTouchDelta
    {
        get
        {
            Vector2 new_touch_delta = TouchDelta;
            new_touch_delta.y = 1f - new_touch_delta.y;
            return new_touch_delta;           
        }
    }

    /// <summary>
    /// Current touch position in NDC
    /// </summary>
    public Vector2 CurrentNormalizedTouchPosition => Vector2.Scale(offsetMultiply, CurrentTouchPosition + offsetPlus);

    /// <summary>
    /// Previous touch position in NDC space.
    /// Y has been inverted.
    /// </summary>
    public Vector2 PreviousNormalizedTouchPosition => Vector2.Scale(offsetMultiply, PreviousTouchPosition + offsetPlus);

    public bool AppButtonDown => GvrController.AppButtonDown;

    public bool ClickButtonDown => GvrController.ClickButtonDown;

    #endregion

    #endregion

    #region METHODS

    #region PUBLIC

    /// <summary>
    /// If no controller is assigned or found, the connection coroutine never starts and IsConnected
    /// stays false, so Update aims along the camera's forward.
    /// </summary>
    public void Awake()
    {
        if (Controller == null)
        {
            Debug.LogWarning("InputManager.OnCreateViewer: Set Controller reference in InputManager to avoid searching the scene.");
            Controller = GameObject.FindObjectOfType<GvrController>();

            if (Controller == null)
            {
                Debug.LogError("InputManager.OnCreateViewer: Controller is null and cannot any controllers in scene.");
                return;
            }
        }

        IsConnected = false;
        StartCoroutine(checkConnection(Controller));
    }

    /// <summary>
    /// Delegate that should be called when and error occurs in the controller.
    /// </summary>
    /// <param name="inputManager"></param>
    /// <param name="controller"></param>
    public void OnControllerError(InputManager inputManager, GvrController controller)
    {
        Debug.LogError(GvrController.ErrorDetails);
    }

    private void Update()
    {
        // Each app button press toggles between wand and gaze aiming.
        if (GvrController.AppButtonDown) RaycastFromWand = !RaycastFromWand;

        Ray castRay;
        /// We want to only use the oreintation of the headset instead of trying
        /// to track a transformation during a simulation update before rendering.
        if (IsConnected)
        {
            // Wand aiming uses the arm model's wrist position; the other branch keeps the head
            // position but aims with the controller orientation.
            if (RaycastFromWand)
                castRay = new Ray(ArmModel.Instance.ConstrainedWristPosition, ArmModel.Instance.pointerRotation * Vector3.forward);
            else
                castRay = new Ray(Camera.main.transform.position, GvrController.Orientation * Vector3.forward);
        }
        else
        {
            castRay = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
        }

        bool sampledTexture = false;

        // The raycaster has to run before AimTarget is read, because HitPoint and HitNormal come
        // from its latest result.
        Raycaster.Raycast(castRay, RayDistance, out sampledTexture);

        // Pulls the aim point back 0.05 along the ray so it sits just in front of the surface
        // instead of on it.
        AimTarget = Raycaster.HitPoint - AimToHitDistance * Raycaster.CurrentRay.direction.normalized;
        AimSurfaceNormal = Raycaster.HitNormal;

        if (GvrController.TouchDown) IsTouching = true;
        else if (GvrController.TouchUp) IsTouching = false;

        // The previous position is stored before the new one is read, so TouchDelta covers exactly
        // one frame.
        previousTouchPosition = currentTouchPosition;
        // Clamping keeps the touch position inside 0..1, so the NDC properties stay within -1..1.
        currentTouchPosition = GvrController.TouchPos.Clamp(0, 1);
        currentTouchDelta = currentTouchPosition - previousTouchPosition;
    }

    /// <summary>
    /// Coroutine to verify the controller is connected and responsive.
    /// </summary>
    private IEnumerator checkConnection(GvrController controller)
    {
        // GvrController.State can't be read until the SDK instance exists.
        yield return new WaitUntil(() => GvrController.instance != null);

        Debug.Log("GvrController Instance is ready.");

        while (true)
        {
            GvrConnectionState currentState = GvrController.State;

            Debug.LogFormat("Checking Controller in state {0}. Connected = {1}", currentState, IsConnected);

            /// Handling the controller disconnection
            if (IsConnected)
            {
                if (currentState != GvrConnectionState.Connected)
                {
                    // Error is not handled here; it falls through to the separate check below,
                    // which clears IsConnected without raising the disconnect event.
                    if (currentState == GvrConnectionState.Disconnected ||
                       currentState == GvrConnectionState.Connecting ||
                       currentState == GvrConnectionState.Scanning)
                    {
                        if (OnGvrControllerDisconnected != null)
                            OnGvrControllerDisconnected.Invoke(this, controller);

                        IsConnected = false;
                        Debug.LogWarning("InputManager.checkConnection: GvrController has been disconnected.");
                    }
                }
            }
            /// Handling Controller Connection
            else
            {
                if (currentState == GvrConnectionState.Connected)
                {
                    if (OnGvrControllerConnected != null)
                        OnGvrControllerConnected.Invoke(this, controller);

                    IsConnected = true;
                    Debug.Log("InputManager.checkConnection: GvrController has been connected.");
                }
            }

            if (currentState == GvrConnectionState.Error)
            {
                if (OnGvrControllerError != null)
                    OnGvrControllerError.Invoke(this, controller);

                IsConnected = false;
            }

            // The cached state is what the wait compares against, so this loop runs once per state
            // change rather than every frame.
            PreviousControllerState = currentState;
            Debug.LogFormat("Waiting for controller state to change from {0}. Connected = {1}", PreviousControllerState, IsConnected);
            yield return new WaitUntil(() => PreviousControllerState != GvrController.State);
        }
    }

    #endregion

    public void OnDrawGizmos()
    {
        Ray ray = Raycaster.CurrentRay;

        // The ray is drawn with the last hit distance; when nothing was hit that distance is 0 and
        // only a point is drawn.
        GizmoExtensions.DrawLabeledRay(Color.blue, ray.origin, ray.direction.normalized * Raycaster.CurrentHitInfo.distance, "Ray");
        GizmoExtensions.DrawLabeledWireSphere(Color.yellow, ray.origin, 0.01f, "Ray Start");
        GizmoExtensions.DrawLabeledWireSphere(Color.yellow, Raycaster.HitPoint, 0.01f, "Ray End");
    }


    #endregion
}
