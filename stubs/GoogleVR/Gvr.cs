// Stand-in for the controller SDK (GvrController, GvrConnectionState, GvrArmModel, GvrSettings,
// GvrAudioSource). The host sets the controller's state, orientation, touch and buttons for a
// frame; the Down and Up flags last one frame. Nothing is heard from GvrAudioSource.
using UnityEngine;

public enum GvrConnectionState { Error = -1, Disconnected = 0, Scanning = 1, Connecting = 2, Connected = 3 }

public class GvrController : MonoBehaviour
{
    public static GvrController instance { get; private set; }
    public bool enableAccel = true, enableGyro = true;

    public static GvrConnectionState State { get; set; } = GvrConnectionState.Disconnected;
    public static string ErrorDetails { get; set; } = "";
    public static Quaternion Orientation { get; set; } = Quaternion.identity;
    public static Vector3 Accel { get; set; }
    public static Vector2 TouchPos { get; set; }
    /// <summary>Host: a recenter happened this frame.</summary>
    public static bool Recentered { get; set; }

    public static bool ClickButtonDown { get; private set; }
    public static bool ClickButtonUp { get; private set; }
    public static bool AppButtonDown { get; private set; }
    public static bool AppButtonUp { get; private set; }
    public static bool TouchDown { get; private set; }
    public static bool TouchUp { get; private set; }

    private static bool s_Click, s_App, s_Touching;
    public static bool ClickButton
    {
        get => s_Click;
        set { if (value != s_Click) { s_Click = value; if (value) ClickButtonDown = true; else ClickButtonUp = true; } }
    }
    public static bool AppButton
    {
        get => s_App;
        set { if (value != s_App) { s_App = value; if (value) AppButtonDown = true; else AppButtonUp = true; } }
    }
    public static bool IsTouching
    {
        get => s_Touching;
        set { if (value != s_Touching) { s_Touching = value; if (value) TouchDown = true; else TouchUp = true; } }
    }

    private void Awake() { instance = this; }
    private void OnDestroy() { if (instance == this) instance = null; }

    internal static void EndFrame()
    {
        ClickButtonDown = ClickButtonUp = AppButtonDown = AppButtonUp = TouchDown = TouchUp = Recentered = false;
    }

    internal static void Reset()
    {
        EndFrame();
        instance = null;
        State = GvrConnectionState.Disconnected;
        ErrorDetails = "";
        Orientation = Quaternion.identity;
        Accel = Vector3.zero;
        TouchPos = Vector2.zero;
        s_Click = s_App = s_Touching = false;
    }
}

public static class GvrSettings
{
    public static bool SustainedPerformanceMode { get; set; }
}

/// <summary>A fixed arm: the elbow hangs below and right of the head, the forearm and pointer
/// follow the controller's orientation.</summary>
public class GvrArmModel : MonoBehaviour
{
    /// <summary>
    /// The elbow here is a fixed offset from the main camera, and only the forearm and pointer turn
    /// with the controller; the Google VR SDK's arm model also moves the elbow with the
    /// controller's orientation.
    /// </summary>
    private static readonly Vector3 Elbow = new Vector3(0.2f, -0.5f, 0f);
    private const float Forearm = 0.25f, Pointer = 0.1f;
    /// <summary>
    /// Nothing in this stub reads useAccelerometer, while the SDK's arm model uses acceleration
    /// when it is set.
    /// </summary>
    public bool useAccelerometer;

    public static GvrArmModel Instance => GvrController.instance != null ? GvrController.instance.GetComponent<GvrArmModel>() : null;

    private static Vector3 Head => Camera.main != null ? Camera.main.transform.position : Vector3.zero;
    public Vector3 wristPosition => Head + Elbow + GvrController.Orientation * new Vector3(0, 0, Forearm);
    public Quaternion wristRotation => GvrController.Orientation;
    public Vector3 pointerPosition => wristPosition + GvrController.Orientation * new Vector3(0, 0, Pointer);
    public Quaternion pointerRotation => GvrController.Orientation;
}

public class GvrAudioSource : MonoBehaviour
{
    private readonly Playback m_Playback = new Playback();
    public float volume = 1f, pitch = 1f, gainDb;
    public AudioClip clip { get => m_Playback.clip; set => m_Playback.clip = value; }
    public bool loop { get => m_Playback.loop; set => m_Playback.loop = value; }
    public bool isPlaying => m_Playback.isPlaying;
    public float time => m_Playback.time;
    public void Play() => m_Playback.Play(0);
    public void PlayDelayed(float delay) => m_Playback.Play(delay);
    public void PlayOneShot(AudioClip c) => m_Playback.PlayOneShot(c);
    public void Stop() => m_Playback.Stop();
    private void OnDisable() => Stop();
}
