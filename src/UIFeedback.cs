/*
 * Shows one message for a purchase or restore outcome, chosen by flags that must be set before its
 * Start; on closing it gives back the screen that outcome came from.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Purchase and restore message opened by IAPManager; one flag is set.
/// </summary>
public class UIFeedback : MonoBehaviour {

    public bool purchaseNotAvailable;
    public bool purchaseNotInitialised;
    public bool purchaseFail;
    public string failureReason;
    public bool restorePurchaseFail;
    public bool restorePurchaseSuccess;
    public bool restorePurchaseNoRestore;
    public bool restorePurchaseWrongPlatform;
    public Text messageText;

    void Start() {
        // The flags are checked in this order, so the first one set wins; with none set, the text
        // is not changed.
        if (purchaseNotAvailable) {
            messageText.text = "THIS PRODUCT IS NOT AVAILABLE";
        }

        else if (purchaseNotInitialised) {
            messageText.text = "STORE NOT AVAILABLE, CHECK YOUR CONNECTION";
        }

        else if (purchaseFail) {
            // failureReason is appended as given.
            messageText.text = "PURCHASE FAILED: " + failureReason;
        }

        else if (restorePurchaseFail) {
            messageText.text = "RESTORE FAILED, CHECK YOUR CONNECTION";
        }

        else if (restorePurchaseSuccess) {
            messageText.text = "PURCHASES RESTORED";
        }

        else if (restorePurchaseNoRestore) {
            messageText.text = "NO PURCHASES TO RESTORE";
        }

        else if (restorePurchaseWrongPlatform) {
            messageText.text = "RESTORE IS ONLY FOR APPLE DEVICES";
        }
    }

    public void Close() {
        Destroy(gameObject);

        // A restore message came from the options; a purchase message from the store or menu.
        if (restorePurchaseFail || restorePurchaseSuccess || restorePurchaseNoRestore || restorePurchaseWrongPlatform) {
            GameManager.instance.uiMainMenu.OptionsCanvasState(true, 1);
        }

        else {
            // Any other case, including no flag set, goes back to IAPManager's purchase
            // background.
            IAPManager.instance.PurchasesBgCanvasStates(true);
        }
    }
}
