/*
 * Boots the game with World.Start and checks level loading: Title loads first behind the blackout,
 * a second LoadLevel during a fade is logged as an error and dropped, and the release flag boots
 * into Menu instead.
 */
using UnityEngine;
using Xunit;

public class LevelFlowTests
{
    [Fact]
    public void J1_BootLoadsTitleThenFadesBetweenLevelsAndRefusesASecondLoad()
    {
        ContainerScene scene = World.Start();
        Assert.True(World.WaitFor(() => scene.Level.isLoaded));
        Assert.Equal("Title", scene.Level.name);
        Assert.True(scene.Blackout.gameObject.activeSelf);

        TitleLevelManager title = Object.FindObjectOfType<TitleLevelManager>();
        World.Wait(1f);
        scene.Game.LoadLevel("Menu");
        World.Wait(0.1f);
        Assert.Equal(BlackoutShaderController.FadeState.FadingOut, scene.Blackout.State);
        // Menu is still fading out here, so the Bedroom request only logs the error; Bedroom is
        // never loaded and Menu stays.
        scene.Game.LoadLevel("Bedroom");
        Assert.Contains("Error: Tried to load a level whilst already loading a level", World.Log);

        Assert.True(World.WaitFor(() => scene.Level.name == "Menu" && scene.Level.isLoaded));
        // Unity's overloaded equality reports the destroyed title manager as null once Menu has
        // replaced Title.
        Assert.True(title == null);
        Assert.True(World.WaitFor(() => !scene.Blackout.gameObject.activeSelf));
        Assert.Equal(0f, scene.Blackout.GetComponent<Renderer>().material.color.a);
        World.Wait(2f);
        Assert.Equal("Menu", scene.Level.name);
        Assert.DoesNotContain("Loading Bedroom", World.Log);
    }

    [Fact]
    public void J1_ReleaseVersionBootsIntoTheMenu()
    {
        ContainerScene scene = World.Start(releaseVersion: true);
        Assert.True(World.WaitFor(() => scene.Level.isLoaded));
        Assert.Equal("Menu", scene.Level.name);
        Assert.Contains("Running Weltedex Release Version", World.Log);
    }
}
