/*
 * Runs the main menu: Awake wires the store button and volume sliders, and Start registers this
 * menu and its heart, timer, coin and options widgets with GameManager. Start also hides the
 * ad-removal buttons once ads have been purchased, then opens either the level select or the main
 * menu. Update copies heart counts and the countdown text from GameManager every frame. The store,
 * unlock and options screens all go through LevelSelectionCanvasState, which also toggles swipe
 * input and quit handling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIMainMenu : MonoBehaviour {

    public GameObject mainMenuObjects;
    public GameObject levelSelectCanvas;
    public GameObject countdownTimer;
    public Text heartNumberText;
    public Text levelSelectionCoinsText;
    public GameObject removeAdsButton;
    public GameObject restorePurchaseButton;
    public Button storeBtn;
    public Slider sliderMusic;
    public Slider sliderSound;
    public GameObject storePrefab;
    public GameObject unlockLevelPrefab;
    public GameObject optionsCanvas;
    public UILevelSelectSwatches uiLevelSelectSwatches;

    void Awake() {
        // The menu's store button opens the store with both flags false.
        storeBtn.onClick.AddListener(() => { InstantiateStore(false, false); });
        // AudioManager.instance is looked up on each change, not at registration.
        sliderSound.onValueChanged.AddListener(delegate { AudioManager.instance.AdjustSound(sliderSound.value); });
        sliderMusic.onValueChanged.AddListener(delegate { AudioManager.instance.AdjustMusic(sliderMusic.value); });
    }

    void Start() {
        // Runs in Start, so GameManager.instance must already exist; other screens reach this menu
        // through it.
        GameManager.instance.uiMainMenu = this;

        GameManager.instance.optionsCanvas = optionsCanvas;
        GameManager.instance.heartNumberText = heartNumberText;
        GameManager.instance.countdownTimer = countdownTimer;
        GameManager.instance.levelSelectionCoinText = levelSelectionCoinsText;
        GameManager.instance.quitEnabled = true;

        optionsCanvas.SetActive(false);
        levelSelectionCoinsText.text = GameManager.instance.totalCoins.ToString();

        if (AdsManager.instance.AdsPurchaseCheck()) {
            removeAdsButton.SetActive(false);
            restorePurchaseButton.SetActive(false);
        }

        // The flag in GameManager decides whether the menu opens straight onto the level select.
        if (GameManager.instance.loadLevelSelect) {
            ActivateLevelSelection();
        }

        else {
            levelSelectCanvas.SetActive(false);
        }
    }

    void Update() {
        heartNumberText.text = GameManager.instance.currentHearts.ToString() + " / " + GameManager.instance.maximumHearts.ToString();
        countdownTimer.GetComponent<Text>().text = GameManager.instance.countdownTimerText;
    }

    public void ActivateLevelSelection() {
        levelSelectCanvas.SetActive(true);
        mainMenuObjects.SetActive(false);
    }

    public void InstantiateStore(bool noHearts, bool fromUnlockLevel) {
        UIStore store = Instantiate(storePrefab).GetComponent<UIStore>();
        store.uiMainMenu = this;
        store.noHearts = noHearts;
        store.fromUnlockLevel = fromUnlockLevel;
        // Blocks level-select input while the store is open; the canvas stays visible because
        // alpha is 1.
        LevelSelectionCanvasState(false, 1);
    }

    public void InstantiateUnlockLevelCanvas() {
        UIUnlockLevel unlockLevel = Instantiate(unlockLevelPrefab).GetComponent<UIUnlockLevel>();
        unlockLevel.uiMainMenu = this;
        // Called from a locked-level overlay's click, so the selected object is that overlay.
        unlockLevel.selectedLockedLevelOverlay = EventSystem.current.currentSelectedGameObject;
        LevelSelectionCanvasState(false, 1);
    }

    public void OpenOptionsPanel() {
        AudioManager.instance.playSound = true;
        optionsCanvas.SetActive(true);
        GameManager.instance.closeOptionsEnabled = true;
        LevelSelectionCanvasState(false, 1);
    }

    public void CloseOptionsPanel() {
        AudioManager.instance.playSound = false;
        optionsCanvas.SetActive(false);
        GameManager.instance.closeOptionsEnabled = false;
        LevelSelectionCanvasState(true, 1);
    }

    public void RateGame() {
        RateGameLink();
    }
    public static void RateGameLink() {
        Application.OpenURL("market://details?id=com.examplestudio.OilyMan");
    }
    public void FollowUs() {
        Application.OpenURL("https://www.facebook.com/examplestudio");
    }
    /// <summary>
    /// Shared gate: false blocks raycasts, disables UILevelSelectSwatches so its Update ignores
    /// touches, and turns quitting off; true restores all three. Every call shown passes alpha 1.
    /// </summary>
    public void LevelSelectionCanvasState(bool blockRaycasts, int alpha) {
        levelSelectCanvas.GetComponent<CanvasGroup>().blocksRaycasts = blockRaycasts;
        levelSelectCanvas.GetComponent<CanvasGroup>().alpha = alpha;
        uiLevelSelectSwatches.enabled = blockRaycasts;
        GameManager.instance.quitEnabled = blockRaycasts;
    }

    public void OptionsCanvasState(bool blockRaycasts, int alpha) {
        optionsCanvas.GetComponent<CanvasGroup>().blocksRaycasts = blockRaycasts;
        optionsCanvas.GetComponent<CanvasGroup>().alpha = alpha;
        GameManager.instance.closeOptionsEnabled = blockRaycasts;
    }
}
