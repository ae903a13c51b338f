/*
 * The unlock dialog: Start shows the price, and Unlock either spends it through GameManager and
 * opens that level's button, or replaces the dialog with the store.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unlock dialog for the locked level whose overlay was clicked.
/// </summary>
public class UIUnlockLevel : MonoBehaviour {

    public UIMainMenu uiMainMenu;
    public GameObject selectedLockedLevelOverlay;
    public int price;
    public Text priceText;

    void Start() {
        priceText.text = price.ToString();
    }

    public void Unlock() {
        // Exactly enough is enough: 100 coins at price 100 leaves 0.
        if (GameManager.instance.totalCoins >= price) {
            GameManager.instance.AddTotalCoins(-price);

            // The overlay sits on button "Button_Level_N".
            Transform levelButton = selectedLockedLevelOverlay.transform.parent;
            // Button_Level_7 gives level 7; a name in any other form makes int.Parse throw.
            GameManager.instance.UnlockLevel(int.Parse(levelButton.gameObject.name.Replace("Button_Level_", "")));
            levelButton.GetComponent<Button>().interactable = true;
            Destroy(selectedLockedLevelOverlay);
            Close();
        }

        else {
            Destroy(gameObject);
            uiMainMenu.InstantiateStore(false, true);
        }
    }

    public void Close() {
        uiMainMenu.LevelSelectionCanvasState(true, 1);
        Destroy(gameObject);
    }
}
