using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the start program does, from a clean stand-in.
public class GameTests {

    /// <summary>
    /// xUnit builds a new instance per test, so this reset runs before every test. The engine,
    /// PlayerPrefs and the manager singletons are shared static state, which is why the assembly
    /// turns off parallel tests.
    /// </summary>
    public GameTests() {
        EngineHost.Reset();
        Scenes.Register();
    }

    /// <summary>
    /// Runs seconds/step whole frames, rounded up. Wait(1.5f, 0.5f) runs three frames of 0.5 s,
    /// exactly 1.5 s of game time.
    /// </summary>
    static void Wait(float seconds, float step = 1 / 60f) {
        for (int i = 0; i < seconds / step; i++) {
            EngineHost.Step(step);
        }
    }

    static GameObject Find(string name) { return EngineHost.Find(name); }
    static void Click(string name) { EngineHost.Click(Find(name)); }
    static string TextOf(string name) { return Find(name).GetComponent<Text>().text; }
    static string Scene() { return SceneManager.GetActiveScene().name; }
    static GameManager Game() { return GameManager.instance; }
    static float ContainerX() { return Find("Container").transform.localPosition.x; }

    // A later launch (the first one goes to the tutorial), on the main menu.
    static void Launch(bool first = false) {
        if (!first) {
            PlayerPrefs.SetInt("First Load", 0);
        }
        SceneManager.LoadScene(0);
        // The boot test shows the logo still up at 2.9 s and the next scene in place by 3.1 s, so
        // 3.1 s is just past the switch.
        Wait(3.1f);
    }

    static void LevelSelection() {
        Launch();
        Click("Button_Play");
    }

    static void PlayLevel1() {
        LevelSelection();
        Click("Button_Level_1");
        // The level scene replaces the menu between 0.4 s and 0.6 s after the click.
        Wait(0.6f);
    }

    [Fact]
    public void Boot_FadesThenGoesToTutorialOnFirstLaunchAndMainMenuAfter() {
        SceneManager.LoadScene(0);
        // At 2.9 s the logo scene is still active and the black canvas has almost faded in.
        Wait(2.9f);
        Assert.Equal("Scene_Logo", Scene());
        Assert.True(Find("Canvas_Black").GetComponent<CanvasGroup>().alpha > 0.8f);
        Wait(0.2f);
        Assert.Equal("Scene_Level0_Winter", Scene());
        Launch();
        Assert.Equal("Scene_MainMenu", Scene());
    }

    [Fact]
    public void Managers_AreMadeOnlyWhenMissingAndKeptAcrossLoads() {
        PlayLevel1();
        GameManager game = Game();
        Find("Main Camera").GetComponent<GameLoader>().LoadMainMenu();
        // The menu load only takes effect on the next frame.
        EngineHost.Step();
        Assert.Same(game, Game());
        Assert.Single(EngineHost.Objects<GameManager>());
        Assert.Single(EngineHost.Objects<AudioManager>());
        Assert.Single(EngineHost.Objects<AdsManager>());
    }

    [Fact]
    public void MainMenu_ShowsHeartsCoinsCountdownAndStartScreen() {
        Launch();
        Assert.NotNull(Find("Button_Play"));
        Assert.Null(Find("Canvas_LevelSelect"));
        Assert.NotNull(Find("Button_RemoveAds"));
        Click("Button_Play");
        Assert.Equal("5 / 5", TextOf("Text_Hearts"));
        // The countdown is empty while hearts are full.
        Assert.Equal("", TextOf("Text_Countdown"));
        Assert.Equal("0", TextOf("Text_Coins"));
        Game().ConsumeHeart(3);
        Wait(1);
        Assert.Equal("4 / 5", TextOf("Text_Hearts"));
        // One second after a heart is used the countdown reads 09:59, so a refill starts at ten
        // minutes.
        Assert.Equal("09:59", TextOf("Text_Countdown"));
        Game().heartRefillTime = 2;
        // With the refill set to 2 s, the 1 s already waited plus 1.1 s is enough for one heart to
        // come back.
        Wait(1.1f);
        Assert.Equal("5 / 5", TextOf("Text_Hearts"));
    }

    [Fact]
    public void MainMenu_HidesRemoveAdsAndRestoreOnceBought() {
        PlayerPrefs.SetInt("RemoveAds", 1);
        Launch();
        Assert.Null(Find("Button_RemoveAds"));
        Assert.Null(AdsManager.instance.bannerView);
        Click("Button_Options");
        Assert.Null(Find("Button_Restore"));
    }

