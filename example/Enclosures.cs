using UnityEngine;

/// <summary>
/// Builds the Courtyard and the three creature enclosures as their scenes hold them: the creature
/// video on its FxPlayer and clip table, the player that reports sections, the audio manager, the
/// scroll with its icons and the three gestures, and the portals between them.
/// </summary>
public static class Enclosures
{
    /// <summary>
    /// The file name drives the object name, the path and the clip table. For example, "Graphorn"
    /// gives the object "GraphornVideo" playing "Graphorn.y4m", with the TClips component on the
    /// same object as creatureData.
    /// </summary>
    public static FxPlayer Video<TClips>(string file) where TClips : SegmentData
    {
        FxPlayer video = ContainerScene.Make<FxPlayer>(file + "Video");
        video.path = file + ".y4m";
        video.target = video.gameObject.AddComponent<MeshRenderer>();
        video.creatureData = video.gameObject.AddComponent<TClips>();
        return video;
    }

    public static TIcon Icon<TIcon>(int i) where TIcon : EnclosureScrollIcon
    {
        // Icons are spaced by index along x: i = 0 at -0.3, i = 1 at 0 and i = 2 at 0.3, all at y
        // -0.3 and z 1.2 with a 0.1 cube collider.
        TIcon icon = ContainerScene.Box<TIcon>("Icon" + i, new Vector3(-0.3f + 0.3f * i, -0.3f, 1.2f), new Vector3(0.1f, 0.1f, 0.1f));
        icon.kRenderer = icon.gameObject.AddComponent<MeshRenderer>();
        // Every icon gets the same source and target ranges.
        icon.kSourceMinMax = new Vector2(-1, 1);
        icon.kTargetMinMax = new Vector2(0, 1);
        return icon;
    }

    public static GvrAudioSource Source(Component owner, string clip)
    {
        // A child of the owner named after the clip with a blank 1 s clip. For example, "face"
        // gives "faceSource".
        GvrAudioSource source = ContainerScene.Make<GvrAudioSource>(clip + "Source", owner.transform);
        source.clip = ContainerScene.Clip(clip);
        return source;
    }

    public static GraphornLevelManager Graphorn()
    {
        GraphornLevelManager level = ContainerScene.Make<GraphornLevelManager>("GraphornLevelManager");
        new GameObject("CardDriver");
        level.video = Video<GraphornClips>("Graphorn");
        level.player = ContainerScene.Make<GraphornPlayer>("Graphorn");
        level.player.video = level.video;
        // VideoCard sits on the player's object, with a fresh UnitPlane object at the world root.
        level.player.gameObject.AddComponent<VideoCard>().UnitPlane = new GameObject("UnitPlane");
        GraphornAudioManager audio = ContainerScene.Make<GraphornAudioManager>("GraphornAudio");
        audio.graphorn = level.player;
        // One looping rest state plus seven looping states. Each of the seven is reachable from
        // any state by a trigger of the same name.
        RuntimeAnimatorController rig = ContainerScene.Animated(audio.gameObject, ("rest", 1f, true));
        foreach (string clip in new[] { "idle1", "idle2", "idle3", "sneeze", "lean", "feed", "potion" })
            rig.AddState(clip, 1f, true);
        foreach (string clip in new[] { "idle1", "idle2", "idle3", "sneeze", "lean", "feed", "potion" })
            rig.AddTransition(null, clip, trigger: clip);
        // The Animator that Animated attached to the audio object.
        audio.graphSoundAnim = audio.GetComponent<Animator>();
        audio.sneezeData.face = ContainerScene.Clip("sneeze_face");
        audio.faceAudioSource = Source(audio, "face");
        audio.feetAudioSource = Source(audio, "feet");
        audio.chestAudioSource = Source(audio, "chest");
        audio.throatAudioSource = Source(audio, "throat");
        audio.meatAudioSource = Source(audio, "meat");
        audio.potionAudioSource = Source(audio, "potion");
        audio.objectAppearAudioSource = Source(audio, "appear");
        audio.idleBreathingMain = ContainerScene.Clip("breath");
        audio.idleBreathingVariety = ContainerScene.Clip("breath_variety");
        audio.idleSnorts = new[] { ContainerScene.Clip("snort") };
        audio.feedingData.face = ContainerScene.Clip("feed_face");
        level.graphornAudio = audio;
        // The three gestures come from the same builder, so they share one position and line and
        // differ only in name. Each is unparented and starts inactive.
        level.gestureCure = ContainerScene.Gesture("CureGesture", null);
        level.gestureFeed = ContainerScene.Gesture("FeedGesture", null);
        level.gestureLean = ContainerScene.Gesture("LeanGesture", null);

        GenericScroll scroll = ContainerScene.Scroll("GraphornScroll", new Vector3(0, 0.2f, 2.5f));
        GraphornScroll icons = scroll.gameObject.AddComponent<GraphornScroll>();
        icons.kLeanIcon = Icon<GraphornScrollIcon>(0);
        icons.kMeatIcon = Icon<GraphornScrollIcon>(1);
        icons.kPotionIcon = Icon<GraphornScrollIcon>(2);
        // This array and the next are parallel: index i pairs lean with LEAN, meat with FEED and
        // potion with POTION, and each icon also gets the level manager.
        GraphornLevelManager.GraphornInteraction[] kinds = { GraphornLevelManager.GraphornInteraction.LEAN, GraphornLevelManager.GraphornInteraction.FEED, GraphornLevelManager.GraphornInteraction.POTION };
        GraphornScrollIcon[] all = { icons.kLeanIcon, icons.kMeatIcon, icons.kPotionIcon };
        for (int i = 0; i < 3; i++)
        {
            all[i].kLevelManager = level;
            all[i].kInteraction = kinds[i];
        }
        level.kScroll = icons;
        // The way back, 3 units behind the player.
        ContainerScene.Portal("Courtyard", new Vector3(0, 0, -3));
        return level;
    }

