/*
 * The store dialog: on Start it registers itself with IAPManager and GameManager and shows the
 * coin total and a reason message; it credits bought coins through GameManager and passes rewarded
 * videos to AdsManager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Store dialog opened by UIMainMenu.InstantiateStore; its coin packs go through IAPManager.
/// </summary>
public class UIStore : MonoBehaviour {

    public UIMainMenu uiMainMenu;
    public bool noHearts;
    public bool fromUnlockLevel;
    public Text coinsText;
    public Text messageText;

    void Start() {
        // Purchases and the video reward find the open store through these.
        IAPManager.instance.uiStoreInstance = gameObject;
        IAPManager.instance.uiStoreScript = this;
        GameManager.instance.uiStore = this;

        coinsText.text = GameManager.instance.totalCoins.ToString();

        // noHearts wins over fromUnlockLevel; with neither set, the message text stays as it is.
        if (noHearts) {
            messageText.text = "NO HEARTS LEFT";
        }

        else if (fromUnlockLevel) {
            messageText.text = "NOT ENOUGH COINS";
        }
    }

    /// <summary>
    /// alpha is an int, so the dialog is set either to 0 or to fully shown at 1.
    /// </summary>
    public void StoreCanvasState(bool blockRaycasts, int alpha) {
        GetComponent<CanvasGroup>().blocksRaycasts = blockRaycasts;
        GetComponent<CanvasGroup>().alpha = alpha;
    }

    public void BuyCoins(int coins) {
        GameManager.instance.AddTotalCoins(coins);
        coinsText.text = GameManager.instance.totalCoins.ToString();
    }

    public void ShowRewardedVideo() {
        // The store stays shown but takes no clicks while the video runs; the reward popup gets
        // this object as its store.
        StoreCanvasState(false, 1);
        AdsManager.instance.ShowRewardedVideo(gameObject);
    }

    public void Close() {
        uiMainMenu.LevelSelectionCanvasState(true, 1);
        Destroy(gameObject);
    }
}
