/*
 * Restarts the video from the beginning, with the mandrake audio if set, unless the video is
 * already playing, and always returns false.
 */
using UnityEngine;

public class MandrakeClick : MonoBehaviour, IClickable {
	public FxPlayer video;
    public GvrAudioSource mandrakeAudio;
	public bool OnClick(){
		if(!video.playFired || (video.playFired && !video.isPlaying())){
			video.Seek(0);
			video.Play();
            if (mandrakeAudio) mandrakeAudio.Play();
		}
		return false;
	}
}