    [Fact]
    public void Options_OpenCloseAndSetVolumes() {
        Launch();
        Click("Button_Options");
        Find("Slider_Music").GetComponent<Slider>().value = 0.3f;
        Find("Slider_Sound").GetComponent<Slider>().value = 0.6f;
        Assert.Equal(0.3f, AudioManager.instance.music.volume);
        Assert.Equal(0.6f, AudioManager.instance.sound.volume);
        Assert.True(AudioManager.instance.sound.isPlaying);
        EngineHost.Key(KeyCode.Escape);
        Assert.Null(Find("Canvas_Options"));
        Assert.Null(Find("Canvas_Quit(Clone)"));
        Click("Button_Options");
        Click("Button_CloseOptions");
        Assert.Null(Find("Canvas_Options"));
    }

    [Fact]
    public void Links_OpenRateAndFollowURLs() {
        Launch();
        Click("Button_Rate");
        Assert.StartsWith("market://details?id=", EngineHost.openedURL);
        Click("Button_Follow");
        Assert.StartsWith("https://www.facebook.com/", EngineHost.openedURL);
    }

    [Fact]
    public void LevelStrip_HasOneButtonPerSwatchLockedOnesRefuseClicks() {
        LevelSelection();
        // Level buttons are counted by name prefix, so any other object named Button_Level_ would
        // change the count.
        Assert.Equal(33, EngineHost.Objects<Button>().Count(b => b.gameObject.name.StartsWith("Button_Level_")));
        GameObject level9 = Find("Button_Level_9");
        Assert.Equal("THAW", level9.transform.Find("Text_LevelName").GetComponent<Text>().text);
        Assert.Equal("LEVEL 9", level9.transform.Find("Text_LevelNumber").GetComponent<Text>().text);
        Assert.Equal("Spring", level9.tag);
        Assert.Equal("UNLOCK FOR \n 20 COINS", level9.transform.Find("Overlay(Clone)").gameObject.GetComponentInChildren<Text>().text);
        Assert.Null(Find("Button_Level_1").transform.Find("Overlay(Clone)"));
        // A locked level neither loads nor costs a heart.
        Click("Button_Level_2");
        Wait(0.6f);
        Assert.Equal("Scene_MainMenu", Scene());
        Assert.Equal(5, Game().currentHearts);
    }

    [Fact]
    public void LevelStrip_DragFlickCoastsItsWayThenSnapsAndStepsGradient() {
        LevelSelection();
        // Dragged 400 to the left, the flick coasts on to the left before it snaps.
        Scenes.Drag(-100);
        Assert.True(ContainerX() < -400);
        Wait(2);
        // Each level page is 540 wide, so page n rests at x = -540·n.
        Assert.Equal(-540, ContainerX());
        Scenes.Drag(-900);
        Wait(2);
        // The long flick lands on page 9 (x = -4860), where the season gradient has moved to 0.25.
        Assert.Equal(-540 * 9, ContainerX());
        Assert.Equal(0.25f, Find("Gradient").GetComponent<RawImage>().uvRect.x);
        // A later tap, the finger shifting 3 pixels as it lifts, snaps in place and does not coast.
        EngineHost.Touch(new Touch { phase = TouchPhase.Began, position = new Vector2(540, 960) });
        EngineHost.Touch(new Touch { phase = TouchPhase.Ended, position = new Vector2(543, 960), deltaPosition = new Vector2(3, 0) });
        Wait(2);
        // A 3-pixel shift at lift-off is not treated as a flick, so the strip stays on page 9.
        Assert.Equal(-540 * 9, ContainerX());
    }

    [Fact]
    public void LevelStrip_StartsOnLastLevelPlayedWithItsSeasonGradient() {
        PlayLevel1();
        // The build index is stored, not the level number: level 1 is build index 3.
        Assert.Equal(3, PlayerPrefs.GetInt("LevelLastPlayed"));
        Click("Button_MainMenu");
        EngineHost.Step();
        // The strip opens on page LevelLastPlayed − 2, so 3 gives page 1 at x = -540.
        Assert.Equal(-540, ContainerX());
        PlayerPrefs.SetInt("LevelLastPlayed", 20);
        Launch();
        // 20 − 2 = 18 gives x = -9720, with the gradient at 0.5.
        Assert.Equal(-540 * 18, ContainerX());
        Assert.Equal(0.5f, Find("Gradient").GetComponent<RawImage>().uvRect.x);
    }

