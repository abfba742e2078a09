using UnityEngine;
using UnityEngine.Events;

///////////////////////////////////////////////////////////////////////////////////////////////////
//
// This script uses the accelerometer to check if the phone is turned upside down,
// and if so, call events that flip the UI around.
//
///////////////////////////////////////////////////////////////////////////////////////////////////
public class ScreenToVertical : MonoBehaviour
{
    public Vector3 kDirection;
    public float kVerticalComponent;
    public bool kIsUpsideDown;

    [Range(0.0f, 1.0f)]
    public float kWarningThreshold = 0.75f;
    public UnityEvent OnTurnUpsideDown = new UnityEvent();
    public UnityEvent OnTurnRightWayUp = new UnityEvent();

    void Start()
    {
    }

    void Update()
    {
        kDirection = Input.acceleration;
        // Maps acceleration y from [-1, 1] into [0, 1]. A y of 0.5 gives 0.75, which sits right at
        // the default threshold.
        kVerticalComponent = (1f + kDirection.y) * 0.5f;

        var bWasUpsideDown = kIsUpsideDown;
        kIsUpsideDown = false;
        if( kVerticalComponent > kWarningThreshold )
        {
            kIsUpsideDown = true;
            // OnTurnUpsideDown fires only on the frame the phone crosses into upside down, not on
            // every frame it stays there.
            if( kIsUpsideDown && !bWasUpsideDown )
            {
                OnTurnUpsideDown.Invoke();
            }
        }
        else
        {
            // OnTurnRightWayUp fires only on the frame the phone turns back upright.
            if( bWasUpsideDown )
            {
                OnTurnRightWayUp.Invoke();
            }
        }
    }
}
