using UnityEngine;

/// <summary>
/// Plays intro and outro music on one AudioSource created at runtime, with fades handled by an
/// AudioFader.
/// </summary>
public class MusicManager : MonoBehaviour {

	public MusicData introMusic;
	public MusicData outroMusic;

	private const float MUSIC_FADE_TIME_SECS = 0.15f;
	private const float OUT_FADE_IN_TIME_SECS = 1.5f;

	private AudioSource musicSource;
	private AudioFader musicFader;

	public void Start () {
		musicSource = gameObject.AddComponent<AudioSource> ();
		if (!musicSource) {
			AudioUtils.DebugWarning ("could not properly initialize music AudioSource");
			return;
		}

		musicFader = gameObject.AddComponent<AudioFader> ();
		if (!musicFader) {
			AudioUtils.DebugWarning ("could not properly initialize VO AudioFader");
			return;
		}
		musicFader.RegisterAudioSource (musicSource);
	}

	/// <summary>
	/// Throws if Start bailed out before creating musicSource, or before it has run at all.
	/// </summary>
	public bool MusicIsPlaying() {
		return musicSource.isPlaying;
	}

  public void PlayIntroMusic() {
    PlayMusic (introMusic);
  }

  public void PlayOutroMusic() {
    // Fade in music instead of hard play
    musicFader.JumpToVolume (0.0f);
    musicFader.FadeIn (OUT_FADE_IN_TIME_SECS);
    PlayMusic (outroMusic);
  }

  private void PlayMusic (MusicData musicData)
  {
    musicSource.Stop ();
    musicSource.clip = musicData.music;

    // Invoke uses a method name string, so renaming PlayMusicSourceDelayed breaks this call
    // silently. A second call before the delay runs out replaces the pending Play.
    CancelInvoke ("PlayMusicSourceDelayed");
    Invoke ("PlayMusicSourceDelayed", musicData.playDelay);
  }

  private void PlayMusicSourceDelayed()
  {
    musicSource.Play ();
  }

  public void SoftKillMusic()
  {
    // Fade out music
    if (musicSource && musicSource.isPlaying && !musicFader.IsFading ())
    {
      musicFader.FadeOut (MUSIC_FADE_TIME_SECS, true);
    }
  }
}
