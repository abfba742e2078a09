/*
 * Tests the input framework against a scripted controller: render settings, recentering and quit,
 * the framework spawner, connection events, ray casting from the wand or the camera, touchpad
 * values, pointer effects, clicks on hit boxes and spline-follower pickup. Each test sets
 * GvrController or Input fields, then advances one frame with Host.Frame or several with
 * World.Wait, and reads the results from scene.Input, its Raycaster, the wand and the pointer.
 * Most tests place a 4×4×1 Transitioner box centred 5 units ahead, so a forward ray hits its near
 * face at z 4.5.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VR;
using Xunit;

public class ControllerTests
{
    [Fact]
    public void J2_FrameworkSetsUpRenderingRecentersAndQuits()
    {
        ContainerScene scene = World.Start(level: "Empty");
        // Starting the scene alone must already have applied render scale 0.7, disabled positional
        // tracking and turned on sustained performance mode.
        Assert.Equal(0.7f, VRSettings.renderScale);
        Assert.True(InputTracking.disablePositionalTracking);
        Assert.True(GvrSettings.SustainedPerformanceMode);

        // The camera is pitched 10° and yawed 40°. After one recentered frame only the pitch
        // remains and the yaw has been cancelled.
        scene.Camera.transform.rotation = Quaternion.Euler(10, 40, 0);
        GvrController.Recentered = true;
        Host.Frame(World.Frame);
        World.Near(new Vector3(10, 0, 0), scene.Camera.transform.eulerAngles);

        // Holding Escape for a single frame must ask the host to quit.
        Input.SetKey(KeyCode.Escape, true);
        Host.Frame(World.Frame);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void J2_FrameworkSpawnerSpawnsThePrefabOnlyWhenTheSceneRunsAlone()
    {
        // The prefab sits under an inactive Assets object. FindObjectsOfType skips inactive
        // objects, so the Single checks count only spawned copies.
        Host.Reset();
        GameObject assets = new GameObject("Assets");
        assets.SetActive(false);
        BaseFramework prefab = ContainerScene.Make<BaseFramework>("BaseFramework", assets.transform);
        ContainerScene.Make<InputManager>("Player", prefab.transform);
        FrameworkSpawner spawner = null;
        SceneManager.BuildScene("Shed", s =>
        {
            spawner = ContainerScene.Make<FrameworkSpawner>("Spawner");
            spawner.BaseFrameworkPrefab = prefab.transform;
        });

        // Loading Shed alone must give exactly one framework, named "BaseFramework(Testing)".
        // spawner == null uses Unity's overloaded equality, which is true once the spawner has
        // been destroyed.
        Assert.Single(Object.FindObjectsOfType<BaseFramework>());
        Assert.NotNull(GameObject.Find("BaseFramework(Testing)"));
        Assert.True(spawner == null);

        // A second scene with its own spawner must not add another framework, because one already
        // exists.
        SceneManager.BuildScene("Courtyard", s => ContainerScene.Make<FrameworkSpawner>("Spawner").BaseFrameworkPrefab = prefab.transform);
        Assert.Single(Object.FindObjectsOfType<BaseFramework>());
    }

    [Fact]
    public void J5_ConnectionChangesRaiseEventsOnceAndMoveTheWand()
    {
        ContainerScene scene = World.Start(level: "Empty");
        // The counters show that each event fires once per change in connection state, not on
        // every frame.
        int connected = 0, disconnected = 0, errors = 0;
        scene.Input.OnGvrControllerConnected.AddListener((m, c) => connected++);
        scene.Input.OnGvrControllerDisconnected.AddListener((m, c) => disconnected++);
        scene.Input.OnGvrControllerError.AddListener((m, c) => errors++);
        Assert.True(scene.Input.IsConnected);
        Assert.True(scene.Wand.IsConnected);
        Assert.False(scene.Wand.Spinner.gameObject.activeSelf);

        // Disconnected and then Scanning count as one disconnect. After 1.5 s the wand shows its
        // spinner; 2 s later it has floated to within 0.03 of the scroll pivot.
        GvrController.State = GvrConnectionState.Disconnected;
        World.Wait(0.1f);
        GvrController.State = GvrConnectionState.Scanning;
        World.Wait(1.5f);
        Assert.Equal(1, disconnected);
        Assert.False(scene.Wand.IsConnected);
        Assert.True(scene.Wand.Spinner.gameObject.activeSelf);
        World.Wait(2f);
        Assert.True((scene.Wand.transform.position - scene.Pivots.ScrollPivot.transform.position).magnitude < 0.03f);

        GvrController.State = GvrConnectionState.Connected;
        World.Wait(0.5f);
        Assert.Equal(1, connected);
        Assert.Equal(WandFloater.WandFloaterState.Inactive, scene.Wand.GetComponent<WandFloater>().State);
        Assert.False(scene.Wand.Spinner.gameObject.activeSelf);

        // The Error state raises the error event but no second disconnect. It also marks input as
        // disconnected and writes the error detail to the log.
        GvrController.ErrorDetails = "controller lost";
        GvrController.State = GvrConnectionState.Error;
        World.Wait(0.1f);
        Assert.Equal(1, errors);
        Assert.Equal(1, disconnected);
        Assert.False(scene.Input.IsConnected);
        Assert.Contains("controller lost", World.Log);
    }

    [Fact]
    public void J6_WandRayHitsBeginAndEndOnTheObjectAimedAt()
    {
        ContainerScene scene = World.Start(level: "Empty");
        Transitioner portal = ContainerScene.Box<Transitioner>("Portal", new Vector3(0, 0, 5), new Vector3(4, 4, 1));
        portal.HoverObject = new GameObject("Hover");
        portal.HoverObject.SetActive(false);
        Host.Frame(World.Frame);

        // The ray starts at the arm's constrained wrist and points forward. It hits the portal's
        // near face at z 4.5, and AimTarget sits 0.05 back toward the viewer, at z 4.45.
        Ray ray = scene.Input.Raycaster.CurrentRay;
        World.Near(scene.Arm.ConstrainedWristPosition, ray.origin);
        World.Near(Vector3.forward, ray.direction);
        Assert.True(portal.HoverObject.activeSelf);
        World.Near(new Vector3(ray.origin.x, ray.origin.y, 4.45f), scene.Input.AimTarget);
        World.Near(Vector3.back, scene.Input.AimSurfaceNormal);

        // After a 90° yaw the ray misses the portal, so hover ends. With no hit, the aim target is
        // the full ray length less AimToHitDistance along the ray.
        GvrController.Orientation = Quaternion.Euler(0, 90, 0);
        Host.Frame(World.Frame);
        Assert.False(portal.HoverObject.activeSelf);
        Assert.False(scene.Input.Raycaster.IsHitting);
        ray = scene.Input.Raycaster.CurrentRay;
        World.Near(ray.GetPoint(scene.Input.Raycaster.CurrentRayDistance - scene.Input.AimToHitDistance), scene.Input.AimTarget);
    }

    [Fact]
    public void Aim_AppButtonSwitchesToGazeAndADisconnectedControllerAimsWithTheCamera()
    {
        ContainerScene scene = World.Start(level: "Empty");
        scene.Camera.transform.position = new Vector3(0, 1.6f, 0);
        GvrController.Orientation = Quaternion.Euler(0, 30, 0);
        // Holding the app button switches to a camera ray. The origin is the camera position, 1.6
        // up, and the direction still follows the controller's 30° yaw.
        GvrController.AppButton = true;
        Host.Frame(World.Frame);
        Assert.False(scene.Input.RaycastFromWand);
        World.Near(new Vector3(0, 1.6f, 0), scene.Input.Raycaster.CurrentRay.origin);
        World.Near(Quaternion.Euler(0, 30, 0) * Vector3.forward, scene.Input.Raycaster.CurrentRay.direction);

        // Once the controller is disconnected, the ray direction follows the camera's own −45° yaw
        // instead.
        scene.Camera.transform.rotation = Quaternion.Euler(0, -45, 0);
        GvrController.State = GvrConnectionState.Disconnected;
        World.Wait(0.1f);
        World.Near(scene.Camera.transform.forward, scene.Input.Raycaster.CurrentRay.direction);
    }

    [Fact]
    public void Aim_DepthMapGivesAHitAndTheNextColliderStillBeginsItsHit()
    {
        ContainerScene scene = World.Start(level: "Empty");
        // Every texel on all six faces is set to blue 0.5. With DepthMapScale 8, the test expects
        // a hit at 4 = 0.5 × 8 in any direction.
        Cubemap depth = new Cubemap(8, TextureFormat.RGBA32, false);
        for (int face = 0; face < 6; face++)
            for (int x = 0; x < 8; x++)
                for (int y = 0; y < 8; y++)
                    depth.SetPixel((CubemapFace)face, x, y, new Color(0, 0, 0.5f));
        scene.Input.Raycaster.DepthMap = depth;
        scene.Input.Raycaster.DepthMapScale = 8f;
        Transitioner portal = ContainerScene.Box<Transitioner>("Portal", new Vector3(0, 0, 5), new Vector3(4, 4, 1));
        portal.HoverObject = new GameObject("Hover");
        portal.HoverObject.SetActive(false);

        // A 90° yaw misses the portal, so the depth map alone gives the hit at 4. The aim target
        // is then 3.95 along +x, and the surface normal faces back along the ray.
        GvrController.Orientation = Quaternion.Euler(0, 90, 0);
        Host.Frame(World.Frame);
        RaycastManager ray = scene.Input.Raycaster;
        Assert.True(ray.IsHitting);
        Assert.Equal(4f, ray.CurrentHitDistance, 3);
        World.Near(ray.CurrentRay.origin + Vector3.right * 3.95f, scene.Input.AimTarget);
        World.Near(Vector3.left, scene.Input.AimSurfaceNormal);

        // Turning back to face the portal must still begin its hover, so a depth-map hit on one
        // frame does not stop the next collider hit from starting.
        GvrController.Orientation = Quaternion.identity;
        Host.Frame(World.Frame);
        Assert.True(portal.HoverObject.activeSelf);
    }

    [Fact]
    public void Aim_TouchPositionAndDeltaFollowTheTouchpad()
    {
        ContainerScene scene = World.Start(level: "Empty");
        // The touch moves from (0.25, 0.75) to (0.5, 1.5). The second y is clamped to 1, giving
        // position (0.5, 1) and delta (0.25, 0.25). The normalized value is (2x − 1, 1 − 2y), so
        // (0.5, 1) becomes (0, −1).
        GvrController.TouchPos = new Vector2(0.25f, 0.75f);
        GvrController.IsTouching = true;
        Host.Frame(World.Frame);
        Assert.True(scene.Input.IsTouching);
        GvrController.TouchPos = new Vector2(0.5f, 1.5f);
        Host.Frame(World.Frame);
        Assert.Equal(new Vector2(0.5f, 1f), scene.Input.CurrentTouchPosition);
        Assert.Equal(new Vector2(0.25f, 0.25f), scene.Input.TouchDelta);
        Assert.Equal(new Vector2(0f, -1f), scene.Input.CurrentNormalizedTouchPosition);
        GvrController.IsTouching = false;
        Host.Frame(World.Frame);
        Assert.False(scene.Input.IsTouching);
    }

    [Fact]
    public void J7_WandFollowsTheArmAndThePointerShowsHitsAndHover()
    {
        ContainerScene scene = World.Start(level: "Empty");
        Transitioner portal = ContainerScene.Box<Transitioner>("Portal", new Vector3(0, 0, 5), new Vector3(4, 4, 1));
        portal.tag = "INTERACTIVE_GEO";
        // The wait of 0.5 s lets the wand and pointer settle on the portal before anything is
        // checked.
        World.Wait(0.5f);

        World.Near(scene.Arm.ConstrainedWristPosition, scene.Wand.transform.position);
        World.Near((scene.Input.AimTarget - scene.Wand.transform.position).normalized, scene.Wand.transform.forward);
        // The ray effect's z scale equals the distance from the pointer to the aim target. Hover
        // is on for the ray, hit and tip effects, and the hover sound is at full volume.
        float length = (scene.Input.AimTarget - scene.Pointer.transform.position).magnitude;
        Assert.Equal(length, scene.Pointer.kRayEffect.transform.localScale.z, 3);
        Assert.True(scene.Pointer.kRayEffect.IsHovering && scene.Pointer.kHitEffect.IsHovering && scene.Pointer.kTipEffect.IsHovering);
        Assert.Equal(1f, scene.WandAudio.hoverSource.volume, 3);
        RaycastHit hit = scene.Input.Raycaster.CurrentHitInfo;
        // The flow target sits 0.03 off the hit point along the surface normal.
        World.Near(hit.point + hit.normal * 0.03f, scene.Flow.target);

        // Aiming away for 0.5 s turns off hover and hit, mutes the hover source and shrinks the
        // ray to kRayLengthMin.
        GvrController.Orientation = Quaternion.Euler(0, 90, 0);
        World.Wait(0.5f);
        Assert.False(scene.Pointer.kRayEffect.IsHovering || scene.Pointer.kRayEffect.IsHitting);
        Assert.Equal(0f, scene.WandAudio.hoverSource.volume, 3);
        Assert.Equal(scene.Pointer.kRayLengthMin, scene.Pointer.kRayEffect.transform.localScale.z, 3);

        // With the hover source removed, a frame must log no exception. With the light removed, a
        // direct UpdatePointer call that reports a hit must still set IsHitting.
        scene.WandAudio.hoverSource = null;
        Host.Frame(World.Frame);
        Assert.DoesNotContain(World.Log, line => line.Contains("Exception"));
        scene.Pointer.kLight = null;
        scene.Pointer.UpdatePointer(true, 3f, new Vector3(0, 0, 3), Vector3.back, null);
        Assert.True(scene.Pointer.kHitEffect.IsHitting);
    }

    [Fact]
    public void J8_ClickOnAHitBoxInteractsWithItsTargetWithBurstAndSpellSound()
    {
        ContainerScene scene = World.Start(level: "Empty");
        // The hit box stands in front of the controller, but its kActual target is a 2-unit cube
        // elsewhere. The burst is therefore a box shell sized to the target, not to the hit box.
        IInteractive target = ContainerScene.Box<IInteractive>("Target", new Vector3(10, 0, 0), new Vector3(2, 2, 2));
        SecondaryHitBox hitBox = ContainerScene.Box<SecondaryHitBox>("HitBox", new Vector3(0, 0, 5), new Vector3(4, 4, 1));
        hitBox.kActual = target;
        Host.Frame(World.Frame);

        World.Click();
        Assert.True(scene.Pointer.kHitEffect.kInteractionParticles.isPlaying);
        Assert.Equal(ParticleSystemShapeType.BoxShell, scene.Pointer.kHitEffect.kInteractionParticles.shape.shapeType);
        Assert.Equal(new Vector3(2, 2, 2), scene.Pointer.kHitEffect.kInteractionParticles.shape.box);
        Assert.Equal("spell_1", scene.WandAudio.spellSource.clip.name);
        Assert.True(scene.WandAudio.spellSource.isPlaying);

        // Holding the mouse button for one more frame switches the spell clip from spell_1 to
        // spell_2.
        Input.SetMouseButton(0, true);
        Host.Frame(World.Frame);
        Assert.Equal("spell_2", scene.WandAudio.spellSource.clip.name);
    }

    [Fact]
    public void Click_ThatIsNotHandledPlaysNoBurstOrSound()
    {
        ContainerScene scene = World.Start(level: "Empty");
        // A Transitioner with no level name fails the click. The failure is logged, and neither
        // the burst nor any spell clip follows.
        ContainerScene.Box<Transitioner>("Portal", new Vector3(0, 0, 5), new Vector3(4, 4, 1));
        Host.Frame(World.Frame);
        World.Click();
        Assert.Contains("Transitioner Portal has empty level name", World.Log);
        Assert.False(scene.Pointer.kHitEffect.kInteractionParticles.isPlaying);
        Assert.Null(scene.WandAudio.spellSource.clip);
    }

    [Fact]
    public void J9_ClickPicksUpASplineFollowerThatFollowsTheRayAndGlidesBackOnRelease()
    {
        ContainerScene scene = World.Start(level: "Empty");
        Spline spline = new GameObject("Spline").AddComponent<Spline>();
        spline.Type = Spline.SplineType.Linear;
        spline.SplineSpace = Space.World;
        // The spline is a straight line along x at z 2. The item starts at z 3, so following shows
        // as its z moving to 2.
        spline.Points = new[] { new Vector3(-2, 0, 2), new Vector3(2, 0, 2) };
        SplineFollower item = ContainerScene.Box<SplineFollower>("Item", new Vector3(0, -0.5f, 3), Vector3.one);
        item.kSpline = spline;
        item.kFollowMode = SplineFollower.FollowMode.OnSpline;
        Host.Frame(World.Frame);

        // Clicking makes the item held and moves it to Ignore Raycast. After a 20° turn and 1 s,
        // it follows the spline with x at the spline point nearest FollowPoint in segment 0.
        World.Click();
        Assert.Same(item, scene.Player.HeldItem);
        Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), item.gameObject.layer);
        GvrController.Orientation = Quaternion.Euler(0, 20, 0);
        World.Wait(1f);
        Assert.Equal(SplineFollower.FollowState.FollowingSpline, item.kState);
        Vector3 follow = item.FollowPoint;
        Assert.Equal(spline.Evaluate(0, spline.FindNearestInSegment(0, follow, 500)).x, item.transform.position.x, 1);
        Assert.Equal(2f, item.transform.position.z, 3);

        // A second click releases the item: it is no longer held and is back on layer 0. Within 1
        // s it is idle again at its starting position.
        World.Click();
        Assert.Null(scene.Player.HeldItem);
        Assert.Equal(0, item.gameObject.layer);
        World.Wait(1f);
        Assert.Equal(SplineFollower.FollowState.Idle, item.kState);
        World.Near(new Vector3(0, -0.5f, 3), item.transform.position);
    }
}
