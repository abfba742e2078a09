/*
 * Enables the wand and lighting, then loads the level named NextLevel when the controller click is
 * released.
 */
using UnityEngine;

public class MenuLevelManager : LevelManager {

    public string NextLevel = "Title";

    private void Start() {
        playerManager.PlayerWand.Enabled = true;
        SetUpLight();
    }

    private void Update() {
        if ( GvrController.ClickButtonUp ) {
            gameManager.LoadLevel(NextLevel);
        }
    }
}
