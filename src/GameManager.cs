using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Persistent game state: coins, hearts and unlocked levels (kept in PlayerPrefs), the current
/// scene's UI references and dialog flags, time freezing and the Escape key.
/// </summary>
public class GameManager : MonoBehaviour {

    public static GameManager instance;

    public UIMainMenu uiMainMenu;
    public UIStore uiStore;
    public UIJoystickController uiJoystickController;
    public GameObject optionsCanvas;
    public GameObject countdownTimer;
    public GameObject gameOverCanvas;
    public GameObject quitCanvasPrefab;
    public Text heartNumberText;
    public Text levelSelectionCoinText;
    public string countdownTimerText;
    public int totalCoins;
    public int currentHearts;
    public int maximumHearts = 5;
    public float heartRefillTime = 600f;
    public bool[] levelUnlocked;
    public int buildIndex;
    public bool mainMenuScreen;
    public bool loadLevelSelect;
    public bool quitEnabled;
    public bool quitCanvasActive;
    public bool closeOptionsEnabled;
    public bool gamePaused;

    private float refillTimer;

    void Awake() {
        instance = this;
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;

        totalCoins = PlayerPrefs.GetInt("TotalCoins", 0);
        currentHearts = PlayerPrefs.GetInt("CurrentHearts", maximumHearts);
        levelUnlocked = new bool[DataLevels.LevelName.Length];
        for (int i = 0; i < levelUnlocked.Length; i++) {
            // Levels 0 and 1 are unlocked from the start.
            levelUnlocked[i] = PlayerPrefs.GetInt("LevelUnlocked_" + i, i < 2 ? 1 : 0) == 1;
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        // The old scene's dialogs are gone with it.
        buildIndex = scene.buildIndex;
        mainMenuScreen = scene.name == "Scene_MainMenu";
        quitCanvasActive = false;
        closeOptionsEnabled = false;
        quitEnabled = true;
    }

    void Update() {
        if (currentHearts < maximumHearts) {
            refillTimer += Time.deltaTime;
            if (refillTimer >= heartRefillTime) {
                refillTimer = 0;
                SetHearts(currentHearts + 1);
            }
            int secondsLeft = (int)(heartRefillTime - refillTimer);
            countdownTimerText = string.Format("{0:D2}:{1:D2}", secondsLeft / 60, secondsLeft % 60);
        }

        else {
            countdownTimerText = "";
        }

        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (closeOptionsEnabled) {
                uiMainMenu.CloseOptionsPanel();
            }

            else if (quitEnabled && !quitCanvasActive) {
                UIQuit uiQuit = Instantiate(quitCanvasPrefab).GetComponent<UIQuit>();
                uiQuit.uiMainMenu = uiMainMenu;
                // In a level the controls are hidden while the dialog is open; UIQuit shows them again.
                if (!mainMenuScreen) {
                    uiQuit.controller = uiJoystickController.gameObject;
                    uiQuit.uiJoystickController = uiJoystickController;
                    uiQuit.controller.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// The menu and the tutorial (build index 2 or less) are free; otherwise a heart is taken, and
    /// false means there was none.
    /// </summary>
    public bool ConsumeHeart(int level) {
        if (level <= 2) {
            return true;
        }

        if (currentHearts == 0) {
            return false;
        }

        SetHearts(currentHearts - 1);
        return true;
    }

    void SetHearts(int hearts) {
        currentHearts = hearts;
        PlayerPrefs.SetInt("CurrentHearts", hearts);
    }

    public void AddTotalCoins(int coins) {
        totalCoins += coins;
        PlayerPrefs.SetInt("TotalCoins", totalCoins);

        if (levelSelectionCoinText != null) {
            levelSelectionCoinText.text = totalCoins.ToString();
        }
    }

    public void UnlockLevel(int level) {
        levelUnlocked[level] = true;
        PlayerPrefs.SetInt("LevelUnlocked_" + level, 1);
    }

    public void FreezeTime() {
        Time.timeScale = 0;
    }

    public void UnfreezeTime() {
        Time.timeScale = 1;
    }
}
