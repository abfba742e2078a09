using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager>
{
    public bool IsReleaseVersion
    {
        get
        {
            bool val = false;
            // Release mode is on if any framework in the scene enables it.
            foreach (BaseFramework bf in GameObject.FindObjectsOfType<BaseFramework>())
            {
                val |= bf.IsReleaseVersion;
            }

            return val;
        }
    }

    [Tooltip("Reference to the blackout sphere for fade transitions in loading and unloading.")]
    public BlackoutShaderController BlackoutController;

    private string CurrentLevel;

    public static bool DeveloperMode = true;
    private bool loadLevelLock;

    public string NextLevel = "Title";

	
    [Tooltip("Amount of time in seconds to delay before showing a loaded scene")]
    public float LoadDelay = 0.5f;

    private void Start()
    {
        // Only load levels from the container scene
        if (SceneManager.GetActiveScene().name != "ContainerScene")
        {
            return;
        }

        if (IsReleaseVersion)
        {
            Debug.Log("Running Weltedex Release Version");
            LoadLevel("Menu");
        }
        else
        {
            Debug.Log("Running Weltedex Testing Version");
            LoadLevel(this.NextLevel);
        }
    }

    /// <summary>
    ///     Load a new level in the build order and fade nicely from the old level
    /// </summary>
    /// <param name="name"></param>
    public void LoadLevel(string name)
    {
        StartCoroutine(loadLevelRoutine(name));
    }

    private IEnumerator loadLevelRoutine(string name)
    {
        // A second request during a load is rejected, not queued, and that level is never loaded.
        if (loadLevelLock)
        {
            Debug.LogError("Error: Tried to load a level whilst already loading a level");
            yield break;
        }
        loadLevelLock = true;

        // Keep background loading at low priority
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        // Show the blackout sphere
        this.BlackoutController.gameObject.SetActive(true);

        // If there is a current scene
        if (!String.IsNullOrEmpty(CurrentLevel))
        {
            // Call fade out and wait for transition to complete
            this.BlackoutController.FadeOut();
            // Waits the whole fade before unloading, so the old scene is never seen vanishing.
            yield return new WaitForSeconds(this.BlackoutController.Duration);

            // unload old scene
            Debug.Log("Unloading " + CurrentLevel);
            // Only the tracked additive level is unloaded; the container scene remains.
            SceneManager.UnloadScene(CurrentLevel);
            yield return Resources.UnloadUnusedAssets();
        }

        Debug.Log("Loading " + name);
        // Load the new scene async
        GC.Collect();
        // Loaded additively, so the managers in the container scene survive.
        yield return SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);

        // Give processors in scene a chance to refresh
        yield return new WaitForSeconds(this.LoadDelay);

        // Fade in from black
        if (!String.IsNullOrEmpty(CurrentLevel))
            this.BlackoutController.FadeIn();

        // Update current level name, finishing the load lock
        this.CurrentLevel = name;
        // The lock is released only here, so an exception earlier in the routine would block all
        // later loads.
        this.loadLevelLock = false;


        if(Singleton<Wand>.Instance != null)
        {
            Singleton<Wand>.Instance.DisableWindParticles();
        }


    }
}