    public static ErumpentLevelManager Erumpent()
    {
        ErumpentLevelManager level = ContainerScene.Make<ErumpentLevelManager>("ErumpentLevelManager");
        level.video = Video<ErumpentClips>("Erumpent");
        level.player = ContainerScene.Make<ErumpentPlayer>("Erumpent");
        level.player.video = level.video;
        ErumpentAudioManager audio = ContainerScene.Make<ErumpentAudioManager>("ErumpentAudio");
        audio.erumpent = level.player;
        // The Erumpent rig is a bare Animator with no controller, unlike the Graphorn's state
        // table.
        audio.erumpentAudioRig = audio.gameObject.AddComponent<Animator>();
        audio.faceAudioSource = Source(audio, "face");
        audio.feetAudioSource = Source(audio, "feet");
        audio.muskBagAudioSource = Source(audio, "musk_bag");
        audio.beckonData.face = ContainerScene.Clip("beckon_face");
        audio.rollOverData.face = ContainerScene.Clip("roll_face");
        level.gestureCure = ContainerScene.Gesture("CureGesture", null);
        level.gestureBeckon = ContainerScene.Gesture("BeckonGesture", null);
        level.gestureRoll = ContainerScene.Gesture("RollGesture", null);

        GenericScroll scroll = ContainerScene.Scroll("ErumpentScroll", new Vector3(0, 0.2f, 2.5f));
        ErumpentScroll icons = scroll.gameObject.AddComponent<ErumpentScroll>();
        icons.kDrawCloserIcon = Icon<ErumpentScrollIcon>(0);
        icons.kRolloverIcon = Icon<ErumpentScrollIcon>(1);
        icons.kPouchIcon = Icon<ErumpentScrollIcon>(2);
        icons.kDrawCloserIcon.kInteraction = ErumpentLevelManager.ErumpentInteraction.DrawCloser;
        icons.kRolloverIcon.kInteraction = ErumpentLevelManager.ErumpentInteraction.RollOver;
        icons.kPouchIcon.kInteraction = ErumpentLevelManager.ErumpentInteraction.Pouch;
        // A chained assignment gives all three icons the same level manager.
        icons.kDrawCloserIcon.kLevelManager = icons.kRolloverIcon.kLevelManager = icons.kPouchIcon.kLevelManager = level;
        level.kScroll = icons;
        ContainerScene.Portal("Courtyard", new Vector3(0, 0, -3));
        return level;
    }

