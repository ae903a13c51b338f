/*
 * Shows a quit confirmation: Start marks it active in GameManager and either blocks the level
 * select on the main menu or, during play, freezes time unless the game is already paused. Escape
 * or CloseQuitCanvas reverses this and destroys the canvas.
 */
using UnityEngine;

public class UIQuit : MonoBehaviour {

    public UIMainMenu uiMainMenu;
    public GameObject controller;
    public UIJoystickController uiJoystickController;

    void Start() {
        GameManager.instance.quitCanvasActive = true;

        if (GameManager.instance.mainMenuScreen) {
            uiMainMenu.LevelSelectionCanvasState(false, 1);
        }

        else if (!GameManager.instance.gamePaused) {
            GameManager.instance.FreezeTime();
        }
    }

    void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            CloseQuitCanvas();
        }
    }

    public void CloseQuitCanvas() {
        if (GameManager.instance.mainMenuScreen) {
            uiMainMenu.LevelSelectionCanvasState(true, 1);
        }

        else if (!GameManager.instance.gamePaused) {
            GameManager.instance.UnfreezeTime();
            // The controller comes back only when time was frozen by this canvas.
            controller.SetActive(true);
            uiJoystickController.Initialize();
        }

        GameManager.instance.quitCanvasActive = false;
        Destroy(this.gameObject);
    }

    public void QuitGame() {
        Application.Quit();
    }
}
