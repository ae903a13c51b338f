/*
 * Loads game scenes by build index or name and puts the shared managers in place before any load.
 * Awake creates each manager prefab whose static instance is null. Each level-loading method first
 * calls GameManager.ConsumeHeart, and loads only when that returns true. After each scene load the
 * code unfreezes time, and it hides the ad banner if one exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour {

    public GameObject gameManager;
    public GameObject audioManager;
    public GameObject adsManager;
    public GameObject minusHeartPrefab;
    public UIMainMenu uiMainMenu;

    private void Awake()
    {
        if(GameManager.instance == null)
        {
            Instantiate(gameManager);
        }

        if(AudioManager.instance == null)
        {
            Instantiate(audioManager);
        }
        if (AdsManager.instance == null)
        {
            Instantiate(adsManager);
        }
    }

    public void LoadLevel(int level)
    {
        // When ConsumeHeart returns false, no scene loads and the store UI opens instead.
        if (GameManager.instance.ConsumeHeart(level))
        {
            // Only levels above 2 show the minus-heart prefab and switch the level-selection
            // canvas. For example, level 2 skips both but still loads after the delay.
            if (level > 2)
            {
                Instantiate(minusHeartPrefab);
                uiMainMenu.LevelSelectionCanvasState(false, 1);
            }
            StartCoroutine(LoadLevelAfterSeconds(level));
        }
        else {
        uiMainMenu.InstantiateStore(true, false);
        }
    }
    public void LoadMainMenu()
    {
        SceneManager.LoadScene("Scene_MainMenu");
        GameManager.instance.UnfreezeTime();
        // This flag is set on the GameManager after the load call, which it survives.
        GameManager.instance.loadLevelSelect = true;
        if (AdsManager.instance.bannerView != null)
        {
            AdsManager.instance.HideBanner();
        }
    }
    public void LoadNextLevel()
    {
        // Both the heart check and the scene load use the same buildIndex + 1. If it returns
        // false, nothing happens and no store opens.
        if (GameManager.instance.ConsumeHeart(GameManager.instance.buildIndex + 1))
        {
            SceneManager.LoadScene(GameManager.instance.buildIndex + 1);
            GameManager.instance.UnfreezeTime();

            if (AdsManager.instance.bannerView != null)
            {
                AdsManager.instance.HideBanner();
            }
        }
    }

    public void RestartLevel()
    {
        if (GameManager.instance.ConsumeHeart(GameManager.instance.buildIndex))
        {
            SceneManager.LoadScene(GameManager.instance.buildIndex);
            GameManager.instance.UnfreezeTime();

            if (AdsManager.instance.bannerView != null)
            {
                AdsManager.instance.HideBanner();
            }
        }
    }

    IEnumerator LoadLevelAfterSeconds(int level)
    {
        // The half-second wait gives the minus-heart prefab time to show before the scene changes.
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(level);
        GameManager.instance.UnfreezeTime();
        yield return null;
    }
}
