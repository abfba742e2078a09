/*
 * Runs the bedroom level in a simulated world: it starts the level, waits on voice-over lines,
 * clicks the suitcase and reads the level manager's state. Each test starts the level fresh, then
 * advances simulated time with Wait or WaitFor and checks state after each step. The return-visit
 * test sets progression flags right after World.Start and before any time passes, so the level
 * sees them from its first update.
 */
using UnityEngine;
using Xunit;

public class BedroomTests
{
    /// <summary>
    /// Starts the Bedroom level and returns its level manager through the out parameter, so a test
    /// can read both the container scene and the bedroom state from one call.
    /// </summary>
    private static ContainerScene StartInBedroom(out BedroomLevelManager bedroom)
    {
        ContainerScene scene = World.Start(level: "Bedroom");
        bedroom = World.Level<BedroomLevelManager>(scene);
        return scene;
    }

    [Fact]
    public void J10_BedroomNarratesOpensTheSuitcaseOnAClickAndLeavesForTheShed()
    {
        ContainerScene scene = StartInBedroom(out BedroomLevelManager bedroom);
        World.Wait(0.1f);
        Assert.True(scene.Player.Progression.LevelHasBeenVisited(PlayerProgression.LevelLabel.BEDROOM));
        Assert.True(scene.VO.VOIsPlaying(VOManager.VO.VO_01_BEDROOM_INTRO));
        // The intro must already be playing 0.1 s in. Each later line must start within its own
        // timeout, 15 s and then 25 s, and each timeout counts from when the previous wait
        // returned.
        Assert.True(World.WaitFor(() => scene.VO.VOIsPlaying(VOManager.VO.VO_02_POINT_WAND), 15f));
        Assert.True(World.WaitFor(() => scene.VO.VOIsPlaying(VOManager.VO.VO_03_TRICKY_WAND), 25f));

        World.Gaze();
        World.ClickAt(bedroom.BedroomSuitcase.transform.position);
        Assert.Equal(Suitcase.SuitcaseState.Opening, bedroom.BedroomSuitcase.State);
        // The first click puts the suitcase into Opening at once. The level must reach
        // MOMENT_OF_REFLECTION within 2 s, with the glow light already above zero.
        Assert.True(World.WaitFor(() => bedroom.currentState == BedroomLevelManager.InternalState.MOMENT_OF_REFLECTION, 2f));
        Assert.True(bedroom.BedroomSuitcase.suitCaseGlowLight.GetComponent<Light>().intensity > 0);
        World.Wait(0.1f);
        Assert.True(scene.VO.VOIsPlaying(VOManager.VO.VO_04_THERE_EASY));
        Assert.True(scene.Player.Progression.BedroomSuitcaseOpen);

        // A second click on the open case starts the exit immediately: the state is FADING, the
        // wand is disabled and the blackout is fading out.
        World.ClickAt(bedroom.BedroomSuitcase.transform.position);
        Assert.Equal(BedroomLevelManager.InternalState.FADING, bedroom.currentState);
        Assert.False(scene.Wand.Enabled);
        Assert.Equal(BlackoutShaderController.FadeState.FadingOut, bedroom.BlackoutController.State);
        // exited latches once EXIT is seen. reentered latches if a later poll sees any other
        // state, so the test fails if the manager leaves EXIT before Shed loads. reentered is
        // updated before exited, so the poll that first sees EXIT is not counted.
        bool exited = false, reentered = false;
        Assert.True(World.WaitFor(() =>
        {
            reentered |= exited && bedroom.currentState != BedroomLevelManager.InternalState.EXIT;
            exited |= bedroom.currentState == BedroomLevelManager.InternalState.EXIT;
            return scene.Level.name == "Shed";
        }, 6f));
        Assert.False(reentered);
    }

    [Fact]
    public void Bedroom_WaitingThreeSecondsInTheOpenCaseAlsoLeaves()
    {
        ContainerScene scene = StartInBedroom(out BedroomLevelManager bedroom);
        World.Wait(0.1f);
        bedroom.BedroomSuitcase.Open();
        Assert.True(World.WaitFor(() => bedroom.currentState == BedroomLevelManager.InternalState.MOMENT_OF_REFLECTION, 2f));
        // The waits of 2.9 s and then 0.2 s bracket a 3-second timeout: the state is unchanged at
        // 2.9 s and FADING by 3.1 s.
        World.Wait(2.9f);
        Assert.Equal(BedroomLevelManager.InternalState.MOMENT_OF_REFLECTION, bedroom.currentState);
        World.Wait(0.2f);
        Assert.Equal(BedroomLevelManager.InternalState.FADING, bedroom.currentState);
    }

    [Fact]
    public void Bedroom_AReturnVisitSkipsToTheOpenCaseWithoutItsLines()
    {
        ContainerScene scene = World.Start(level: "Bedroom");
        // Both flags are set before the first Wait, so the level treats this as a return visit
        // with the case already open and plays neither line.
        scene.Player.Progression.RegisterLevelVisit(PlayerProgression.LevelLabel.BEDROOM);
        scene.Player.Progression.BedroomSuitcaseOpen = true;
        BedroomLevelManager bedroom = World.Level<BedroomLevelManager>(scene);
        World.Wait(0.5f);
        Assert.Equal(Suitcase.SuitcaseState.Opened, bedroom.BedroomSuitcase.State);
        Assert.Equal(BedroomLevelManager.InternalState.MOMENT_OF_REFLECTION, bedroom.currentState);
        Assert.False(scene.VO.VOHasPlayed(VOManager.VO.VO_01_BEDROOM_INTRO));
        Assert.False(scene.VO.VOHasPlayed(VOManager.VO.VO_04_THERE_EASY));
    }
}
