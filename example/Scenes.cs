// The engine's part for this game: the build list and the prefabs, built in code as the scenes and
// prefabs hold them, with the references and button wiring that the editor would set.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Register fills EngineHost's build list in build-index order, Scene_Logo at 0, Scene_MainMenu at
/// 1 and the levels from 2, and builds the shared prefabs; each scene's build action then makes its
/// objects and wires fields and buttons by hand.
/// </summary>
public static class Scenes {

    /// <summary>
    /// Set by Register and handed to the camera's GameLoader in every scene built afterwards.
    /// </summary>
    static GameObject gameManager, audioManager, adsManager, minusHeart;

    /// <summary>
    /// A null parent makes a scene root; SetParent with false keeps the child's local position
    /// rather than its world one.
    /// </summary>
    static GameObject Obj(string name, GameObject parent) {
        GameObject obj = new GameObject(name);
        if (parent) {
            obj.transform.SetParent(parent.transform, false);
        }
        return obj;
    }

    /// <summary>
    /// Each component gets a new object of its own under the given name and parent.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component, new() {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Makes a child with a Button whose click calls onClick, and returns that child for the fields
    /// that hold it.
    /// </summary>
    static GameObject Btn(string name, GameObject parent, UnityAction onClick) {
        Button button = Add<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button.gameObject;
    }

    public static void Register() {
        GameObject quitPrefab = EngineHost.Prefab("Canvas_Quit");
        UIQuit quit = quitPrefab.AddComponent<UIQuit>();
        Btn("Button_CloseQuit", quitPrefab, quit.CloseQuitCanvas);
        Btn("Button_Quit", quitPrefab, quit.QuitGame);
        gameManager = EngineHost.Prefab("GameManager");
        // GameManager instantiates this prefab when Escape is released while the quit dialog is
        // allowed.
        gameManager.AddComponent<GameManager>().quitCanvasPrefab = quitPrefab;

        audioManager = EngineHost.Prefab("AudioManager");
        // AudioManager.Awake reads the volume of both sources, so music and sound must be wired
        // here.
        AudioManager audio = audioManager.AddComponent<AudioManager>();
        audio.music = Add<AudioSource>("Music", audioManager);
        audio.sound = Add<AudioSource>("Sound", audioManager);

        GameObject videoPrefab = EngineHost.Prefab("Canvas_VideoReward");
        UIVideoReward video = videoPrefab.AddComponent<UIVideoReward>();
        video.coinsAddedText = Add<Text>("Text_CoinsAdded", videoPrefab);
        Btn("Button_CloseVideo", videoPrefab, video.ClosePopup);
        adsManager = EngineHost.Prefab("AdsManager");
        // AdsManager instantiates this popup when a rewarded video reports its reward.
        adsManager.AddComponent<AdsManager>().videoRewardPrefab = videoPrefab;

        minusHeart = EngineHost.Prefab("MinusHeart");
        minusHeart.AddComponent<Text>().text = "-1";

        EngineHost.AddScene("Scene_Logo", () => {
            GameObject black = Obj("Canvas_Black", null);
            // Alpha 0 leaves the black canvas see-through until UIFadingCanvas.Fade changes it.
            black.AddComponent<CanvasGroup>().alpha = 0;
            black.AddComponent<UIFadingCanvas>();
            Add<GameLogoAuto>("Logo", null).blackCanvas = black;
        });
        EngineHost.AddScene("Scene_MainMenu", MainMenu);
        // Level N at build index N + 2, with the season of its swatch ("00_Winter").
        Sprite[] swatches = Resources.LoadAll<Sprite>("UI_SpriteSheet_LevelSwatches");
        // There is one level scene per swatch sprite, in array order, so the swatch count sets how
        // many levels are added.
        for (int n = 0; n < swatches.Length; n++) {
            // Level 0, at build index 2, is the only tutorial. A fresh local on each pass lets
            // each lambda keep its own value, because every pass shares the loop's n.
            bool tutorial = n == 0;
            // Substring(3) drops the first three characters, so swatch 00_Winter gives
            // Scene_Level0_Winter.
            EngineHost.AddScene("Scene_Level" + n + "_" + swatches[n].name.Substring(3), () => Level(tutorial));
        }
    }

