/*
 * Records the current scene's build index as the last level played, on start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameLevelTracker : MonoBehaviour
{
    void Start()
    {
        PlayerPrefs.SetInt("LevelLastPlayed", GameManager.instance.buildIndex);
    }
}