    [Fact]
    public void PlayLevel_TakesHeartShowsLossAndLoadsLevelAtIndexPlusTwo() {
        LevelSelection();
        Click("Button_Level_1");
        // The heart is taken on the click, before the scene loads, and the strip stops taking
        // input so that a second tap cannot start another level.
        Assert.Equal(4, Game().currentHearts);
        Assert.NotNull(Find("MinusHeart(Clone)"));
        Assert.False(Find("Canvas_LevelSelect").GetComponent<CanvasGroup>().blocksRaycasts);
        Wait(0.4f);
        Assert.Equal("Scene_MainMenu", Scene());
        Wait(0.2f);
        Assert.Equal("Scene_Level1_Winter", Scene());
        // Scenes sit at level index + 2 in the build.
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void PlayLevel_TutorialIsFreeAndNoHeartOpensStoreInstead() {
        LevelSelection();
        Game().currentHearts = 0;
        Click("Button_Level_1");
        Wait(0.6f);
        Assert.Equal("Scene_MainMenu", Scene());
        Assert.Equal("NO HEARTS LEFT", TextOf("Text_StoreMessage"));
        Click("Button_CloseStore");
        // Level 0 is the tutorial and loads even with no hearts, with no heart-loss effect.
        Click("Button_Level_0");
        Assert.Null(Find("MinusHeart(Clone)"));
        Wait(0.6f);
        Assert.Equal("Scene_Level0_Winter", Scene());
    }

    [Fact]
    public void InLevel_MainMenuNextLevelAndRestart() {
        PlayLevel1();
        Click("Button_Restart");
        // Restart costs a heart, 4 to 3.
        Assert.Equal(3, Game().currentHearts);
        Click("Button_NextLevel");
        Assert.Equal("Scene_Level2_Winter", Scene());
        Game().currentHearts = 0;
        Click("Button_Restart");
        Click("Button_NextLevel");
        // With no hearts, neither Restart nor Next Level takes the player past Level 2.
        Assert.Equal("Scene_Level2_Winter", Scene());
        Game().FreezeTime();
        Click("Button_MainMenu");
        // Going back to the menu puts the time scale back to 1 even after the game was frozen.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("hidden", AdsManager.instance.bannerView.state);
        EngineHost.Step();
        Assert.NotNull(Find("Canvas_LevelSelect"));
        Assert.Null(Find("MainMenuObjects"));
    }

    [Fact]
    public void UnlockLevel_WithTooFewCoinsOpensStoreElsePaysAndUnlocks() {
        LevelSelection();
        Click("Overlay(Clone)");
        // The first overlay found belongs to level 2, which costs 100 coins.
        Assert.Equal("100", TextOf("Text_Price"));
        Click("Button_Unlock");
        Assert.Equal("NOT ENOUGH COINS", TextOf("Text_StoreMessage"));
        Click("Button_CloseStore");
        Game().AddTotalCoins(150);
        Click("Overlay(Clone)");
        Click("Button_Unlock");
        // 150 − 100 leaves 50.
        Assert.Equal(50, Game().totalCoins);
        Assert.Equal("50", TextOf("Text_Coins"));
        Assert.True(Game().levelUnlocked[2]);
        Assert.Null(Find("Button_Level_2").transform.Find("Overlay(Clone)"));
        Click("Button_Level_2");
        Wait(0.6f);
        Assert.Equal("Scene_Level2_Winter", Scene());
    }

    [Fact]
    public void Store_PurchaseDeclinedApprovedOrUnknown() {
        // Back from a level, the billing listener is the first menu's IAPManager.
        PlayLevel1();
        Click("Button_MainMenu");
        Click("Button_Store");
        // Purchases are declined until approvePurchases is set.
        Click("Button_Coins100");
        Assert.Equal("PURCHASE FAILED: PaymentDeclined", TextOf("Text_Feedback"));
        Assert.Null(Find("Loading(Clone)"));
        // The store takes no input while the feedback panel is open, and the close gives it back.
        Assert.False(Find("Canvas_Store(Clone)").GetComponent<CanvasGroup>().blocksRaycasts);
        Click("Button_CloseFeedback");
        Assert.True(Find("Canvas_Store(Clone)").GetComponent<CanvasGroup>().blocksRaycasts);
        UnityPurchasing.approvePurchases = true;
        Click("Button_Coins250");
        Assert.Equal(250, Game().totalCoins);
        Assert.Equal("250", TextOf("Text_StoreCoins"));
        Click("Button_CloseStore");
        // An id that matches no product gives the not-available message instead of a reward.
        IAPManager.instance.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = new Product { definition = new ProductDefinition { id = "unknown" } } });
        EngineHost.Step();
        Assert.Equal("THIS PRODUCT IS NOT AVAILABLE", TextOf("Text_Feedback"));
    }

    [Fact]
    public void Store_RemoveAdsApprovedHidesButtonsAndBanner() {
        Launch();
        UnityPurchasing.approvePurchases = true;
        Click("Button_RemoveAds");
        Assert.Null(Find("Button_RemoveAds"));
        Assert.Null(AdsManager.instance.bannerView);
        Assert.True(AdsManager.instance.AdsPurchaseCheck());
    }

    [Fact]
    public void Restore_OnApplePlatformsOnlyAndNeedsInitialisedStore() {
        Launch();
        Click("Button_Options");
        Click("Button_Restore");
        Assert.Equal("RESTORE IS ONLY FOR APPLE DEVICES", TextOf("Text_Feedback"));
        Click("Button_CloseFeedback");
        Application.platform = RuntimePlatform.IPhonePlayer;
        Click("Button_Restore");
        Assert.Equal("NO PURCHASES TO RESTORE", TextOf("Text_Feedback"));
        Assert.False(Find("Canvas_Options").GetComponent<CanvasGroup>().blocksRaycasts);
        Click("Button_CloseFeedback");
        Assert.True(Find("Canvas_Options").GetComponent<CanvasGroup>().blocksRaycasts);
        UnityPurchasing.approvePurchases = true;
        Click("Button_Restore");
        Assert.Equal("PURCHASES RESTORED", TextOf("Text_Feedback"));
        Click("Button_CloseFeedback");
        // Clearing the private static store controller makes restore run as if the store had never
        // initialised.
        typeof(IAPManager).GetField("m_StoreController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        IAPManager.instance.RestorePurchases();
        EngineHost.Step();
        Assert.Equal("RESTORE FAILED, CHECK YOUR CONNECTION", TextOf("Text_Feedback"));
    }

    [Fact]
    public void VideoReward_InStoreAddsCoinsAndGivesStoreBackOutsideGoesToMenu() {
        LevelSelection();
        Click("Button_Store");
        Click("Button_Video");
        Assert.Equal("10", TextOf("Text_CoinsAdded"));
        Assert.False(Find("Canvas_Store(Clone)").GetComponent<CanvasGroup>().blocksRaycasts);
        Click("Button_CloseVideo");
        Assert.Equal(10, Game().totalCoins);
        Assert.Null(Find("Canvas_VideoReward(Clone)"));
        Assert.True(Find("Canvas_Store(Clone)").GetComponent<CanvasGroup>().blocksRaycasts);
        PlayLevel1();
        // Outside the store a rewarded video still pays 10 coins, and closing it goes to the main
        // menu.
        AdsManager.instance.ShowRewardedVideo(null);
        Click("Button_CloseVideo");
        EngineHost.Step();
        Assert.Equal(20, Game().totalCoins);
        Assert.Equal("Scene_MainMenu", Scene());
    }

    [Fact]
    public void Quit_BlocksMenuOrFreezesLevelAndUndoesOnClose() {
        LevelSelection();
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Step();
        Assert.False(Find("Canvas_LevelSelect").GetComponent<CanvasGroup>().blocksRaycasts);
        EngineHost.Key(KeyCode.Escape);
        Assert.Null(Find("Canvas_Quit(Clone)"));
        Assert.True(Find("Canvas_LevelSelect").GetComponent<CanvasGroup>().blocksRaycasts);
        PlayLevel1();
        // The handle is moved off centre so the test can check that closing the quit panel
        // recentres it.
        Find("Handle").transform.localPosition = new Vector3(30, 0, 0);
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Step();
        // In a level, the quit panel freezes time and removes the controller.
        Assert.Equal(0, Time.timeScale);
        Assert.Null(Find("Controller"));
        Click("Button_CloseQuit");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Find("Handle").transform.localPosition.x);
        EngineHost.Key(KeyCode.Escape);
        Click("Button_Quit");
        Assert.True(EngineHost.quit);
    }

    [Fact]
    public void Rating_OpensRateLinkAndCloseShowsGameOver() {
        PlayLevel1();
        // An inactive GameOver object lets the test see the rating close turn it on.
        Game().gameOverCanvas = new GameObject("GameOver");
        Game().gameOverCanvas.SetActive(false);
        UIRating rating = new GameObject("Rating").AddComponent<UIRating>();
        rating.RateGame();
        Assert.StartsWith("market://", EngineHost.openedURL);
        EngineHost.Step();
        EngineHost.Key(KeyCode.Escape);
        Assert.NotNull(Find("GameOver"));
        Assert.Null(Find("Rating"));
    }

    [Fact]
    public void Timer_RunsAndKeepsFirstAndBetterTimesOnly() {
        PlayLevel1();
        GameTimer timer = Find("Text_Timer").GetComponent<GameTimer>();
        timer.StartTimer();
        Wait(1.5f, 0.5f);
        timer.StopTimer();
        Wait(1);
        // Three half-second frames give 1.50 s, and the stopped timer does not move during the
        // next second.
        Assert.Equal("00:01.50", TextOf("Text_Timer"));
        timer.StoreBestTime();
        Assert.True(timer.firstTime);
        // Best times are stored in milliseconds.
        Assert.Equal(1500, ZPlayerPrefs.GetInt("Scene_Level1_Winter_BestTime"));
        timer.StartTimer();
        Wait(1, 0.5f);
        timer.StoreBestTime();
        Assert.False(timer.firstTime);
        // This second run in the same scene does not beat the 1.5 s record, so it is not stored.
        Assert.False(timer.bestTime);
        Assert.Equal(1500, ZPlayerPrefs.GetInt("Scene_Level1_Winter_BestTime"));
        Click("Button_Restart");
        timer = Find("Text_Timer").GetComponent<GameTimer>();
        timer.StartTimer();
        Wait(1, 0.5f);
        timer.StoreBestTime();
        Assert.True(timer.bestTime);
        // After Restart, a 1 s run beats 1.5 s and replaces the record with 1000.
        Assert.Equal(1000, ZPlayerPrefs.GetInt("Scene_Level1_Winter_BestTime"));
    }

    [Fact]
    public void TutorialTrigger_PlayerShowsStoryStepThreeAndRemovesTrigger() {
        Launch(true);
        EngineHost.Enter(Find("Trigger_Instruction"), Find("Player").GetComponent<Collider>());
        Assert.NotNull(Find("Story_3"));
        Assert.Null(Find("Story_0"));
        Assert.Null(Find("Trigger_Instruction"));
    }

    [Fact]
    public void SceneHelpers_ActivateDeactivateParallaxAndRotate() {
        PlayLevel1();
        GameObject target = new GameObject("Target");
        target.SetActive(false);
        GameObjectActivateDelay delay = new GameObject("Delay").AddComponent<GameObjectActivateDelay>();
        delay.delay = 0.5f;
        delay.targetGameObjects = new[] { target };
        Wait(0.4f);
        // With a 0.5 s delay the targets are still off at 0.4 s and on by 0.6 s.
        Assert.False(target.activeSelf);
        Wait(0.2f);
        Assert.True(target.activeSelf);
        GameObject child = new GameObject("Child");
        child.transform.SetParent(target.transform);
        child.AddComponent<GameObjectDeactivateParent>().DeactivateParentGameObject();
        Assert.False(target.activeSelf);
        child.AddComponent<GameObjectDeactivate>().DeactivateGameObject();
        Assert.False(child.activeSelf);
        Find("Main Camera").transform.position = new Vector3(10, 0, 0);
        Wait(0.2f);
        // With the camera at x = 10, the background sits at -6.5, checked to two decimals.
        Assert.Equal(-6.5f, Find("Background").transform.position.x, 2);
        UIRotate rotate = new GameObject("Spinner").AddComponent<UIRotate>();
        rotate.speed = 90;
        Wait(1);
        // 90 degrees per second for one second gives 90°, compared to whole degrees.
        Assert.Equal(90, rotate.transform.eulerAngles.z, 0);
    }
}
