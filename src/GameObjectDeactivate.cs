/*
 * Deactivates its own GameObject when another script or a UI event calls it.
 */
using UnityEngine;

public class GameObjectDeactivate : MonoBehaviour {
	public void DeactivateGameObject ()
    {
        gameObject.SetActive (false);
    }
}
