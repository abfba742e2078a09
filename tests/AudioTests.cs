/*
 * Exercises the game's audio and localisation through the World and Host helpers. Each test starts
 * from a fresh world, through World.Start or through Host.Reset plus SceneManager.BuildScene, and
 * sets fields on real components. It then advances simulated time with World.Wait or a single
 * Host.Frame and asserts on AudioSource state, mixer levels, positions and the chosen clips or
 * assets. Timing checks bracket each event, asserting once just before a delay or fade should end
 * and again just after, so the expected durations can be read from the pairs of waits. Positions
 * are compared with World.Near rather than exact equality.
 */
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void J24_SceneAudioFadesInFollowsTheHeadPlaysRandomSoundsAndIsSoftKilled()
    {
        // The Shed level is loaded so that its ambient data supplies the quad sources and the
        // first randomized spatial sound checked further down.
        ContainerScene scene = World.Start(level: "Shed");
        RandomSpatializedAudio random = World.Level<ShedLevelManager>(scene).ambientAudioData.randomizedSpatializedAudio[0];
        AudioSource[] quad = scene.Ambient.GetComponentsInChildren<AudioSource>();
        // The first quad source is expected sourceDistance units straight ahead, along +z, of the
        // ambient object, which fits its clip being north.
        World.Near(scene.Ambient.transform.position + scene.Ambient.sourceDistance * Vector3.forward, quad[0].transform.position);
        Assert.Equal(new[] { "north", "south", "east", "west" }, System.Array.ConvertAll(quad, s => s.clip.name));
        Assert.True(quad[0].isPlaying && quad[0].loop);
        // GetFloat must both find the exposed mixer parameter and report -3 dB as its starting
        // level.
        Assert.True(scene.Mixer.GetFloat("Quad Volume", out float level) && level == -3f);
        // At 0.5 s into the fade the volume is expected near half, and by 1.1 s exactly 1, which
        // brackets a fade of about one second.
        World.Wait(0.5f);
        Assert.InRange(quad[0].volume, 0.4f, 0.6f);
        World.Wait(0.6f);
        Assert.Equal(1f, quad[0].volume);

        scene.Ambient.maxSourceVolume = 0f;
        // With the camera yawed 90 degrees to face the east source, one Host.Frame updates the
        // mixer: east sits at 0 dB, west behind the head at -12.5 dB, and north to the side at
        // -6.25 dB, half the rear cut.
        scene.Camera.transform.rotation = Quaternion.Euler(0, 90, 0);
        Host.Frame(World.Frame);
        scene.Mixer.GetFloat("East Volume", out float east);
        scene.Mixer.GetFloat("West Volume", out float west);
        scene.Mixer.GetFloat("North Volume", out float north);
        Assert.Equal(0f, east, 3);
        Assert.Equal(-12.5f, west, 3);
        Assert.Equal(-6.25f, north, 3);

        GvrAudioSource randomSource = random.GetComponent<GvrAudioSource>();
        Assert.True(randomSource.isPlaying);
        Assert.Equal("bird", randomSource.clip.name);
        // The random source is expected 5 units from the origin at 30 degrees above the x axis,
        // about (4.33, 2.5, 0).
        World.Near(5f * new Vector3(Mathf.Cos(30 * Mathf.Deg2Rad), Mathf.Sin(30 * Mathf.Deg2Rad), 0), random.transform.position);

        // Soft kill marks scene audio inactive at once but lets the sources fade, so they are only
        // checked as stopped after 1.1 s.
        scene.Audio.SoftKillSceneAudio();
        Assert.False(scene.Audio.AudioIsActive());
        World.Wait(1.1f);
        Assert.False(quad[0].isPlaying);
        Assert.False(randomSource.isPlaying);
        // Playing the ambient again after the soft kill restores full volume immediately, with no
        // new fade-in.
        scene.Ambient.Play();
        Assert.Equal(1f, quad[0].volume);
    }

    [Fact]
    public void Audio_RandomSoundsGoInListOrderThenByWeight()
    {
        ContainerScene scene = World.Start(level: "Empty");
        RandomSpatializedAudio random = ContainerScene.Random3D(Vector3.zero, 0f);
        // A zero-weight creak is the only cube entry. The bird still comes first and the creak
        // second, so list order is followed before weights, and afterwards the zero weight keeps
        // the creak out of the three later picks.
        random.randomizedCubeAudio = new[] { new RandomizedAudioCubeData { audioClip = ContainerScene.Clip("creak"), randomWeight = 0f } };
        random.lowPassFilterData.isEnabled = true;
        random.lowPassFilterData.cutoffFrequency = 800f;
        // The low-pass settings are filled in before the frame and Activate, and the
        // AudioLowPassFilter on the object is then expected to carry the 800 Hz cutoff.
        Host.Frame(World.Frame);
        random.Activate();
        AudioSource source = random.GetComponent<AudioSource>();
        Assert.Equal(800f, random.GetComponent<AudioLowPassFilter>().cutoffFrequency);
        // The first sound is expected within 1.05 s at (5,0,0); each later one is checked 2 s
        // apart, the second at (0,0,5).
        World.Wait(1.05f);
        Assert.Equal("bird", source.clip.name);
        World.Near(new Vector3(5, 0, 0), random.transform.position);
        World.Wait(2f);
        Assert.Equal("creak", source.clip.name);
        World.Near(new Vector3(0, 0, 5), random.transform.position);
        for (int i = 0; i < 3; i++)
        {
            World.Wait(2f);
            Assert.Equal("bird", source.clip.name);
        }
    }

    [Fact]
    public void Audio_ApparateAndMusicPlayAndAreSoftKilled()
    {
        ContainerScene scene = World.Start(level: "Empty");
        scene.Music.introMusic.playDelay = 0.5f;
        AudioSource apparate = scene.Audio.GetComponents<AudioSource>()[0];
        scene.Audio.PlayApparateArriveAudio(0.25f);
        Assert.Equal("apparate_arrive", apparate.clip.name);
        Assert.True(apparate.isPlaying);

        scene.Audio.PlayIntroMusic();
        // Brackets the 0.5 s playDelay set above: no music at 0.4 s, music by 0.6 s.
        World.Wait(0.4f);
        Assert.False(scene.Audio.MusicIsPlaying());
        World.Wait(0.2f);
        Assert.True(scene.Audio.MusicIsPlaying());
        // SoftKillMusic is expected to have stopped playback within 0.2 s.
        scene.Audio.SoftKillMusic();
        World.Wait(0.2f);
        Assert.False(scene.Audio.MusicIsPlaying());

        scene.Audio.PlayOutroMusic();
        // At 0.75 s after PlayOutroMusic the outro clip is expected mid-fade, with volume between
        // 0.4 and 0.6.
        World.Wait(0.75f);
        AudioSource music = scene.Music.GetComponent<AudioSource>();
        Assert.Equal("music_outro", music.clip.name);
        Assert.InRange(music.volume, 0.4f, 0.6f);
    }

    [Fact]
    public void J25_VoiceOverPlaysByIdAfterItsDelayOnlyWhileSceneAudioIsOn()
    {
        ContainerScene scene = World.Start(level: "Empty");
        VOManager vo = scene.VO;
        // Scene audio has not been faded in yet, so this request is expected not to count as
        // played.
        vo.PlayVO(VOManager.VO.VO_04_THERE_EASY);
        Assert.False(vo.VOHasPlayed(VOManager.VO.VO_04_THERE_EASY));

        // Empty ambient data is enough to switch scene audio on for the voice-over calls below.
        scene.Audio.FadeInAmbientAudio(new AmbientData { ambientQuadData = new AmbientQuadData(), randomizedSpatializedAudio = new RandomSpatializedAudio[0] });
        // The clip is assigned and counted as played at once, but with the 0.5 s delay its
        // playback time is still 0 at 0.4 s and advancing by 0.6 s; the clip is 1 s long, so it
        // has ended by 1.6 s.
        vo.PlayVO(VOManager.VO.VO_04_THERE_EASY, 0.5f);
        AudioSource voice = vo.GetComponent<AudioSource>();
        Assert.Equal("VO_04_THERE_EASY", voice.clip.name);
        Assert.True(vo.VOHasPlayed(VOManager.VO.VO_04_THERE_EASY));
        Assert.True(vo.VOIsPlaying(VOManager.VO.VO_04_THERE_EASY));
        Assert.Equal(1f, vo.GetLastVOLength());
        World.Wait(0.4f);
        Assert.Equal(0f, voice.time);
        World.Wait(0.2f);
        Assert.True(voice.time > 0f);
        World.Wait(1f);
        Assert.False(vo.VOIsPlaying());

        vo.PlayPositiveComment();
        Assert.Equal(VOManager.VO.VO_39_ALL_USER_GOOD_OP_1, vo.GetLastVOPlayed());
        // A negative comment requested while the positive line still plays is expected to be
        // dropped, leaving the last VO unchanged; after 1.1 s the next positive comment moves on
        // to OP_2.
        vo.PlayNegativeComment();
        Assert.Equal(VOManager.VO.VO_39_ALL_USER_GOOD_OP_1, vo.GetLastVOPlayed());
        World.Wait(1.1f);
        vo.PlayPositiveComment();
        Assert.Equal(VOManager.VO.VO_40_ALL_USER_GOOD_OP_2, vo.GetLastVOPlayed());
        // Four negative comments, each 1.1 s after the one before so the previous line has ended,
        // are expected to finish on ERROR_OP_1.
        for (int i = 0; i < 4; i++)
        {
            World.Wait(1.1f);
            vo.PlayNegativeComment();
        }
        Assert.Equal(VOManager.VO.VO_36_ALL_USER_ERROR_OP_1, vo.GetLastVOPlayed());

        // SoftKillVO reports fading right away, and the line has stopped within 0.2 s.
        vo.SoftKillVO();
        Assert.True(vo.VOIsFadingOut());
        World.Wait(0.2f);
        Assert.False(vo.VOIsPlaying());
    }

    [Fact]
    public void VoiceOver_CourtyardLinesOutrosAndTheFinale()
    {
        ContainerScene scene = World.Start(level: "Empty");
        VOManager vo = scene.VO;
        scene.Audio.FadeInAmbientAudio(new AmbientData { ambientQuadData = new AmbientQuadData(), randomizedSpatializedAudio = new RandomSpatializedAudio[0] });
        // The courtyard VO is needed only after a puzzle completes, and stops being needed once
        // its intro has played.
        Assert.False(vo.CourtyardRequiresVO());
        scene.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Erumpent);
        Assert.True(vo.CourtyardRequiresVO());
        vo.PlayCreatureCourtyardIntro();
        Assert.Equal(VOManager.VO.VO_20_ERUMPENT_COURTYARD_INTRO, vo.GetLastVOPlayed());
        Assert.False(vo.CourtyardRequiresVO());
        vo.PlayCreatureCourtyardReminder();
        Assert.Equal(VOManager.VO.VO_21_ERUMPENT_COURTYARD_REMINDER, vo.GetLastVOPlayed());

        vo.PlayBeastOutro(VOManager.BeastAudio.GRAPHORN);
        Assert.Equal(VOManager.VO.VO_26_GRAPHORN_ENCLOSURE_OUTRO, vo.GetLastVOPlayed());
        vo.PlayBeastOutro(VOManager.BeastAudio.ERUMPENT);
        Assert.Equal(VOManager.VO.VO_29_ERUMPENT_ENCLOSURE_OUTRO, vo.GetLastVOPlayed());
        // After the graphorn and erumpent outros, the thunderbird outro is replaced by the
        // all-creatures outro; its own clip is never played, yet BeastOutroHasPlayed still counts
        // it.
        vo.PlayBeastOutro(VOManager.BeastAudio.THUNDERBIRD);
        Assert.Equal(VOManager.VO.VO_33_ALL_CREATURES_EXPERIENCE_OUTRO, vo.GetLastVOPlayed());
        Assert.False(vo.VOHasPlayed(VOManager.VO.VO_32_THUNDERBIRD_ENCLOSURE_OUTRO));
        Assert.True(vo.BeastOutroHasPlayed(VOManager.BeastAudio.THUNDERBIRD));
    }

    [Theory]
    [InlineData(SystemLanguage.English, 1.0f)]
    [InlineData(SystemLanguage.French, 1.1f)]
    [InlineData(SystemLanguage.German, 1.2f)]
    [InlineData(SystemLanguage.Spanish, 1.3f)]
    [InlineData(SystemLanguage.Italian, 1.0f)]
    public void VoiceOver_TheClipSetFollowsTheSystemLanguage(SystemLanguage language, float length)
    {
        // This test builds its own scene instead of calling World.Start, so Host.Reset clears
        // earlier state and the language is set before the LocalisationManager is made.
        Host.Reset();
        Host.SystemLanguage = language;
        LocalisationManager localisation = null;
        UnityEngine.SceneManagement.SceneManager.BuildScene("Loc", s => localisation = ContainerScene.Make<LocalisationManager>("L"));
        AudioClip[] clips = localisation.GetVoiceoverClips();
        Assert.Equal((int)VOManager.VO.NUM_VOICEOVERS, clips.Length);
        Assert.Equal("VO_01_BEDROOM_INTRO", clips[0].name);
        Assert.Equal("VO_43_ENCLOSURES_NO_ONE_HOME", clips[42].name);
        // Index 42 holds VO_43; its expected length shows which language's clip set was loaded,
        // with Italian expecting the same 1.0 s as English.
        Assert.Equal(length, clips[42].length, 3);
    }

    [Fact]
    public void J26_LocalisedAssetsFollowTheSystemLanguageOverEnglish()
    {
        Host.Reset();
        Host.SystemLanguage = SystemLanguage.French;
        LocalisationManager localisation = null;
        // The fields are filled inside the builder, so they are in place before BuildScene awakes
        // the new objects.
        UnityEngine.SceneManagement.SceneManager.BuildScene("Loc", s =>
        {
            localisation = ContainerScene.Make<LocalisationManager>("LocalisationManager");
            localisation.tag = "LOCALISATION_MANAGER";
            localisation.localisedAssets = new[]
            {
            new LocalisationManager.LocalisedAsset { language = SystemLanguage.English, tag = "intro", filename = "Title.y4m" },
            new LocalisationManager.LocalisedAsset { language = SystemLanguage.English, tag = "outro", filename = "EndTag.y4m" },
            new LocalisationManager.LocalisedAsset { language = SystemLanguage.French, tag = "intro", filename = "EndTag.y4m" },
            new LocalisationManager.LocalisedAsset { language = SystemLanguage.German, tag = "outro", filename = "Title.y4m" },
            };
        });
        // French has an intro entry, so EndTag.y4m is chosen; outro has no French entry and falls
        // back to the English EndTag.y4m, not the German entry.
        Assert.Equal("EndTag.y4m", localisation.GetLocalisedAsset("intro").filename);
        Assert.Equal("EndTag.y4m", localisation.GetLocalisedAsset("outro").filename);

        FxPlayer video = null;
        // Built as a second scene after the manager exists, the player is expected to have its
        // path "intro" replaced by the localised filename.
        UnityEngine.SceneManagement.SceneManager.BuildScene("Title", s =>
        {
            video = ContainerScene.Make<FxPlayer>("Video");
            video.useLocalisedAsset = true;
            video.path = "intro";
            video.target = video.gameObject.AddComponent<MeshRenderer>();
        });
        Assert.Equal("EndTag.y4m", video.path);
    }

    [Fact]
    public void Localisation_TexturesAndAssetsForTheActiveLocaleElseTheFirstThatHasOne()
    {
        World.Start(level: "Empty");
        LocalizationManager locales = ContainerScene.Make<LocalizationManager>("LocalizationManager");
        LocalizedTexture2D sign = ContainerScene.Make<LocalizedTexture2D>("Sign");
        sign.Asset = ScriptableObject.CreateInstance<LocalizedTexture2DAsset>();
        Texture2D spanish = new Texture2D(1, 1), german = new Texture2D(1, 1);
        sign.Asset.LocalizedTextures["ES_ES"] = spanish;
        sign.Asset.LocalizedTextures["DE_DE"] = german;
        // Textures are picked by the active locale key. SetLocaleByIndex(3) is expected to select
        // ES_ES, and an unknown locale is replaced by FR_FR.
        locales.ActiveLocale = "DE_DE";
        Assert.Same(german, sign.LocalizedTexture);
        locales.SetLocaleByIndex(3);
        Assert.Same(spanish, sign.LocalizedTexture);
        locales.ActiveLocale = "XX_XX";
        Assert.Equal("FR_FR", locales.ActiveLocale);

        LocalizedAsset<Texture2D> asset = ScriptableObject.CreateInstance<LocalizedAsset<Texture2D>>();
        LocaleAsset<Texture2D> de = ScriptableObject.CreateInstance<LocaleAsset<Texture2D>>();
        de.Locale = "DE_DE";
        de.Asset = german;
        LocaleAsset<Texture2D> es = ScriptableObject.CreateInstance<LocaleAsset<Texture2D>>();
        es.Locale = "ES_ES";
        es.Asset = spanish;
        asset.Assets = new[] { de, es };
        // EN_US has no entry, so the asset falls back to the first locale in the list that has
        // one, DE_DE.
        locales.ActiveLocale = "ES_ES";
        Assert.Same(spanish, asset.Asset);
        locales.ActiveLocale = "EN_US";
        Assert.Same(german, asset.Asset);
    }
}