    /// <summary>
    /// Every scene but the logo gets this camera, whose GameLoader holds the four prefabs set by
    /// Register.
    /// </summary>
    static GameLoader MainCamera() {
        GameObject cam = Obj("Main Camera", null);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        GameLoader loader = cam.AddComponent<GameLoader>();
        loader.gameManager = gameManager;
        loader.audioManager = audioManager;
        loader.adsManager = adsManager;
        loader.minusHeartPrefab = minusHeart;
        return loader;
    }

    static void MainMenu() {
        GameLoader loader = MainCamera();
        UIMainMenu menu = Add<UIMainMenu>("MainMenu", null);
        loader.uiMainMenu = menu;

        GameObject iap = Obj("IAPManager", null);
        IAPManager iapManager = iap.AddComponent<IAPManager>();
        // The feedback and loading prefabs are built anew for each menu scene and handed to that
        // scene's IAPManager.
        iapManager.feedbackPrefab = EngineHost.Prefab("Canvas_Feedback");
        UIFeedback feedback = iapManager.feedbackPrefab.AddComponent<UIFeedback>();
        feedback.messageText = Add<Text>("Text_Feedback", iapManager.feedbackPrefab);
        Btn("Button_CloseFeedback", iapManager.feedbackPrefab, feedback.Close);
        iapManager.loadingPrefab = EngineHost.Prefab("Loading");
        iapManager.loadingPrefab.AddComponent<UIRotate>().speed = -360;

        GameObject start = Obj("MainMenuObjects", null);
        menu.mainMenuObjects = start;
        Btn("Button_Play", start, menu.ActivateLevelSelection);
        Btn("Button_Options", start, menu.OpenOptionsPanel);
        Btn("Button_Rate", start, menu.RateGame);
        Btn("Button_Follow", start, menu.FollowUs);
        // UIMainMenu keeps removeAdsButton, and its click starts an IAPManager purchase.
        menu.removeAdsButton = Btn("Button_RemoveAds", start, iapManager.BuyRemoveBannerAds);

        GameObject select = Obj("Canvas_LevelSelect", null);
        menu.levelSelectCanvas = select;
        select.AddComponent<CanvasGroup>();
        UILevelSelectSwatches swatches = select.AddComponent<UILevelSelectSwatches>();
        menu.uiLevelSelectSwatches = swatches;
        swatches.CanvasLevelSelect = select.AddComponent<CanvasScaler>();
        // The reference size is 1080 by 1920; Drag's touches start at its centre, 540 by 960.
        swatches.CanvasLevelSelect.referenceResolution = new Vector2(1080, 1920);
        swatches.levelButtonsContainer = Obj("Container", select).transform;
        swatches.center = Obj("Center", select).transform;
        swatches.gradientBG = Add<RawImage>("Gradient", select);
        swatches.mainCamGameLoader = loader;
        swatches.uiMainMenu = menu;
        // The level button prefab carries Text_LevelName and Text_LevelNumber. UIUnlockLevel
        // expects a locked button's overlay to sit under a button named Button_Level_N.
        swatches.levelButtonPrefab = EngineHost.Prefab("Button_Level");
        swatches.levelButtonPrefab.AddComponent<Image>();
        swatches.levelButtonPrefab.AddComponent<Button>();
        Add<Text>("Text_LevelName", swatches.levelButtonPrefab);
        Add<Text>("Text_LevelNumber", swatches.levelButtonPrefab);
        swatches.buttonOverlayPrefab = EngineHost.Prefab("Overlay");
        swatches.buttonOverlayPrefab.AddComponent<Button>();
        Add<Text>("Text_Unlock", swatches.buttonOverlayPrefab);
        menu.heartNumberText = Add<Text>("Text_Hearts", select);
        menu.countdownTimer = Add<Text>("Text_Countdown", select).gameObject;
        menu.levelSelectionCoinsText = Add<Text>("Text_Coins", select);
        menu.storeBtn = Add<Button>("Button_Store", select);

        GameObject options = Obj("Canvas_Options", null);
        menu.optionsCanvas = options;
        options.AddComponent<CanvasGroup>();
        menu.sliderMusic = Add<Slider>("Slider_Music", options);
        menu.sliderSound = Add<Slider>("Slider_Sound", options);
        menu.restorePurchaseButton = Btn("Button_Restore", options, iapManager.RestorePurchases);
        Btn("Button_CloseOptions", options, menu.CloseOptionsPanel);

        menu.storePrefab = EngineHost.Prefab("Canvas_Store");
        menu.storePrefab.AddComponent<CanvasGroup>();
        UIStore store = menu.storePrefab.AddComponent<UIStore>();
        store.coinsText = Add<Text>("Text_StoreCoins", menu.storePrefab);
        store.messageText = Add<Text>("Text_StoreMessage", menu.storePrefab);
        // The coin buttons look up IAPManager.instance when clicked, while the video and close
        // buttons are bound now to this prefab's UIStore.
        Btn("Button_Coins100", menu.storePrefab, () => IAPManager.instance.BuyCoinsPurchase1());
        Btn("Button_Coins250", menu.storePrefab, () => IAPManager.instance.BuyCoinsPurchase2());
        Btn("Button_Coins500", menu.storePrefab, () => IAPManager.instance.BuyCoinsPurchase3());
        Btn("Button_Video", menu.storePrefab, store.ShowRewardedVideo);
        Btn("Button_CloseStore", menu.storePrefab, store.Close);

        menu.unlockLevelPrefab = EngineHost.Prefab("Canvas_Unlock");
        UIUnlockLevel unlock = menu.unlockLevelPrefab.AddComponent<UIUnlockLevel>();
        // With price 100, Unlock needs at least 100 coins, and Start shows 100.
        unlock.price = 100;
        unlock.priceText = Add<Text>("Text_Price", menu.unlockLevelPrefab);
        Btn("Button_Unlock", menu.unlockLevelPrefab, unlock.Unlock);
        Btn("Button_CloseUnlock", menu.unlockLevelPrefab, unlock.Close);
    }

