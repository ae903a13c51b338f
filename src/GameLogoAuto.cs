/*
 * Shows the logo screen, then after a delay fades to black and loads either the first-run level or
 * the main menu. Start picks the scene, and the Loading coroutine performs the timed fade and
 * load.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameLogoAuto : MonoBehaviour
{
    public string sceneName;
    public GameObject blackCanvas;
    private float loadTime;
    private float fadeTime;

	private int firstLoad = 1;

    void Start()
    {
        loadTime = 2f;
        fadeTime = 1f;
        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
		// The stored "First Load" value is read with a default of 1, so it is 1 when the key is
		// absent. It is written straight back, so the key exists from then on.
		firstLoad = PlayerPrefs.GetInt ("First Load", firstLoad);
		PlayerPrefs.SetInt ("First Load", firstLoad);
        if (PlayerPrefs.GetInt("First Load") == 1)
        {
            sceneName = "Scene_Level0_Winter";
            LoadNextScene();
            // This flag is written straight away, while the scene load still waits in the
            // coroutine.
            PlayerPrefs.SetInt("First Load", 0);
        }
        else
        {
            sceneName = "Scene_MainMenu";
            LoadNextScene();
            PlayerPrefs.SetInt("First Load", 0);
        }
    }

    void LoadNextScene()
    {
        StartCoroutine(Loading());
    }

    IEnumerator Loading()
    {
        yield return new WaitForSeconds(loadTime);
        // The fade runs after loadTime (2 s), and the scene loads fadeTime (1 s) later, so the
        // next scene loads after about 3 seconds.
        blackCanvas.GetComponent<UIFadingCanvas>().Fade(0f, 1f, 1f, 0f);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(sceneName);
    }
}
