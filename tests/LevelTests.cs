/*
 * Starts single levels and checks what each level manager does on entry and on click: wand and
 * pointer light in Menu, delayed intro video and music on Title, portal hover and departure, and
 * the end tag quitting the app.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void J3_MenuTurnsTheWandAndLightOnAndAClickLoadsTheNextLevel()
    {
        ContainerScene scene = World.Start(level: "Menu");
        Assert.True(World.WaitFor(() => scene.Level.name == "Menu" && scene.Level.isLoaded));
        // The wand and light settings are checked only after 0.6 s.
        World.Wait(0.6f);
        Assert.True(scene.Wand.Enabled);
        Light light = scene.Pointer.kLight.GetComponent<Light>();
        Assert.Equal(0.89f, light.intensity);
        Assert.Equal(0.27f, light.range);

        World.Click();
        Assert.True(World.WaitFor(() => scene.Level.name == "Title" && scene.Level.isLoaded));
    }

    [Fact]
    public void J4_TitleTurnsTheWandOffPlaysTheIntroAndAClickLoadsTheBedroom()
    {
        ContainerScene scene = World.Start();
        Assert.True(World.WaitFor(() => scene.Level.name == "Title" && scene.Level.isLoaded));
        World.Wait(0.5f);
        FxPlayer video = ((TitleLevelManager)scene.LevelManager).fxPlayer;
        Assert.False(scene.Wand.Enabled);
        Assert.False(video.isPlaying());
        Assert.False(scene.Audio.MusicIsPlaying());

        // Video and music start between 0.5 s and 1.1 s after load; 0.5 s later the video is
        // exactly 30 frames on, which is 60 frames per second.
        World.Wait(0.6f);
        Assert.True(video.isPlaying());
        Assert.True(scene.Audio.MusicIsPlaying());
        int frame = video.GetFrameNumber();
        World.Wait(0.5f);
        Assert.Equal(frame + 30, video.GetFrameNumber());

        World.Click();
        Assert.Equal(BlackoutShaderController.FadeState.FadingOut, scene.Blackout.State);
        Assert.True(World.WaitFor(() => scene.Level.name == "Bedroom"));
    }

    [Fact]
    public void J4_TitleLoadsTheBedroomWhenTheVideoEnds()
    {
        ContainerScene scene = World.Start();
        Assert.True(World.WaitFor(() => scene.Level.name == "Title" && scene.Level.isLoaded));
        // Without a click, Bedroom loads when the video ends. The log check confirms no load began
        // in the first 5.5 s.
        World.Wait(5.5f);
        Assert.DoesNotContain("Loading Bedroom", World.Log);
        Assert.True(World.WaitFor(() => scene.Level.name == "Bedroom", 2f));
    }

    [Fact]
    public void J18_PortalShowsItsHoverObjectAndAClickDepartsToItsLevel()
    {
        ContainerScene scene = World.Start(level: "Empty");
        // A 4 by 4 portal placed 5 units ahead is hit on the first frame without any input, which
        // turns its hover object on.
        Transitioner portal = ContainerScene.Box<Transitioner>("Portal", new Vector3(0, 0, 5), new Vector3(4, 4, 1));
        portal.TargetLevel = "Menu";
        portal.HoverObject = new GameObject("Hover");
        portal.HoverObject.SetActive(false);
        // Ambient audio is started with empty data so the click can be seen to stop it.
        scene.Audio.FadeInAmbientAudio(new AmbientData { ambientQuadData = new AmbientQuadData(), randomizedSpatializedAudio = new RandomSpatializedAudio[0] });
        Host.Frame(World.Frame);
        Assert.True(portal.HoverObject.activeSelf);

        World.Click();
        Assert.False(scene.Audio.AudioIsActive());
        World.Wait(0.3f);
        // The depart clip is playing at 0.3 s, and the level load has still not begun at 1.8 s.
        AudioSource apparate = scene.Audio.GetComponents<AudioSource>()[0];
        Assert.Equal("apparate_depart", apparate.clip.name);
        Assert.True(apparate.isPlaying);
        World.Wait(1.5f);
        Assert.DoesNotContain("Loading Menu", World.Log);
        Assert.True(World.WaitFor(() => scene.Level.name == "Menu" && scene.Level.isLoaded));

        GvrController.Orientation = Quaternion.Euler(0, 90, 0);
        Host.Frame(World.Frame);
        // Aiming 90° away must turn the hover off; the portal may have been destroyed with the old
        // level, hence the null check.
        Assert.False(portal != null && portal.HoverObject.activeSelf);
    }

    [Fact]
    public void J23_EndTagPlaysTheVideoWithTheOutroMusicThenQuits()
    {
        ContainerScene scene = World.Start(level: "EndTag");
        // Replacing the outro music with a 9 s clip fixes the timings checked below.
        scene.Music.outroMusic.music = ContainerScene.Clip("music_outro", 9f);
        EndTagLevelManager endTag = World.Level<EndTagLevelManager>(scene);
        World.Wait(0.5f);
        Assert.False(scene.Wand.Enabled);
        Assert.False(endTag.player.isPlaying());
        World.Wait(1f);
        Assert.True(endTag.player.isPlaying());
        Assert.True(scene.Audio.MusicIsPlaying());

        // The video stops by 7.5 s, and the quit request follows within 4 s, with the music
        // stopped by then.
        World.Wait(6f);
        Assert.False(endTag.player.isPlaying());
        Assert.False(Host.QuitRequested);
        Assert.True(World.WaitFor(() => Host.QuitRequested, 4f));
        Assert.False(scene.Audio.MusicIsPlaying());
    }
}
