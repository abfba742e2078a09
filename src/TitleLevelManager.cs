/*
 * Shows the title screen with the wand disabled; after one second it starts the video and intro
 * music. The Bedroom level loads on a controller click, or once playback has started and stopped.
 */
using UnityEngine;
using System.Collections;


public class TitleLevelManager : LevelManager
{
    public FxPlayer fxPlayer;
    private bool hasStartedPlay;

	void Start()
	{
        hasStartedPlay = false;
		playerManager.PlayerWand.Enabled = false;
        StartCoroutine(DelayedStart());
	}

	// Update is called once per frame
	void Update()
	{
		// hasStartedPlay stops the not-playing check from firing during the first second, before
		// Play has been called.
		if (GvrController.ClickButtonDown || (hasStartedPlay && !fxPlayer.isPlaying()))
		{
            nextScene();
		}
	}

    private IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(1f);
        fxPlayer.Play();
        audioManager.PlayIntroMusic();
        hasStartedPlay = true;
        yield return null;
    }

    private void nextScene()
    {
        gameManager.LoadLevel("Bedroom");
    }
}
