/*
 * Checks that the creature videos and their sounds stay in step. Starting a segment jumps to its
 * frame and section and starts the matching face sound and sound animation. A queued segment waits
 * for the current one, and the player then falls back to idle sections. The card tests check the
 * card's size and pivot angle against the field of view as frames pass.
 */
using UnityEngine;
using Xunit;

public class VideoSyncTests
{
    [Fact]
    public void J22_SegmentsPlayAtOnceQueuedAndAsIdlesWithTheirSoundsAndCard()
    {
        ContainerScene scene = World.Start(level: "GraphornEnclosure");
        scene.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Graphorn);
        GraphornLevelManager level = World.Level<GraphornLevelManager>(scene);
        FxPlayer video = level.video;
        int lastSection = -1;
        // Keeps the id of the latest section change.
        level.player.OnSequenceChange.AddListener(id => lastSection = id);

        // A played segment takes effect on the next frame. Sneeze starts at frame 267 as section 3
        // with its face sound, and the sound animator reaches its sneeze state one frame later.
        video.PlaySegment("sneeze");
        Host.Frame(World.Frame);
        Assert.Equal(267, video.GetFrameNumber());
        Assert.Equal(3, lastSection);
        Assert.Equal("sneeze_face", level.graphornAudio.faceAudioSource.clip.name);
        Assert.True(level.graphornAudio.faceAudioSource.isPlaying);
        Host.Frame(World.Frame);
        Assert.True(level.graphornAudio.graphSoundAnim.GetCurrentAnimatorStateInfo(0).IsName("sneeze"));

        // The queued segment does not cut in. After 3.9 s the section is still 3 at frame 502 (267
        // + 235), and lean then starts as section 4 at frame 508 within half a second.
        video.PlaySegmentQueued("lean");
        World.Wait(3.9f);
        Assert.Equal(3, lastSection);
        Assert.Equal(267 + 235, video.GetFrameNumber());
        Assert.True(World.WaitFor(() => lastSection == 4, 0.5f));
        Assert.Equal(508, video.GetFrameNumber());
        World.Near(new Vector3(0, 5, 26), GameObject.Find("CardDriver").transform.localEulerAngles);
        VideoCard card = level.player.GetComponent<VideoCard>();
        // The card's field of view is 2 × 39.29 = 78.58 degrees, and its width is 2 · dist ·
        // tan(39.29°). The target renderer shows the same texture as the video.
        Assert.Equal(39.29f * 2, card.fov, 3);
        float side = Mathf.Tan(39.29f * Mathf.Deg2Rad) * 2 * card.dist;
        Assert.Equal(side, card.UnitPlane.transform.localScale.x, 3);
        Assert.Equal(video.target.sharedMaterial.mainTexture, video.GetComponent<Renderer>().sharedMaterial.mainTexture);
        Assert.NotNull(video.target.sharedMaterial.mainTexture);

        // After lean the player moves to one of sections 0 to 3 and keeps playing.
        Assert.True(World.WaitFor(() => lastSection != 4, 8f));
        Assert.InRange(lastSection, 0, 3);
        Assert.True(video.isPlaying());

        // Once paused, no section change is reported.
        video.PlaySegment("sneeze");
        Host.Frame(World.Frame);
        video.Pause();
        lastSection = -1;
        World.Wait(0.1f);
        Assert.Equal(-1, lastSection);
    }

    [Fact]
    public void Video_SectionsOfTheOtherCreaturesPlayTheirSoundsAndRigTriggers()
    {
        ContainerScene scene = World.Start(level: "ErumpentEnclosure");
        scene.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Erumpent);
        scene.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Thunderbird);
        ErumpentLevelManager erumpent = World.Level<ErumpentLevelManager>(scene);
        ErumpentAudioManager erumpentAudio = Object.FindObjectOfType<ErumpentAudioManager>();
        erumpent.video.PlaySegment("roll");
        Host.Frame(World.Frame);
        Assert.Equal(9, erumpent.player.currentSequenceNumber);
        Assert.Equal("roll_face", erumpentAudio.faceAudioSource.clip.name);
        Assert.True(erumpentAudio.faceAudioSource.isPlaying);

        // Starting a second level builds a new container scene and clears the log.
        ContainerScene again = World.Start(level: "ThunderbirdEnclosure");
        again.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Thunderbird);
        ThunderbirdLevelManager thunderbird = World.Level<ThunderbirdLevelManager>(again);
        thunderbird.video.PlaySegment("feed");
        Host.Frame(World.Frame);
        Assert.Equal(5, thunderbird.player.currentSequenceNumber);
        Assert.Equal("feed_face", thunderbird.thunderbirdAudio.faceAudioSource.clip.name);
        Assert.True(thunderbird.thunderbirdAudio.grubAudioSource.isPlaying);
    }

    [Fact]
    public void Video_BravitecCardFollowsTheFramesPlayed()
    {
        World.Start(level: "Empty");
        // The card sits under a pivot, with a 10-degree yaw offset and a flipped picture.
        GameObject pivot = new GameObject("Pivot");
        GameObject cardObject = new GameObject("Card");
        cardObject.transform.SetParent(pivot.transform, false);
        cardObject.AddComponent<bravitecPlayer>();
        bravitecPlayerCard card = cardObject.AddComponent<bravitecPlayerCard>();
        card.Pivot = pivot;
        card.YawOffset = 10;
        card.VideoFlipY = true;
        Host.Frame(World.Frame);
        // The card is 500 units out and 1000 · tan 40° ≈ 839.1 wide, which is 2 · 500 · tan 40°.
        // The flip shows as a y scale of the same size but negative.
        Assert.Equal(Mathf.Tan(40 * Mathf.Deg2Rad) * 1000, card.transform.localScale.x, 1);
        Assert.Equal(-card.transform.localScale.x, card.transform.localScale.y, 3);
        Assert.Equal(500, card.transform.localPosition.z);
        Assert.Equal(92, pivot.transform.localEulerAngles.y, 2);

        // After 1055 frames the width has dropped to 1000 · tan 30° ≈ 577.4 and the pivot yaw to
        // 85.24 degrees.
        World.Wait(1055 * World.Frame);
        Assert.Equal(Mathf.Tan(30 * Mathf.Deg2Rad) * 1000, card.transform.localScale.x, 1);
        Assert.Equal(85.24f, pivot.transform.localEulerAngles.y, 2);
    }
}
