using UnityEngine;

/// <summary>
/// Extends GvrArmModel so the wrist is kept within MaxDistanceFromCamera of an offset head point.
/// </summary>
public class ArmModel : GvrArmModel
{
    // Maximum distance from the player's head
    public float MaxDistanceFromCamera = 0.3f;

    // Default zero position of the arm relative to the user's head
    public Vector3 Offset = new Vector3(0, -0.1f, 0);

    // The system default instance
    static ArmModel instance = null;
    public static new ArmModel Instance
    {
        get
        {
            if (instance == null)
            {
                GvrController controller = GvrController.instance;
                if (controller != null)
                {
                    instance = controller.GetComponent<ArmModel>();
                    // The accelerometer is turned on the first time the instance is found on the
                    // controller.
                    if (instance != null)
                        instance.useAccelerometer = true;
                }
            }

            // While the component is disabled this returns null even though the cached instance is
            // kept, so callers must null-check every access.
            return instance != null && instance.isActiveAndEnabled ? instance : null;
        }
    }

    public Vector3 HeadPosition
    {
        get
        {
            if (Camera.main != null)
            {
                return Camera.main.transform.position + Offset;
            }
            else
            {
                // Without a main camera the head is taken as the world origin, and every distance
                // is measured from there.
                return Vector3.zero;
            }
        }
    }

    public float CameraWristDistance { get { return Vector3.Distance(HeadPosition, wristPosition); } }
    public Vector3 CameraWristNormal { get { return (HeadPosition - wristPosition).normalized; } }

    public Vector3 ConstrainedWristPosition
    {
        get
        
        {
            // Apparent wrist position
            Vector3 wristPositionApparent = wristPosition + Offset;

            // Distance between wrist and head
            float dist = CameraWristDistance;

            // The wrist is pulled toward the head by the excess over the limit. For example, a
            // distance of 0.5 with a limit of 0.3 lifts it 0.2 along the wrist-to-head normal. The
            // distance comes from the plain wristPosition, while the returned point carries
            // Offset.
            if (dist > MaxDistanceFromCamera)
            {
                // Distance needed to lift apparent wrist position
                float constraintDist = dist - MaxDistanceFromCamera;

                // Lift apparent wrist position off of wrist anchor
                return wristPositionApparent + CameraWristNormal * constraintDist;
            }
            else
            {
                return wristPositionApparent;
            }    
        }   
    }    
    
    public void OnDrawGizmos()
    {
        var wristCameraLabel = string.Format("Camera to Wrist {0}m", CameraWristDistance);
        var headPos = HeadPosition;

        GizmoExtensions.DrawLabeledLine(Color.white, headPos, wristPosition, wristCameraLabel);

        // Draw wrist constraint area
        GizmoExtensions.DrawLabeledWireSphere(Color.white, headPos, MaxDistanceFromCamera, "Wrist Constraint");

        // Draw our pointing ray
        GizmoExtensions.DrawLabeledRay(Color.white, pointerPosition, pointerRotation * Vector3.forward, "Gvr Pointer");
    }
}