    static void Level(bool tutorial) {
        // Every level gets the camera, tracker, timer, parallax background, a joystick with a
        // Handle child and the player object.
        GameLoader loader = MainCamera();
        Add<GameLevelTracker>("LevelTracker", null);
        Add<Text>("Text_Timer", null).gameObject.AddComponent<GameTimer>();
        Add<GameObjectParallaxing>("Background", null);
        GameObject controller = Obj("Controller", null);
        controller.AddComponent<UIJoystickController>().handle = Obj("Handle", controller).transform;
        GameObject player = Obj("Player", null);
        // Program's enter command finds the entering collider by this tag.
        player.tag = "Player";
        player.AddComponent<Collider>();
        // The level's own menu buttons.
        Btn("Button_MainMenu", null, loader.LoadMainMenu);
        Btn("Button_NextLevel", null, loader.LoadNextLevel);
        Btn("Button_Restart", null, loader.RestartLevel);

        if (tutorial) {
            GameStory story = Add<GameStory>("Story", null);
            story.storyPanels = new GameObject[4];
            // There are four panels with only panel 0 active, the state that
            // GameStory.StorySequence(0) would set.
            for (int i = 0; i < 4; i++) {
                story.storyPanels[i] = Obj("Story_" + i, story.gameObject);
                story.storyPanels[i].AddComponent<Text>().text = "STORY STEP " + i;
                story.storyPanels[i].SetActive(i == 0);
            }
            GameObject trigger = Obj("Trigger_Instruction", null);
            trigger.AddComponent<Collider>();
            // An enter command on Trigger_Instruction sends OnTriggerEnter to this component,
            // which holds the story object.
            trigger.AddComponent<UITriggerInstruction>().storyEvent = story.gameObject;
        }
    }

    // A touch dragged dx pixels over five frames, then released.
    public static void Drag(float dx) {
        // The touch starts at 540, 960, the centre of the 1080 by 1920 reference size.
        EngineHost.Touch(new Touch { phase = TouchPhase.Began, position = new Vector2(540, 960) });
        for (int i = 1; i <= 5; i++) {
            // Each pass is one Touch and so one frame, making the drag six frames long; dx 100
            // moves 20 per step to x 560, 580, 600 and 620, then ends at 640.
            EngineHost.Touch(new Touch { phase = i < 5 ? TouchPhase.Moved : TouchPhase.Ended, position = new Vector2(540 + dx * i / 5, 960), deltaPosition = new Vector2(dx / 5, 0) });
        }
    }
}
