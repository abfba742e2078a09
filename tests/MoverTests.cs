/*
 * Builds one scene of movement components and checks each against positions, rotations and sizes
 * worked out by hand, then checks the controller rigs: arm model, accelerometer pivots, wand
 * managers and the test text display. Input comes through the static GvrController fields and
 * Input.acceleration, and Host.Frame or World.Wait advances time so each component's update runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MoverTests
{
    [Fact]
    public void J30_MoversAndFollowers()
    {
        ContainerScene scene = World.Start(level: "Empty");
        Follower follower = null; AxisConstrainedFollower axis = null; ObjectMover mover = null; Spline cubic = null, path = null;
        KeepUpRight upright = null; LookAtCamera looker = null; Rotator rotator = null; Rotationaliser spinner = null;
        LerpToTargetRotation lerper = null; ScreenToVertical screen = null; SpellBolt bolt = null; ScaleAtRuntime scaled = null;
        ScaleCollidersWithOpen lid = null; ScaleGraphornCollider jaw = null;
        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(1, 2, 1);
        int upsideDown = 0;
        World.Scene(() =>
        {
            follower = World.With<Follower>("Follower");
            follower.PullObjects = new[] { new GameObject("Puller") };
            follower.PullObjects[0].transform.position = new Vector3(1, 0.5f, 3);
            follower.PullObjectRadius = 3f;
            axis = World.With<AxisConstrainedFollower>("Axis");
            axis.ConstrainY = true;
            mover = World.With<ObjectMover>("Mover");
            mover.objectToMove = new GameObject("Moved");
            mover.startPoint = new GameObject("Start");
            mover.endPoint = new GameObject("End");
            mover.endPoint.transform.position = new Vector3(0, 0, 4);
            mover.totalMoveSeconds = 1f;
            cubic = World.With<Spline>("Spline");
            cubic.transform.position = new Vector3(0, 1, 0);
            path = World.With<Spline>("Path");
            path.Type = Spline.SplineType.Linear;
            path.SplineSpace = Space.World;
            path.transform.rotation = Quaternion.Euler(0, 90, 0);
            path.Points = new[] { Vector3.zero, new Vector3(0, 0, 2), new Vector3(0, 0, 2), new Vector3(0, 0, 5), new Vector3(0, 0, 5), new Vector3(0, 0, 9) };
            upright = World.With<KeepUpRight>("Upright");
            upright.transform.SetParent(target, false);
            looker = World.With<LookAtCamera>("Looker");
            looker.transform.position = new Vector3(0, 0, 5);
            rotator = World.With<Rotator>("Rotator");
            spinner = World.With<Rotationaliser>("Spinner");
            spinner.Rate = 90f;
            lerper = World.With<LerpToTargetRotation>("Lerper");
            lerper.speed = 1f;
            screen = World.With<ScreenToVertical>("Screen");
            screen.OnTurnUpsideDown.AddListener(() => upsideDown++);
            bolt = World.With<SpellBolt>("Bolt");
            bolt.GetComponent<Rigidbody>().useGravity = false;
            bolt.ForceScale = 10f;
            bolt.NoiseScale = 0f;
            scaled = World.With<ScaleAtRuntime>("Scaled");
            scaled.Scale = new Vector3(2, 3, 4);
            lid = World.With<ScaleCollidersWithOpen>("Lid", typeof(BoxCollider));
            lid.endBone = new GameObject("EndBone");
            jaw = World.With<ScaleGraphornCollider>("Jaw", typeof(BoxCollider));
            jaw.EndJoint = new GameObject("EndJoint");
        });
        Host.Frame(World.Frame);

        // Following the target at (1,2,1) with a puller at (1,0.5,3) ends at the puller's height
        // 0.5 and beyond z 2. After Unfollow the follower returns to the origin in the
        // NotFollowing state.
        follower.Follow(target);
        World.Wait(2f);
        Assert.Equal(0.5f, follower.transform.position.y, 2);
        Assert.True(follower.transform.position.z > 2f);
        follower.Unfollow();
        World.Wait(2f);
        Assert.Equal(Follower.FollowState.NotFollowing, follower.State);
        Assert.Equal(Vector3.zero, follower.transform.position);

        // ConstrainY holds y at 0 while x and z reach the target's 1 and 1.
        axis.Follow(target);
        World.Wait(2f);
        World.Near(new Vector3(1, 0, 1), axis.transform.position, 0.01f);

        // A 1 s move from the origin to z 4 is at z 2 halfway through and exactly at the end point
        // by 1.1 s, so it does not overshoot.
        mover.MoveObject();
        World.Wait(0.5f);
        Assert.Equal(2f, mover.objectToMove.transform.position.z, 1);
        World.Wait(0.6f);
        Assert.Equal(new Vector3(0, 0, 4), mover.objectToMove.transform.position);

        ItemMovement item = new ItemMovement(new GameObject("Item"));
        item.CacheInitialTransforms();
        // MoveTo returns 2 for this 1-unit move. Over 59 updates of 0.2, none reports done, while
        // the item has reached z 0.5 and lifted above y 0.1 even though the target's y is 0.
        Assert.Equal(2f, item.MoveTo(new Vector3(0, 0, 1)));
        for (int i = 0; i < 59; i++)
        {
            Host.Frame(World.Frame);
            Assert.False(item.MoveUpdate(0.2f));
        }
        Assert.Equal(0.5f, item.kItem.transform.position.z, 1);
        Assert.True(item.kItem.transform.position.y > 0.1f);

        // The default spline, shifted to y 1, passes (0,1,0.5) at t 0.5 of its single segment with
        // a tangent along (-1,0,1); FindNearestInSegment gives back 0.5 for that point.
        World.Near(new Vector3(0, 1, 0.5f), cubic.Evaluate(0, 0.5f));
        World.Near(new Vector3(-1, 0, 1).normalized, cubic.EvaluateTangent(0, 0.5f));
        Assert.Equal(0.5f, cubic.FindNearestInSegment(0, new Vector3(0, 1, 0.5f)), 3);
        Assert.Equal(1, cubic.NumberOfSegments);
        // Paired points give segments 0–2, 2–5 and 5–9 with lengths 2, 3 and 4, so the third
        // starts at length 5. Evaluate(0.5) lands at 4.5, half of 9, with the 90° rotation having
        // no effect in World space.
        Assert.Equal(5f, path.SegmentRanges[2].StartLength, 3);
        World.Near(new Vector3(0, 0, 4.5f), path.Evaluate(0.5f));

        target.rotation = Quaternion.Euler(0, 90, 0);
        Host.Frame(World.Frame);
        // Turning the parent 90° leaves KeepUpRight's local rotation at identity, and the looker
        // at z 5 faces back toward the origin.
        Assert.Equal(Quaternion.identity, upright.transform.localRotation);
        World.Near(Vector3.back, looker.transform.forward);
        Quaternion before = rotator.transform.rotation;
        float spun = spinner.transform.localEulerAngles.y;
        World.Wait(1f);
        // In one second Rotator turns 30°, and Rotationaliser turns its Rate of 90°.
        Assert.Equal(30f, Quaternion.Angle(before, rotator.transform.rotation), 0);
        Assert.Equal(90f, Mathf.DeltaAngle(spun, spinner.transform.localEulerAngles.y), 0);
        GvrController.Orientation = Quaternion.Euler(0, 45, 0);
        Host.Frame(World.Frame);
        // At speed 1, LerpToTargetRotation matches the controller orientation after a single
        // frame.
        Assert.Equal(GvrController.Orientation, lerper.transform.rotation);

        // An acceleration of 0.9 on y counts as upside down, and the event fires exactly once.
        Input.acceleration = new Vector3(0, 0.9f, 0);
        World.Wait(0.1f);
        Assert.True(screen.kIsUpsideDown);
        Assert.Equal(1, upsideDown);

        // With gravity and noise off, the bolt stops seeking past z 0.7 and then drifts back below
        // z 0.2.
        bolt.SeekTarget(new Vector3(0, 0, 1));
        Assert.True(World.WaitFor(() => !bolt.IsSeeking, 3f));
        Assert.True(bolt.transform.position.z > 0.7f);
        Assert.True(World.WaitFor(() => bolt.transform.position.z < 0.2f, 2.5f));

        Assert.Equal(new Vector3(2, 3, 4), scaled.transform.localScale);
        lid.endBone.transform.position = new Vector3(0.3846272f, 0, 0);
        jaw.EndJoint.transform.position = new Vector3(0.3f, 0, 0);
        Host.Frame(World.Frame);
        // These end-bone and end-joint positions give a lid collider of (0.8,0,0.32) and a jaw
        // collider width of 0.5.
        World.Near(new Vector3(0.8f, 0, 0.32f), lid.GetComponent<BoxCollider>().size);
        Assert.Equal(0.5f, jaw.GetComponent<BoxCollider>().size.x, 3);

        DaydreamSpinner logo = scene.Wand.Spinner;
        logo.transform.position = new Vector3(0, 0, 2);
        logo.Spin = true;
        logo.gameObject.SetActive(true);
        Host.Frame(World.Frame);
        // The wand's spinner at z 2 faces the origin, and its icon turns 2° in one frame.
        World.Near(Vector3.back, logo.transform.forward);
        Assert.Equal(2f, Quaternion.Angle(Quaternion.identity, logo.Icon.transform.localRotation), 1);
    }

    [Fact]
    public void J31_OtherControllerRigs()
    {
        ContainerScene scene = World.Start(level: "Empty");
        FSGvrArmModel arm = null; WandController wand = null; AccelerometerPivot pivot = null;
        ControllerManager manager = null; TestController tester = null; Wand testWand = null;
        World.Scene(() =>
        {
            arm = scene.Controller.gameObject.AddComponent<FSGvrArmModel>();
            wand = World.With<WandController>("WandController");
            pivot = World.With<AccelerometerPivot>("AccelPivot");
            pivot.GetComponent<Rigidbody>().isKinematic = true;
            manager = World.With<ControllerManager>("ControllerManager");
            manager.wand = new GameObject("ManagedWand");
            manager.wand_pivot = new GameObject("ManagedPivot");
            manager.particles = new GameObject("WandParticles", typeof(ParticleSystem));
            testWand = World.With<Wand>("TestWand");
            testWand.IsConnected = true;
            tester = World.With<TestController>("Tester");
            tester.Ollivander = testWand;
            tester.msg = new GameObject("Text").AddComponent<Text>();
        });
        scene.Arm.MaxDistanceFromCamera = 0.3f;
        GvrController.Orientation = Quaternion.Euler(30, 90, 0);
        // Gravity is given in controller space by undoing the orientation, so the arm model sees a
        // true up. With the pitch at 30° and the yaw at 90°, the elbow lands at the shoulder plus
        // (0.0111,-0.05,0.15) scaled by 1.72.
        GvrController.Accel = Quaternion.Inverse(GvrController.Orientation) * new Vector3(0, 9.8f, 0);
        World.Wait(0.5f);
        World.Near(arm.shoulderPosition + new Vector3(0.0111f, -0.05f, 0.15f) * 1.72f, arm.elbowPosition, 0.05f);
        GvrController.Orientation = Quaternion.identity;
        GvrController.Accel = new Vector3(0, 9.8f, 0);
        World.Near(Vector3.zero, pivot.transform.position);
        GvrController.Accel = new Vector3(0, 9.8f, 2f);
        World.Wait(0.5f);
        Assert.True(pivot.transform.position.z > 0.01f);

        // The wrist is beyond 0.3 from the camera, so the constrained wrist, minus the offset, is
        // pulled in to exactly 0.3 from the head.
        Assert.True(scene.Arm.CameraWristDistance > 0.3f);
        Assert.Equal(0.3f, (scene.Arm.ConstrainedWristPosition - scene.Arm.Offset - scene.Arm.HeadPosition).magnitude, 3);

        GvrController.Orientation = Quaternion.Euler(0, 90, 0);
        float x = pivot.transform.position.x;
        World.Wait(0.1f);
        // Wrist to elbow equals 0.14 times the same 1.72, and the ray tilts 17° about the x axis.
        Assert.Equal(0.14f * 1.72f, (arm.wristPosition - arm.elbowPosition).magnitude, 1);
        World.Near(Quaternion.AngleAxis(17f, Vector3.right) * Vector3.forward, arm.rayDirection);

        World.Near(scene.Pivots.RightHandPivot.transform.position, wand.Pivot);
        GvrController.Accel = new Vector3(0, 9.807f, 5f);
        World.Wait(2f);
        // With the controller yawed 90°, an acceleration of 5 along its z swings the wand to
        // between 0.05 and about 0.1 from its pivot and pushes the accelerometer pivot more than
        // 0.1 along world x.
        Assert.InRange((wand.Position - wand.Pivot).magnitude, 0.05f, 0.1001f);
        Assert.True(pivot.transform.position.x > x + 0.1f);

        GvrController.Orientation = Quaternion.identity;

        ParticleSystem sparks = manager.particles.GetComponent<ParticleSystem>();
        Assert.False(sparks.emission.enabled);
        // Touching enables emission and pitches the managed wand 120° from the controller
        // orientation; releasing turns emission off again.
        GvrController.IsTouching = true;
        Host.Frame(World.Frame);
        Assert.True(sparks.emission.enabled);
        World.Near((GvrController.Orientation * Quaternion.Euler(120, 0, 0)) * Vector3.forward, manager.wand.transform.forward);
        GvrController.IsTouching = false;
        Host.Frame(World.Frame);
        Assert.False(sparks.emission.enabled);

        GvrController.Orientation = Quaternion.Euler(0, 30, 0);
        Host.Frame(World.Frame);
        // The tester writes the orientation's euler angles as text.
        Assert.Equal("(0.0, 30.0, 0.0)", tester.msg.text);

        // Destroying the arm component clears ArmModel.Instance after one frame.
        Object.Destroy(scene.Arm);
        Host.Frame(World.Frame);
        Assert.Null(ArmModel.Instance);
    }
}
