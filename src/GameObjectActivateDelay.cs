/*
 * Waits `delay` seconds after Start, then activates every GameObject in `targetGameObjects`.
 */
using UnityEngine;

public class GameObjectActivateDelay : MonoBehaviour
{
    public float delay;
    public GameObject[] targetGameObjects;

    void Start ()
    {
        // `Invoke` looks the method up by name, so renaming `ActivateGameObjects` silently stops
        // the activation.
        Invoke ("ActivateGameObjects", delay);
    }

    void ActivateGameObjects ()
    {
        foreach (GameObject targetGO in targetGameObjects) {
            targetGO.SetActive (true);
        }
    }
}
