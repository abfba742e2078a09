/*
 * Plays the closing video and outro music one second after load with the wand disabled. Once the
 * video has stopped and the music has finished, it quits the application, checking the music once
 * per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndTagLevelManager : LevelManager {

    public FxPlayer player;
    bool hasStartedPlay = false;

    private void Update()
    {
        if (hasStartedPlay)
        {
            if (player.isPlaying() == false)
            {
                StartCoroutine(DelayedExit());
            }
        }
    }


    void Start ()
    {
        playerManager.PlayerWand.Enabled = false;
        StartCoroutine(DelayedStart());
        hasStartedPlay = false;
    }

    IEnumerator DelayedExit()
    {
        while (audioManager.MusicIsPlaying())
        {
            yield return new WaitForSeconds(1f);
        }
        Application.Quit();
    }

    IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(1f);
        player.Play();
        audioManager.PlayOutroMusic();
        // Set only after Play, so Update does not act on a player that has not started yet.
        hasStartedPlay = true;
    }
}
