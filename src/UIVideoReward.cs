using UnityEngine;
using UnityEngine.UI;

public class UIVideoReward : MonoBehaviour {

	public Text coinsAddedText;
	public GameObject uiStore;

	/// <summary>
	/// One value feeds both the label set in Start and the coins credited on close.
	/// </summary>
	int coinsAdded = 10;


	private void Start()
	{
		coinsAddedText.text = coinsAdded.ToString();
	}


	//On keyboard press Esc, close popup
	private void Update ()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			ClosePopup();
		}
	}

	//Call on video reward canvas
	public void ClosePopup()
	{
		//If UI Store active, restore it's canvas and close this popup
		if (uiStore != null)
		{
			GameManager.instance.uiStore.StoreCanvasState(true, 1);
			GameManager.instance.AddTotalCoins(coinsAdded);
			Destroy(gameObject);
		}
		else
		{
			// Coins are credited on every close, whichever branch runs.
			GameManager.instance.AddTotalCoins(coinsAdded);

			//If UI Store not active, reload 
			GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<GameLoader>().LoadMainMenu();
		}
	}
}
