/*
 * Rating prompt: Escape or dismissing shows the game-over canvas again and destroys this prompt;
 * rating calls the main menu's static link.
 */
using UnityEngine;

public class UIRating : MonoBehaviour {

    void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            DestroyObject();
        }
    }

    public void RateGame() {
        UIMainMenu.RateGameLink();
    }

    public void DestroyObject() {
        GameManager.instance.gameOverCanvas.SetActive(true);
        Destroy(gameObject);
    }
}