    public static ThunderbirdLevelManager Thunderbird()
    {
        ThunderbirdLevelManager level = ContainerScene.Make<ThunderbirdLevelManager>("ThunderbirdLevelManager");
        level.video = Video<ThunderbirdClips>("Thunderbird");
        level.player = ContainerScene.Make<ThunderbirdPlayer>("Thunderbird");
        level.player.video = level.video;
        ThunderbirdAudioManager audio = ContainerScene.Make<ThunderbirdAudioManager>("ThunderbirdAudio");
        audio.thunderbird = level.player;
        // As with the Erumpent, the rig is a bare Animator with no controller.
        audio.thunderbirdAudioRig = audio.gameObject.AddComponent<Animator>();
        audio.feedData.face = ContainerScene.Clip("feed_face");
        audio.faceAudioSource = Source(audio, "face");
        audio.feetAudioSource = Source(audio, "feet");
        audio.musicBoxAudioSource = Source(audio, "music_box");
        audio.grubAudioSource = Source(audio, "grub");
        level.thunderbirdAudio = audio;
        level.gestureCure = ContainerScene.Gesture("CureGesture", null);
        level.gestureFeed = ContainerScene.Gesture("FeedGesture", null);
        level.gestureDisplay = ContainerScene.Gesture("DisplayGesture", null);

        GenericScroll scroll = ContainerScene.Scroll("ThunderbirdScroll", new Vector3(0, 0.2f, 2.5f));
        ThunderbirdScroll icons = scroll.gameObject.AddComponent<ThunderbirdScroll>();
        icons.kMusicBoxIcon = Icon<ThunderbirdScrollIcon>(0);
        icons.kMeatIcon = Icon<ThunderbirdScrollIcon>(1);
        icons.kDisplayIcon = Icon<ThunderbirdScrollIcon>(2);
        icons.kMusicBoxIcon.kInteraction = ThunderbirdLevelManager.ThunderbirdInteraction.MUSIC_BOX;
        icons.kMeatIcon.kInteraction = ThunderbirdLevelManager.ThunderbirdInteraction.FEED;
        // The display icon maps to FANCY_PANTS.
        icons.kDisplayIcon.kInteraction = ThunderbirdLevelManager.ThunderbirdInteraction.FANCY_PANTS;
        icons.kMusicBoxIcon.kLevelManager = icons.kMeatIcon.kLevelManager = icons.kDisplayIcon.kLevelManager = level;
        level.kScroll = icons;
        ContainerScene.Portal("Courtyard", new Vector3(0, 0, -3));
        return level;
    }

    public static CourtyardLevelManager Courtyard()
    {
        CourtyardLevelManager level = ContainerScene.Make<CourtyardLevelManager>("CourtyardLevelManager");
        level.ErumpentSign = new GameObject("ErumpentSign");
        level.ErumpentSignLit = new GameObject("ErumpentSignLit");
        level.ThunderbirdSign = new GameObject("ThunderbirdSign");
        level.ThunderbirdSignLit = new GameObject("ThunderbirdSignLit");
        level.GraphornSignLit = new GameObject("GraphornSignLit");
        level.Erumpent = new GameObject("ErumpentInCourtyard");
        level.Thunderbird = new GameObject("ThunderbirdInCourtyard");
        level.Graphorn = new GameObject("GraphornInCourtyard");
        // The creatures in the courtyard start hidden, while the signs start active.
        level.Erumpent.SetActive(false);
        level.Thunderbird.SetActive(false);
        level.Graphorn.SetActive(false);
        // The Graphorn sign is a renderer with two 1 by 1 textures, on and off, told apart only by
        // name.
        level.GrapSign = new GameObject("GraphornSign").AddComponent<MeshRenderer>();
        level.GrapSignOn = new Texture2D(1, 1) { name = "SignOn" };
        level.GrapSignOff = new Texture2D(1, 1) { name = "SignOff" };
        // Enclosure portals sit ahead of the player: Graphorn front-left, Erumpent straight ahead
        // and Thunderbird front-right. EndTag is to the right and the Shed behind.
        ContainerScene.Portal("GraphornEnclosure", new Vector3(-3, 0, 3));
        ContainerScene.Portal("ErumpentEnclosure", new Vector3(0, 0, 4));
        ContainerScene.Portal("ThunderbirdEnclosure", new Vector3(3, 0, 3));
        ContainerScene.Portal("EndTag", new Vector3(4, 0, 0));
        ContainerScene.Portal("Shed", new Vector3(0, 0, -4));
        return level;
    }
}
